/*
 * Collects a new password and its confirmation, pushing each edit into the view model and showing
 * delayed validation messages. Each field owns a TimerInvoker, built with a callback that sets
 * that field's helper text, a condition on the view model's Ok status, 2000 and false. Every
 * change to a field clears its message and calls AutoResetOrStop on its timer. The save button's
 * enabled state follows SaveChangesCommand.CanExecute after every property change.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.Account;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI
{
    public class ChangePasswordFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IChangePasswordViewModel>
    {
        private TextInputLayout _newPasswordLayout;
        private TextInputEditText _newPasswordInputText;
        /// <summary>
        /// Timer for the new-password requirement message; its condition holds only while
        /// IsNewPasswordOkStatus is false.
        /// </summary>
        private TimerInvoker _newPasswordInvalidTimerInvoker;

        private TextInputLayout _newPasswordConfirmedLayout;
        private TextInputEditText _newPasswordConfirmedInputText;
        /// <summary>
        /// Counterpart for the confirmation field, whose condition checks
        /// IsNewPasswordConfirmedOkStatus.
        /// </summary>
        private TimerInvoker _newPasswordConfirmedInvalidTimerInvoker;

        private Button _saveChangesButton;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.fragment_account_change_password, null);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetUpUI();
        }

        private void SetUpUI()
        {
            InitCommonUIElements(LanguageService.GetResourceString(StringKey.AccountManagementChangePassword));

            _newPasswordLayout = View.FindViewById<TextInputLayout>(Resource.Id.newPasswordLayout);
            _newPasswordLayout.Hint = LanguageService.GetResourceString(StringKey.AccountManagementNewPasswordPlaceholder);
            _newPasswordInputText = View.FindViewById<TextInputEditText>(Resource.Id.newPasswordInputText);
            // Gives the layout the input's typeface through Util.SetPasswordInputLayoutFont; both
            // password fields get the same treatment.
            Util.SetPasswordInputLayoutFont(_newPasswordLayout, _newPasswordInputText.Typeface);
            _newPasswordInputText.AfterTextChanged += (sender, e) => ViewModel.NewPassword.Value = _newPasswordInputText.Text;
            _newPasswordInvalidTimerInvoker = new TimerInvoker(
                delegate
                {
                    // The callback sets the helper text through RunOnUiThread so the view is
                    // touched on the UI thread; when Activity is null the message is skipped.
                    Activity?.RunOnUiThread(delegate
                    {
                        _newPasswordLayout.HelperText = LanguageService.GetResourceString(StringKey.ErrorPasswordReq);
                    });
                },
                () => ViewModel.IsNewPasswordOkStatus == false,
                2000d,
                false);

            _newPasswordConfirmedLayout = View.FindViewById<TextInputLayout>(Resource.Id.newPasswordConfirmedLayout);
            _newPasswordConfirmedLayout.Hint = LanguageService.GetResourceString(StringKey.AccountManagementConfirmNewPasswordPlaceholder);
            _newPasswordConfirmedInputText = View.FindViewById<TextInputEditText>(Resource.Id.newPasswordConfirmedInputText);
            Util.SetPasswordInputLayoutFont(_newPasswordConfirmedLayout, _newPasswordConfirmedInputText.Typeface);
            // The confirmation is assigned directly as a string, whereas the new password goes
            // through its Value property.
            _newPasswordConfirmedInputText.AfterTextChanged += (sender, e) => ViewModel.NewPasswordConfirmed = _newPasswordConfirmedInputText.Text;
            _newPasswordConfirmedInvalidTimerInvoker = new TimerInvoker(
                delegate
                {
                    Activity?.RunOnUiThread(delegate
                    {
                        _newPasswordConfirmedLayout.HelperText = LanguageService.GetResourceString(StringKey.AccountManagementChangePasswordWarning);
                    });
                },
                () => ViewModel.IsNewPasswordConfirmedOkStatus == false,
                2000d,
                false);

            _saveChangesButton = View.FindViewById<Button>(Resource.Id.saveChangesButton);
            _saveChangesButton.Text = LanguageService.GetResourceString(StringKey.SaveButton);
            _saveChangesButton.Click += async (sender, e) => await ViewModel?.SaveChangesCommand?.Execute();
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Enabled state is refreshed before the switch below, for every property name.
            if (ViewModel?.SaveChangesCommand?.CanExecute() == true)
            {
                _saveChangesButton.Enabled = true;
            }
            else
            {
                _saveChangesButton.Enabled = false;
            }

            switch (e.PropertyName)
            {
                case nameof(ViewModel.NewPassword):
                    _newPasswordLayout.HelperText = "";
                    // A new-password change clears both messages and calls AutoResetOrStop on both
                    // timers; a confirmation change touches only its own message and timer.
                    _newPasswordConfirmedLayout.HelperText = "";
                    _newPasswordInvalidTimerInvoker.AutoResetOrStop();
                    _newPasswordConfirmedInvalidTimerInvoker.AutoResetOrStop();
                    break;
                case nameof(ViewModel.NewPasswordConfirmed):
                    _newPasswordConfirmedLayout.HelperText = "";
                    _newPasswordConfirmedInvalidTimerInvoker.AutoResetOrStop();
                    break;
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            (ParentActivity as BottomNavigationActivity)?.HideBottomNavMenu();
            // Each resume focuses the new-password field and opens the keyboard; OnPause hides it
            // again.
            Util.FocusAndOpenKeyboard(_newPasswordInputText);
        }

        public override void OnPause()
        {
            base.OnPause();
            Util.HideKeyboard(View);
        }
    }
}
