/*
 * Shows a fragment whose title and body text come from the cloud explanation view model. The view
 * is inflated in OnCreateView and filled once in OnViewCreated through SetUpUI.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using WellbeingMobile.Core.ViewModels.Account;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.Account
{
    public class CloudExplanationFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, ICloudExplanationViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.wifi_explanation, null);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetUpUI();
        }

        private void SetUpUI()
        {
            InitCommonUIElements("", 0);

            // The texts are copied once when the view is created, so later changes to Header or
            // Body do not appear until the view is rebuilt.
            View.FindViewById<TextView>(Resource.Id.lblTitle).Text = ViewModel.Header;
            View.FindViewById<TextView>(Resource.Id.lblBody).Text = ViewModel.Body;
        }
    }
}
