/*
 * Groups the settings the app starts with under one root: the brand plus three nested sections for
 * API client credentials, service keys and links. Each section is its own interface reached
 * through a property of the root. The service keys come in separate test and production pairs. The
 * links section holds a startup video, an app store link and a further set of support URLs split
 * by region.
 */
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.Services
{
    public interface IAppBootSettings
    {
		Brands Brand { get; set; }
        IAppBootSettingsDelta Delta { get; set; }
        IAppBootSettingsApiKeys ApiKeys { get; set; }
        IAppBootSettingsLinks Links { get; set; }
    }

    public interface IAppBootSettingsDelta
    {
        string ApiClientId { get; set; }
        string ApiClientSecret { get; set; }
    }

    public interface IAppBootSettingsApiKeys
    {
        string AppCenterAppIdForTest { get; set; }
        string AppCenterAppIdForProduction { get; set; }
        string ConfigCatApiKeyForTest { get; set; }
        string ConfigCatApiKeyForProduction { get; set; }
    }

    public interface IAppBootSettingsLinks
    {
        string AppStartupVideoUrl { get; set; }
        IAppBootSettingsSupportUrls SupportUrls { get; set; }
        string WellbeingAppStoreLink { get; set; }
    }

    public interface IAppBootSettingsSupportUrls
    {
        string China { get; set; }
        string Menca { get; set; }
        string USAOrCanada { get; set; }
        string Others { get; set; }
    }
}
