/*
 * Holds the app's boot-time configuration: the brand plus three nested settings groups, each
 * created empty in the constructor so none is null until a caller replaces it.
 */
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.Services
{
    public class AppBootSettings : IAppBootSettings
    {
        public AppBootSettings()
        {
            Delta = new AppBootSettingsDelta();
            ApiKeys = new AppBootSettingsApiKeys();
            Links = new AppBootSettingsLinks();
        }

        public Brands Brand { get; set; }
        public IAppBootSettingsDelta Delta { get; set; }
        public IAppBootSettingsApiKeys ApiKeys { get; set; }
        public IAppBootSettingsLinks Links { get; set; }
    }
}
