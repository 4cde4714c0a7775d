using Android.OS;
using Android.Views;
using Android.Widget;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.Settings;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.Settings
{
    /// <summary>
    /// Data privacy screen: a short explanation, a row that opens the privacy policy and a row that
    /// deletes the account. The delete command asks for confirmation itself and runs only once the
    /// view model has confirmed the login.
    /// </summary>
    public class DataPrivacyFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IDataPrivacyViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.fragment_data_privacy, null);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetUpUI();
        }

        private void SetUpUI()
        {
            InitCommonUIElements(LanguageService.GetResourceString(StringKey.PrivacyPolicyTitle));

            View.FindViewById<TextView>(Resource.Id.lblPrivacyHeader).Text =
                LanguageService.GetResourceString(StringKey.PrivacyPolicyHeader);
            View.FindViewById<TextView>(Resource.Id.lblPrivacyBody).Text =
                LanguageService.GetResourceString(StringKey.PrivacyPolicyProcessDataBody);

            SetOutMenuItem(Resource.Id.privacyPolicyView, out var privacyPolicyView, out var privacyPolicyTitle);
            privacyPolicyTitle.Text = LanguageService.GetResourceString(StringKey.ProfilePrivacyPolicy);
            // The link command is async; its task is not awaited here, errors stay with the
            // command.
            privacyPolicyView.Click += (sender, e) => ViewModel?.DataPrivacyLinkCommand?.Execute();

            SetOutMenuItem(Resource.Id.deleteAccountView, out var deleteAccountView, out var deleteAccountTitle);
            deleteAccountTitle.Text = LanguageService.GetResourceString(StringKey.DeleteAccountButton);
            deleteAccountView.Click += (sender, e) => ViewModel?.DeleteAccountCommand?.Execute();
        }

        /// <summary>
        /// Looks up a row and its title; the subtitle of the shared row layout is not used here.
        /// </summary>
        private void SetOutMenuItem(int resourceId, out View menuItem, out TextView title)
        {
            menuItem = View.FindViewById<View>(resourceId);
            title = menuItem.FindViewById<TextView>(Resource.Id.title);
            menuItem.FindViewById<TextView>(Resource.Id.subtitle).Visibility = ViewStates.Gone;
            var padding = (int)(24 * Resources.DisplayMetrics.Density);
            menuItem.SetPadding(padding, 0, padding, 0);
        }
    }
}
