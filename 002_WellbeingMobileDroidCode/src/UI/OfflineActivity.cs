/*
 * Offline notice that reuses the service-unavailable layout with offline texts and disables the
 * back button. It reports an "Offline" screen view to analytics each time it resumes.
 */
using MvvmMobile.Core.Mvvm.Api;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmMobile.Core.Mvvm;
using WellbeingMobile.Core;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Droid.Code.UI
{
    [Activity]
    public class OfflineActivity : WellbeingActivityBase
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            BackButtonEnabled = false;
            SetContentView(Resource.Layout.activity_service_unavailable);

            var mTxtWrong = FindViewById<TextView>(Resource.Id.txtWrong);
            mTxtWrong.Text = LanguageService.GetResourceString(Core.Models.StringKey.OfflineOffline);

            var mTxtwrongBody = FindViewById<TextView>(Resource.Id.txtWrongBody);
            mTxtwrongBody.Text = LanguageService.GetResourceString(Core.Models.StringKey.ErrorLostInternetConnection);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Tracking is skipped when no analytics service resolves, so a missing service does
            // not stop the screen from showing.
            IAnalyticsService analytics = Resolver.Resolve<IAnalyticsService>();
            if (analytics != null)
            {
                analytics.TrackScreenActivation("Offline");
            }
        }
    }
}
