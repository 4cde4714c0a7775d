/*
 * Builds the profile menu from a fixed set of rows in the fragment layout, each filled with a
 * localized title, a tinted icon and a click handler that runs a command. Rows are filled only
 * when the view model reports a change to EmailUsEnabled or VoiceAssistantEnabled, and both
 * current flags are then passed to SetListItems. The web shop row reads WebShopLinkEnabled
 * straight from the view model at that moment. Because SetListItems can run many times, each
 * handler is attached only if the row has none yet. OnResume marks the profile entry as active in
 * the bottom navigation.
 */
using Android.Graphics;
using Android.OS;
using Android.Views;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.Profile;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;
using Util = WellbeingMobile.Droid.Code.Common.Helpers.Util;

namespace WellbeingMobile.Droid.Code.UI
{
    public class ProfileFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IProfileViewModel>
    {
        #region Methods
        /// <summary>
        /// Returns a new instance with no arguments bundle.
        /// </summary>
        public static ProfileFragment GetInstance()
        {
            return new ProfileFragment();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            return inflater.Inflate(Resource.Layout.fragment_profile, null);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetUpUI();
        }

        public override void OnResume()
        {
            base.OnResume();
            (ParentActivity as BottomNavigationActivity)?.SetActiveMenuIcon(BottomNavigationActivity.MenuItem.Profile);
        }

        protected override void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            // Notifications can arrive while there is no view, and the rows cannot be looked up
            // then.
            if (View == null)
                return;

            switch (e.PropertyName)
            {
                case nameof(ViewModel.EmailUsEnabled):
                case nameof(ViewModel.VoiceAssistantEnabled):
                    // A change to either flag refreshes all rows, using the current value of both
                    // flags.
                    SetListItems(ViewModel.EmailUsEnabled, ViewModel.VoiceAssistantEnabled);
                    break;
            }
        }

        private void SetUpUI()
        {
            // Only the heading is set here; the rows wait for the first flag notification.
            View.FindViewById<Android.Widget.TextView>(Resource.Id.tvProfile).Text =
                LanguageService.GetResourceString(StringKey.AccountManagementProfile);
        }

