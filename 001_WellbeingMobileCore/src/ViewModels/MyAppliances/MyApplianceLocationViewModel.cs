/*
 * Shows where an appliance is placed and which outdoor air monitoring station serves it, as
 * address text, distance text, a state value and a call-to-action key. InitWithPayload reads the
 * appliance id and model, then UpdateData loads the appliance position from the cloud, turns it
 * into an address and, only if that works, loads outdoor air quality data for the station's
 * address and distance. The two commands write or delete the appliance position in the cloud and
 * then call UpdateData again. The private flags are set by the helper methods and read afterwards
 * by UpdateData, so the helpers must finish before the state is chosen.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Models.OutdoorAirQuality;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;

namespace WellbeingMobile.Core.ViewModels.MyAppliances
{
    public class MyApplianceLocationViewModel : WellbeingBaseViewModel, IMyApplianceLocationViewModel
    {
        private readonly ILanguageService languageService;
        private readonly ICloudOutdoorAirQualityService cloudOutdoorAirQualityService;
        private readonly ILocationService locationService;
        private readonly IPlatformService platformService;
        private readonly IUnitConversionService unitConversionService;

        /// <summary>
        /// Written only by UpdateApplianceData and read by UpdateData to decide whether to look up
        /// the station at all.
        /// </summary>
        private bool isDeviceLocationKnown;
        /// <summary>
        /// True after a successful outdoor air quality call, false after a failed one; only read
        /// when the device location is known, right after UpdateMonitoringStationData has set it.
        /// </summary>
        private bool isAirMonitoringServiceAvailable;
        /// <summary>
        /// Set by UpdateMonitoringStationAddress and cleared when the cloud returns no station;
        /// UpdateData and UpdateMonitoringStationData read it once the station address lookup has
        /// run.
        /// </summary>
        private bool isAirMonitoringStationLocationKnown;

        private bool _isAspen;

        public ApplianceID ApplianceID { get; set; }

        /// <summary>
        /// True only for the PureA5 and PureA7 models from the payload; the setter raises a change
        /// notification on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsAspen {
            get => _isAspen;
            private set { _isAspen = value; NotifyPropertyChanged(nameof(IsAspen)); }
        }


        public string Title { get; private set; }
        public string DeviceInfoHeader { get; private set; }
        public string AirMonitoringStationInfoHeader { get; private set; }
        public string Description { get; private set; }
        public StringKey RemoveLocationCtaStringKey { get; private set; }
        public RelayCommandAsync LocationCtaCommand { get; }
        public RelayCommandAsync RemoveLocationCtaCommand { get; }

        /// <summary>
        /// Stays Unknown until the first UpdateData run has finished.
        /// </summary>
        private MyApplianceLocationViewModelState myApplianceLocationViewModelState = MyApplianceLocationViewModelState.Unknown;

        /// <summary>
        /// Raises a change notification only when the value actually changes, so setting the same
        /// state twice does not refresh the view.
        /// </summary>
        public MyApplianceLocationViewModelState MyApplianceLocationViewModelState
        {
            get { return this.myApplianceLocationViewModelState; }
            set
            {
                if (this.myApplianceLocationViewModelState != value)
                {
                    this.myApplianceLocationViewModelState = value;
                    this.NotifyPropertyChanged(nameof(MyApplianceLocationViewModelState));
                }
            }
        }

        /// <summary>
        /// "-" is the placeholder for an unresolved address, and UpdateApplianceData and UpdateData
        /// put it back whenever the position cannot be shown.
        /// </summary>
        private string deviceAddress = "-";

        public string DeviceAddress
        {
            get { return this.deviceAddress; }
            private set
            {
                if (this.deviceAddress != value)
                {
                    this.deviceAddress = value;
                    this.NotifyPropertyChanged(nameof(DeviceAddress));
                }
            }
        }

        /// <summary>
        /// Holds either a resolved address or one of the localized "no station" or "no service"
        /// texts that UpdateMonitoringStationData and UpdateMonitoringStationAddress write.
        /// </summary>
        private string airMonitoringStationAddress = "-";

        public string AirMonitoringStationAddress
        {
            get { return this.airMonitoringStationAddress; }
            private set
            {
                if (this.airMonitoringStationAddress != value)
                {
                    this.airMonitoringStationAddress = value;
                    this.NotifyPropertyChanged(nameof(AirMonitoringStationAddress));

                }
            }
        }

        /// <summary>
        /// Empty means no distance is shown; it is cleared when there is no station entry, when the
        /// service fails and when the device location is unknown.
        /// </summary>
        private string airMonitoringStationDistance = "";

        public string AirMonitoringStationDistance
        {
            get { return this.airMonitoringStationDistance; }
            private set
            {
                if (this.airMonitoringStationDistance != value)
                {
                    this.airMonitoringStationDistance = value;
                    this.NotifyPropertyChanged(nameof(AirMonitoringStationDistance));
                }
            }
        }

        /// <summary>
        /// Null until UpdateData first runs; after that it is UpdateButton when the device position
        /// is known and ShareLocationButton otherwise.
        /// </summary>
        private StringKey locationCtaStringKey = null;

        public StringKey LocationCtaStringKey
        {
            get { return this.locationCtaStringKey; }
            set
            {
                if (this.locationCtaStringKey != value)
                {
                    this.locationCtaStringKey = value;
                    this.NotifyPropertyChanged(nameof(LocationCtaStringKey));
                }
            }
        }

        /// <summary>
        /// The title, headers and description are looked up once here and are not set again
        /// anywhere in this class.
        /// </summary>
        public MyApplianceLocationViewModel(IWellbeingNavigation navigation, ILanguageService languageService, ICloudOutdoorAirQualityService cloudOutdoorAirQualityService, ILocationService locationService, IPlatformService platformService, IUnitConversionService unitConversionService) : base(navigation)
        {
            this.languageService = languageService;
            this.cloudOutdoorAirQualityService = cloudOutdoorAirQualityService;
            this.locationService = locationService;
            this.platformService = platformService;
            this.unitConversionService = unitConversionService;

            FriendlyName = "Device Location Menu";

            Title = languageService.GetResourceString(StringKey.MenuItemDeviceLocation);
            DeviceInfoHeader = languageService.GetResourceString(StringKey.MenuItemDeviceLocation);
            AirMonitoringStationInfoHeader = languageService.GetResourceString(StringKey.AccessLocationAirHeader);
            LocationCtaCommand = new RelayCommandAsync(ExecuteLocationCta);
            Description = languageService.GetResourceString(StringKey.AccessLocationAirBody);
            RemoveLocationCtaCommand = new RelayCommandAsync(ExecuteRemoveLocationCta);
            RemoveLocationCtaStringKey = StringKey.DeleteButton;
            
        }

        /// <summary>
        /// Because this is async void, the caller cannot await the refresh or catch its exceptions.
        /// If the payload is null, ApplianceID keeps its current value, and UpdateData falls into
        /// its unknown-location branch when that value is not valid.
        /// </summary>
        public override async void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);

            var payload = LoadPayload<ApplianceIdPayload>(payloadId);

            if (payload != null)
            {
                ApplianceID = payload.ApplianceID;
                IsAspen = (payload.ModelType == ApplianceModel.PureA5 || payload.ModelType == ApplianceModel.PureA7);
            }
           
            // ConfigureAwait(true) resumes on the captured context, so the property change
            // notifications raised during the refresh happen on that context.
            await UpdateData().ConfigureAwait(true);
        }

        /// <summary>
        /// Also called after each command. For example, if the position is known, the service
        /// answers and there is no station entry, the state becomes
        /// AirMonitoringStationLocationUnkown and the button key becomes UpdateButton.
        /// </summary>
        public async Task UpdateData()
        {
            if (ApplianceID.IsValid())
            {
                await UpdateApplianceData().ConfigureAwait(true);

                if (isDeviceLocationKnown)
                {
                    await UpdateMonitoringStationData().ConfigureAwait(true);
                    LocationCtaStringKey = StringKey.UpdateButton;
                    // LocationsAreKnown needs both a reachable service and a resolved station address.
                    // Otherwise the state is AirMonitoringStationLocationUnkown, or AirMonitoringStationServiceUnavailable when
                    // the cloud call failed.
                    MyApplianceLocationViewModelState = isAirMonitoringServiceAvailable ? (isAirMonitoringStationLocationKnown ? MyApplianceLocationViewModelState.LocationsAreKnown : MyApplianceLocationViewModelState.AirMonitoringStationLocationUnkown) : MyApplianceLocationViewModelState.AirMonitoringStationServiceUnavailable;
                    return;
                }
            }

            // Reached for an invalid appliance id or an unresolved device position; this resets
            // every display field and offers to share a location.
            DeviceAddress = "-";
            AirMonitoringStationAddress = "-";
            AirMonitoringStationDistance = "";
            LocationCtaStringKey = StringKey.ShareLocationButton;
            MyApplianceLocationViewModelState = MyApplianceLocationViewModelState.DeviceLocationUnkown;
        }

        /// <summary>
        /// Asks the phone for its current position with a one-minute timeout. A disabled location
        /// feature offers to open the location settings, and a denied permission offers to open the
        /// app settings.
        /// </summary>
        private async Task ExecuteLocationCta()
        {
            var locationRequestResult = await locationService.GetLocationAsync(
                                timeout: TimeSpan.FromMinutes(1),
                                featureNotSupportedMessage: "Your device does not support location service. Please contact support.",
                                featureNotEnabledMessage: languageService.GetResourceString(StringKey.GoToSettingsHint),
                                featureNotEnabledActionText: languageService.GetResourceString(StringKey.SettingsHeader),
                                featureNotEnabledAction: () => platformService.OpenLocationSettings(),
                                permissionDeniedMessage: languageService.GetResourceString(StringKey.GoToSettingsLocationService),
                                permissionDeniedActionText: languageService.GetResourceString(StringKey.SettingsHeader),
                                permissionDeniedAction: () => platformService.OpenAppSettings()
                                ).ConfigureAwait(true);

            // Goes on only when a result with an accuracy value exists; a null result or a missing
            // accuracy leaves the screen unchanged. The check is also what makes the cast to
            // double below hold.
            if (locationRequestResult?.Accuracy != null)
            {
                // The outcome of this call is not checked; the following UpdateData shows whatever
                // position the cloud now returns.
                var setAppliancePositionResult = await cloudOutdoorAirQualityService.SetApplianceGeoPosition(ApplianceID, new WellbeingMobile.Core.Models.OutdoorAirQuality.Location()
                {
                    Latitude = locationRequestResult.Latitude,
                    Longitude = locationRequestResult.Longitude,
                    Accuracy = (double)locationRequestResult.Accuracy
                }).ConfigureAwait(true);
                await UpdateData().ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Deletes the stored appliance position; the screen is refreshed only when the cloud
        /// reports success, so a failure leaves the old address shown.
        /// </summary>
        private async Task ExecuteRemoveLocationCta()
        {
            var removedLocationResult = await cloudOutdoorAirQualityService.DeleteApplianceGeoPosition(ApplianceID).ConfigureAwait(true);

            if (removedLocationResult.Success)
            {
                await UpdateData().ConfigureAwait(true);
            }
        }


        /// <summary>
        /// Sets isDeviceLocationKnown and DeviceAddress from the cloud-stored appliance position,
        /// reverse-geocoded through the location service.
        /// </summary>
        private async Task UpdateApplianceData()
        {
            var getDeviceLocationResult = await cloudOutdoorAirQualityService.GetApplianceGeoPosition(ApplianceID).ConfigureAwait(true);
            var geoPosition = getDeviceLocationResult?.Data;

            // A latitude or longitude of exactly zero counts as unset, so a stored position such
            // as (0, 12.5) is treated as unknown.
            if (getDeviceLocationResult.Success &&
                geoPosition?.Longitude != null &&
                geoPosition?.Latitude != null &&
                geoPosition.Longitude != 0 &&
                geoPosition.Latitude != 0)
            {
                var placemark = await locationService.GetPlacemarkFromLocation(getDeviceLocationResult.Data.Latitude, getDeviceLocationResult.Data.Longitude).ConfigureAwait(true);

                if (placemark != null)
                {
                    // Takes the first non-blank of Locality, SubLocality and AdminArea, and
                    // otherwise SubAdminArea even if that one is blank.
                    var city = !string.IsNullOrWhiteSpace(placemark.Locality) ? placemark.Locality : !string.IsNullOrWhiteSpace(placemark.SubLocality) ? placemark.SubLocality : !string.IsNullOrWhiteSpace(placemark.AdminArea) ? placemark.AdminArea : placemark.SubAdminArea;
                    var address = placemark.Thoroughfare + ", " + city;
                    // Trimming removes the separator when a part is missing: a null Thoroughfare
                    // with city "Springfield" gives ", Springfield", which becomes "Springfield",
                    // and two blank parts give ", ", which becomes empty and falls through to
                    // unknown.
                    address = address.Trim(',', ' ');

                    if (!string.IsNullOrWhiteSpace(address))
                    {
                        isDeviceLocationKnown = true;
                        DeviceAddress = address;
                        return;
                    }
                }
            }

            // Reached after a failed call, an unset coordinate, a missing placemark or a blank
            // address.
            isDeviceLocationKnown = false;
            DeviceAddress = "-";
        }

        private async Task UpdateMonitoringStationData()
        {
            // Only the first OAQ entry is used. A successful call with no entries shows the "no
            // station" text and clears the distance and station flag.
            var oaqResult = await cloudOutdoorAirQualityService.GetOutdoorAirQualityData(ApplianceID, null, -1).ConfigureAwait(true);

            // A failed call marks the service as unavailable and shows the localized no-service
            // text instead of an address.
            if (oaqResult.Success)
            {
                isAirMonitoringServiceAvailable = true;
                var oaq = oaqResult?.Data?.OAQ?.FirstOrDefault();

                if (oaq != null)
                {
                    // The address lookup sets isAirMonitoringStationLocationKnown, which the next
                    // line reads, so the distance is only formatted for a station whose address
                    // was resolved.
                    await UpdateMonitoringStationAddress(oaq).ConfigureAwait(true);

                    if (isAirMonitoringStationLocationKnown)
                    {
                        UpdateMonitoringStationDistance(oaq);
                    }
                }
                else
                {
                    isAirMonitoringStationLocationKnown = false;
                    AirMonitoringStationDistance = "";
                    AirMonitoringStationAddress = languageService.GetResourceString(StringKey.LocationAirNoStationBody);
                }
            }
            else
            {
                isAirMonitoringServiceAvailable = false;
                AirMonitoringStationAddress = languageService.GetResourceString(StringKey.AccessLocationAirNoService);
                AirMonitoringStationDistance = "";
            }
        }

        /// <summary>
        /// The station Gps text must be "latitude,longitude". For example, "59.33,18.06" splits
        /// into two parts parsed with the invariant culture, while "59,33,18,06" gives four parts
        /// and is rejected. NumberStyles.Any accepts surrounding spaces such as " 18.06".
        /// </summary>
        private async Task UpdateMonitoringStationAddress(Oaq oaq)
        {
            if (!string.IsNullOrWhiteSpace(oaq.Metadata?.Station?.Gps))
            {
                var positions = oaq.Metadata.Station.Gps.Split(',', StringSplitOptions.RemoveEmptyEntries);

                if (positions.Length == 2)
                {
                    var latitudeParseSuccess = double.TryParse(positions[0], System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out double latitude);
                    var longitudeParseSuccess = double.TryParse(positions[1], System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out double longitude);

                    if (latitudeParseSuccess && longitudeParseSuccess)
                    {
                        var placemark = await locationService.GetPlacemarkFromLocation(latitude, longitude);

                        if (placemark != null)
                        {
                            // Uses the same city fallback and comma trimming as the device address
                            // in UpdateApplianceData.
                            var city = !string.IsNullOrWhiteSpace(placemark.Locality) ? placemark.Locality : !string.IsNullOrWhiteSpace(placemark.SubLocality) ? placemark.SubLocality : !string.IsNullOrWhiteSpace(placemark.AdminArea) ? placemark.AdminArea : placemark.SubAdminArea;
                            var address = placemark.Thoroughfare + ", " + city;
                            address = address.Trim(',', ' ');

                            if (!string.IsNullOrWhiteSpace(address))
                            {
                                isAirMonitoringStationLocationKnown = true;
                                AirMonitoringStationAddress = address;
                                return;
                            }
                        }
                    }
                }
            }

            // Any failure, whether missing Gps text, a wrong part count, a parse error, no
            // placemark or a blank address, shows the "no station" text.
            isAirMonitoringStationLocationKnown = false;
            AirMonitoringStationAddress = languageService.GetResourceString(StringKey.LocationAirNoStationBody);
        }

        /// <summary>
        /// A null, zero or negative station distance shows "-" with the unit text. Otherwise the
        /// distance is converted by the unit service and rounded to one decimal with midpoints away
        /// from zero, so 2.25 becomes 2.3, and then passed to the resource string for DistanceUnit.
        /// </summary>
        private void UpdateMonitoringStationDistance(Oaq oaq)
        {
            if (oaq.Metadata?.Station?.Distance > 0)
            {
                var distance = unitConversionService.ConvertDistance(oaq.Metadata.Station.Distance);

                AirMonitoringStationDistance = languageService.GetResourceString(unitConversionService.DistanceUnit, Math.Round(distance, 1, MidpointRounding.AwayFromZero));
            }
            else
                AirMonitoringStationDistance = languageService.GetResourceString(unitConversionService.DistanceUnit, "-");
        }


    }
}
