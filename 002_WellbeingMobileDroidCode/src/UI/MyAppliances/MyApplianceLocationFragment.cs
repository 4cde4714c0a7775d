/*
 * Shows where an appliance and its linked air monitoring station are located, and drives two
 * buttons that set or remove that location. OnViewCreated calls SetUpUI, which looks up the views,
 * copies the view model's current texts into them and hooks up the click handlers. After that,
 * ViewModel_PropertyChanged pushes each changed view-model property into the view it feeds. Both
 * buttons go through ShowCtaSpinner, which switches a button between a busy state (disabled,
 * blank, spinner shown) and an enabled state titled from a StringKey. The location button starts
 * busy and only gets its title when LocationCtaStringKey changes or a click finishes.
 */
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmMobile.Core.Mvvm;
using MvvmMobile.Core.Navigation;
using MvvmMobile.Droid.Common.UI;
using System;
using System.ComponentModel;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.MyAppliances;
using WellbeingMobile.Droid.Code.Common.UI;
using AndroidX.ConstraintLayout.Widget;
using WellbeingMobile.Core.AnalyticsSender;

namespace WellbeingMobile.Droid.Code.UI.MyAppliances
{
    /// <summary>
    /// The view fields are assigned only in SetUpUI, so they are null until OnViewCreated has run.
    /// </summary>
    public class MyApplianceLocationFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IMyApplianceLocationViewModel>
    {
        private ConstraintLayout deviceIconContainer;
        private ImageView deviceIcon;
        private ConstraintLayout deviceInfoContainer;
        private TextView deviceInfoHeader;
        private TextView deviceAddress;
        private View sepDeviceInfo;

        private ConstraintLayout airMonitoringStationIconContainer;
        private ImageView airMonitoringStationIcon;
        private TextView airMonitoringStationIconHint;
        private ConstraintLayout airMonitoringStationInfoContainer;
        private TextView airMonitoringStationInfoHeader;
        private TextView airMonitoringStationAddress;
        private View sepAirMonitoringStationInfo;

        private TextView description;
        private Button locationCta;
        private ProgressBar locationCtaSpinner;
        private ProgressBar removeLocationCtaSpinner;
        private Button removeLocationCta;

        public MyApplianceLocationFragment() : base() { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is discarded; the fragment shows the layout inflated below.
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.my_appliance_location_fragment, null);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // SetUpUI reads this.View, which Android only sets once OnCreateView has returned, so
            // setup has to happen here and not in OnCreateView.
            SetUpUI();
        }

