/*
 * Purifier view model for a model with fan speeds 1 to 9, an ionizer and a single multi-layer
 * filter. It takes state from two paths. A full status fetched from the cloud flows through
 * FetchPurifierStatus into UpdateValuesFromFetching. Partial reports from the socket flow through
 * ParseSocketData into UpdateReportedFromSocket. Both paths write the shared properties and the
 * private Errors flag set. The Errors setter re-derives the PM2.5-too-high flag and raises change
 * notifications for every property computed from the flags, so the control-enable properties and
 * ExtendedViewHeader stay current. The sensor value list is built once, and a feature toggle
 * decides whether a CO2 entry is included.
 */
using MvvmMobile.Core.Mvvm.Api;
using MvvmMobile.Core.Mvvm.Extensions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Socket;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.ViewModels.ProductSetup;

namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    public class PureA9ViewModel : PurifierBase, IPureA9ViewModel
    {
        protected override Type GetViewModelInterfaceType() { return typeof(IPureA9ViewModel); }

        #region Fields

        /// <summary>
        /// Decides, through a callback, whether the CO2 value appears in the sensor list.
        /// </summary>
        private readonly IFeatureToggleService _featureToggleService;
        /// <summary>
        /// Supplies the onboarding state machine configuration.
        /// </summary>
        private readonly IStateConfigurations _stateConfigurations;
        /// <summary>
        /// Resolves localized strings for ExtendedViewHeader.
        /// </summary>
        private readonly ILanguageService _languageService;

        #endregion

        #region Constructor

        public PureA9ViewModel(IWellbeingNavigation aNavigation,
            ICloudConnectivityService aCloudConnectivityService,
            ICloudSocketService cloudSocketService,
            ILoggerService loggerService,
            ICloudOutdoorAirQualityService cloudOutdoorAirQualityService,
            ICloudTelemetryService cloudTelemetryService,
            IColors colors,
            IAnalyticsService analyticsService,
            ISharedServices sharedServices,
            IFeatureToggleService featureToggleService,
            IStateConfigurations stateConfigurations,
            ILanguageService languageService)
            : base(aNavigation, aCloudConnectivityService, cloudSocketService, loggerService, cloudOutdoorAirQualityService, cloudTelemetryService, colors, analyticsService, sharedServices)
        {
            _featureToggleService = featureToggleService;
            _stateConfigurations = stateConfigurations;
            _languageService = languageService;
        }

        #endregion

        #region Properties

        public override int MinFanSpeed => 1;

        public override int MaxFanSpeed => 9;

        public override bool HasVocFilter => false;

        public override bool HasIonizer => true;

        /// <summary>
        /// Derived from the type code of the first filter. With no filter or an unknown code,
        /// FilterType is NotSet and this returns false.
        /// </summary>
        public override bool IsIonizerAlwaysOn => FilterType == PureA9FilterType.Breathe360 || FilterType == PureA9FilterType.Care360;

        public override bool IsTVOCCalibrating => false;

        public override StateMachineConfiguration OnboardingConfiguration => _stateConfigurations.GetHimalayaConfiguration(typeof(IBottomNavigationViewModel));

        /// <summary>
        /// Controls that change mode are blocked while unavailable, powered off, or in error with
        /// one of these four faults. Each fault blocks whenever its flag is set, even alongside
        /// other flags. Other errors, PM2.5 too high among them, leave control enabled.
        /// </summary>
        public override bool IsModeRemoteControlEnabled =>
                State != PurifierState.Unavailable 
                && WorkMode != PurifierWorkMode.PowerOff
                && (State != PurifierState.Error
                || (!Errors.HasFlag(HimalayaErrors.RFID_label_invalid) && 
                !Errors.HasFlag(HimalayaErrors.Fan_motor_lost_speed_or_stall) && 
                !Errors.HasFlag(HimalayaErrors.Communication_error_between_Sensor_board_and_display_board) && 
                !Errors.HasFlag(HimalayaErrors.Filter_Door_Open)));

        /// <summary>
        /// Same blocking faults as mode control, but power state is not checked, so options stay
        /// controllable while the work mode is PowerOff.
        /// </summary>
        public override bool IsOptionRemoteControlEnabled =>
                State != PurifierState.Unavailable
                && (State != PurifierState.Error
                || (!Errors.HasFlag(HimalayaErrors.RFID_label_invalid) && 
                !Errors.HasFlag(HimalayaErrors.Fan_motor_lost_speed_or_stall) 
                && !Errors.HasFlag(HimalayaErrors.Communication_error_between_Sensor_board_and_display_board) && !Errors.HasFlag(HimalayaErrors.Filter_Door_Open)));

        /// <summary>
        /// Picks a single header line by priority: unavailable, then powered off, then the first
        /// blocking fault found, otherwise the fan speed text.
        /// </summary>
        public override string ExtendedViewHeader
        {
            get
            {
                if (State == PurifierState.Unavailable)
                    return _languageService.GetResourceString(StringKey.AirDimensionUnavailableHeader);

                if (WorkMode == PurifierWorkMode.PowerOff)
                    return _languageService.GetResourceString(StringKey.AirDimensionApplianceOff);

                // An error state with none of the four blocking faults, such as PM2.5 too high
                // alone, falls through to the fan speed text.
                if (State == PurifierState.Error)
                {
                    // The first set flag in this array order wins. With both Filter_Door_Open and
                    // RFID_label_invalid set, the door message is shown.
                    foreach (var blockingError in new[]
                    {
                        HimalayaErrors.Fan_motor_lost_speed_or_stall,
                        HimalayaErrors.Communication_error_between_Sensor_board_and_display_board,
                        HimalayaErrors.Filter_Door_Open,
                        HimalayaErrors.RFID_label_invalid
                    })
                    {
                        if (Errors.HasFlag(blockingError))
                        {
                            var error = HimalayaHelper.GetErrorMessage(blockingError);
                            // The error's message key is localized together with its placeholder
                            // values.
                            return _languageService.GetResourceString(error.Message, error.MessagePlaceholderValues);
                        }
                    }
                }

                // FanSpeed is passed as the format argument of the fan speed string.
                return _languageService.GetResourceString(StringKey.RemoteFanSpeed, FanSpeed);
            }
        }

        #endregion

        #region Purifier Values Infos (Max/Min/Values)

        /// <summary>
        /// Builds the sensor view models only when Values is empty, so repeated initialization does
        /// not duplicate entries.
        /// </summary>
        protected override void InitializeValuesList()
        {
            if (Values.Count == 0)
            {
                // Each entry gets its value type, title key and this view model as parent before
                // it is added.
                var pm1Value = Resolver.Resolve<IPurifierValueViewModel>();
                pm1Value.ValueType = PurifierValueType.PM1;
                pm1Value.Title = StringKey.PM1;
                pm1Value.SetParentViewModel(this);

                var pm25Value = Resolver.Resolve<IPurifierValueViewModel>();
                pm25Value.ValueType = PurifierValueType.PM2_5;
                pm25Value.Title = StringKey.PM25;
                pm25Value.SetParentViewModel(this);

                var pm10Value = Resolver.Resolve<IPurifierValueViewModel>();
                pm10Value.ValueType = PurifierValueType.PM10;
                pm10Value.Title = StringKey.PM10;
                pm10Value.SetParentViewModel(this);

                var tvocValue = Resolver.Resolve<IPurifierValueViewModel>();
                tvocValue.ValueType = PurifierValueType.TVOC;
                tvocValue.Title = StringKey.TVOC;
                tvocValue.SetParentViewModel(this);

                var carbonDioxideValue = Resolver.Resolve<IPurifierValueViewModel>();
                carbonDioxideValue.ValueType = PurifierValueType.ECO2;
                carbonDioxideValue.Title = StringKey.CO2;
                carbonDioxideValue.SetParentViewModel(this);

                var temperatureValue = Resolver.Resolve<IPurifierValueViewModel>();
                temperatureValue.ValueType = PurifierValueType.Temp;
                temperatureValue.Title = StringKey.Temperature;
                temperatureValue.SetParentViewModel(this);

                var humidityValue = Resolver.Resolve<IPurifierValueViewModel>();
                humidityValue.ValueType = PurifierValueType.Humidity;
                humidityValue.Title = StringKey.Humidity;
                humidityValue.SetParentViewModel(this);


                // Values is filled only when the toggle service invokes this callback. Entries are
                // added in display order, with PM2.5 first, which differs from the creation order
                // above. CO2 is added only while the toggle is active.
                _featureToggleService.IsFeatureEnabled(AvailableFeatures.WellbeingRvcBeta, (active) => {
                    Values.Add(pm25Value);
                    Values.Add(pm1Value);
                    Values.Add(pm10Value);
                    Values.Add(tvocValue);
                    if(active)
                    {
                        Values.Add(carbonDioxideValue);
                    }
                    Values.Add(humidityValue);
                    Values.Add(temperatureValue);
                });
           }
        }

        #endregion

        #region Messages from Cloud

        /// <summary>
        /// Returns null when the request fails or carries no data. Otherwise the model-specific
        /// status is converted to the common status type.
        /// </summary>
        protected override async Task<ApplianceStatus<PurifierStatus>> FetchPurifierStatus()
        {
            var response = await _connectivityCloudService.GetPurifierStatus<PureA9PurifierStatus>(ItemId);
            if (!response.Success || response.Data == null)
            {
                return null;
            }

            return response.Data.Convert<PurifierStatus>();
        }

        /// <summary>
        /// The base update runs first. The model-specific fields below are applied only if the
        /// status is this model's subtype.
        /// </summary>
        protected override async Task UpdateValuesFromFetching(PurifierStatus status)
        {
            await base.UpdateValuesFromFetching(status);

            if (!(status is PureA9PurifierStatus pureA9Status))
            {
                return;
            }

            // A missing work mode leaves the current one in place. A null firmware version becomes
            // an empty string.
            if (pureA9Status.Workmode.HasValue)
            {
                WorkMode = pureA9Status.Workmode.Value;
            }

            FanSpeed = pureA9Status.FanSpeed;

            ParseFilterData(pureA9Status);

            Ionizer = pureA9Status.Ionizer;
            SafetyLock = pureA9Status.SafetyLock;
            ShowAirQualityLight = pureA9Status.UILight;
            FirmwareVersion = pureA9Status.FirmwareVersion ?? "";
            // Each error update goes through the Errors setter, which recomputes the
            // PM2.5-too-high flag from the current Pm25 value.
            SetErrors(pureA9Status);

            if (pureA9Status.SignalStrength.HasValue)
            {
                SignalStrength = pureA9Status.SignalStrength.Value;
            }

            SetByValueType(PurifierValueType.PM1, pureA9Status.PM1);
            SetByValueType(PurifierValueType.PM10, pureA9Status.PM10);
            SetByValueType(PurifierValueType.TVOC, pureA9Status.TVOC);
            // Math.Round uses banker's rounding by default, so 21.5 gives 22 and 22.5 also gives
            // 22.
            SetByValueType(PurifierValueType.Temp, (int) Math.Round(pureA9Status.Temp));
            SetByValueType(PurifierValueType.Humidity, pureA9Status.Humidity);
            ParseECO2Data(pureA9Status);
            // PM2.5 is stored before CheckPM25TooHigh evaluates the new reading, so the too-high
            // flag reflects this status rather than the previous one.
            SetByValueType(PurifierValueType.PM2_5, pureA9Status.PM2_5);
            CheckPM25TooHigh(pureA9Status.PM2_5);

            UpdateStatusTexts();

            // Pm25 and its colour are notified explicitly at the end, after all values are
            // written.
            NotifyPropertyChanged(nameof(Pm25));
            NotifyPropertyChanged(nameof(Pm25Color));
        }

        #endregion

        #region Messages from Socket 

        /// <summary>
        /// Socket reports are partial. Each field is applied only when present and not equal to its
        /// "not sent" marker: NotSet for work mode, "MissingStringValue" for firmware, int.MinValue
        /// for fan speed, None for signal strength. Absent fields keep their previous values.
        /// </summary>
        protected override void UpdateReportedFromSocket(IPurifierReported reported)
        {
            if (!(reported is PureA9Reported pureA9Reported))
            {
                return;
            }

            if (pureA9Reported.Workmode.HasValue &&
                pureA9Reported.Workmode != PurifierWorkMode.NotSet)
            {
                WorkMode = pureA9Reported.Workmode.Value;
            }

            if (pureA9Reported.FrmVer_NIU != "MissingStringValue") FirmwareVersion = pureA9Reported.FrmVer_NIU ?? "";

            ParseFilterData(pureA9Reported);

            if (pureA9Reported.Fanspeed != int.MinValue)
            {
                FanSpeed = pureA9Reported.Fanspeed;
            }

            if (pureA9Reported.Ionizer.HasValue)
            {
                Ionizer = pureA9Reported.Ionizer.Value;
            }

            if (pureA9Reported.SafetyLock.HasValue)
            {
                SafetyLock = pureA9Reported.SafetyLock.Value;
            }

            if (pureA9Reported.UILight.HasValue)
            {
                ShowAirQualityLight = pureA9Reported.UILight.Value;
            }

            // Error flags are re-read only when the report marks them as changed.
            if (pureA9Reported.HasErrorChanged)
            {
                SetErrors(pureA9Reported);
            }

            if (pureA9Reported.SignalStrength.HasValue &&
                pureA9Reported.SignalStrength != WifiStrength.None)
            {
                SignalStrength = pureA9Reported.SignalStrength.Value;
            }
        }

        /// <summary>
        /// Deserializes into this model's report type and converts it to the common interface. A
        /// null deserialization result yields null.
        /// </summary>
        protected override PurifierSocketAppliance<IPurifierReported> ParseSocketData(string data, JsonSerializerSettings jsonSerializerSettings)
        {
            try
            {
                return JsonConvert.DeserializeObject<PurifierSocketAppliance<PureA9Reported>>(data, jsonSerializerSettings)?.Convert<IPurifierReported>();
            }
            catch (Exception e)
            {
                _loggerService?.LogTrace($"PureA9.Parsing socket message failed: '{e.Message}', data: '{data}'");
                _loggerService?.LogError($"PureA9.Parsing socket message failed: '{e.Message}', data: '{data}'");
                return null;
            }
        }

        #endregion

        //Filters
        private PureA9FilterType FilterType => Filters?.FirstOrDefault()?.FilterType switch
        {
            64 => PureA9FilterType.Breeze360,
            96 => PureA9FilterType.Breeze360,
            65 => PureA9FilterType.Clean360,
            97 => PureA9FilterType.Clean360,
            66 => PureA9FilterType.Protect360,
            98 => PureA9FilterType.Protect360,
            67 => PureA9FilterType.Breathe360,
            99 => PureA9FilterType.Breathe360,
            68 => PureA9FilterType.Fresh360,
            100 => PureA9FilterType.Fresh360,
            69 => PureA9FilterType.Care360,
            101 => PureA9FilterType.Care360,
            _ => PureA9FilterType.NotSet,
        };

        /// <summary>
        /// Replaces the whole filter list with one entry built from the status. Name and class are
        /// both derived from the type code.
        /// </summary>
        protected override void ParseFilterData(PurifierStatus status)
        {
            if (!(status is PureA9PurifierStatus pureA9Status))
            {
                return;
            }

            Filters = new List<PurifierFilter>()
            {
                new PurifierFilter()
                {
                    FilterType = pureA9Status.FilterType,
                    FilterLife = pureA9Status.FilterLife,
                    FilterName = Helper.MapPureA9FilterTypeToName(pureA9Status.FilterType),
                    FilterTitle = StringKey.DeviceInformationMultiLayerFilterHeader,
                    FilterTypeClass = Helper.MapPureA9FilterType(pureA9Status.FilterType)
                }
            };
        }

        protected override void ParseFilterData(PurifierReported reported)
        {
            if (!(reported is PureA9Reported pureA9Reported))
            {
                return;
            }

            // int.MinValue marks a field absent from the report. If either life or type is
            // missing, the existing filter list is kept unchanged rather than built from partial
            // data.
            if (pureA9Reported.FilterLife == int.MinValue ||
                pureA9Reported.FilterType == int.MinValue)
            {
                return;
            }

            Filters = new List<PurifierFilter>{
                    new PurifierFilter{
                        FilterType = pureA9Reported.FilterType,
                        FilterLife = pureA9Reported.FilterLife,
                        FilterName = Helper.MapPureA9FilterTypeToName(pureA9Reported.FilterType),
                        FilterTitle = StringKey.DeviceInformationMultiLayerFilterHeader,
                        FilterTypeClass = Helper.MapPureA9FilterType(pureA9Reported.FilterType)
                    }
                };
        }

        /// <summary>
        /// The full status always overwrites the CO2 value.
        /// </summary>
        protected override void ParseECO2Data(PurifierStatus status)
        {
            SetByValueType(PurifierValueType.ECO2, status.CO2);
        }

        /// <summary>
        /// Telemetry without a CO2 reading carries int.MinValue, and the stored value is then left
        /// as it was.
        /// </summary>
        protected override void ParseECO2Data(PurifierTelemetry telemetry)
        {
            if (telemetry.CO2 == int.MinValue)
            {
                return;
            }

            SetByValueType(PurifierValueType.ECO2, telemetry.CO2);
        }

        //Common commands
        protected override PurifierCommand CreateToggleShowAirQualityLightCommand()
        {
            // The command carries only the inverted current light state, so sending it toggles the
            // light.
            return new PureA9Command { UILight = !ShowAirQualityLight };
        }

        #region Errors

        //Errors
        private HimalayaErrors _errors;
        /// <summary>
        /// Flag set of current faults. The setter discards the PM2.5-too-high bit the caller passed
        /// and sets or clears it from Pm25 against Pm25TooHighThreshold, inclusive. With Pm25 equal
        /// to the threshold, the flag is set. Every assignment then notifies each dependent
        /// property and the state.
        /// </summary>
        private HimalayaErrors Errors
        {
            get => _errors;
            set
            {
                _errors = value;

                if (Pm25 >= Pm25TooHighThreshold)
                {
                    _errors |= HimalayaErrors.PM2_5_Too_High;
                }
                else
                {
                    _errors &= ~HimalayaErrors.PM2_5_Too_High;
                }

                NotifyPropertyChanged(nameof(Errors));
                NotifyPropertyChanged(nameof(ErrorMessages));
                NotifyPropertyChanged(nameof(HasErrors));
                NotifyPropertyChanged(nameof(HasPMTooHighError));
                NotifyPropertyChanged(nameof(HasFanError));
                NotifyPropertyChanged(nameof(IsModeRemoteControlEnabled));
                NotifyPropertyChanged(nameof(IsOptionRemoteControlEnabled));
                NotifyPropertyChanged(nameof(ExtendedViewHeader));
                NotifyPropertyChanged(nameof(State));
                NotifyStateChanged();
            }
        }

        /// <summary>
        /// Counts PM2.5 too high as an error, like any other flag.
        /// </summary>
        public override bool HasErrors => Errors != HimalayaErrors.None;

        public override bool HasPMTooHighError => HasErrors && Errors.HasFlag(HimalayaErrors.PM2_5_Too_High);

        public override bool HasFanError => HasErrors && Errors.HasFlag(HimalayaErrors.Fan_motor_lost_speed_or_stall);

        public override List<PurifierErrorMessage> ErrorMessages
        {
            get
            {
                var errorMessages = new List<PurifierErrorMessage>();
                // One message per set flag, taken in enum declaration order. None is skipped
                // because HasFlag on a zero value is always true.
                foreach (HimalayaErrors errorFlag in (HimalayaErrors[])Enum.GetValues(typeof(HimalayaErrors)))
                {
                    if (errorFlag == HimalayaErrors.None)
                    {
                        continue;
                    }

                    if (Errors.HasFlag(errorFlag))
                    {
                        errorMessages.Add(HimalayaHelper.GetErrorMessage(errorFlag));
                    }

                }
                return errorMessages;
            }
        }

        /// <summary>
        /// Each of the seven status booleans sets or clears its flag, so a fault absent from a full
        /// status is cleared. Every call assigns Errors and raises a full round of notifications.
        /// </summary>
        protected override void SetErrors(PurifierStatus status)
        {
            if (!(status is PureA9PurifierStatus pureA9Status))
            {
                return;
            }

            ParseAndUpdateRestError(pureA9Status.ErrPM2_5, HimalayaErrors.PM2_5_Sensor_failure);
            ParseAndUpdateRestError(pureA9Status.ErrTVOC, HimalayaErrors.TVOC_Sensor_failure);
            ParseAndUpdateRestError(pureA9Status.ErrTempHumidity, HimalayaErrors.Temperature_Humidity_failure);
            ParseAndUpdateRestError(pureA9Status.ErrFanMtr, HimalayaErrors.Fan_motor_lost_speed_or_stall);
            ParseAndUpdateRestError(pureA9Status.ErrCommSensorDisplayBrd, HimalayaErrors.Communication_error_between_Sensor_board_and_display_board);
            ParseAndUpdateRestError(pureA9Status.DoorOpen, HimalayaErrors.Filter_Door_Open);
            ParseAndUpdateRestError(pureA9Status.ErrRFID, HimalayaErrors.RFID_label_invalid);
        }

        /// <summary>
        /// Unlike the status path, a null field leaves its flag untouched. Only fields present in
        /// the report change the error set.
        /// </summary>
        protected override void SetErrors(IPurifierReported reported)
        {
            if (!(reported is PureA9Reported pureA9Reported))
            {
                return;
            }

            ParseAndUpdateSocketError(pureA9Reported.ErrPM2_5, HimalayaErrors.PM2_5_Sensor_failure);
            ParseAndUpdateSocketError(pureA9Reported.ErrTVOC, HimalayaErrors.TVOC_Sensor_failure);
            ParseAndUpdateSocketError(pureA9Reported.ErrTempHumidifty, HimalayaErrors.Temperature_Humidity_failure);
            ParseAndUpdateSocketError(pureA9Reported.ErrFanMtr, HimalayaErrors.Fan_motor_lost_speed_or_stall);
            ParseAndUpdateSocketError(pureA9Reported.ErrCommSensorDisplayBrd, HimalayaErrors.Communication_error_between_Sensor_board_and_display_board);
            ParseAndUpdateSocketError(pureA9Reported.DoorOpen, HimalayaErrors.Filter_Door_Open);
            ParseAndUpdateSocketError(pureA9Reported.ErrRFID, HimalayaErrors.RFID_label_invalid);
        }

        /// <summary>
        /// Sets the flag at or above the threshold and clears it below. Because the assignment goes
        /// through the setter, the result is re-derived from Pm25 as well.
        /// </summary>
        protected override void CheckPM25TooHigh(int pm25)
        {
            if (pm25 >= Pm25TooHighThreshold)
            {
                Errors |= HimalayaErrors.PM2_5_Too_High;
            }
            else
            {
                Errors &= ~HimalayaErrors.PM2_5_Too_High;
            }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// true sets the given flag and false clears it; other flags are preserved.
        /// </summary>
        private void ParseAndUpdateRestError(bool data, HimalayaErrors error)
        {
            if (data)
            {
                Errors |= error;
            }
            else
            {
                Errors &= ~error;
            }
        }

        /// <summary>
        /// null means the report did not include this fault, so the flag keeps its current state.
        /// </summary>
        private void ParseAndUpdateSocketError(bool? data, HimalayaErrors error)
        {
            if (!data.HasValue)
            {
                return;
            }

            if (data.Value)
            {
                Errors |= error;
            }
            else
            {
                Errors &= ~error;
            }
        }

        #endregion
    }
}
