/*
 * Shows a bottom sheet for an air purifier that lets the user pick smart (auto) or manual mode,
 * set the fan speed in manual mode, and switch the air quality light. The view model is attached
 * through NewInstance, which also subscribes to its PropertyChanged; OnDestroy removes that
 * subscription. SetupUI reads the view model's current state into the widgets once the view
 * exists. After that, user actions go out as view model commands, and property changes come back
 * through ViewModel_PropertyChanged, which refreshes the widgets on the UI thread. A WorkMode of
 * PowerOff closes the sheet.
 */
using System;
using System.ComponentModel;
using Android.Widget;
using Android.OS;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Droid.Code.Common.Services;
using Android.Views;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.ApplianceControl
{
    public class PurifierModeBottomSheet : CustomBottomSheet, SeekBar.IOnSeekBarChangeListener
    {
        /// <summary>
        /// True only between OnViewCreated and OnDestroyView, so property change callbacks touch
        /// the widgets only while they exist.
        /// </summary>
        private bool isViewCreated;
        IPurifierBase ViewModel;

        private RadioButton _radioSmart;
        private RadioButton _radioManual;
        private ViewGroup _layoutFanSpeed;
        private SeekBar _seekBarFanSpeed;
        private TextView _lblFanSpeed;
        private Switch _toggleLight;

        /// <summary>
        /// Resolved from the container on each access and cast to the concrete LanguageService
        /// type.
        /// </summary>
        public LanguageService LanguageService => (LanguageService)MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<WellbeingMobile.Core.Services.ILanguageService>();

        /// <summary>
        /// Builds a fresh fragment rather than configuring this one, and subscribes it to the view
        /// model. Only sheets created here have a ViewModel and a subscription.
        /// </summary>
        public PurifierModeBottomSheet NewInstance(IPurifierBase viewModel)
        {
            var frag = new PurifierModeBottomSheet();
            frag.ViewModel = viewModel;
            viewModel.PropertyChanged += frag.ViewModel_PropertyChanged;
            return frag;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // A sheet not made through NewInstance has no ViewModel, so there is nothing to
            // unsubscribe.
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.PurifierModeBottomSheet, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetupUI();
            // Set only after SetupUI has assigned every widget field, because the property change
            // handler relies on them.
            isViewCreated = true;
        }

        public override void OnDestroyView()
        {
            // Cleared before the base call so that callbacks queued from now on leave the widgets
            // alone.
            isViewCreated = false;
            base.OnDestroyView();
        }

        protected void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // PropertyChanged may be raised off the UI thread. When the fragment is detached,
            // Activity is null and the update is dropped.
            Activity?.RunOnUiThread(() =>
            {
                if (ViewModel != null && isViewCreated)
                {
                    if (e.PropertyName == nameof(ViewModel.WorkMode))
                    {
                        SetRadioButtonSelection();
                    }
                    else if (e.PropertyName == nameof(ViewModel.FanSpeed))
                    {
                        SetFanSpeed();
                    }
                    else if (e.PropertyName == nameof(ViewModel.ShowAirQualityLight))
                    {
                        // Setting Checked does not raise Click, so this update does not send
                        // ToggleShowAirQualityLightCommand back to the view model.
                        _toggleLight.Checked = ViewModel.ShowAirQualityLight;
                    }
                }
            });
        }

        private void SetupUI()
        {
            var lblRemoteModeTitle = View.FindViewById<TextView>(Resource.Id.lblRemoteModeTitle);
            lblRemoteModeTitle.Text = LanguageService.GetResourceString(StringKey.RemoteModeTitle);

            var lblSmartTitle = View.FindViewById<TextView>(Resource.Id.lblSmartTitle);
            lblSmartTitle.Text = LanguageService.GetResourceString(StringKey.RemoteSmartMode);

            var lblSmartDescription = View.FindViewById<TextView>(Resource.Id.lblSmartDescription);
            lblSmartDescription.Text = LanguageService.GetResourceString(StringKey.RemoteSmartModeDescription);

            var lblTitleManualMode = View.FindViewById<TextView>(Resource.Id.lblTitleManualMode);
            lblTitleManualMode.Text = LanguageService.GetResourceString(StringKey.RemoteManualMode);

            var lblDescriptionManualMode = View.FindViewById<TextView>(Resource.Id.lblDescriptionManualMode);
            lblDescriptionManualMode.Text = LanguageService.GetResourceString(StringKey.AddTaskManualModeDesc);


            var lblAirQualityLight = View.FindViewById<TextView>(Resource.Id.lblAirQualityLight);
            lblAirQualityLight.Text = LanguageService.GetResourceString(StringKey.RemoteAirQualityLight);

            var smartMode = View.FindViewById<View>(Resource.Id.viewSmart);
            // Tapping anywhere on the row checks its radio button, which lets CheckedChange send
            // the mode. A row that is already selected does nothing.
            smartMode.Click += (sender, e) =>
            {
                if (!_radioSmart.Checked)
                {
                    _radioSmart.Checked = true;
                }

            };
            var manualMode = View.FindViewById<View>(Resource.Id.viewManual);
            manualMode.Click += (sender, e) =>
            {
                if (!_radioManual.Checked)
                {
                    _radioManual.Checked = true;
                }

            };

            _toggleLight = View.FindViewById<Switch>(Resource.Id.toggleAirQuality);
            // Click fires only on user taps, unlike CheckedChange. The command toggles the value
            // in the view model, and the confirmed state returns through
            // ViewModel_PropertyChanged.
            _toggleLight.Click += (sender, e) =>
            {
                ViewModel?.ToggleShowAirQualityLightCommand?.Execute();
            };

            _layoutFanSpeed = View.FindViewById<ViewGroup>(Resource.Id.layoutFanSpeed);
            _seekBarFanSpeed = View.FindViewById<SeekBar>(Resource.Id.seekBarFanSpeed);
            _lblFanSpeed = View.FindViewById<TextView>(Resource.Id.lblFanSpeed);

            _radioSmart = View.FindViewById<RadioButton>(Resource.Id.rdoSmart);
            _radioManual = View.FindViewById<RadioButton>(Resource.Id.rdoManual);

            // The current mode is applied before the CheckedChange handlers are attached, so
            // opening the sheet sends no mode command.
            SetRadioButtonSelection();
            _radioSmart.CheckedChange += CheckedChange;
            _radioManual.CheckedChange += CheckedChange;

            _toggleLight.Checked = ViewModel?.ShowAirQualityLight ?? false;

            SetupFanSpeed();
        }

        /// <summary>
        /// Sets the seek bar range from the view model's limits, attaches this fragment as the
        /// listener, and then shows the current speed.
        /// </summary>
        private void SetupFanSpeed()
        {
            if (ViewModel != null)
            {
                // A failure to set Min is ignored and the bar keeps its default minimum.
                // OnStopTrackingTouch still raises any lower value to MinFanSpeed.
                try
                {
                    _seekBarFanSpeed.Min = ViewModel.MinFanSpeed;
                }
                catch (Exception)
                {

                }

                _seekBarFanSpeed.Max = ViewModel.MaxFanSpeed;
                // This is only a starting position. SetFanSpeed replaces it with the current
                // FanSpeed straight after.
                _seekBarFanSpeed.Progress = ViewModel.MinFanSpeed;
                _seekBarFanSpeed.SetOnSeekBarChangeListener(this);
                SetFanSpeed();
            }

        }

        private void SetFanSpeed()
        {
            if (ViewModel != null)
            {
                _lblFanSpeed.Text = ViewModel.FanSpeed.ToString();
                // Setting Progress in code calls OnProgressChanged, which only rewrites the label.
                // No command is sent until a touch ends.
                _seekBarFanSpeed.Progress = ViewModel.FanSpeed;
            }
        }


        /// <summary>
        /// Handles user taps and code changes alike, but acts only for the button that became
        /// checked.
        /// </summary>
        void CheckedChange(object sender, RadioButton.CheckedChangeEventArgs e)
        {
            var rdoBtn = sender as RadioButton;
            if (rdoBtn.Checked)
            {
                SetFanSpeedLayoutVisibility(rdoBtn.Id == Resource.Id.rdoManual);

                switch (rdoBtn.Id)
                {
                    case Resource.Id.rdoManual:
                        // Unchecking the other button raises CheckedChange for it with Checked
                        // false, which this method ignores, so the handlers do not loop.
                        _radioSmart.Checked = false;
                        ViewModel?.SetWorkModeCommand?.Execute(PurifierWorkMode.Manual);
                        break;
                    case Resource.Id.rdoSmart:
                        _radioManual.Checked = false;
                        ViewModel?.SetWorkModeCommand?.Execute(PurifierWorkMode.Auto);
                        break;
                }
            }
        }

        private void SetRadioButtonSelection()
        {
            if (ViewModel != null)
            {
                // The fan speed controls are shown only in Manual mode, including when the mode
                // changes from outside.
                SetFanSpeedLayoutVisibility(ViewModel.WorkMode == PurifierWorkMode.Manual);
                switch (ViewModel.WorkMode)
                {
                    case (PurifierWorkMode.PowerOff):

                        // The sheet is closed when the device is off. The state-loss variant still
                        // dismisses after the activity has saved its state.
                        this.DismissAllowingStateLoss();
                        return;
                    case PurifierWorkMode.Auto:

                        // Only Auto and Manual select a button. Any other mode leaves both buttons
                        // as they are.
                        _radioSmart.Checked = true;
                        break;
                    case PurifierWorkMode.Manual:
                        _radioManual.Checked = true;
                        break;
                }
            }

        }

        private void SetFanSpeedLayoutVisibility(bool visible)
        {
            _layoutFanSpeed.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// When the drag ends, the value is clamped to MinFanSpeed..Max and sent once. Example:
        /// with Min left at 0, MinFanSpeed 1 and Max 5, releasing at 0 sends 1 and the label reads
        /// "1".
        /// </summary>
        public void OnStopTrackingTouch(SeekBar seekBar)
        {
            Activity?.RunOnUiThread(() =>
            {
                if (seekBar.Progress < ViewModel.MinFanSpeed)
                {
                    seekBar.Progress = ViewModel.MinFanSpeed;
                }

                if (seekBar.Progress > seekBar.Max)
                {
                    seekBar.Progress = seekBar.Max;
                }

                ViewModel.SetFanSpeedCommand.Execute(seekBar.Progress);
                _lblFanSpeed.Text = seekBar.Progress.ToString();
            });
        }

        /// <summary>
        /// Updates only the label while the user drags, so intermediate values are shown but not
        /// sent.
        /// </summary>
        public void OnProgressChanged(SeekBar seekBar, int progress, bool fromUser)
        {
            Activity?.RunOnUiThread(() =>
            {
                _lblFanSpeed.Text = seekBar.Progress.ToString();
            });
        }

        public void OnStartTrackingTouch(SeekBar seekBar)
        {
        }
    }
}
