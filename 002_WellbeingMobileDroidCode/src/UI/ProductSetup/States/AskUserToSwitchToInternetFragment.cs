/*
 * Shows a setup step that asks the user to move the phone onto an internet connection, with
 * heading, instructions and button text taken from the state view model. The settings button opens
 * the platform Wi-Fi settings and does not advance anything itself. The step moves on only when
 * the view model raises GoToNextState as true, which makes the fragment call
 * ParentViewModel.ExecuteState(null). The exit button calls the same method with true. While
 * IsBusy is true, the settings button is disabled and its label gives way to a spinner.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;
using WellbeingMobile.Core.ViewModels.ProductSetup;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.States
{
    public class AskUserToSwitchToInternetFragment : WellbeingFragmentBase<IStateMachineViewModel, IAskUserToSwitchToInternetState>
    {
        private ImageButton _btnPrev;
        private ImageButton _btnExit;
        
        private TextView _lblHeading;
        private TextView _lblInstructions;
        private Button _btnSettings;
        private ProgressBar _progress;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.BaseStep, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            _btnPrev = view.FindViewById<ImageButton>(Resource.Id.btnPrev);
            // Invisible rather than Gone, so the button still takes its place in the shared
            // BaseStep layout; this step offers no way back.
            _btnPrev.Visibility = ViewStates.Invisible;

            _btnExit = view.FindViewById<ImageButton>(Resource.Id.btnExit);
            _btnExit.Click += (o, arg) => {
                // Passing true is the exit form of the call; the advance path further down calls
                // it without that flag.
                ParentViewModel.ExecuteState(null, true);
            };
            
            _lblHeading = view.FindViewById<TextView>(Resource.Id.lblHeading);
            _lblHeading.Text = ViewModel.Title;
            _lblInstructions = view.FindViewById<TextView>(Resource.Id.lblInstructions);
            _lblInstructions.Text = ViewModel.Instructions;
            _btnSettings = view.FindViewById<Button>(Resource.Id.btnNext);
            _btnSettings.Text = ViewModel.ButtonTitle;
            // Opening settings leaves the state unchanged; advancing waits for the view model to
            // report GoToNextState.
            _btnSettings.Click += (o, arg) => {PlatformService.OpenWiFiSettings();};
            _progress = view.FindViewById<ProgressBar>(Resource.Id.progress);
        }
        
        protected override void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);
            // Reacts only to IsBusy, and to GoToNextState when it has become true; GoToNextState
            // turning false and any other property name do nothing here.
            if (e.PropertyName == nameof(ViewModel.IsBusy))
            {
                // Disabled while busy so a second tap cannot open settings again during the same
                // wait.
                _btnSettings.Enabled = !ViewModel.IsBusy;
                ShowSettingsButtonSpinner(ViewModel.IsBusy);
            }
            else if (e.PropertyName == nameof(ViewModel.GoToNextState) && ViewModel.GoToNextState)
            {
                ParentViewModel.ExecuteState(null);
            }
        }

        /// <summary>
        /// Clears the label while the spinner is shown and restores ButtonTitle when hidden; for
        /// example, IsBusy true gives a visible spinner on an empty, disabled button.
        /// </summary>
        void ShowSettingsButtonSpinner(bool show)
        {
            _progress.Visibility = show ? ViewStates.Visible : ViewStates.Invisible;
            _btnSettings.Text = show ? "" : ViewModel.ButtonTitle;
        }
    }
}
