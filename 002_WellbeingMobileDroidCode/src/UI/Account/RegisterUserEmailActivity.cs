/*
 * Runs the registration step that collects an email address and its confirmation. Each text change
 * in the two boxes is written straight into the view model's Email and EmailConfirm values. The
 * view model answers by raising error-string and NextButtonEnabled changes, which this screen
 * copies into the fields' helper text and the Next button. The previous, exit and next buttons
 * only run the matching view-model commands. OnCreate restores values already held by the view
 * model after the handlers are attached.
 */
using Android.OS;
using Android.App;
using Android.Runtime;
using Android.Widget;

using Google.Android.Material.TextField;

using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels.Account;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.Controls;
using WellbeingMobile.Droid.Code.Utilities;


namespace WellbeingMobile.Droid.Code.UI.Account
{
    /// <summary>
    /// Portrait only. Declaring orientation and screen-size changes as handled keeps Android from
    /// recreating the activity on rotation.
    /// </summary>
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
              ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class RegisterUserEmailActivity : WellbeingActivityBase<IRegisterUserEmailViewModel>
    {
        TextView _lblHeading;

        TextInputLayout _email1Layout;
        EditTextWithClearButton _email1Box;

        TextInputLayout _email2Layout;
        EditTextWithClearButton _email2Box;

        ImageButton _btnPrev;
        ImageButton _btnExit;
        Button _btnNext;


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_register_user_email);
            SetupUI();

            // The initial enabled state is copied here, because change events raised before this
            // point are not seen by this screen.
            _btnNext.Enabled = ViewModel.NextButtonEnabled;

            if (!string.IsNullOrWhiteSpace(ViewModel.Email.Value))
            {
                _email1Box.Text = ViewModel.Email.Value;
            }

            if (!string.IsNullOrWhiteSpace(ViewModel.EmailConfirm.Value))
            {
                _email2Box.Text = ViewModel.EmailConfirm.Value;
            }
        }

        /// <summary>
        /// Each of the three properties has its own check, and every other property name is ignored
        /// here. The base handler is not called.
        /// </summary>
        protected override void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.EmailErrorString))
            {
                _email1Layout.HelperText = ViewModel.EmailErrorString;
            }

            if (e.PropertyName == nameof(ViewModel.EmailConfirmErrorString))
            {
                _email2Layout.HelperText = ViewModel.EmailConfirmErrorString;
            }

            if (e.PropertyName == nameof(ViewModel.NextButtonEnabled))
            {
                _btnNext.Enabled = ViewModel.NextButtonEnabled;
            }
        }

        private void SetupUI()
        {
            _email1Layout = FindViewById<TextInputLayout>(Resource.Id.lblEmail1Hint);
            _email1Box = FindViewById<EditTextWithClearButton>(Resource.Id.txtEmail1);
            _email1Layout.Hint = LanguageService.GetResourceString(StringKey.LoginEmailPlaceholder);

            // TextChanged fires on every edit, so the view model re-validates on each keystroke.
            _email1Box.TextChanged += (object o, Android.Text.TextChangedEventArgs arg) =>
            {
                ViewModel.Email.Value = _email1Box.Text;
            };

            _email2Layout = FindViewById<TextInputLayout>(Resource.Id.lblEmail2Hint);
            _email2Box = FindViewById<EditTextWithClearButton>(Resource.Id.txtEmail2);
            _email2Layout.Hint = LanguageService.GetResourceString(StringKey.AccountManagementConfirmEmailPlaceholder);

            _email2Box.TextChanged += (object o, Android.Text.TextChangedEventArgs arg) =>
            {
                // The confirmation box feeds EmailConfirm separately, and the view model reports
                // any mismatch through EmailConfirmErrorString.
                ViewModel.EmailConfirm.Value = _email2Box.Text;
            };

            _lblHeading = this.FindViewById<TextView>(Resource.Id.lblCenterToolBar);
            _lblHeading.Text = LanguageService.GetResourceString(StringKey.AccountManagementEmail);

            _btnExit = this.FindViewById<ImageButton>(Resource.Id.btnExit);
            // The null-conditional calls make the click do nothing when the view model or the
            // command is null.
            _btnExit.Click += (object o, System.EventArgs arg) =>
            {
                ViewModel?.CancelCommand?.Execute();
            };

            _btnPrev = this.FindViewById<ImageButton>(Resource.Id.btnPrev);
            _btnPrev.Click += (sender, e) =>
            {
                ViewModel?.PrevCommand?.Execute();
            };

            _btnNext = this.FindViewById<Button>(Resource.Id.btnNext);
            _btnNext.Text = LanguageService.GetResourceString(StringKey.NextButton);
            _btnNext.Click += (sender, e) =>
            {
                ViewModel?.NextCommand?.Execute();
            };
        }
    }
}
