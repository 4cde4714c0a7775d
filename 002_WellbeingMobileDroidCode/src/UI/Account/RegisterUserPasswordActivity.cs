/*
 * Collects the password in the registration flow and starts registration. Every change to the text
 * box is written to ViewModel.Password. The view model's notifications drive the helper text under
 * the field, the Done button's enabled state and the progress spinner. Done awaits
 * RegisterCommand, and external errors arriving through NotificationToUser appear as the error on
 * the password field. Exit and Previous run CancelCommand and PrevCommand.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels.Account;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;
using Google.Android.Material.TextField;

namespace WellbeingMobile.Droid.Code.UI.Account
{
    /// <summary>
    /// StateVisible asks for the soft keyboard to show when the screen opens, so the password can
    /// be typed at once.
    /// </summary>
    [Activity(
        ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize,
        WindowSoftInputMode = SoftInput.StateVisible)]
    public class RegisterUserPasswordActivity : WellbeingActivityBase<IRegisterUserPasswordViewModel>
    {
        private TextView _lblHeading;
        private TextView _lblInstructions;
        private TextInputLayout _passwordLayout;
        private TextInputEditText _passwordBox;
        private ImageButton _btnPrev;
        private ImageButton _btnExit;
        private Button _btnDone;
        private ProgressBar _spnRegistering;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.RegisterOrEditUser_Password_View);
            SetupUI();

            // Done exists only after SetupUI has looked it up, so its initial state is set here.
            _btnDone.Enabled = ViewModel.RegisterCommandEnabled;

            // Setting Text fires the TextChanged handler, which writes the same value back to the
            // view model; blank or whitespace values are not copied into the box.
            if (!string.IsNullOrWhiteSpace(ViewModel.Password.Value))
            {
                _passwordBox.Text = ViewModel.Password.Value;
            }
        }

        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            ReadSavedInstance(savedInstanceState);
        }

        private void ReadSavedInstance(Bundle savedInstanceState)
        {
            // Copies the string stored under the "PasswordSign" key into the view model's
            // password.
            ViewModel.Password.Value = savedInstanceState.GetString("PasswordSign");
        }

        protected override void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ViewModel.Password):
                    // An empty helper text clears the hint, and an invalid password shows the
                    // requirements text under the field.
                    if (ViewModel.Password.IsValid)
                    {
                        _passwordLayout.HelperText = "";
                    }
                    else
                    {
                        _passwordLayout.HelperText = LanguageService.GetResourceString(StringKey.ErrorPasswordReq);
                    }
                    break;
                case nameof(ViewModel.RegisterCommandEnabled):
                    _btnDone.Enabled = ViewModel.RegisterCommandEnabled;
                    break;
                case nameof(ViewModel.IsConnectingToServer):
                    // RegisterCommandEnabled and IsConnectingToServer both set Done's enabled
                    // state, so whichever notification arrives last decides it. While connecting,
                    // Done is off and the spinner shows.
                    _btnDone.Enabled = !ViewModel.IsConnectingToServer;
                    if (ViewModel.IsConnectingToServer)
                    {
                        _spnRegistering.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        // Invisible keeps the spinner's space, so the layout does not move when it
                        // appears.
                        _spnRegistering.Visibility = ViewStates.Invisible;
                    }
                    break;
            }
        }

        protected override void ViewModel_NotificationToUser(object aSender, NotificationToUser aNote)
        {
            // Only ErrorExternal notes are shown inline, with the message used as a resource key
            // and formatted with ExtraArgs. Every note, including these, is then passed to the
            // base handler.
            if(aNote.Type == NotificationType.ErrorExternal)
            {
                string message = LanguageService.GetResourceString(aNote.Message, aNote.ExtraArgs);
                _passwordLayout.Error = message;
            }
           
            base.ViewModel_NotificationToUser(aSender,aNote);
        }
        private void SetupUI()
        {
            _passwordLayout = FindViewById<TextInputLayout>(Resource.Id.password_wrapper_layout);
            _passwordLayout.Hint = LanguageService.GetResourceString(StringKey.LoginPasswordPlaceholder);
            _passwordBox = FindViewById<TextInputEditText>(Resource.Id.password_input_box);
            // Applies the edit box's typeface to the input layout, which is why the box is looked
            // up first.
            Util.SetPasswordInputLayoutFont(_passwordLayout, _passwordBox.Typeface);
            _passwordBox.TextChanged += (o, arg) =>
            {
                ViewModel.Password.Value = _passwordBox.Text;
            };

            _lblHeading = FindViewById<TextView>(Resource.Id.lblTitle);
            _lblHeading.Text = LanguageService.GetResourceString(StringKey.LoginPasswordHeader);
            _lblInstructions = FindViewById<TextView>(Resource.Id.txtInstructions);
            _lblInstructions.Text = LanguageService.GetResourceString(StringKey.ErrorPasswordReq);

            _btnExit = FindViewById<ImageButton>(Resource.Id.btnExit);
            _btnExit.Click += (o, arg) => { ViewModel?.CancelCommand?.Execute(); };
            _btnPrev = FindViewById<ImageButton>(Resource.Id.btnPrevious);
            _btnPrev.Click += (sender, e) => { ViewModel?.PrevCommand?.Execute(); };
            _btnDone = FindViewById<Button>(Resource.Id.btnNext);
            _btnDone.Text = LanguageService.GetResourceString(StringKey.DoneButton);

            // The handler is async so that the Execute call of RegisterCommand is awaited.
            _btnDone.Click += async (sender, e) => { await ViewModel?.RegisterCommand?.Execute(); };
            _spnRegistering = FindViewById<ProgressBar>(Resource.Id.progressRegistering);
        }
    }
}
