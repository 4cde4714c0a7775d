/*
 * Shows the registration step where the user picks a country and then continues. Tapping the
 * country text runs NavigateToChangeLocaleCommand, and the Next button runs NextCommand. Property
 * notifications keep the button's enabled state and the country text in step with the view model,
 * after SetUpUI has set both from the view model's current values.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels.Account;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.Account
{
    [Activity(
        ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class RegisterUserLocaleActivity : WellbeingActivityBase<IRegisterUserLocaleViewModel>
    {
        private ImageButton _btnExit;
        private TextView _lblHeading;
        private TextView _lblBody;
        private TextView _txtCountry;
        private Button _btnNext;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.RegisterUser_Locale_View);
            SetUpUI();
        }

        protected override void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case nameof(ViewModel.IsValid):
                    // Next stays disabled until the view model reports IsValid as true.
                    _btnNext.Enabled = ViewModel.IsValid;
                    break;
                case nameof(ViewModel.SelectedCountry):
                    // With no selected country a prompt is shown. Otherwise the country's Name is
                    // used as a resource key for its localized text, the same lookup SetUpUI does.
                    _txtCountry.Text = ViewModel?.SelectedCountry == null
                        ? LanguageService.GetResourceString(StringKey.SelectRegionTitle)
                        : LanguageService.GetResourceString(ViewModel.SelectedCountry.Name);
                    break;
            }
        }

        private void SetUpUI()
        {
            _btnExit = FindViewById<ImageButton>(Resource.Id.btnExit);
            // Exit is shown only when no user is logged in.
            _btnExit.Visibility = ViewModel.IsUserLoggedIn ? ViewStates.Gone : ViewStates.Visible;
            _btnExit.Click += (o, arg) => { ViewModel?.CancelCommand?.Execute(); };
            var _btnPrev = FindViewById<ImageButton>(Resource.Id.btnPrevious);
            // Invisible rather than Gone, so the previous button still takes up its space and the
            // header does not shift.
            _btnPrev.Visibility = ViewStates.Invisible;

            _lblHeading = FindViewById<TextView>(Resource.Id.lblTitle);
            _lblHeading.Text = LanguageService.GetResourceString(ViewModel.HeadingKey);
            _lblBody = FindViewById<TextView>(Resource.Id.lblInstructions);
            _lblBody.Text = LanguageService.GetResourceString(ViewModel.DescriptionKey);
            _txtCountry = FindViewById<TextView>(Resource.Id.txtCountry);
            _txtCountry.Text = ViewModel?.SelectedCountry == null
                ? LanguageService.GetResourceString(StringKey.SelectRegionTitle)
                : LanguageService.GetResourceString(ViewModel.SelectedCountry.Name);
            _txtCountry.Click += (s, e) => { ViewModel?.NavigateToChangeLocaleCommand?.Execute(); };
            _btnNext = FindViewById<Button>(Resource.Id.btnNext);
            _btnNext.Text = LanguageService.GetResourceString(StringKey.NextButton);
            // Sets the initial state; later changes arrive through ViewModel_PropertyChanged.
            _btnNext.Enabled = ViewModel.IsValid;
            _btnNext.Click += (sender, e) => { ViewModel?.NextCommand?.Execute(); };
        }
    }
}
