/*
 * Runs the step where the user enters a display name. The same screen serves two modes chosen by
 * IsStandalone: as part of registration it shows Next, and in standalone mode it shows Done and
 * adds padding. Each edit writes the name into the view model. Name change events refresh the
 * helper text and enable Done according to UpdateNameAsyncCommand.CanExecute. Done saves the name
 * asynchronously and then navigates, while the exit, previous and next buttons only run view-model
 * commands.
 */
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
using WellbeingMobile.Droid.Code.Common.Helpers;



namespace WellbeingMobile.Droid.Code.UI.Account
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
              WindowSoftInputMode = SoftInput.StateVisible,
              ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class RegisterUserNameActivity : WellbeingActivityBase<IRegisterUserNameViewModel>
    {
        /// <summary>
        /// The root view receives extra padding when the screen switches to standalone mode.
        /// </summary>
        View _root;

        TextView _lblHeading;

        TextInputLayout _nameLayout;
        EditTextWithClearButton _nameBox;

        ImageButton _btnPrev;
        ImageButton _btnExit;
        Button _btnNext;
        Button _btnDone;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_register_user_name);
            SetupUI();

            _btnNext.Enabled = ViewModel.NextButtonEnabled;
            // These two lines ensure exactly one of Next and Done is visible.
            _btnNext.Visibility = ViewModel.IsStandalone ? ViewStates.Gone : ViewStates.Visible;
            _btnDone.Visibility = ViewModel.IsStandalone ? ViewStates.Visible : ViewStates.Gone;

            // A name already held by the view model is put back in the box, and the helper text is
            // refreshed to match it.
            if (!string.IsNullOrWhiteSpace(ViewModel.Name.Value))
            {
                _nameBox.Text = ViewModel.Name.Value;
                RefreshNameHelperText();
            }
        }

        protected override void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ViewModel.Name):
                    RefreshNameHelperText();
                    // Done's enabled state is re-evaluated on every Name change. Until the first
                    // change it stays disabled, as set in SetupUI.
                    if (ViewModel.UpdateNameAsyncCommand.CanExecute()) _btnDone.Enabled = true;
                    else _btnDone.Enabled = false;

                    break;

                case nameof(ViewModel.IsStandalone):
                    _btnNext.Visibility = ViewModel.IsStandalone ? ViewStates.Gone : ViewStates.Visible;
                    _btnDone.Visibility = ViewModel.IsStandalone ? ViewStates.Visible : ViewStates.Gone;

                    if (ViewModel.IsStandalone)
                    {
                        // The dimension is read in pixels and truncated to an int. The bottom
                        // padding is zero, and the padding is only applied when switching to
                        // standalone mode.
                        var padding = (int)Resources.GetDimension(Resource.Dimension.padding_2);
                        _root.SetPadding(padding, padding, padding, 0);
                    }

                    break;

                case nameof(ViewModel.NextButtonEnabled):
                    _btnNext.Enabled = ViewModel.NextButtonEnabled;
                    break;
            }
        }

        private void SetupUI()
        {
            _root = this.FindViewById<View>(Resource.Id.MainView);

            _lblHeading = this.FindViewById<TextView>(Resource.Id.lblCenterToolBar);
            _lblHeading.Text = LanguageService.GetResourceString(StringKey.AccountManagementNameHeader);

            _nameLayout = FindViewById<TextInputLayout>(Resource.Id.lblEmailHint);
            _nameLayout.Hint = LanguageService.GetResourceString(StringKey.AccountManagementNamePlaceholder);
            _nameBox = FindViewById<EditTextWithClearButton>(Resource.Id.txtUsername);
            _nameBox.AfterTextChanged += (object o, Android.Text.AfterTextChangedEventArgs arg) =>
            {
                ViewModel.Name.Value = _nameBox.Text;
            };

            _btnDone = this.FindViewById<Button>(Resource.Id.btnDone);
            _btnDone.Text = LanguageService.GetResourceString(StringKey.DoneButton);
            // Done starts hidden and disabled. OnCreate and Name changes then set its real
            // visibility and state.
            _btnDone.Visibility = ViewStates.Gone;
            _btnDone.Enabled = false;
            // Navigation runs only after the update task completes. If awaiting the update throws,
            // NavigateCommand is not reached.
            _btnDone.Click += async (sender, e) =>
            {
                await ViewModel.UpdateNameAsyncCommand?.Execute();
                ViewModel.NavigateCommand.Execute();
            };

            _btnExit = this.FindViewById<ImageButton>(Resource.Id.btnExit);
            _btnExit.Click += (object o, System.EventArgs arg) =>
            {
                ViewModel?.CancelCommand?.Execute();
            };

            // Previous and exit delegate to view-model commands and do nothing when the view model
            // or the command is null.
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

        /// <summary>
        /// An invalid name shows the enter-name instruction. A valid name of 15 or more characters
        /// shows the name error, so "ABCDEFGHIJKLMNO" (15) warns and "ABCDEFGHIJKLMN" (14) shows
        /// nothing.
        /// </summary>
        private void RefreshNameHelperText()
        {
            if (ViewModel.Name.IsValid)
                _nameLayout.HelperText = ViewModel.Name.Value.Length >= 15 ?
                                         LanguageService.GetResourceString(StringKey.AccountManagementNameError) : "";
            else
                _nameLayout.HelperText = LanguageService.GetResourceString(StringKey.AccountManagementEnterNameInstruction);
        }
    }
}
