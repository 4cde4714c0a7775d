/*
 * Shows the step of product setup where the user types the password for a chosen Wi-Fi network and
 * passes it to the state's view model. OnViewCreated finds the views, fills their text from
 * LanguageService and the view model, and wires the buttons to the parent state machine through
 * ExecuteState. Each edit in the password box is copied into ViewModel.WiFiPassword.Value, and
 * ViewModel_PropertyChanged sends validity, button enablement and loading changes back to the
 * views. The keyboard opens on resume and is hidden on pause.
 */
using System;
using Android.OS;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.States
{
    public class AskUserForWiFiPasswordFragment : WellbeingFragmentBase<IStateMachineViewModel, IAskUserForWiFiPasswordState>
    {
        /// <summary>
        /// Set once the views have been found in OnViewCreated. ViewModel_PropertyChanged checks
        /// it, because the view fields are still null before that point.
        /// </summary>
        private bool isViewCreated;
        private TextView _lblWifiName;
        private ImageButton _btnPrev;
        private Button _btnNext;
        private ImageButton _btnExit;
        private TextView _lblHeading;
        private TextView _lblInstructions;
        private PasswordTextInputLayout _passwordLayout;
        private TextInputEditText _passwordBox;
        private ProgressBar _progress;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.askuserforwifipassword, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            isViewCreated = true;

            _progress = view.FindViewById<ProgressBar>(Resource.Id.progressbar_btn);

            _lblHeading = view.FindViewById<TextView>(Resource.Id.lblHeader);
            _lblHeading.Text = LanguageService.GetResourceString(Core.Models.StringKey.ProductSetupEnterPasswordHeader);
            _lblInstructions = view.FindViewById<TextView>(Resource.Id.lblInstruction);
            _lblInstructions.Text = LanguageService.GetResourceString(Core.Models.StringKey.ProductSetupEnterPasswordBody);

            _btnNext = view.FindViewById<Button>(Resource.Id.btnNext);
            _btnNext.Text = LanguageService.GetResourceString(Core.Models.StringKey.NextButton);
            // Starts from the view model's current value. Later changes arrive through
            // ViewModel_PropertyChanged.
            _btnNext.Enabled = ViewModel.GoToNextCommandEnabled;
            _btnNext.Click += (o, arg) =>
            {
                ParentViewModel.ExecuteState(null);
            };

            _btnPrev = view.FindViewById<ImageButton>(Resource.Id.btnPrev);
            _btnPrev.Click += (o, arg) =>
            {
                // Set before ExecuteState runs, so the move back is already flagged when the
                // parent handles the state.
                ViewModel.GoToPreviousState = true;
                ParentViewModel.ExecuteState(null);
            };

            _btnExit = view.FindViewById<ImageButton>(Resource.Id.btnClose);
            _btnExit.Click += (o, arg) =>
            {
                // The extra true argument is the exit path. Next and back pass only null.
                ParentViewModel.ExecuteState(null, true);
            };

            _passwordLayout = view.FindViewById<PasswordTextInputLayout>(Resource.Id.wifiPasswordLayout);
            _passwordLayout.Hint = LanguageService.GetResourceString(Core.Models.StringKey.ProductSetupWiFiPassword);
            // Any exception from this call is ignored, so the rest of the view setup still runs
            // without the toggle.
            try
            {
                _passwordLayout.PasswordVisibilityToggleRequested(true);
            }
            catch (Exception)
            {
            }

            _passwordBox = view.FindViewById<TextInputEditText>(Resource.Id.password);
            WellbeingMobile.Droid.Code.Common.Helpers.Util.SetPasswordInputLayoutFont(_passwordLayout, _passwordBox.Typeface);


            // Unlike PasswordTransformationMethod, this method does not mask the characters.
            _passwordBox.TransformationMethod = new HideReturnsTransformationMethod();
            // Copies the text again when the box loses focus, on top of the per-edit copy below,
            // so the view model holds the final text.
            _passwordBox.FocusChange += (o, arg) =>
            {
                if (!arg.HasFocus)
                {
                    ViewModel.WiFiPassword.Value = _passwordBox.Text;
                }
            };

            // Pushes every edit, so WiFiPassword.Value follows the box character by character. For
            // example, typing "ab" sets it to "a" and then "ab".
            _passwordBox.AfterTextChanged += (o, arg) =>
            {
                ViewModel.WiFiPassword.Value = _passwordBox.Text;
            };

            _lblWifiName = view.FindViewById<TextView>(Resource.Id.wifiName);
            _lblWifiName.Text = ViewModel.WiFiName;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Runs on every resume, so the keyboard reopens when the user comes back to this step.
            Util.FocusAndOpenKeyboard(_passwordBox);
        }

        public override void OnPause()
        {
            base.OnPause();
            Util.HideKeyboard(View);
        }

        protected override void ViewModel_PropertyChanged(object aSender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(aSender, e);

            // Changes that arrive before OnViewCreated are dropped, because the views they touch
            // are not yet found.
            if (isViewCreated && ViewModel != null)
            {
                if (e.PropertyName == nameof(ViewModel.WiFiPassword))
                {
                    // Only clears an error. An invalid password leaves any shown error as it is,
                    // and this method never sets one.
                    if (ViewModel.WiFiPassword.IsValid)
                    {
                        _passwordLayout.Error = null;
                    }
                    return;
                }
                if (e.PropertyName == nameof(ViewModel.GoToNextCommandEnabled))
                {
                    _btnNext.Enabled = ViewModel.GoToNextCommandEnabled;
                    return;
                }
                if (e.PropertyName == nameof(ViewModel.IsLoading))
                {
                    // Next and back are both disabled while loading. The close button is not
                    // touched and stays usable.
                    _btnNext.Enabled = _btnPrev.Enabled = !ViewModel.IsLoading;
                    if (ViewModel.IsLoading)
                    {
                        _progress.Visibility = ViewStates.Visible;
                        // Clears the label so the progress bar shows on an empty button. The
                        // localized text is restored when loading ends.
                        _btnNext.Text = "";
                    }
                    else
                    {
                        _progress.Visibility = ViewStates.Invisible;
                        _btnNext.Text = LanguageService.GetResourceString(Core.Models.StringKey.NextButton);
                    }
                    return;
                }
            }
        }
    }
}
