/*
 * Groups the app's external links: a startup video URL, an app store link and regional support
 * URLs, the last created empty so it starts non-null.
 */
namespace WellbeingMobile.Core.Services
{
    public class AppBootSettingsLinks : IAppBootSettingsLinks
    {
        public AppBootSettingsLinks()
        {
            SupportUrls = new AppBootSettingsSupportUrls();
        }

        public string AppStartupVideoUrl { get; set; }
        public IAppBootSettingsSupportUrls SupportUrls { get; set; }
        public string WellbeingAppStoreLink { get; set; }
    }
}
