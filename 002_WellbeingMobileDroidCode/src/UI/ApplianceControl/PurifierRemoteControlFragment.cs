/*
 * Shows a purifier remote control driven by an IPureA9ViewModel. NewInstance attaches the view
 * model to a new fragment and subscribes to its PropertyChanged. OnViewCreated localizes the
 * static labels, binds the view fields, wires each control to a view model command and copies the
 * current values into the controls. Later property changes are moved onto the UI thread and routed
 * by property name to the matching control. SetWorkModeControls and SetRemote use the bound view
 * fields, so they rely on OnViewCreated having run first.
 */
using Android.Views;
using System;
using AndroidX.Fragment.App;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using System.ComponentModel;
using WellbeingMobile.Core.Models;
using Android.Widget;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.Controls;
using AndroidX.AppCompat.App;
using WellbeingMobile.Droid.Code.Common.Services;
using AndroidX.AppCompat.Widget;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Droid.Code.UI.ApplianceControl
{
    public class PurifierRemoteControlFragment : Fragment
    {
        /// <summary>
        /// Assigned only in NewInstance, and the lifecycle methods below read it without a null
        /// check, so the fragment has to be created through NewInstance.
        /// </summary>
        private IPureA9ViewModel ViewModel;
        /// <summary>
        /// Resolved again on every access. The `as` cast gives null if the registered
        /// ILanguageService is not this LanguageService type.
        /// </summary>
        public LanguageService LanguageService => MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<WellbeingMobile.Core.Services.ILanguageService>() as LanguageService;

        private TextView _txtApplianceName;
        private TextView _txtWorkMode;
        private Switch _toggleWorkMode;
        private Switch _toggleIonizer;
        private SwitchCompat _toggleChildLock;
        private TextView _txtFanSpeed;
        private TextView _lblWorkMode;
        private CircularSlider _slider;
        private ImageView _imgRemote;

        /// <summary>
        /// Builds and returns a separate fragment; the instance it is called on is left unchanged.
        /// </summary>
        public PurifierRemoteControlFragment NewInstance(IPureA9ViewModel himalayaRemoteViewModel)
        {
            var fragment = new PurifierRemoteControlFragment();
            fragment.ViewModel = himalayaRemoteViewModel;
            // Subscribed before any view exists; the handler skips changes that arrive before
            // OnViewCreated has assigned the view fields.
            himalayaRemoteViewModel.PropertyChanged += fragment.ViewModel_PropertyChanged;

            return fragment;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Pairs with the subscription made in NewInstance. Without it the view model would
            // keep referencing this fragment and keep calling its handler after destruction.
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;

        }

        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager attaches the returned view to the
            // container itself.
            return inflater.Inflate(Resource.Layout.fragment_remote_pureA9, container, false);
        }

        public override void OnViewCreated(View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // These labels are localized once here and are never updated afterwards.
            var lblSmartMode = view.FindViewById<TextView>(Resource.Id.lbl_work_mode);
            lblSmartMode.Text = LanguageService.GetResourceString(StringKey.RemoteSmartMode);
            var lblSmartModeDescription = view.FindViewById<TextView>(Resource.Id.txt_state);
            lblSmartModeDescription.Text = LanguageService.GetResourceString(StringKey.RemoteSmartModeDescription);
            var lblFanSpeed = view.FindViewById<TextView>(Resource.Id.lblFanSpeed);
            lblFanSpeed.Text = LanguageService.GetResourceString(StringKey.RemoteFanSpeedNoPlaceholder);
            var lblIonizer = view.FindViewById<TextView>(Resource.Id.lbl_ionizer);
            lblIonizer.Text = LanguageService.GetResourceString(StringKey.RemoteIonizer);
            var lblIonizerDescription = view.FindViewById<TextView>(Resource.Id.txt_ionizer_description);
            lblIonizerDescription.Text = LanguageService.GetResourceString(StringKey.RemoteIonizerDescription);
            var lblChildLock = view.FindViewById<TextView>(Resource.Id.lbl_child_lock);
            lblChildLock.Text = LanguageService.GetResourceString(StringKey.RemoteChildLock);
            var lblChildLockDescription = view.FindViewById<TextView>(Resource.Id.txt_child_lock_description);
            lblChildLockDescription.Text = LanguageService.GetResourceString(StringKey.RemoteChildLockDescription);

            _txtApplianceName = view.FindViewById<TextView>(Resource.Id.txt_name);

            _txtWorkMode = view.FindViewById<TextView>(Resource.Id.txt_work_mode);

            _slider = view.FindViewById<CircularSlider>(Resource.Id.slider);
            _slider.Color = new Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(this.Context, WellbeingMobile.Droid.Resource.Color.light_live_grey));
            _slider.ProgressColor = new Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(this.Context, WellbeingMobile.Droid.Resource.Color.light_main_green));
            // Takes the slider range from the view model, so progress values map directly to fan
            // speeds.
            _slider.Maximum = ViewModel.MaxFanSpeed;
            _slider.ProgressChanged += (sender, newFanSpeed) =>
            {
                // A change is forwarded only while the slider is not pressed. The fan speed text
                // is updated right away instead of waiting for a FanSpeed change from the view
                // model.
                if(!_slider.Pressed)
                {
                    ViewModel.SetFanSpeedCommand.Execute(newFanSpeed);
                    _txtFanSpeed.Text = newFanSpeed.ToString();
                }
            };

            _imgRemote = view.FindViewById<ImageView>(Resource.Id.img_remote);
            _imgRemote.Click += (sender, e) =>
            {
                // Updates the button before sending the command. If the mode is PowerOff it shows
                // Stop, because the appliance is about to start. The WorkMode change that follows
                // calls SetWorkModeControls, which sets the button again.
                SetRemote(ViewModel.WorkMode == PurifierWorkMode.PowerOff);
                if(ViewModel.WorkMode == PurifierWorkMode.PowerOff)
                {
                    ViewModel.SetWorkModeCommand.Execute(PurifierWorkMode.Auto);
                }
                else
                {
                    ViewModel.SetWorkModeCommand.Execute(PurifierWorkMode.PowerOff);
                }
            };

            _toggleWorkMode = view.FindViewById<Switch>(Resource.Id.toggle_work_mode);
            _toggleWorkMode.Click += (sender, e) =>
            {
                // Switches between Auto and Manual. From PowerOff, or any other mode that is not
                // Auto, it goes to Auto.
                if (ViewModel.WorkMode == PurifierWorkMode.Auto)
                {
                    ViewModel.SetWorkModeCommand.Execute(PurifierWorkMode.Manual);
                }
                else
                {
                    ViewModel.SetWorkModeCommand.Execute(PurifierWorkMode.Auto);
                }
            };

            _toggleIonizer = view.FindViewById<Switch>(Resource.Id.toggle_ionizer);
            _toggleIonizer.Click += (sender, e) =>
            {
                // The switch's own Checked value is not read. The command toggles the view model's
                // value, and the Ionizer change handler then writes Checked back from the view
                // model.
                ViewModel.ToggleIonizerCommand.Execute();
            };


            _toggleChildLock = view.FindViewById<SwitchCompat>(Resource.Id.toggle_child_lock);
            _toggleChildLock.Click += (sender, e) =>
            {
                ViewModel.ToggleChildLockCommand.Execute();
            };

            _txtFanSpeed = view.FindViewById<TextView>(Resource.Id.txt_fan_speed);

            _lblWorkMode = view.FindViewById<TextView>(Resource.Id.lbl_mode);


            // Copies the current view model state into the controls, because changes raised before
            // this point were skipped by the handler.
            _txtApplianceName.Text = ViewModel.ApplianceName;
            _slider.Progress = ViewModel.FanSpeed;
            _toggleIonizer.Checked = ViewModel.Ionizer;
            _toggleChildLock.Checked = ViewModel.SafetyLock;

            _txtFanSpeed.Text = ViewModel.FanSpeed.ToString();
            SetWorkModeControls();
        }

        protected void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Resolves the current activity on each event so the view updates run on the UI
            // thread, whatever thread raised the event.
            var navigationService = MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<MvvmMobile.Core.Navigation.INavigation>() as MvvmMobile.Droid.Navigation.AppNavigation;
            var activity = navigationService.GetContext() as AppCompatActivity;

            activity.RunOnUiThread(() =>
            {
                // Changes raised before the view fields exist are skipped; OnViewCreated reads
                // the current values.
                if (_lblWorkMode == null)
                {
                    return;
                }


                // Only these four property names are handled. Any other name, including
                // ApplianceName, leaves the view unchanged.
                if (e.PropertyName == nameof(ViewModel.WorkMode))
                {
                    SetWorkModeControls();
                }
                else if (e.PropertyName == nameof(ViewModel.FanSpeed))
                {
                    // The work mode text also contains the fan speed, but it is rebuilt only on
                    // WorkMode changes, not here.
                    _slider.Progress = ViewModel.FanSpeed;
                    _txtFanSpeed.Text = ViewModel.FanSpeed.ToString();
                }
                else if (e.PropertyName == nameof(ViewModel.Ionizer))
                {
                    _toggleIonizer.Checked = ViewModel.Ionizer;
                }
                else if (e.PropertyName == nameof(ViewModel.SafetyLock))
                {
                    _toggleChildLock.Checked = ViewModel.SafetyLock;
                }
            });
        }

        /// <summary>
        /// Applies one complete control state per mode. Only Manual shows the thumb and enables the
        /// slider. Only Auto checks the mode toggle. Any mode not listed leaves the controls as
        /// they were.
        /// </summary>
        private void SetWorkModeControls()
        {
            switch (ViewModel.WorkMode)
            {
                case PurifierWorkMode.PowerOff:
                    _slider.Thumb = null;
                    _slider.Enabled = false;
                    SetRemote(false);
                    _txtWorkMode.Text = LanguageService.GetResourceString(StringKey.AirDimensionApplianceOff);
                    _toggleWorkMode.Checked = false;
                    return;
                case PurifierWorkMode.Auto:
                    _slider.Thumb = null;
                    _slider.Enabled = false;
                    SetRemote(true);
                    // FanSpeed is passed as a format argument. For example, a FanSpeed of 3 is
                    // inserted into the localized smart-mode text.
                    _txtWorkMode.Text = LanguageService.GetResourceString(StringKey.AirDimensionSmartModeFanSpeed, ViewModel.FanSpeed);
                    _toggleWorkMode.Checked = true;
                    return;
                case PurifierWorkMode.Manual:
                    // The thumb drawable is set again on every switch into Manual, because
                    // PowerOff and Auto clear it to null.
                    _slider.SetThumbResourceId(WellbeingMobile.Droid.Resource.Drawable.slider_thumb);
                    _slider.Enabled = true;
                    SetRemote(true);
                    _txtWorkMode.Text = LanguageService.GetResourceString(StringKey.AirDimensionManualModeFanSpeed, ViewModel.FanSpeed);
                    _toggleWorkMode.Checked = false;
                    return;
            }
        }

        /// <summary>
        /// With isApplianceOn true, the button offers Stop with the stop icon. With false, it
        /// offers Start with the power icon. The label always names the action a tap would take.
        /// </summary>
        private void SetRemote(bool isApplianceOn)
        {
            if (isApplianceOn)
            {
                _lblWorkMode.Text = LanguageService.GetResourceString(StringKey.RemoteStop);
                _imgRemote.SetImageResource(Resource.Drawable.stop);
            }
            else
            {
                _lblWorkMode.Text = LanguageService.GetResourceString(StringKey.RemoteStart);
                _imgRemote.SetImageResource(Resource.Drawable.power);
            }
        }
    }
}
