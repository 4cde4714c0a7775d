/*
 * Asks for the current password before the change-password screen. Typing feeds CurrentPassword in
 * the view model. Each resulting change clears the error and enables the verify button only when
 * VerifyPasswordCommand can execute. Tapping verify swaps the button label for a spinner while the
 * command runs. It then either shows a check mark and navigates on, or restores the label and
 * shows an error.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.Account;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI
{
    public class VerifyCurrentPasswordFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IVerifyCurrentPasswordViewModel>
    {
        private PasswordTextInputLayout _currentPasswordLayout;
        private TextInputEditText _currentPasswordInputText;
        private ImageView _imgConfirm;
        private ProgressBar _pbSpinner;
        private Button _verifyPasswordButton;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.fragment_account_verifycurrentpassword, null);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetUpUI();
        }

        private void SetUpUI()
        {
            InitCommonUIElements(LanguageService.GetResourceString(StringKey.AccountManagementChangePassword));
            _currentPasswordLayout = View.FindViewById<PasswordTextInputLayout>(Resource.Id.currentPasswordLayout);
            _currentPasswordLayout.Hint = LanguageService.GetResourceString(StringKey.AccountManagementYourCurrentPasswordPlaceholder);
            _currentPasswordInputText = View.FindViewById<TextInputEditText>(Resource.Id.passwordInputText);
            Util.SetPasswordInputLayoutFont(_currentPasswordLayout, _currentPasswordInputText.Typeface);

            _currentPasswordInputText.AfterTextChanged += (sender, e) => ViewModel.CurrentPassword.Value = _currentPasswordInputText.Text;
            _imgConfirm = View.FindViewById<ImageView>(Resource.Id.imgConfirm);
            _pbSpinner = View.FindViewById<ProgressBar>(Resource.Id.pbSpinner);
            _verifyPasswordButton = View.FindViewById<Button>(Resource.Id.verifyPasswordButton);
            _verifyPasswordButton.Text = LanguageService.GetResourceString(StringKey.VerifyButton);
            _verifyPasswordButton.Click += async (sender, e) =>
            {
                // Clearing the label leaves the button empty so the spinner shows in its place
                // while verification is awaited.
                _verifyPasswordButton.Text = null;
                _pbSpinner.Visibility = ViewStates.Visible;
                await ViewModel?.VerifyPasswordCommand?.Execute();
                _pbSpinner.Visibility = ViewStates.Invisible;
                // IsCorrectPassword is read only after the command's task has completed.
                if (ViewModel.IsCorrectPassword)
                {
                    _imgConfirm.Visibility = ViewStates.Visible;
                    // A 250 ms pause keeps the check mark visible before navigating.
                    await System.Threading.Tasks.Task.Delay(250);
                    ViewModel.NavigateToChangePasswordCommand.Execute();
                    // Clearing the field runs AfterTextChanged, which sets CurrentPassword to an
                    // empty string; the resulting change clears any error and re-evaluates the
                    // button.
                    _currentPasswordInputText.Text = "";
                }
                else
                {
                    _verifyPasswordButton.Text = LanguageService.GetResourceString(StringKey.VerifyButton);
                    // The wrong-password error stays until the next CurrentPassword change clears
                    // it.
                    _currentPasswordLayout.Error = LanguageService.GetResourceString(StringKey.ErrorWrongPassword);
                }
            };
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);
            switch (e.PropertyName)
            {
                case nameof(ViewModel.CurrentPassword):
                    // Any edit removes the previous error before the button's enabled state is
                    // recomputed.
                    _currentPasswordLayout.Error = null;
                    if (ViewModel?.VerifyPasswordCommand?.CanExecute() == true)
                    {
                        _verifyPasswordButton.Enabled = true;
                    }
                    else
                    {
                        _verifyPasswordButton.Enabled = false;
                    }
                    break;
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            Util.FocusAndOpenKeyboard(_currentPasswordInputText);
        }

        public override void OnPause()
        {
            base.OnPause();
            Util.HideKeyboard(View);
        }
    }
}
