/*
 * Reads the settings.json asset bundled with the app, deserializes it into boot settings and
 * replaces six encrypted string fields with their decrypted values, all decrypted with the same
 * key taken from IAppBootSettingsService. The constructor loads the settings eagerly.
 * CurrentSettings reloads only while the cached instance is null, so every later caller gets the
 * same object.
 */
using System.IO;
using MvvmMobile.Core.Jobs;
using Newtonsoft.Json;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Droid.Code.Common.Helpers;

namespace WellbeingMobile.Droid.Code.Common.Services
{
    public class AppBootSettingsService : IAppBootSettingsService
    {
        /// <summary>
        /// Cached settings. Once LoadSettings has run, the decrypted fields hold plaintext.
        /// </summary>
        private IAppBootSettings _currentSettings;


        public AppBootSettingsService()
        {
            LoadSettings();
        }


        public IAppBootSettings CurrentSettings
        {
            get
            {
                if (_currentSettings == null)
                {
                    LoadSettings();
                }

                return _currentSettings;
            }
        }

        #region Private Methods

        private void LoadSettings()
        {
            // Assets.Open throws if the asset is missing. The using block disposes the reader,
            // which also closes this stream.
            var stream = WellbeingApplication.Instance.Resources.Assets.Open("settings.json");
            var json = string.Empty;

            using (StreamReader sr = new StreamReader(stream))
            {
                json = sr.ReadToEnd();
            }

            // The JSON must contain the Delta and ApiKeys sections, because the decryption steps
            // below dereference both without null checks.
            _currentSettings = JsonConvert.DeserializeObject<AppBootSettings>(json);

            // Replace encrypted values with decrypted values.
            _currentSettings.Delta.ApiClientId = EncryptionHelper.DecryptAesString(IAppBootSettingsService.Key, _currentSettings.Delta.ApiClientId);
            // Each field is overwritten in place with the result of DecryptAesString. A new
            // encrypted field added to settings.json is only decrypted if it gets its own line
            // here.
            _currentSettings.Delta.ApiClientSecret = EncryptionHelper.DecryptAesString(IAppBootSettingsService.Key, _currentSettings.Delta.ApiClientSecret);
            _currentSettings.ApiKeys.AppCenterAppIdForTest = EncryptionHelper.DecryptAesString(IAppBootSettingsService.Key, _currentSettings.ApiKeys.AppCenterAppIdForTest);
            _currentSettings.ApiKeys.AppCenterAppIdForProduction = EncryptionHelper.DecryptAesString(IAppBootSettingsService.Key, _currentSettings.ApiKeys.AppCenterAppIdForProduction);
            _currentSettings.ApiKeys.ConfigCatApiKeyForTest = EncryptionHelper.DecryptAesString(IAppBootSettingsService.Key, _currentSettings.ApiKeys.ConfigCatApiKeyForTest);
            _currentSettings.ApiKeys.ConfigCatApiKeyForProduction = EncryptionHelper.DecryptAesString(IAppBootSettingsService.Key, _currentSettings.ApiKeys.ConfigCatApiKeyForProduction);
        }
        #endregion
    }
}
