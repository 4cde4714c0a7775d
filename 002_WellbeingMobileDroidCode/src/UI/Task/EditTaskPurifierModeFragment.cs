/*
 * Edits an air purifier task's schedule mode, fan speed and air quality light, and keeps the
 * fragment's controls and the view model in step in both directions. SetUpUI runs once the view
 * exists. It sets the localised labels and wires the Smart and Manual radio buttons, their row
 * cells and the light switch so they write into the view model. ViewModel_PropertyChanged handles
 * the reverse direction on the activity's UI thread: ScheduleMode updates the radios and the fan
 * speed section, FanSpeed rebuilds the slider, and ShowAirQualityLight sets the switch. The slider
 * is configured only from a FanSpeed change, never from SetUpUI.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmMobile.Core.Mvvm;
using System;
using System.Linq;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.Tasks;

namespace WellbeingMobile.Droid.Code.UI.Task
{
    public class EditTaskPurifierModeFragment : Common.UI.WellbeingFragmentBase<IWellbeingBaseViewModel, IEditTaskPurifierModeViewModel>
    {
        RadioButton _radioSmart;
        RadioButton _radioManual;
        ViewGroup _layoutFanSpeed;
        SeekBar _seekBarFanSpeed;
        TextView _lblFanSpeed;
        Switch _toggleLight;
        /// <summary>
        /// Holds the ProgressChanged delegate that is currently attached, so SetupFanSpeed can
        /// detach it before attaching a new one; a lambda could not otherwise be removed.
        /// </summary>
        EventHandler<SeekBar.ProgressChangedEventArgs> _fanSpeedHandler;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.fragment_edit_task_fan_mode, null);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // SetUpUI looks controls up through the fragment's View, which exists only after
            // OnCreateView has returned, so it runs here and not in OnCreateView.
            SetUpUI();
        }

        void SetUpUI()
        {
            InitCommonUIElements(LanguageService.GetResourceString(Core.Models.StringKey.RemoteModeTitle));

            var savedForLaterText = View.FindViewById<TextView>(Resource.Id.savedForLaterText);
            savedForLaterText.Text = LanguageService.GetResourceString(Core.Models.StringKey.RemoteSmartMode);

            var autoModeText = View.FindViewById<TextView>(Resource.Id.autoModeText);
            autoModeText.Text = LanguageService.GetResourceString(Core.Models.StringKey.RemoteSmartModeDescription);

            var manualModeText = View.FindViewById<TextView>(Resource.Id.manualModeText);
            manualModeText.Text = LanguageService.GetResourceString(Core.Models.StringKey.RemoteManualMode);

            var manualModeDescText = View.FindViewById<TextView>(Resource.Id.manualModeDesc);
            manualModeDescText.Text = LanguageService.GetResourceString(Core.Models.StringKey.AddTaskManualModeDesc);

            var lightAirqualityText = View.FindViewById<TextView>(Resource.Id.lightAirqualityText);
            lightAirqualityText.Text = LanguageService.GetResourceString(Core.Models.StringKey.RemoteAirQualityLight);

            _layoutFanSpeed = View.FindViewById<ViewGroup>(Resource.Id.layoutFanSpeed);
            _seekBarFanSpeed = View.FindViewById<SeekBar>(Resource.Id.seekBarFanSpeed);
            _lblFanSpeed = View.FindViewById<TextView>(Resource.Id.lblFanSpeed);

            _radioSmart = View.FindViewById<RadioButton>(Resource.Id.radioSmart);
            _radioManual = View.FindViewById<RadioButton>(Resource.Id.radioManual);

            // Both radios share one handler, which receives both checking and unchecking events
            // and tells the buttons apart by the sender's Id.
            _radioSmart.CheckedChange += CheckedChange;
            _radioManual.CheckedChange += CheckedChange;

            View cellSmart = View.FindViewById<View>(Resource.Id.layoutSmart);
            // Tapping anywhere on the row checks its radio; an already checked radio is left
            // alone.
            cellSmart.Click += (sender, e) =>
            {
                if (!_radioSmart.Checked)
                {
                    _radioSmart.Checked = true;
                }
            };
            View cellManual = View.FindViewById<View>(Resource.Id.layoutManual);
            cellManual.Click += (sender, e) =>
            {
                if (!_radioManual.Checked)
                {
                    _radioManual.Checked = true;
                }
            };

            _toggleLight = View.FindViewById<Switch>(Resource.Id.settingsSwitchLight);
            // The switch writes straight to ShowAirQualityLight; ViewModel_PropertyChanged sets
            // Checked back from the same property.
            _toggleLight.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs e) =>
            {
                ViewModel.ShowAirQualityLight = e.IsChecked;
            };
        }

        void SetupFanSpeed()
        {
            // The label is refreshed first, so it shows the view model's value before the slider
            // range is applied.
            SetFanSpeedText();
            // Any exception from setting Min is swallowed so that Max, Progress and the handler
            // are still set; the handler below also clamps to MinFanSpeed on its own.
            try
            {
                _seekBarFanSpeed.Min = ViewModel.MinFanSpeed;
            }
            catch (Exception)
            {

            }
            _seekBarFanSpeed.Max = ViewModel.MaxFanSpeed;
            // Progress is assigned while the old handler, if any, is still attached; that handler
            // sees Progress equal to FanSpeed and does nothing.
            _seekBarFanSpeed.Progress = ViewModel.FanSpeed;

            // The previous ProgressChanged handler is removed before a new one is attached, since
            // SetupFanSpeed runs from the property change handler.
            if (_fanSpeedHandler != null)
            {
                _seekBarFanSpeed.ProgressChanged -= _fanSpeedHandler;
            }
            _fanSpeedHandler = (object sender, SeekBar.ProgressChangedEventArgs eChanged) =>
            {
                // Only a progress that differs from FanSpeed is handled, so programmatic sets that
                // already match the view model, including the one in SetupFanSpeed, are not
                // written back.
                if (_seekBarFanSpeed.Progress != ViewModel.FanSpeed)
                {
                    // Clamping example: with MinFanSpeed 1 and Max 5, a drag to 0 resets the bar
                    // to 1 and FanSpeed becomes 1; anything above Max is pulled down to Max the
                    // same way.
                    if (eChanged.Progress < ViewModel.MinFanSpeed)
                    {
                        _seekBarFanSpeed.Progress = ViewModel.MinFanSpeed;
                    }
                    if (eChanged.Progress > _seekBarFanSpeed.Max)
                    {
                        _seekBarFanSpeed.Progress = _seekBarFanSpeed.Max;
                    }
                    // If the view model reports this FanSpeed change, ViewModel_PropertyChanged
                    // reruns SetupFanSpeed, which swaps in a fresh handler.
                    ViewModel.FanSpeed = _seekBarFanSpeed.Progress;
                    SetFanSpeedText();
                }
            };
            _seekBarFanSpeed.ProgressChanged += _fanSpeedHandler;
        }

        void SetFanSpeedText()
        {
            _lblFanSpeed.Text = ViewModel.FanSpeed.ToString();
        }

        void SetRadioButtonSelection()
        {
            // The fan speed slider is only shown in manual mode.
            SetFanSpeedLayoutVisibility(ViewModel.ScheduleMode == PurifierScheduleMode.Manual);

            // Checking a radio here raises CheckedChange, which writes the same mode back and
            // unchecks the other radio; any other mode value leaves both radios as they are.
            switch (ViewModel.ScheduleMode)
            {
                case PurifierScheduleMode.Manual:
                    _radioManual.Checked = true;
                    break;
                case PurifierScheduleMode.Smart:
                    _radioSmart.Checked = true;
                    break;
            }
        }

        void CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            RadioButton radio = sender as RadioButton;

            // Unchecking events are ignored, so clearing the other radio below does not re-enter
            // this branch; only the newly checked radio sets the mode.
            if (radio.Checked)
            {
                SetFanSpeedLayoutVisibility(radio.Id == Resource.Id.radioManual);
                switch (radio.Id)
                {
                    case Resource.Id.radioManual:
                        {
                            ViewModel.ScheduleMode = PurifierScheduleMode.Manual;
                            _radioSmart.Checked = false;
                            break;
                        }
                    case Resource.Id.radioSmart:
                        {
                            ViewModel.ScheduleMode = PurifierScheduleMode.Smart;
                            _radioManual.Checked = false;
                            break;
                        }
                }
            }
        }

        void SetFanSpeedLayoutVisibility(bool visible)
        {
            ViewGroup layoutLightAirquality = View.FindViewById<ViewGroup>(Resource.Id.layoutLightAirquality);
            if (visible)
            {
                // Visibility is set at once after the 500 ms alpha animation starts, not from its
                // end action.
                _layoutFanSpeed.Animate().Alpha(1).SetDuration(500).WithEndAction(new Java.Lang.Runnable(() =>
                {
                }));
                
            }
            else
            {
                _layoutFanSpeed.Animate().Alpha(0).SetDuration(500).WithEndAction(new Java.Lang.Runnable(() =>
                {
                }));
            }
            _layoutFanSpeed.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
        }



        protected override void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The activity is fetched from the navigation service and every update runs through
            // RunOnUiThread, so views are touched on the UI thread whichever thread raised the
            // event. Unlike the robot task fragments, this handler does not call the base handler.
            MvvmMobile.Droid.Navigation.AppNavigation appNavigation = MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<MvvmMobile.Core.Navigation.INavigation>() as MvvmMobile.Droid.Navigation.AppNavigation;
            AndroidX.AppCompat.App.AppCompatActivity l = appNavigation.GetContext() as AndroidX.AppCompat.App.AppCompatActivity;
            l.RunOnUiThread(() =>
            {
                if (e.PropertyName == "ScheduleMode")
                {
                    SetRadioButtonSelection();
                }

                if (e.PropertyName == "FanSpeed")
                {
                    SetupFanSpeed();
                }

                if (e.PropertyName == "ShowAirQualityLight")
                {
                    _toggleLight.Checked = ViewModel.ShowAirQualityLight;
                }
            });
        }

        public override bool OnBackPressed()
        {
            // Back runs ReturnCommand when both the view model and the command exist, and returns
            // true in every case.
            ViewModel?.ReturnCommand?.Execute();
            return true;
        }
    }
}