        /// <summary>
        /// Maps each changed view-model property name to the one view it feeds; any name not listed
        /// is ignored.
        /// </summary>
        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IMyApplianceLocationViewModel.DeviceAddress):
                    deviceAddress.Text = this.ViewModel.DeviceAddress;
                    break;
                case nameof(IMyApplianceLocationViewModel.AirMonitoringStationAddress):
                    airMonitoringStationAddress.Text = this.ViewModel.AirMonitoringStationAddress;
                    break;
                case nameof(IMyApplianceLocationViewModel.AirMonitoringStationDistance):
                    airMonitoringStationIconHint.Text = this.ViewModel.AirMonitoringStationDistance;
                    break;
                case nameof(IMyApplianceLocationViewModel.Description):
                    description.Text = this.ViewModel.Description;
                    break;
                case nameof(IMyApplianceLocationViewModel.LocationCtaStringKey):
                    // Whenever the key changes, the location button is re-enabled, retitled and
                    // its spinner hidden. This is also how the button leaves the busy state that
                    // SetUpUI puts it in.
                    ShowCtaSpinner(locationCta, locationCtaSpinner, false, this.ViewModel.LocationCtaStringKey);
                    break;
                case nameof(IMyApplianceLocationViewModel.MyApplianceLocationViewModelState):
                    // The remove button is shown for the three listed states and hidden for any
                    // other state value.
                    switch (this.ViewModel.MyApplianceLocationViewModelState)
                    {
                        case Core.ViewModels.MyAppliances.MyApplianceLocationViewModelState.AirMonitoringStationServiceUnavailable:
                        case Core.ViewModels.MyAppliances.MyApplianceLocationViewModelState.LocationsAreKnown:
                        case Core.ViewModels.MyAppliances.MyApplianceLocationViewModelState.AirMonitoringStationLocationUnkown:
                            removeLocationCta.Visibility = ViewStates.Visible;
                            break;
                        default:
                            removeLocationCta.Visibility = ViewStates.Gone;
                            break;
                    }
                    break;
                case nameof(IMyApplianceLocationViewModel.IsAspen):
                    // Aspen appliances get their own header image, and every other appliance gets
                    // the default product image.
                    var _logoResource = this.ViewModel.IsAspen ? Resource.Drawable.aspen_onboarding_header : Resource.Drawable.default_product;
                    deviceIcon.SetImageResource(_logoResource);
                    break;
                default:
                    break;
            }
        }

        private async void LocationCta_Click(object sender, EventArgs e)
        {
            // The button stays busy for the whole command run. It is then restored with whatever
            // title key the view model holds afterwards, so a command that changes the key is
            // shown here.
            ShowCtaSpinner(locationCta, locationCtaSpinner, true);
            await this.ViewModel.LocationCtaCommand?.Execute();
            ShowCtaSpinner(locationCta, locationCtaSpinner, false, this.ViewModel.LocationCtaStringKey);
        }

        private async void RemoveLocationCta_Click(object sender, EventArgs e)
        {
            // Uses the same busy and restore cycle as LocationCta_Click, but on the remove button,
            // which is retitled from RemoveLocationCtaStringKey.
            ShowCtaSpinner(removeLocationCta, removeLocationCtaSpinner, true);
            await this.ViewModel.RemoveLocationCtaCommand?.Execute();
            ShowCtaSpinner(removeLocationCta, removeLocationCtaSpinner, false, this.ViewModel.RemoveLocationCtaStringKey);
        }

        /// <summary>
        /// When show is true, the button is disabled, its text is blanked and the spinner is shown
        /// in its place. When show is false, the button is re-enabled, titled through
        /// LanguageService and the spinner is set to Gone so it takes no layout space. title is
        /// only read when show is false, so busy-state calls leave it out.
        /// </summary>
        private void ShowCtaSpinner(Button button, ProgressBar progressBar, bool show, StringKey title = null)
        {
            if (show)
            {
                button.Enabled = false;
                button.Text = "";
                progressBar.Visibility = ViewStates.Visible;
            }
            else
            {
                button.Enabled = true;
                button.Text = LanguageService.GetResourceString(title);
                progressBar.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Each view is looked up once and then seeded with the view model's current value, because
        /// ViewModel_PropertyChanged only updates views when a property changes later.
        /// </summary>
        private void SetUpUI()
        {
            // The title comes from the view model here, while the other fragments look theirs up
            // by StringKey.
            InitCommonUIElements(this.ViewModel.Title);

            // Device info container
            deviceIconContainer = this.View.FindViewById<ConstraintLayout>(Resource.Id.deviceIconContainer);
            deviceIcon = this.View.FindViewById<ImageView>(Resource.Id.deviceIcon);
            deviceInfoContainer = this.View.FindViewById<ConstraintLayout>(Resource.Id.deviceInfoContainer);
            deviceInfoHeader = this.View.FindViewById<TextView>(Resource.Id.deviceInformationHeader);
            this.deviceInfoHeader.Text = this.ViewModel.DeviceInfoHeader;
            deviceAddress = this.View.FindViewById<TextView>(Resource.Id.deviceAddress);
            this.deviceAddress.Text = this.ViewModel.DeviceAddress;
            sepDeviceInfo = this.View.FindViewById<View>(Resource.Id.sep_device_info);

            // Air Monitoring Station info container
            airMonitoringStationIconContainer = this.View.FindViewById<ConstraintLayout>(Resource.Id.air_monitoring_station_icon_container);
            airMonitoringStationIcon = this.View.FindViewById<ImageView>(Resource.Id.air_monitoring_station_icon);
            airMonitoringStationIconHint = this.View.FindViewById<TextView>(Resource.Id.air_monitoring_station_icon_hint);
            // The station distance is shown in the hint under the station icon, the same view that
            // AirMonitoringStationDistance changes update.
            this.airMonitoringStationIconHint.Text = this.ViewModel.AirMonitoringStationDistance;
            airMonitoringStationInfoContainer = this.View.FindViewById<ConstraintLayout>(Resource.Id.air_monitoring_station_info_container);
            airMonitoringStationInfoHeader = this.View.FindViewById<TextView>(Resource.Id.airMonitoringStationInfoHeader);
            this.airMonitoringStationInfoHeader.Text = this.ViewModel.AirMonitoringStationInfoHeader;
            airMonitoringStationAddress = this.View.FindViewById<TextView>(Resource.Id.airMonitoringStationAddress);
            this.airMonitoringStationAddress.Text = this.ViewModel.AirMonitoringStationAddress;
            sepAirMonitoringStationInfo = this.View.FindViewById<View>(Resource.Id.sep_air_monitoring_station_info);

            description = this.View.FindViewById<TextView>(Resource.Id.description);

            this.description.Text = this.ViewModel.Description;

            // Location service CTA button
            locationCtaSpinner = this.View.FindViewById<ProgressBar>(Resource.Id.locationCtaSpinner);
            locationCta = this.View.FindViewById<Button>(Resource.Id.locationCta);
            // Text is blanked and the busy state is set straight away. The button stays disabled
            // with its spinner until LocationCtaStringKey changes or a click finishes.
            locationCta.Text = "";
            locationCta.Click += LocationCta_Click;
            ShowCtaSpinner(locationCta, locationCtaSpinner, true);

            // Remove location service CTA button
            removeLocationCtaSpinner = this.View.FindViewById<ProgressBar>(Resource.Id.removeLocationCtaSpinner);
            removeLocationCta = this.View.FindViewById<Button>(Resource.Id.removeLocationCta);
            // Unlike the location button, the remove button starts enabled and titled. Its
            // visibility is left as the layout defines it until MyApplianceLocationViewModelState
            // changes.
            removeLocationCta.Text = LanguageService.GetResourceString(this.ViewModel.RemoveLocationCtaStringKey);
            removeLocationCta.Click += RemoveLocationCta_Click;
        }
    }
}
