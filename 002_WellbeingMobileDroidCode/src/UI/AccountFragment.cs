/*
 * Builds the account settings screen as a column of menu rows. Each row is found by id and filled
 * from localized strings and view-model values. SetUpUI runs once the view exists, because
 * SetOutMenuItem finds rows through the fragment's View. It also wires row clicks and the consent
 * switch to view-model commands. ViewModel_PropertyChanged then keeps row subtitles and the switch
 * in step with later view-model changes. The cached fields are therefore only usable after SetUpUI
 * has run.
 */
using System.ComponentModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.Account;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;
using Color = Android.Graphics.Color;

namespace WellbeingMobile.Droid.Code.UI
{
    public class AccountFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IAccountViewModel>
    {
        /// <summary>
        /// Each row's container, title and subtitle are cached in fields so
        /// ViewModel_PropertyChanged can update them without looking them up again.
        /// </summary>
        private View _emailView;
        private TextView _emailTitle;
        private TextView _emailSubtitle;

        private View _advertisingConsentView;
        private TextView _advertisingConsentTitle;
        private TextView _advertisingConsentSubtitle;
        /// <summary>
        /// Switch inside the advertising consent row; its checked state mirrors
        /// AcceptAdvertisingMail.
        /// </summary>
        private Switch _switcher;

        private View _nameView;
        private TextView _nameTitle;
        private TextView _nameSubtitle;

        private View _localeView;
        private TextView _localeTitle;
        private TextView _localeSubtitle;

        private View _changePasswordView;
        private TextView _changePasswordTitle;
        private TextView _changePasswordSubtitle;

        private View _logoutView;
        private TextView _logoutTitle;
        private TextView _logoutSubtitle;

        private View _deleteAccountView;
        private TextView _deleteAccountSubtitle;
        private TextView _deleteAccountTitle;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflated with a null root, so layout parameters from the container are not applied
            // to the returned view.
            return inflater.Inflate(Resource.Layout.fragment_account, null);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Runs here rather than in OnCreateView because SetOutMenuItem reads the fragment's
            // View, which is only set after OnCreateView returns.
            SetUpUI();
        }