        private void SetListItems(bool emailUsEnabled, bool voiceAssistantEnabled)
        {
            SetOutListItem(Resource.Id.profile_account,
                           out var profileAccount,
                           out var profileAccountTitle,
                           out var profileAccountIcon);
            profileAccountTitle.Text = LanguageService.GetResourceString(StringKey.ProfileYourAccount);
            profileAccountIcon.SetImageResource(Resource.Drawable.ic_userprofile);
            // One tint is resolved once and applied to every row icon.
            var tintColor = Util.GetColor(Context, Resource.Color.colorIconPrimary);
            profileAccountIcon.SetColorFilter(tintColor, PorterDuff.Mode.SrcAtop);
            // SetListItems runs on each flag change, so this guard, repeated for every row, stops
            // click handlers from stacking up.
            if (!profileAccount.HasOnClickListeners)
            {
                profileAccount.Click += (sender, e) =>
                {
                    ViewModel?.ProfileCommand?.Execute();
                };
            }

            SetOutListItem(Resource.Id.profile_voice_assistant,
                           out var profileVoiceAssistant,
                           out var profileVoiceAssistantTitle,
                           out var profileVoiceAssistantIcon);
            // A hidden row keeps any click handler attached earlier, and the handler takes effect
            // again once the row is visible.
            if (voiceAssistantEnabled)
            {
                profileVoiceAssistant.Visibility = ViewStates.Visible;
                profileVoiceAssistantTitle.Text =
                    LanguageService.GetResourceString(StringKey.GoogleAssistantHeader);
                profileVoiceAssistantIcon.SetImageResource(Resource.Drawable.ic_voice_assitant);
                profileVoiceAssistantIcon.SetColorFilter(tintColor, PorterDuff.Mode.SrcAtop);
                if (!profileVoiceAssistant.HasOnClickListeners)
                {
                    profileVoiceAssistant.Click += (sender, e) =>
                    {
                        ViewModel?.VoiceAssistantCommand?.Execute();
                    };
                }
            }
            else
            {
                profileVoiceAssistant.Visibility = ViewStates.Gone;
            }

            SetOutListItem(Resource.Id.profile_faq,
                           out var profileFaq,
                           out var profileFaqTitle,
                           out var profileFaqIcon);
            // The FAQ row is set visible on every call, while the account, support and settings
            // rows never change visibility here.
            profileFaq.Visibility = ViewStates.Visible;
            profileFaqTitle.Text = LanguageService.GetResourceString(StringKey.MenuItemFAQ);
            profileFaqIcon.SetImageResource(Resource.Drawable.ic_faq);
            profileFaqIcon.SetColorFilter(tintColor, PorterDuff.Mode.SrcAtop);
            if (!profileFaq.HasOnClickListeners)
            {
                profileFaq.Click += (sender, e) =>
                {
                    ViewModel?.FaqCommand?.Execute();
                };
            }

            SetOutListItem(Resource.Id.profile_support,
                           out var profileSupport,
                           out var profileSupportTitle,
                           out var profileSupportIcon);
            profileSupportTitle.Text = LanguageService.GetResourceString(StringKey.ProfileSytavioSupport);
            profileSupportIcon.SetImageResource(Resource.Drawable.ic_call);
            profileSupportIcon.SetColorFilter(tintColor, PorterDuff.Mode.SrcAtop);
            if (!profileSupport.HasOnClickListeners)
            {
                profileSupport.Click += (sender, e) =>
                {
                    // Support goes through SharedServices rather than this fragment's view model.
                    SharedServices?.SupportCommand?.Execute();
                };
            }

            SetOutListItem(Resource.Id.profile_email_us,
                           out var profileEmailUs,
                           out var profileEmailUsTitle,
                           out var profileEmailUsIcon);
            if (emailUsEnabled)
            {
                profileEmailUs.Visibility = ViewStates.Visible;
                profileEmailUsTitle.Text = LanguageService.GetResourceString(StringKey.ProfileEmailUs);
                profileEmailUsIcon.SetImageResource(Resource.Drawable.ic_email);
                profileEmailUsIcon.SetColorFilter(tintColor, PorterDuff.Mode.SrcAtop);
                if (!profileEmailUs.HasOnClickListeners)
                {
                    profileEmailUs.Click += (sender, e) =>
                    {
                        ViewModel?.EmailUsCommand?.Execute();
                    };
                }
            }
            else
            {
                profileEmailUs.Visibility = ViewStates.Gone;
            }

            SetOutListItem(Resource.Id.profile_shop,
                    out var profileShop,
                    out var profileShopTitle,
                    out var profileShopIcon);
            // Unlike the other two optional rows, this flag is not a parameter. It is read only
            // when one of the other two flags changes, so a change to WebShopLinkEnabled alone
            // does not rerun this method.
            if (ViewModel.WebShopLinkEnabled)
            {
                profileShop.Visibility = ViewStates.Visible;
                profileShopTitle.Text = LanguageService.GetResourceString(StringKey.MenuItemWebshop);
                profileShopIcon.SetImageResource(Resource.Drawable.ic_shopping);
                profileShopIcon.SetColorFilter(tintColor, PorterDuff.Mode.SrcAtop);
                if (!profileShop.HasOnClickListeners)
                {
                    profileShop.Click += (sender, e) =>
                    {
                        ViewModel?.WebShopCommand?.Execute();
                    };
                }
            }
            else
            {
                profileShop.Visibility = ViewStates.Gone;
            }

            SetOutListItem(Resource.Id.profile_settings,
                           out var profileSettings,
                           out var profileSettingsTitle,
                           out var profileSettingsIcon);
            profileSettingsTitle.Text = LanguageService.GetResourceString(StringKey.SettingsHeader);
            profileSettingsIcon.SetImageResource(Resource.Drawable.ic_settings);
            profileSettingsIcon.SetColorFilter(tintColor, PorterDuff.Mode.SrcAtop);
            if (!profileSettings.HasOnClickListeners)
            {
                profileSettings.Click += (sender, e) =>
                {
                    ViewModel?.SettingsCommand?.Execute();
                };
            }
        }

        /// <summary>
        /// Finds a row by id along with its tvTitle and ivIcon children, and sets the row's
        /// horizontal padding. The out parameters let every row be set up with the same steps.
        /// </summary>
        private void SetOutListItem(int resourceId, out View listItem, out Android.Widget.TextView title,
                                    out Android.Widget.ImageView icon)
        {
            // The row is found in the fragment view, and its title and icon are then looked up
            // inside that row, so every row layout can reuse the same child ids.
            listItem = View.FindViewById<View>(resourceId);
            title = listItem.FindViewById<Android.Widget.TextView>(Resource.Id.tvTitle);
            icon = listItem.FindViewById<Android.Widget.ImageView>(Resource.Id.ivIcon);
            // Converts 24 dp to pixels, with the cast truncating the result. For example, density
            // 2.0 gives 48 px and density 2.625 gives 63 px. Top and bottom padding are set to 0.
            var paddingValue = (int)(24f * Resources.DisplayMetrics.Density);
            listItem.SetPadding(paddingValue, 0, paddingValue, 0);
        }
        #endregion
    }
}
