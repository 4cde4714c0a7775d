/*
 * Shows the step that asks the user to switch Wi-Fi networks, with a tappable Wi-Fi settings row,
 * a Try Again button and a Wi-Fi-not-shown button. Controls are not wired when the view is
 * created: OnViewCreated only records isViewCreated, and SetupUI runs later when the view model
 * raises a change for its Loaded property. Each control reports the choice by setting a flag on
 * the state view model and then calling ParentViewModel.ExecuteState. Try Again starts disabled
 * and is enabled in OnStop, so it becomes usable only once the fragment has been stopped after
 * SetupUI ran, for example after another screen covered it.
 */
using System;
using Android.OS;
using Android.Widget;
using Android.Views;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;
using WellbeingMobile.Droid.Code.Common.UI;
using AndroidX.ConstraintLayout.Widget;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;
using System.ComponentModel;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.States
{
    public class AskUserToSwitchNetworkFragment : WellbeingFragmentBase<IStateMachineViewModel, IAskUserToSwitchNetworkState>
    {
        /// <summary>
        /// Set once the view exists; the Loaded handler checks it, so SetupUI is not called before
        /// OnViewCreated.
        /// </summary>
        private bool isViewCreated = false;

        private ImageButton _btnPrev;

        private ImageButton _btnExit;

        private TextView _lblHeading;

        private TextView _lblInstructions;

        private ConstraintLayout _layoutGoToWiFiSettings;

        private TextView _lblGoToWifiSettings;

        private Button _btnTryAgain;

        private Button _btnWiFiIsNotShown;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.AskUserToSwitchNetwork, container, false);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            isViewCreated = true;
        }

        void SetupUI()
        {
            // Returns early when the fragment has no view, such as before creation or after
            // destruction, because every lookup below calls FindViewById on View.
            if (View == null)
            {
                return;
            }

            // Button Prev
            _btnPrev = View.FindViewById<ImageButton>(Resource.Id.btnPrev);
            _btnPrev.Click += (o, arg) =>
            {
                ViewModel.GoToPreviousState = true;
                ParentViewModel?.ExecuteState();
            };

            // Button Exit
            _btnExit = View.FindViewById<ImageButton>(Resource.Id.btnExit);
            _btnExit.Click += (o, arg) =>
            {
                ParentViewModel?.ExecuteState(exitStateMachine: true);
            };

            // Heading
            _lblHeading = View.FindViewById<TextView>(Resource.Id.lblHeading);
            _lblHeading.Text = ViewModel?.Heading;

            // Instructions
            _lblInstructions = View.FindViewById<TextView>(Resource.Id.lblInstructions);
            _lblInstructions.Text = ViewModel?.Instructions;

            // GoToWifiSettings
            _layoutGoToWiFiSettings = View.FindViewById<ConstraintLayout>(Resource.Id.layoutGoToWiFiSettings);
            // The whole layout row is the tap target; it sets OpenWifiSettings rather than a move
            // flag before calling ExecuteState.
            _layoutGoToWiFiSettings.Click += (object sender, System.EventArgs e) =>
            {
                ViewModel.OpenWifiSettings = true;
                ParentViewModel?.ExecuteState();
            };

            // GoToWifiSettings Label
            _lblGoToWifiSettings = View.FindViewById<TextView>(Resource.Id.lblGoToWifiSettings);
            _lblGoToWifiSettings.Text = ViewModel?.OpenWifiSettingsButtonTitle;

            // TryAgainButton
            _btnTryAgain = View.FindViewById<Button>(Resource.Id.btnTryAgain);
            _btnTryAgain.Text = ViewModel?.TryAgainButtonTitle;
            // Disabled each time SetupUI runs; OnStop is the only place here that enables it.
            _btnTryAgain.Enabled = false;
            _btnTryAgain.Click += (object sender, System.EventArgs e) =>
            {
                ViewModel.GoToNextState = true;
                ParentViewModel?.ExecuteState();
            };

            // WiFiIsNotShownButton
            _btnWiFiIsNotShown = View.FindViewById<Button>(Resource.Id.btnWiFiNotShown);
            _btnWiFiIsNotShown.Text = ViewModel?.WiFiIsNotShownButtonTitle;
            _btnWiFiIsNotShown.Click += (o, arg) =>
            {
                ViewModel.GoToAltNextState = true;
                ParentViewModel?.ExecuteState();
            };
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            // All three conditions must hold. For example, a Loaded notification that arrives
            // before OnViewCreated is ignored, and SetupUI does not run for it later unless Loaded
            // is raised again.
            if (ViewModel != null && isViewCreated && e.PropertyName == nameof(ViewModel.Loaded))
            {
                SetupUI();
            }
        }

        public override void OnStop()
        {
            base.OnStop();

            // Runs on every stop, including when leaving the wizard; _btnTryAgain is still null
            // here if SetupUI has not run yet.
            if (_btnTryAgain != null)
            {
                _btnTryAgain.Enabled = true;
            }
        }
    }
}
