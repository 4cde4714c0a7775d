/*
 * Carries App Center app ids and ConfigCat SDK keys in test and production pairs;
 * FeatureToggleService picks the ConfigCat key that matches the build environment.
 */
using MvvmMobile.Core.Services;

namespace WellbeingMobile.Core.Services
{
    public class AppBootSettingsApiKeys : IAppBootSettingsApiKeys
    {
        public string AppCenterAppIdForTest { get; set; }
        public string AppCenterAppIdForProduction { get; set; }
        public string ConfigCatApiKeyForTest { get; set; }
        public string ConfigCatApiKeyForProduction { get; set; }
    }
}
