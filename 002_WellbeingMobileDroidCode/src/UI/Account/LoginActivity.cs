/*
 * Runs the sign-in screen. Typing in the email and password boxes writes each value into the view
 * model. The view model's property-change events then drive the screen: field helper and error
 * text, the enabled state of the inputs, and a spinner that replaces the sign-in label while
 * connecting. Invalid-field and wrong-credential notifications become error text under the fields,
 * and other notifications go to the base class. A frame that can host a developer-settings
 * fragment is shown or hidden from IsShowingSubView and hidden again on resume and back. SetupUI
 * must run before any handler, because every handler uses the fields it assigns.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Webkit;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using FFImageLoading;

using Google.Android.Material.TextField;
using Google.Android.Material.Tabs;

using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels.Account;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.Controls;
using WellbeingMobile.Droid.Code.Utilities;
using MvvmMobile.Core.Common;


namespace WellbeingMobile.Droid.Code.UI.Account
{
    /// <summary>
    /// The screen is locked to portrait and opens with the soft keyboard visible. Because
    /// orientation and screen-size changes are declared as handled, Android does not recreate the
    /// activity for them.
    /// </summary>
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
              WindowSoftInputMode = SoftInput.StateVisible,
              ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class LoginActivity : WellbeingActivityBase<ILoginViewModel>
    {
        #region Member Variables

        /// <summary>
        /// HelperText here shows the live validity warning, while Error shows validation or server
        /// messages from notifications.
        /// </summary>
        TextInputLayout _emailLayout;
        private EditTextWithClearButton _emailBox;
        TextInputLayout _passwordLayout;
        private EditText _passwordBox;
        private TextView _lblResetPassword;
        private Button _resetPasswordButton;
        private Button _logInButton;
        ImageView _devMenuImg;
        /// <summary>
        /// This spinner is made visible while IsConnectingToServer is true, and the login button's
        /// text is blanked at the same time.
        /// </summary>
        ProgressBar _spnLoggingIn;
        /// <summary>
        /// This frame is also registered as FragmentContainerId in SetupUI, and its visibility
        /// follows IsShowingSubView.
        /// </summary>
        FrameLayout _devSettingsFragmentFrame;
        #endregion
        #region Life Cycle
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The layout must be inflated before SetupUI, because SetupUI finds every view by ID
            // in it.
            SetContentView(Resource.Layout.activity_login);
            SetupUI();
        }

        public override void OnBackPressed()
        {
            // Any open developer-settings frame is collapsed before the base back handling runs.
            ShowSubViewContainer(false);
            base.OnBackPressed();
        }



        protected override void OnResume()
        {
            base.OnResume();
            // Labels are refreshed and the developer frame is hidden each time the screen returns
            // to the foreground.
            UpdateTextLabels();
            ShowSubViewContainer(false);
            EnableBackButton(true);

            // The button's state is read directly here so it matches the view model on every
            // resume, not only after a change event.
            this._logInButton.Enabled = ViewModel.LoginCommandEnabled;

        }


        #endregion
        #region Observers

        /// <summary>
        /// Only one branch handles each event, chosen by the changed property's name.
        /// </summary>
        protected override void ViewModel_PropertyChanged(object aSender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(aSender, e);
            if (e.PropertyName == nameof(ViewModel.LoginCommandEnabled))
            {
                this._logInButton.Enabled = ViewModel.LoginCommandEnabled;
            }

            else if (e.PropertyName == nameof(ViewModel.IsConnectingToServer))
            {
                // While connecting, both fields, the reset label and the button are disabled. When
                // connecting ends, the button is re-enabled whatever LoginCommandEnabled is, and
                // the click handler checks that flag itself.
                _emailBox.Enabled = ! ViewModel.IsConnectingToServer;
                _passwordBox.Enabled = ! ViewModel.IsConnectingToServer;
                _lblResetPassword.Enabled = ! ViewModel.IsConnectingToServer;
                _logInButton.Enabled = ! ViewModel.IsConnectingToServer;
                
                if (ViewModel.IsConnectingToServer)
                {
                    _spnLoggingIn.Visibility = ViewStates.Visible;
                    _logInButton.Text = "";
                }
                else
                {
                    // Invisible rather than Gone keeps the spinner's layout space, so the button
                    // does not shift.
                    _spnLoggingIn.Visibility = ViewStates.Invisible;
                    _logInButton.Text = LanguageService.GetResourceString(StringKey.SigninButton);
                }
            }
            else if (e.PropertyName == nameof(ViewModel.Email))
            {
                // Any edit clears the earlier error, so only the validity helper text reflects the
                // current input.
                this._emailLayout.Error = "";

                if (ViewModel.Email.IsValid)
                {
                    this._emailLayout.HelperText = "";
                }
                else
                {
                    this._emailLayout.HelperText = LanguageService.GetResourceString(StringKey.LoginInvalidEmailWarning);
                }
            }
            else if (e.PropertyName == nameof(ViewModel.Password))
            {
                this._passwordLayout.Error = "";

                if (ViewModel.Password.IsValid)
                {
                    this._passwordLayout.HelperText = "";
                }
                else
                {
                    this._passwordLayout.HelperText = LanguageService.GetResourceString(StringKey.ErrorPasswordReq);
                }
            }
            else if (e.PropertyName == nameof(ViewModel.LoginSuccess))
            {
                if (ViewModel.LoginSuccess)
                {
                    // On a successful login, the fragment container is moved away from the
                    // developer-settings frame that SetupUI assigned.
                    this.FragmentContainerId = Int32.MinValue;
                }
            }
            else if (e.PropertyName == nameof(ViewModel.IsShowingSubView))
            {
                ShowSubViewContainer(ViewModel.IsShowingSubView);
            }
        }

        /// <summary>
        /// Invalid-property notes are matched to a field by comparing the sender with the view
        /// model's Email and Password objects by reference.
        /// </summary>
        protected override void ViewModel_NotificationToUser(object aSender, NotificationToUser aNote)
        {
            if (aNote.Type == NotificationType.InvalidProperty)
            {
                if (aSender == ViewModel.Email)
                {
                    this._emailLayout.Error = LanguageService.GetResourceString(aNote.Message, aNote.ExtraArgs);
                }

                if (aSender == ViewModel.Password)
                {
                    this._passwordLayout.Error = LanguageService.GetResourceString(aNote.Message, aNote.ExtraArgs);
                }
            }

            // Only the invalid-credentials error is handled entirely here. Every other
            // notification, including the InvalidProperty ones handled above, also goes to the
            // base handler.
            if (aNote.Type == NotificationType.Error && aNote.Message == StringKey.ErrorInvalidEmailOrPassword)
            {
                //  Show invalid message but no text - there is no text.
                this._emailLayout.Error = " ";
                // The message appears once, under the password field, while the email field just
                // shows the error state.
                this._passwordLayout.Error = LanguageService.GetResourceString(aNote.Message);
            }
            else
            {
                base.ViewModel_NotificationToUser(aSender, aNote);
            }
        }

        /// <summary>
        /// Gone removes the frame from the layout entirely, rather than only hiding it.
        /// </summary>
        private void ShowSubViewContainer(bool isShowing)
        {
            _devSettingsFragmentFrame.Visibility = isShowing ? ViewStates.Visible : ViewStates.Gone;
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Fills the toolbar heading, the reset-password label and the sign-in button text from the
        /// language service. SetupUI calls it last, and OnResume calls it again.
        /// </summary>
        void UpdateTextLabels()
        {
            var heading = this.FindViewById<TextView>(Resource.Id.lblCenterToolBar);
            heading.Text = LanguageService.GetResourceString(StringKey.LoginSigninHeader);

            TextView lblResetPassword;

            lblResetPassword = this.FindViewById<TextView>(Resource.Id.lblResetPassword);
            lblResetPassword.Text = LanguageService.GetResourceString(StringKey.LoginForgotPasswordBody);
            
            this._logInButton.Text = LanguageService.GetResourceString(StringKey.SigninButton);

#pragma warning disable 0219                              
            lblResetPassword = this.FindViewById<TextView>(Resource.Id.lblResetPassword);
#pragma warning restore 0219
            lblResetPassword.Text = LanguageService.GetResourceString(StringKey.LoginForgotPasswordBody);
        }

        /// <summary>
        /// InitCommonUIElements runs first. _logInButton must be assigned before the final
        /// UpdateTextLabels call, which sets that button's text.
        /// </summary>
        private void SetupUI()
        {
            this.InitCommonUIElements();

            this._emailLayout = FindViewById<TextInputLayout>(Resource.Id.lblEmailHint);
            this._emailLayout.Hint = LanguageService.GetResourceString(StringKey.LoginEmailPlaceholder);
            this._emailBox = this.FindViewById<EditTextWithClearButton>(Resource.Id.txtUsername);
            // Every edit copies the full box text into Email.Value. A resulting Email change event
            // then refreshes the helper text.
            this._emailBox.AfterTextChanged += (object o, Android.Text.AfterTextChangedEventArgs arg) =>
            {
                ViewModel.Email.Value = _emailBox.Text;
            };
            // Focusing the email box at start pairs with the StateVisible soft-input mode, so
            // typing can begin at once.
            _emailBox.RequestFocus(); 

            this._passwordLayout = FindViewById<TextInputLayout>(Resource.Id.lblPasswordHint);
            this._passwordLayout.Hint = LanguageService.GetResourceString(StringKey.LoginPasswordPlaceholder);
            this._passwordBox = this.FindViewById<EditText>(Resource.Id.editTxtPassword);
            // The password layout's font is made to match the typeface of the password box.
            Util.SetPasswordInputLayoutFont(_passwordLayout, _passwordBox.Typeface);
            this._passwordBox.AfterTextChanged += (object o, Android.Text.AfterTextChangedEventArgs arg) =>
            {
                ViewModel.Password.Value = _passwordBox.Text;
            };

            this._logInButton = this.FindViewById<Button>(Resource.Id.btnLogin);
            this._logInButton.Text = LanguageService.GetResourceString(StringKey.SigninButton);
            // When login is allowed, the click runs LoginCommand. Otherwise, if neither field has
            // focus, it moves focus to the email box so the user is led to the missing input.
            this._logInButton.Click += (sender, e) =>
            {
                if (ViewModel.LoginCommandEnabled)
                {
                    ViewModel.LoginCommand?.Execute();
                }
                else if (! _emailBox.HasFocus && ! _passwordBox.HasFocus)
                {
                    this._emailBox.RequestFocus();
                }
            };


            // Both the reset button and the reset label below run the same ForgotLoginCommand.
            this._resetPasswordButton = this.FindViewById<Button>(Resource.Id.btnResetPassword);
            this._resetPasswordButton.Text = LanguageService.GetResourceString(StringKey.LoginForgotPasswordBody);
            this._resetPasswordButton.Click += (sender, e) =>
            {
                ViewModel?.ForgotLoginCommand?.Execute();
            };


            this._spnLoggingIn = FindViewById<ProgressBar>(Resource.Id.spnLoggingIn);
            this._lblResetPassword = FindViewById<TextView>(Resource.Id.lblResetPassword);
            this._lblResetPassword.Text = LanguageService.GetResourceString(StringKey.LoginForgotPasswordBody);
            this._lblResetPassword.Click += (sender, e) =>
            {
                ViewModel?.ForgotLoginCommand?.Execute();
            };

            this._devSettingsFragmentFrame = FindViewById<FrameLayout>(Resource.Id.dev_setting_container);
            // The developer frame becomes the fragment container until a successful login changes
            // it.
            this.FragmentContainerId = Resource.Id.dev_setting_container;



            this._devMenuImg = FindViewById<ImageView>(Resource.Id.dev_menu);
            // The developer menu's visibility is read only once, here, so a later change to
            // ShowDefaults does not update it.
            _devMenuImg.Visibility = ViewModel.ShowDevMenu ? ViewStates.Visible : ViewStates.Gone;
            _devMenuImg.Click += (sender, e) =>
            {
                ViewModel.DevSettingsCommand.Execute();
            };

            // This runs after all views are assigned, so UpdateTextLabels can set _logInButton's
            // text.
            this.UpdateTextLabels();
        }
        #endregion
    }
}
