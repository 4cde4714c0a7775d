/*
 * Maintains the bindable state of a purifier view model by turning REST status fetches and socket
 * messages into properties inherited from PurifierBase, and builds the light-toggle command.
 * Fetched data flows through FetchPurifierStatus and then UpdateValuesFromFetching, which
 * overwrites each field. Socket text flows through ParseSocketData and then
 * UpdateReportedFromSocket, which copies only fields that do not hold an absent marker. Both paths
 * share the Errors flag set, whose setter re-derives the PM2.5-too-high flag and raises
 * notifications for every error-dependent property. Filters is rebuilt as a particle entry
 * followed by a carbon entry, and the carbon-filter lookup depends on that order.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Common.Telemetry;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Socket;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using Helper = WellbeingMobile.Core.Common.Helpers.Helper;

namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    public class PureA5ViewModel : PurifierBase, IPureA5ViewModel
    {
        private readonly IStateConfigurations _stateConfigurations;
        private readonly ILanguageService _languageService;

        /// <summary>
        /// Backing store for Errors. Write through the Errors property so that notifications fire
        /// and the PM2.5 flag is re-derived.
        /// </summary>
        private AspenErrors _errors;

        public PureA5ViewModel(IWellbeingNavigation aNavigation,
            ICloudConnectivityService aCloudConnectivityService,
            ICloudSocketService cloudSocketService,
            ILoggerService loggerService,
            ICloudOutdoorAirQualityService cloudOutdoorAirQualityService,
            ICloudTelemetryService cloudTelemetryService,
            IColors colors,
            IAnalyticsService analyticsService,
            ISharedServices sharedServices,
            IStateConfigurations stateConfigurations,
            ILanguageService languageService)
            : base(aNavigation, aCloudConnectivityService, cloudSocketService, loggerService,
                cloudOutdoorAirQualityService, cloudTelemetryService, colors, analyticsService, sharedServices)
        {
            _stateConfigurations = stateConfigurations;
            _languageService = languageService;
        }

        protected override Type GetViewModelInterfaceType()
        {
            return typeof(IPureA5ViewModel);
        }

        /// <summary>
        /// Fan speed range is 1 to 5 inclusive.
        /// </summary>
        public override int MinFanSpeed => 1;
        public override int MaxFanSpeed => 5;
        /// <summary>
        /// Reads the carbon type from the last Filters entry through CarbonFilterType.
        /// </summary>
        public override bool HasVocFilter => CarbonFilterType != PureA5CarbonFilterType.NotSet;
        public override bool HasIonizer => false;
        public override bool IsTVOCCalibrating => IsCalibratingTVOC();

        public override StateMachineConfiguration OnboardingConfiguration =>
            _stateConfigurations.GetAspenConfiguration(typeof(IBottomNavigationViewModel));

        /// <summary>
        /// Mode controls need the appliance reachable and powered on; in the Error state they stay
        /// enabled only when none of these blocking errors is set in Errors, alone or with other
        /// flags.
        /// </summary>
        public override bool IsModeRemoteControlEnabled =>
            State != PurifierState.Unavailable && WorkMode != PurifierWorkMode.PowerOff &&
            (State != PurifierState.Error ||
             !Errors.HasFlag(AspenErrors.Err_NfcTransceiver_1) &&
             !Errors.HasFlag(AspenErrors.Err_ImpellerStuck) &&
             !Errors.HasFlag(AspenErrors.Err_CommSensorUIBrd) &&
             !Errors.HasFlag(AspenErrors.Err_NfcTagNotPres_1) &&
             !Errors.HasFlag(AspenErrors.Err_NfcTagPresNotValid_1) &&
             !Errors.HasFlag(AspenErrors.Err_NfcTagNotPres_2));

        /// <summary>
        /// Unlike the mode check, option controls stay enabled while the appliance is powered off.
        /// In the Error state, the same six errors block them.
        /// </summary>
        public override bool IsOptionRemoteControlEnabled =>
            State != PurifierState.Unavailable &&
            (State != PurifierState.Error ||
             !Errors.HasFlag(AspenErrors.Err_NfcTransceiver_1) &&
             !Errors.HasFlag(AspenErrors.Err_ImpellerStuck) &&
             !Errors.HasFlag(AspenErrors.Err_CommSensorUIBrd) &&
             !Errors.HasFlag(AspenErrors.Err_NfcTagNotPres_1) &&
             !Errors.HasFlag(AspenErrors.Err_NfcTagPresNotValid_1) &&
             !Errors.HasFlag(AspenErrors.Err_NfcTagNotPres_2));

        public override string ExtendedViewHeader
        {
            get
            {
                // Header priority runs unavailable, then powered off, then the first blocking
                // error found, then the fan speed text.
                if (State == PurifierState.Unavailable)
                    return _languageService.GetResourceString(StringKey.AirDimensionUnavailableHeader);

                if (WorkMode == PurifierWorkMode.PowerOff)
                    return _languageService.GetResourceString(StringKey.AirDimensionApplianceOff);

                if (State == PurifierState.Error)
                {
                    // The array order decides which message wins when several flags are set. With
                    // both Err_ImpellerStuck and Err_NfcTagNotPres_1 active, the tag message is
                    // shown. This list also holds Err_NfcTransceiver_2, which the remote-control
                    // checks above do not test.
                    foreach (var blockingError in new[]
                    {
                        AspenErrors.Err_NfcTagNotPres_1,
                        AspenErrors.Err_NfcTagPresNotValid_1,
                        AspenErrors.Err_NfcTransceiver_1,
                        AspenErrors.Err_NfcTagNotPres_2,
                        AspenErrors.Err_NfcTransceiver_2,
                        AspenErrors.Err_ImpellerStuck,
                        AspenErrors.Err_CommSensorUIBrd
                    })
                    {
                        if (Errors.HasFlag(blockingError))
                        {
                            var error = AspenHelper.GetErrorMessage(blockingError);
                            // The helper's message key and placeholder values are passed straight
                            // to the localized lookup.
                            return _languageService.GetResourceString(error.Message, error.MessagePlaceholderValues);
                        }
                    }
                }

                // Reached when no blocking error is set, including the Error state with only
                // non-blocking flags. FanSpeed is passed as the string's argument.
                return _languageService.GetResourceString(StringKey.RemoteFanSpeed, FanSpeed);
            }
        }

        /// <summary>
        /// Initialize IPurifierValueViewModel
        /// </summary>
        protected override void InitializeValuesList()
        {
            // The guard makes repeated calls a no-op, so entries are never duplicated and an
            // already populated list is left as it is.
            if (Values.Count == 0)
            {
                var pm1 = Resolver.Resolve<IPurifierValueViewModel>();
                pm1.ValueType = PurifierValueType.PM1;
                pm1.Title = StringKey.PM1;
                pm1.SetParentViewModel(this);

                var pm25 = Resolver.Resolve<IPurifierValueViewModel>();
                pm25.ValueType = PurifierValueType.PM2_5;
                pm25.Title = StringKey.PM25;
                pm25.SetParentViewModel(this);

                var pm10 = Resolver.Resolve<IPurifierValueViewModel>();
                pm10.ValueType = PurifierValueType.PM10;
                pm10.Title = StringKey.PM10;
                pm10.SetParentViewModel(this);

                // PM2.5 is added first, so the list order is PM2.5, PM1, PM10, which differs from
                // the creation order above.
                Values.Add(pm25);
                Values.Add(pm1);
                Values.Add(pm10);
            }
        }

        protected override async Task<ApplianceStatus<PurifierStatus>> FetchPurifierStatus()
        {
            var response = await _connectivityCloudService.GetPurifierStatus<PureA5PurifierStatus>(ItemId);

            // A failed call or a missing payload yields null instead of throwing, and callers must
            // handle that null.
            if (!response.Success || response.Data == null)
            {
                return null;
            }

            return response.Data.Convert<PurifierStatus>();
        }

        protected override async Task UpdateValuesFromFetching(PurifierStatus status)
        {
            // The base update runs first, so the values assigned below take precedence over any
            // the base set.
            await base.UpdateValuesFromFetching(status);

            // A status of any other type stops after the base update.
            if (!(status is PureA5PurifierStatus pureA5Status))
                return;

            // A missing work mode keeps the previous one instead of resetting it.
            if (pureA5Status.Workmode.HasValue)
            {
                WorkMode = pureA5Status.Workmode.Value;
            }

            FanSpeed = pureA5Status.FanSpeed;
            ParseFilterData(pureA5Status);
            Ionizer = pureA5Status.Ionizer;
            SafetyLock = pureA5Status.SafetyLock;
            ShowAirQualityLight = pureA5Status.UILight;
            // Null firmware strings are stored as empty strings.
            FirmwareVersion = pureA5Status.FirmwareVersion ?? "";
            FirmwareVersionMcu = pureA5Status.VmNo_MCU ?? "";
            // Errors is assigned once per error field here, so its notifications fire many times
            // during one fetch.
            SetErrors(pureA5Status);

            if (pureA5Status.SignalStrength.HasValue)
            {
                SignalStrength = pureA5Status.SignalStrength.Value;
            }

            SetByValueType(PurifierValueType.PM1, pureA5Status.PM1);
            SetByValueType(PurifierValueType.PM10, pureA5Status.PM10);
            SetByValueType(PurifierValueType.TVOC, pureA5Status.TVOC);
            // Math.Round uses banker's rounding by default: 22.5 becomes 22, 23.5 becomes 24, and
            // 22.6 becomes 23.
            SetByValueType(PurifierValueType.Temp, (int)Math.Round(pureA5Status.Temp));
            SetByValueType(PurifierValueType.Humidity, pureA5Status.Humidity);
            ParseECO2Data(pureA5Status);

            // PM2.5 is stored just before the threshold check that follows. The Errors setter
            // compares the Pm25 property against the same threshold.
            SetByValueType(PurifierValueType.PM2_5, pureA5Status.PM2_5);

            //special handling needed for Pure A5
            CheckPM25TooHigh(pureA5Status.PM2_5);

            UpdateStatusTexts();

            // Pm25 and Pm25Color are raised explicitly after the status texts are refreshed.
            NotifyPropertyChanged(nameof(Pm25));
            NotifyPropertyChanged(nameof(Pm25Color));
        }

        protected override void UpdateReportedFromSocket(IPurifierReported reported)
        {
            // Messages of any other reported type are ignored.
            if (!(reported is PureA5Reported pureA5Reported))
                return;

            // Each check below skips a field that holds its absent marker (NotSet, the
            // MissingStringValue text, int.MinValue, null or WifiStrength.None), so a partial
            // message changes only the fields it carries.
            if (pureA5Reported.Workmode is { } workMode && workMode != PurifierWorkMode.NotSet)
            {
                WorkMode = workMode;
            }

            if (pureA5Reported.FrmVer_NIU != "MissingStringValue")
            {
                // A null firmware string is stored as empty; only the marker text leaves the
                // current value unchanged.
                FirmwareVersion = pureA5Reported.FrmVer_NIU ?? "";
            }

            if (pureA5Reported.VmNo_MCU != "MissingStringValue")
            {
                FirmwareVersionMcu = pureA5Reported.VmNo_MCU ?? "";
            }

            // Filter data uses its own all-fields-absent check inside ParseFilterData.
            ParseFilterData(pureA5Reported);

            if (pureA5Reported.Fanspeed != int.MinValue)
            {
                FanSpeed = pureA5Reported.Fanspeed;
            }

            if (pureA5Reported.Ionizer != null)
            {
                Ionizer = pureA5Reported.Ionizer.Value;
            }

            if (pureA5Reported.SafetyLock != null)
            {
                SafetyLock = pureA5Reported.SafetyLock.Value;
            }

            if (pureA5Reported.UILight != null)
            {
                ShowAirQualityLight = pureA5Reported.UILight.Value;
            }

            // Error fields are parsed only when the message flags an error change, so unrelated
            // messages leave Errors untouched.
            if (pureA5Reported.HasErrorChanged)
            {
                SetErrors(pureA5Reported);
            }

            if (pureA5Reported.SignalStrength is { } signalStrength && signalStrength != WifiStrength.None)
            {
                SignalStrength = signalStrength;
            }
        }

        protected override PurifierSocketAppliance<IPurifierReported> ParseSocketData(string data,
            JsonSerializerSettings jsonSerializerSettings)
        {
            try
            {
                // Deserializes into the model-specific envelope and converts it to the
                // interface-typed envelope the base class consumes. A null deserialization result
                // gives null through the conditional access.
                return JsonConvert.DeserializeObject<PurifierSocketAppliance<PureA5Reported>>(data, jsonSerializerSettings)?
                    .Convert<IPurifierReported>();
            }
            catch (Exception e)
            {
                // Any exception from parsing or conversion is logged at both trace and error level
                // with the raw payload, and null is returned instead of the exception propagating.
                _loggerService?.LogTrace($"PureA5.Parsing socket message failed: '{e.Message}', data: '{data}'");
                _loggerService?.LogError($"PureA5.Parsing socket message failed: '{e.Message}', data: '{data}'");
                return null;
            }
        }

        protected override void ParseFilterData(PurifierStatus status)
        {
            if (!(status is PureA5PurifierStatus pureA5Status))
                return;

            // Replaces the whole list on every fetch. Entry 0 is the particle filter from slot 1
            // and entry 1 is the carbon filter from slot 2. Keep the carbon filter last, because
            // CarbonFilterType reads the last entry.
            Filters = new List<PurifierFilter>
            {
                new PurifierFilter
                {
                    FilterType = pureA5Status.FilterType_1,
                    FilterLife = pureA5Status.FilterLife_1,
                    FilterName = Helper.MapPureA5ParticleFilterTypeToName(pureA5Status.FilterType_1),
                    FilterTitle = StringKey.DeviceInformationParticleFilterHeader,
                    FilterTypeClass = Helper.MapPureA5ParticleFilterType(pureA5Status.FilterType_1)
                },
                new PurifierFilter
                {
                    FilterType = pureA5Status.FilterType_2,
                    FilterLife = pureA5Status.FilterLife_2,
                    FilterName = Helper.MapPureA5CarbonFilterTypeToName(pureA5Status.FilterType_2),
                    FilterTitle = StringKey.DeviceInformationVOCFilterHeader,
                    FilterTypeClass = Helper.MapPureA5CarbonFilterType(pureA5Status.FilterType_2)
                }
            };
        }

        protected override void ParseFilterData(PurifierReported reported)
        {
            if (!(reported is PureA5Reported pureA5Reported))
                return;

            // When all four fields are int.MinValue, the message carried no filter data and the
            // current list is kept. If only some are int.MinValue, those values are copied into
            // the new entries as they are.
            if (pureA5Reported.FilterType_1 == int.MinValue
                && pureA5Reported.FilterLife_1 == int.MinValue
                && pureA5Reported.FilterType_2 == int.MinValue
                && pureA5Reported.FilterLife_2 == int.MinValue)
            {
                return;
            }

            // Uses the same layout as the fetch overload: particle first, then carbon.
            Filters = new List<PurifierFilter>
            {
                new PurifierFilter
                {
                    FilterType = pureA5Reported.FilterType_1,
                    FilterLife = pureA5Reported.FilterLife_1,
                    FilterName = Helper.MapPureA5ParticleFilterTypeToName(pureA5Reported.FilterType_1),
                    FilterTitle = StringKey.DeviceInformationParticleFilterHeader,
                    FilterTypeClass = Helper.MapPureA5ParticleFilterType(pureA5Reported.FilterType_1)
                },
                new PurifierFilter
                {
                    FilterType = pureA5Reported.FilterType_2,
                    FilterLife = pureA5Reported.FilterLife_2,
                    FilterName = Helper.MapPureA5CarbonFilterTypeToName(pureA5Reported.FilterType_2),
                    FilterTitle = StringKey.DeviceInformationVOCFilterHeader,
                    FilterTypeClass = Helper.MapPureA5CarbonFilterType(pureA5Reported.FilterType_2)
                }
            };
        }

        protected override void ParseECO2Data(PurifierStatus status)
        {
            // The fetch path stores eCO2 without any marker check, unlike the telemetry overload.
            SetByValueType(PurifierValueType.ECO2, status.ECO2);
        }

        protected override void ParseECO2Data(PurifierTelemetry telemetry)
        {
            // int.MinValue marks a telemetry message without eCO2, so the last stored value is
            // kept.
            if (telemetry.ECO2 == int.MinValue)
                return;

            SetByValueType(PurifierValueType.ECO2, telemetry.ECO2);
        }

        protected override PurifierCommand CreateToggleShowAirQualityLightCommand()
        {
            var command = new PureA5A7Command();
            // The command carries the inverse of the current local light state; this method does
            // not change ShowAirQualityLight itself.
            command.UILight = !ShowAirQualityLight;
            return command;
        }

        /// <summary>
        /// Every assignment, including the compound |= and &amp;= used below, passes through this
        /// setter. The setter re-applies PM2_5_Too_High from Pm25 at that moment, so that flag
        /// follows Pm25 rather than the incoming value. For example, with Pm25 at or above the
        /// threshold, the flag stays set even when a caller clears it.
        /// </summary>
        private AspenErrors Errors
        {
            get => _errors;
            set
            {
                _errors = value;
                if (Pm25 >= Pm25TooHighThreshold)
                {
                    _errors |= AspenErrors.PM2_5_Too_High;
                }
                else
                {
                    _errors &= ~AspenErrors.PM2_5_Too_High;
                }

                // Each property derived from Errors is raised here, followed by
                // NotifyStateChanged, so one assignment refreshes the error list, control
                // enablement, header and state together.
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
        /// The PM2.5 flag counts toward this, so a high reading alone makes HasErrors true.
        /// </summary>
        public override bool HasErrors => Errors != AspenErrors.None;
        public override bool HasPMTooHighError => HasErrors && Errors.HasFlag(AspenErrors.PM2_5_Too_High);
        /// <summary>
        /// Only the impeller flag counts as a fan error.
        /// </summary>
        public override bool HasFanError => HasErrors && Errors.HasFlag(AspenErrors.Err_ImpellerStuck);
        public override List<PurifierErrorMessage> ErrorMessages
        {
            get
            {
                List<PurifierErrorMessage> errorMessages = new List<PurifierErrorMessage>();

                // Each defined enum member is tested as a flag, so every active error yields one
                // message, in enum order. None is skipped because HasFlag of a zero value is
                // always true.
                foreach (AspenErrors error in Enum.GetValues(typeof(AspenErrors)))
                {
                    if (error == AspenErrors.None) continue;
                    if (Errors.HasFlag(error))
                    {
                        errorMessages.Add(AspenHelper.GetErrorMessage(error));
                    }
                }

                return errorMessages;
            }
        }

        /// <summary>
        /// Every error field is applied, and any field whose text is not active clears its flag, so
        /// a REST status is treated as the complete error state.
        /// </summary>
        protected override void SetErrors(PurifierStatus status)
        {
            if (!(status is PureA5PurifierStatus a5status))
                return;

            ParseAndUpdateRestError(a5status.ErrNfcTagNotPres_1, AspenErrors.Err_NfcTagNotPres_1);
            ParseAndUpdateRestError(a5status.ErrNfcTagPresNotValid_1, AspenErrors.Err_NfcTagPresNotValid_1);
            ParseAndUpdateRestError(a5status.ErrNfcTransceiver_1, AspenErrors.Err_NfcTransceiver_1);
            ParseAndUpdateRestError(a5status.ErrNfcTagNotPres_2, AspenErrors.Err_NfcTagNotPres_2);
            ParseAndUpdateRestError(a5status.ErrNfcTagPresNotValid_2, AspenErrors.Err_NfcTagPresNotValid_2);
            ParseAndUpdateRestError(a5status.ErrNfcTransceiver_2, AspenErrors.Err_NfcTransceiver_2);
            ParseAndUpdateRestError(a5status.ErrImpellerStuck, AspenErrors.Err_ImpellerStuck);
            ParseAndUpdateRestError(a5status.ErrGasNotResp, AspenErrors.Err_GasNotResp);
            ParseAndUpdateRestError(a5status.ErrPmNotResp, AspenErrors.Err_PmNotResp);
            ParseAndUpdateRestError(a5status.ErrTempRhNotResp, AspenErrors.Err_TempRhNotResp);
            ParseAndUpdateRestError(a5status.ErrCommSensorUIBrd, AspenErrors.Err_CommSensorUIBrd);
        }

        protected override void SetErrors(IPurifierReported reported)
        {
            if (!(reported is PureA5Reported pureA5Reported))
                return;

            // Unlike the REST overload, a field holding MissingStringValue leaves its flag as it
            // is, so a partial socket message updates only the errors it carries.
            ParseAndUpdateSocketError(pureA5Reported.ErrNfcTagNotPres_1, AspenErrors.Err_NfcTagNotPres_1);
            ParseAndUpdateSocketError(pureA5Reported.ErrNfcTagPresNotValid_1, AspenErrors.Err_NfcTagPresNotValid_1);
            ParseAndUpdateSocketError(pureA5Reported.ErrNfcTransceiver_1, AspenErrors.Err_NfcTransceiver_1);
            ParseAndUpdateSocketError(pureA5Reported.ErrNfcTagNotPres_2, AspenErrors.Err_NfcTagNotPres_2);
            ParseAndUpdateSocketError(pureA5Reported.ErrNfcTagPresNotValid_2, AspenErrors.Err_NfcTagPresNotValid_2);
            ParseAndUpdateSocketError(pureA5Reported.ErrNfcTransceiver_2, AspenErrors.Err_NfcTransceiver_2);
            ParseAndUpdateSocketError(pureA5Reported.ErrImpellerStuck, AspenErrors.Err_ImpellerStuck);
            ParseAndUpdateSocketError(pureA5Reported.ErrGasNotResp, AspenErrors.Err_GasNotResp);
            ParseAndUpdateSocketError(pureA5Reported.ErrPmNotResp, AspenErrors.Err_PmNotResp);
            ParseAndUpdateSocketError(pureA5Reported.ErrTempRhNotResp, AspenErrors.Err_TempRhNotResp);
            ParseAndUpdateSocketError(pureA5Reported.ErrCommSensorUIBrd, AspenErrors.Err_CommSensorUIBrd);
        }

        /// <summary>
        /// Only the PM2.5 flag changes here. Because the setter re-derives this flag from Pm25, the
        /// stored result follows Pm25 when that differs from the argument.
        /// </summary>
        protected override void CheckPM25TooHigh(int pm25)
        {
            if (pm25 >= Pm25TooHighThreshold)
            {
                Errors |= AspenErrors.PM2_5_Too_High;
            }
            else
            {
                Errors &= ~AspenErrors.PM2_5_Too_High;
            }
        }

        private void ParseAndUpdateRestError(string data, AspenErrors error)
        {
            // The comparison ignores case through ToLower. Null or any other text clears the flag.
            if (data?.ToLower() == "active")
            {
                Errors |= error;
            }
            else
            {
                Errors &= ~error;
            }
        }

        private void ParseAndUpdateSocketError(string data, AspenErrors error)
        {
            // The absent marker returns before any assignment, so Errors and its notifications are
            // untouched.
            if (data == "MissingStringValue")
                return;

            if (data?.ToLower() == "active")
            {
                Errors |= error;
            }
            else
            {
                Errors &= ~error;
            }
        }

        /// <summary>
        /// Depends on the carbon entry being last in Filters. When Filters is null or empty, the
        /// mapping receives null.
        /// </summary>
        private PureA5CarbonFilterType CarbonFilterType =>
            Helper.MapPureA5CarbonFilterType(Filters?.LastOrDefault()?.FilterType);
    }
}
