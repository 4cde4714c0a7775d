/*
 * Runs the reset-password screen in two states. The default state shows the email field,
 * instructions and a reset button. The success state hides the field, shows the link-sent text and
 * turns the button into a sign-in action that navigates back. Email text is pushed into the view
 * model on edit and on losing focus. The reset button is enabled only when the view model allows a
 * reset and the email is valid. A spinner covers the server call. The typed email is saved in
 * instance state under "EmailSign" and written back into the view model on restore.
 */
using System;
using Android.OS;
using Android.Content;
using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Google.Android.Material.TextField;

using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels.Account;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.Controls;
using WellbeingMobile.Droid.Code.Utilities;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Droid.Code.Common.Helpers;

namespace WellbeingMobile.Droid.Code.UI.Account
{
    /// <summary>
    /// Portrait only, with orientation and screen-size changes handled so the activity is not
    /// recreated.
    /// </summary>
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,	
              ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ResetPasswordActivity : WellbeingActivityBase<IResetPasswordViewModel>
    {
        TextView _instructionsText;

        TextInputLayout _emailLayout;
        EditTextWithClearButton _emailBox;

        Button _resetPasswordButton;

        ProgressBar _spnResetting;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Clearing the success flag before building the UI makes each new instance open in the
            // request state, whatever the view model held.
            ViewModel.ResetPasswordSuccess = false;
            SetContentView(Resource.Layout.activity_reset_password);
            SetupUI();
        }

        protected override void OnResume()
        {
            base.OnResume();
            EnableBackButton(true);
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            if (_emailBox != null)
            {
                // The email text is stored only when the box exists, and the base save call also
                // sits inside this check.
                outState.PutString("EmailSign", _emailBox.Text);
                base.OnSaveInstanceState(outState);
            }
        }

        protected override void OnRestoreInstanceState(Bundle aSavedInstanceState)
        {
            // The restore goes to the view model rather than the box. The base restore method is
            // not called.
            ReadSavedInstance(aSavedInstanceState);
        }


        void ReadSavedInstance(Bundle aSavedInstanceState)
        {
            ViewModel.Email.Value = aSavedInstanceState.GetString("EmailSign");
        }
        #region Observers

        protected override void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case nameof(ViewModel.Email):
                    {
                        // A null helper text removes the warning when the email is valid.
                        this._emailLayout.HelperText = ViewModel.Email.IsValid ? null :
                                                       LanguageService.GetResourceString(StringKey.LoginInvalidEmailWarning);
                        UpdateEnablingPasswordButton();
                        break;
                    }

                case nameof(ViewModel.ResetPasswordCommandEnabled): UpdateEnablingPasswordButton(); break;

                case nameof(ViewModel.IsConnectingToServer):
                    {
                        // When connecting ends, the back button is re-enabled and the spinner
                        // hidden. While connecting, the button text is blanked so the spinner
                        // shows alone.
                        if (ViewModel.IsConnectingToServer == false)
                        {
                            EnableBackButton(!ViewModel.IsConnectingToServer);
                            _spnResetting.Visibility = ViewStates.Invisible;
                        }
                        else
                        {
                            _spnResetting.Visibility = ViewStates.Visible;
                            _resetPasswordButton.Text = "";
                        }
                        break;
                    }

                case nameof(ViewModel.ResetPasswordSuccess):
                    {
                        // A true flag switches to the success layout, and any other value switches
                        // back to the defaults.
                        if (ViewModel.ResetPasswordSuccess == true) ShowResetPasswordSuccess();
                        else ShowDefaults();
                        break;
                    }
            }
        }



        protected override void ViewModel_NotificationToUser(object aSender, NotificationToUser aNote)
        {
            // Error messages are shown under the email field and still passed on to the base
            // handler.
            if (aNote.Type == NotificationType.Error)
            {
                var errMsg = LanguageService.GetResourceString(aNote.Message, aNote.ExtraArgs);
                this._emailLayout.Error = errMsg;
            }

            base.ViewModel_NotificationToUser(aSender, aNote);
        }
        #endregion
        #region Private Methods

        void ShowDefaults()
        {
           
            _emailLayout.Visibility = ViewStates.Visible;
            // Text is set from resource IDs here, rather than the resolved strings used in
            // SetupUI.
            _instructionsText.SetText(LanguageService.GetResourceID(StringKey.LoginResetPasswordBody));
            _resetPasswordButton.SetText(LanguageService.GetResourceID(StringKey.LoginResetPasswordButton1));
        }

        void ShowResetPasswordSuccess()
        {
            
            // Invisible keeps the field's space, so the text and button do not move when it is
            // hidden.
            _emailLayout.Visibility = ViewStates.Invisible;
            _instructionsText.SetText(LanguageService.GetResourceID(StringKey.LoginResetPasswordLinkBody));
            _resetPasswordButton.SetText(LanguageService.GetResourceID(StringKey.SigninButton));
        }

        void UpdateEnablingPasswordButton()
        {
            // Both conditions are needed: the command must be allowed and the current email must
            // be valid.
            _resetPasswordButton.Enabled = ViewModel.ResetPasswordCommandEnabled && ViewModel.Email.IsValid;
        }


        private void SetupUI()
        {
            InitCommonUIElements();

            var heading = this.FindViewById<TextView>(Resource.Id.lblCenterToolBar);
            heading.Text = LanguageService.GetResourceString(StringKey.LoginResetPasswordHeader);

            _instructionsText = this.FindViewById<TextView>(Resource.Id.txtInstructions);
            _instructionsText.Text = LanguageService.GetResourceString(StringKey.LoginResetPasswordBody);

            _emailLayout = FindViewById<TextInputLayout>(Resource.Id.lblEmailHint);
            _emailLayout.Hint = LanguageService.GetResourceString(StringKey.LoginEmailPlaceholder);
            _emailBox = FindViewById<EditTextWithClearButton>(Resource.Id.txtUsername);

            // Losing focus also pushes the box text into the view model, in addition to the
            // per-edit push below.
            _emailBox.FocusChange += (object o, View.FocusChangeEventArgs arg) =>
            {
                if (arg.HasFocus == false) ViewModel.Email.Value = _emailBox.Text;
            };

            _emailBox.AfterTextChanged += (object o, Android.Text.AfterTextChangedEventArgs arg) =>

            {
                ViewModel.Email.Value = _emailBox.Text;
            };

            _resetPasswordButton = this.FindViewById<Button>(Resource.Id.btnResetPassword);
            _resetPasswordButton.Text = LanguageService.GetResourceString(StringKey.LoginResetPasswordButton1);
            _resetPasswordButton.Click += async (sender, e) =>
            {
                // After a successful reset, the button navigates back. Otherwise it only starts a
                // reset when one is allowed, hiding the keyboard first so it does not cover the
                // result.
                if (ViewModel.ResetPasswordSuccess)  ViewModel?.BackCommand?.Execute();
                
                else if (ViewModel.ResetPasswordCommandEnabled)
                {
                    Util.HideKeyboard(FindViewById<View>(Resource.Id.MainView));
                    await ViewModel.ResetPasswordCommand?.Execute(); 
                }
            };
             
            _spnResetting = FindViewById<ProgressBar>(Resource.Id.spnResetPassword);

            // The default texts are applied once the button and the instructions view exist.
            ShowDefaults();
        }
        #endregion
    }
}
