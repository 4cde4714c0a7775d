/*
 * Same layout and structure as the offline screen but with service-unavailable texts. Back is
 * disabled, and each resume reports a "Service Unavailable" screen view.
 */
using MvvmMobile.Core.Mvvm.Api;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using WellbeingMobile.Core;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI
{
    [Activity]
    public class ServiceUnavailableActivity : WellbeingActivityBase
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            BackButtonEnabled = false;
            // Shares activity_service_unavailable with OfflineActivity. Only the strings set below
            // tell the two screens apart.
            SetContentView(Resource.Layout.activity_service_unavailable);

            var mTxtWrong = FindViewById<TextView>(Resource.Id.txtWrong);
            mTxtWrong.Text = LanguageService.GetResourceString(Core.Models.StringKey.AccessLocationAirNoService);

            var mTxtwrongBody = FindViewById<TextView>(Resource.Id.txtWrongBody);
            mTxtwrongBody.Text = LanguageService.GetResourceString(Core.Models.StringKey.ErrorSomethingWentWrongBody);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // A null analytics service just skips tracking.
            IAnalyticsService analytics = Resolver.Resolve<IAnalyticsService>();
            if (analytics != null)
            {
                analytics.TrackScreenActivation("Service Unavailable");
            }
        }
    }
}