        private void SetUpUI()
        {
            InitCommonUIElements(LanguageService.GetResourceString(StringKey.AccountTitle));

            // Gray resolved once from the color resource and reused for the read-only email and
            // consent subtitles.
            var faintGray = new Color(ContextCompat.GetColor(Context, Resource.Color._6c7281));

            SetOutMenuItem(Resource.Id.emailView, out _emailView, out _emailTitle, out _emailSubtitle);
            // The email row is disabled and its edit icon hidden, so the address is display-only;
            // an email that arrives later is filled in by ViewModel_PropertyChanged.
            _emailView.Enabled = false;
            _emailTitle.Text = LanguageService.GetResourceString(StringKey.AccountManagementEmailPlaceholder);
            _emailSubtitle.SetTextColor(faintGray);
            _emailSubtitle.Text = ViewModel?.UserEmail;
            View emailEditIcon = _emailView.FindViewById<View>(Resource.Id.editIcon);
            emailEditIcon.Visibility = ViewStates.Gone;

            SetOutMenuItem(Resource.Id.advertisingConsentView, out _advertisingConsentView, out _advertisingConsentTitle, out _advertisingConsentSubtitle);
            // The consent row itself is disabled and only its switch takes input; its title is
            // hidden so the localized checkbox text in the subtitle stands alone at 14 dip.
            _advertisingConsentView.Enabled = false;

            _advertisingConsentTitle.Visibility = ViewStates.Gone;
            _advertisingConsentSubtitle.SetTextColor(faintGray);
            _advertisingConsentSubtitle.SetTextSize(Android.Util.ComplexUnitType.Dip, 14);
            _advertisingConsentSubtitle.Text = LanguageService.GetResourceString(StringKey.PrivacyAndTermsCheckbox);
            _switcher = _advertisingConsentView.FindViewById<Switch>(Resource.Id.switcher);
            _switcher.Visibility = ViewStates.Visible;

            // Each toggle passes the switch's new checked state to
            // UpdateAdvertisingMailConsentCommand.
            _switcher.CheckedChange += async (sender, e) => await ViewModel?.UpdateAdvertisingMailConsentCommand?.Execute(((sender as Switch).Checked));

            SetOutMenuItem(Resource.Id.nameView, out _nameView, out _nameTitle, out _nameSubtitle);
            _nameTitle.Text = LanguageService.GetResourceString(StringKey.AccountManagementName);
            _nameSubtitle.Text = ViewModel?.UserName;
            _nameView.Click += (sender, e) => ViewModel?.NavigateToChangeNameCommand?.Execute();

            SetOutMenuItem(Resource.Id.localeView, out _localeView, out _localeTitle, out _localeSubtitle);
            _localeTitle.Text = LanguageService.GetResourceString(StringKey.AccountManagementCountry);
            _localeView.Click += (sender, e) => ViewModel?.NavigateToChangeLocaleCommand?.Execute();
            _localeSubtitle.Text = ViewModel?.CountryName;

            SetOutMenuItem(Resource.Id.changePasswordView, out _changePasswordView, out _changePasswordTitle, out _changePasswordSubtitle);
            // For the password, logout and delete rows the title is hidden and the localized label
            // goes in the subtitle instead.
            _changePasswordTitle.Visibility = ViewStates.Gone;
            _changePasswordSubtitle.Text = LanguageService.GetResourceString(StringKey.AccountManagementChangePassword);
            _changePasswordView.Click += (sender, e) => ViewModel?.NavigateToVerifyCurrentPasswordCommand?.Execute();

            SetOutMenuItem(Resource.Id.logoutView, out _logoutView, out _logoutTitle, out _logoutSubtitle);
            _logoutTitle.Visibility = ViewStates.Gone;
            _logoutSubtitle.Text = LanguageService.GetResourceString(StringKey.ProfileLogOut);
            _logoutView.Click += (sender, e) => ViewModel?.LogOutCommand?.Execute();

            SetOutMenuItem(Resource.Id.deleteAccountView, out _deleteAccountView, out _deleteAccountTitle, out _deleteAccountSubtitle);
            _deleteAccountTitle.Visibility = ViewStates.Gone;
            _deleteAccountSubtitle.Text = LanguageService.GetResourceString(StringKey.DeleteAccountButton);
            _deleteAccountView.Click += (s, e) => ViewModel?.DeleteAccountCommand?.Execute();
        }

        /// <summary>
        /// Finds the row under the fragment's root view and returns it with its title and subtitle
        /// through out parameters. It also sets horizontal padding of 24 dp converted to pixels,
        /// with no vertical padding. At a density of 2.0 that is 48 px on each side.
        /// </summary>
        private void SetOutMenuItem(int resourceId, out View menuItem, out TextView title, out TextView subtitle)
        {
            menuItem = View.FindViewById<View>(resourceId);
            title = menuItem.FindViewById<TextView>(Resource.Id.title);
            subtitle = menuItem.FindViewById<TextView>(Resource.Id.subtitle);
            var padding = (int)(24 * Resources.DisplayMetrics.Density);
            menuItem.SetPadding(padding, 0, padding, 0);
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The base handler runs first; only the property names below update cached views, and
            // any other name is ignored here.
            base.ViewModel_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case nameof(ViewModel.IsInitialized):
                    // IsInitialized turning false leaves the rows as they are; turning true
                    // reloads email and name only, while country and consent rely on their own
                    // cases.
                    if (!ViewModel.IsInitialized)
                    {
                        return;
                    }
                    _emailSubtitle.Text = ViewModel.UserEmail;
                    _nameSubtitle.Text = ViewModel.UserName;
                    break;
                case nameof(ViewModel.UserName):
                    _nameSubtitle.Text = ViewModel.UserName;
                    break;
                case nameof(ViewModel.UserEmail):
                    _emailSubtitle.Text = ViewModel.UserEmail;
                    break;
                case nameof(ViewModel.CountryName):
                    _localeSubtitle.Text = ViewModel.CountryName;
                    break;
                case nameof(ViewModel.AcceptAdvertisingMail):
                    // Assigning Checked raises the switch's CheckedChange when the value differs,
                    // so this also runs the consent command with the new value.
                    _switcher.Checked = ViewModel.AcceptAdvertisingMail;
                    break;
            }
        }
    }
}
