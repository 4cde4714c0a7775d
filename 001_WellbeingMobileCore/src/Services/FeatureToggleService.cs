/*
 * Evaluates ConfigCat feature flags for the signed-in user. The constructor chooses the SDK key,
 * cache lifetime and logger verbosity from the build environment. Init must be called next to
 * build the lazily loading client and start a background fetch. IsFeatureEnabled builds a
 * targeting user from the app data and platform services and reports the flag value to a callback
 * from a background task. It answers false if the client or user email is missing or the setup
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ConfigCat.Client;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.Services
{
    public class FeatureToggleService : IFeatureToggleService
    {
        private readonly ILogger _configCatLogger;
        private readonly IAppDataService _appDataService;
        private readonly IPlatformService _platformService;
        private readonly string _apiKey;
        private readonly uint _cacheTimeToLiveSeconds;

        /// <summary>
        /// Null until Init succeeds; IsFeatureEnabled checks this and answers false while it is
        /// null.
        /// </summary>
        private IConfigCatClient _client;

        public FeatureToggleService(ILogger configCatLogger, IAppDataService appDataService, IPlatformService platformService)
        {
            _configCatLogger = configCatLogger;
            _appDataService = appDataService;
            _platformService = platformService;

            // Production keeps fetched config for an hour (3600 s) and logs only errors; any other
            // environment refetches after 60 s and logs at info level.
            if (appDataService.EnvironmentSettings.Environment == BuildEnvironment.Production)
            {
                _apiKey = appDataService.BootSettings.ApiKeys.ConfigCatApiKeyForProduction;
                _cacheTimeToLiveSeconds = 3600;
                _configCatLogger.LogLevel = LogLevel.Error;
            }
            else
            {
                _apiKey = appDataService.BootSettings.ApiKeys.ConfigCatApiKeyForTest;
                _cacheTimeToLiveSeconds = 60;
                _configCatLogger.LogLevel = LogLevel.Info;
            }
        }

        public void Init()
        {
            try
            {
                _client = ConfigCatClientBuilder
                    .Initialize(_apiKey)
                    .WithLogger(_configCatLogger)
                    .WithLazyLoad()
                    .WithCacheTimeToLiveSeconds(_cacheTimeToLiveSeconds) // Time that config client can hold the cache.
                    .Create();

                // Fire-and-forget fetch that fills the lazy cache early; an exception inside this
                // task is not caught by the surrounding try.
                Task.Factory.StartNew(async delegate { await _client?.GetAllKeysAsync(); });
            }
            catch (Exception e)
            {
                _configCatLogger.Error("FeatureToggleService.Init: " + e.Message);
            }
        }

        public void IsFeatureEnabled(string key, Action<bool> resultListener)
        {
            try
            {
                if (_client == null)
                {
                    _configCatLogger?.Error("FeatureToggleService.IsFeatureEnabled: ConfigCat client (_client) is null!");
                    resultListener?.Invoke(false);
                    return;
                }

                // The email is the targeting identifier, so without one no flag is evaluated and
                // the answer is false.
                if (string.IsNullOrWhiteSpace(_appDataService?.UserEmail))
                {
                    _configCatLogger?.Error("FeatureToggleService.IsFeatureEnabled: UserName is missing!");
                    resultListener?.Invoke(false);
                    return;
                }

                // Country and the custom attributes Brand, LanguageCode, Version and Platform are
                // the values ConfigCat targeting rules can match against.
                var user = new User(_appDataService.UserEmail)
                {
                    Country = _appDataService.UserCountryCode,
                    Custom = new Dictionary<string, string>
                    {
                        {"Brand", _appDataService.BootSettings.Brand.ToString()},
                        {"LanguageCode", _platformService.GetDeviceLanguageSetting()},
                        {"Version", _platformService.GetAppVersion()},
                        {"Platform", _appDataService.PlatformName}
                    }
                };

                // The callback runs on a thread-pool thread after this method has returned; if
                // evaluation throws inside the task, the callback is skipped rather than reaching
                // the catch below.
                Task.Factory.StartNew(async delegate
                {
                    // false is the default ConfigCat returns when the key is absent or no config
                    // could be fetched.
                    bool enabled = await _client?.GetValueAsync(key, false, user);
                    resultListener?.Invoke(enabled);
                });
            }
            catch (Exception e)
            {
                // Synchronous failures, such as while building the user, still answer the caller
                // with false.
                _configCatLogger.Error("FeatureToggleService.IsFeatureEnabled: " + e.Message);
                resultListener?.Invoke(false);
            }
        }
    }
}
