/*
 * Loads the environment.json asset once in the constructor and deserializes it into environment
 * settings. CurrentSettings serves the cached object and reloads only while it is null.
 */
using System.IO;
using Newtonsoft.Json;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Droid.Code.Common.Helpers;

namespace WellbeingMobile.Droid.Code.Common.Services
{
    public class EnvironmentSettingsService : IEnvironmentSettingsService
    {
        private IEnvironmentSettings _currentSettings;


        public EnvironmentSettingsService()
        {
            LoadSettings();
        }


        public IEnvironmentSettings CurrentSettings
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
            // Assets.Open throws if the asset is missing. The using block below disposes the
            // reader and closes this stream with it.
            var stream = WellbeingApplication.Instance.Resources.Assets.Open("environment.json");
            var json = string.Empty;

            using (StreamReader sr = new StreamReader(stream))
            {
                json = sr.ReadToEnd();
            }

            // A JSON body of null deserializes to null, which leaves the cache empty, so the next
            // CurrentSettings read tries the load again.
            _currentSettings = JsonConvert.DeserializeObject<EnvironmentSettings>(json);
        }
        #endregion
    }
}
