/*
 * Displays an out-of-date message and an update button, with back disabled. Tapping the button
 * opens the store link from the boot settings through the platform service.
 */
using MvvmMobile.Core.Mvvm.Api;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI
{
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class ForceUpdateActivity : WellbeingActivityBase
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Cleared right after base.OnCreate, as on the offline and service-unavailable
            // screens.
            BackButtonEnabled = false;
            SetContentView(Resource.Layout.activity_forced_update);

            FindViewById<TextView>(Resource.Id.lbl_heading).Text = LanguageService.GetResourceString(Core.Models.StringKey.ForcedUpgradeOutOfDate);

            var btnUpdate = FindViewById<Button>(Resource.Id.btn_update);
            btnUpdate.Text = LanguageService.GetResourceString(Core.Models.StringKey.UpdateNowButton);
            btnUpdate.Click += (sender, e) =>
            {
                // The services and the link are resolved on each tap rather than at creation, so
                // the button reads the boot settings as they are at the moment it is pressed.
                var appDataService = Resolver.Resolve<IAppDataService>();
                var UrlToLaunch = appDataService.BootSettings.Links.WellbeingAppStoreLink;
                var platformService = Resolver.Resolve<IPlatformService>();
                platformService.OpenUrl(UrlToLaunch);
            };
        }
    }
}
