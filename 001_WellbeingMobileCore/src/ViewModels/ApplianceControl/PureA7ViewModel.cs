/*
 * Drives the control screen for one purifier model, keeping its readings, filters, settings and
 * error flags current from two feeds. A full REST status comes in through FetchPurifierStatus and
 * is applied by UpdateValuesFromFetching, which overwrites every field. Socket messages are parsed
 * by ParseSocketData and applied by UpdateReportedFromSocket, which changes only the fields that
 * carry a real value. Sentinels such as "MissingStringValue", int.MinValue, NotSet and
 * WifiStrength.None mean "not sent". Both paths write the shared Errors flags, whose setter
 * re-derives the PM2.5 flag and raises change notifications for the error, control-enable, header
 * and state properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using MvvmMobile.Core.Mvvm.Api;
using Newtonsoft.Json;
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
    public class PureA7ViewModel : PurifierBase, IPureA7ViewModel
    {
        /// <summary>
        /// Used only by OnboardingConfiguration to get this model's onboarding state machine.
        /// </summary>
        private readonly IStateConfigurations _stateConfigurations;
        /// <summary>
        /// Turns string keys into display text for ExtendedViewHeader.
        /// </summary>
        private readonly ILanguageService _languageService;

        public PureA7ViewModel(
            IWellbeingNavigation aNavigation, 
            ICloudConnectivityService aCloudConnectivityService,
            ICloudSocketService cloudSocketService,
            ILoggerService loggerService,
            ICloudOutdoorAirQualityService cloudOutdoorAirQualityService,
            ICloudTelemetryService cloudTelemetryService,
            IColors colors,
            IAnalyticsService analyticsService,
            ISharedServices sharedServices,
            IStateConfigurations stateConfigurations,
            ILanguageService languageService) : base(aNavigation, aCloudConnectivityService, cloudSocketService, loggerService, cloudOutdoorAirQualityService, cloudTelemetryService, colors, analyticsService, sharedServices)
        {
            _stateConfigurations = stateConfigurations;
            _languageService = languageService;
        }

        protected override Type GetViewModelInterfaceType()
        {
            return typeof(IPureA7ViewModel);
        }

        /// <summary>
        /// Fan speed range for this model is 1 to 5 inclusive.
        /// </summary>
        public override int MinFanSpeed => 1;

        public override int MaxFanSpeed => 5;

        /// <summary>
        /// Reads the carbon filter type from the last entry in Filters, so both ParseFilterData
        /// overloads must keep the carbon filter second.
        /// </summary>
        public override bool HasVocFilter => CarbonFilterType != PureA7CarbonFilterType.NotSet;

        public override bool HasIonizer => true;

        /// <summary>
        /// Delegates to the base class calibration check.
        /// </summary>
        public override bool IsTVOCCalibrating => IsCalibratingTVOC();
        public override StateMachineConfiguration OnboardingConfiguration => _stateConfigurations.GetAspenConfiguration(typeof(IBottomNavigationViewModel));

        /// <summary>
        /// Mode control needs the appliance to be reachable and powered on. An error state blocks
        /// control only for the listed NFC, impeller and sensor-board errors. Other errors, such as
        /// a non-responding sensor or high PM2.5, still allow control. Each listed error blocks
        /// whenever its flag is set, even alongside other flags.
        /// </summary>
        public override bool IsModeRemoteControlEnabled => 
            State != PurifierState.Unavailable &&
            WorkMode != PurifierWorkMode.PowerOff &&
            (State != PurifierState.Error ||
            (!Errors.HasFlag(AspenErrors.Err_NfcTransceiver_1) &&
             !Errors.HasFlag(AspenErrors.Err_ImpellerStuck) &&
             !Errors.HasFlag(AspenErrors.Err_CommSensorUIBrd) &&
             !Errors.HasFlag(AspenErrors.Err_NfcTagNotPres_1) &&
             !Errors.HasFlag(AspenErrors.Err_NfcTagPresNotValid_1) &&
             !Errors.HasFlag(AspenErrors.Err_NfcTransceiver_2) &&
             !Errors.HasFlag(AspenErrors.Err_NfcTagNotPres_2) &&
             !Errors.HasFlag(AspenErrors.Err_NfcTagPresNotValid_2)));

        /// <summary>
        /// Uses the same blocking-error list as IsModeRemoteControlEnabled but has no power-off
        /// check. Options stay controllable while the purifier is off, unless it is unavailable or
        /// has a blocking error.
        /// </summary>
        public override bool IsOptionRemoteControlEnabled => 
            State != PurifierState.Unavailable &&
            (State != PurifierState.Error ||
            (!Errors.HasFlag(AspenErrors.Err_NfcTransceiver_1) &&
             !Errors.HasFlag(AspenErrors.Err_ImpellerStuck) &&
             !Errors.HasFlag(AspenErrors.Err_CommSensorUIBrd) &&
             !Errors.HasFlag(AspenErrors.Err_NfcTagNotPres_1) &&
             !Errors.HasFlag(AspenErrors.Err_NfcTagPresNotValid_1) &&
             !Errors.HasFlag(AspenErrors.Err_NfcTransceiver_2) &&
             !Errors.HasFlag(AspenErrors.Err_NfcTagNotPres_2) &&
             !Errors.HasFlag(AspenErrors.Err_NfcTagPresNotValid_2)));

        public override string ExtendedViewHeader
        {
            get
            {
                // The checks run in priority order: unavailable first, then powered off, then
                // blocking errors, then the fan-speed text as the fallback.
                if (State == PurifierState.Unavailable)
                {
                    return _languageService.GetResourceString(StringKey.AirDimensionUnavailableHeader);
                }
                if (WorkMode == PurifierWorkMode.PowerOff)
                {
                    return _languageService.GetResourceString(StringKey.AirDimensionApplianceOff);
                }

                switch (State)
                {
                    case PurifierState.Error:
                    {
                        // The first flag that matches in this array order sets the header. For
                        // example, with both Err_ImpellerStuck and Err_NfcTagNotPres_2 set, the
                        // NFC message is shown. These are the same eight errors that block remote
                        // control.
                        foreach (var blockingError in new[]
                        {
                            AspenErrors.Err_NfcTagNotPres_1,
                            AspenErrors.Err_NfcTagPresNotValid_1,
                            AspenErrors.Err_NfcTransceiver_1,
                            AspenErrors.Err_NfcTagNotPres_2,
                            AspenErrors.Err_NfcTagPresNotValid_2,
                            AspenErrors.Err_NfcTransceiver_2,
                            AspenErrors.Err_ImpellerStuck,
                            AspenErrors.Err_CommSensorUIBrd
                        })
                        {
                            if (Errors.HasFlag(blockingError))
                            {
                                var errorMessage = AspenHelper.GetErrorMessage(blockingError);
                                return _languageService.GetResourceString(errorMessage.Message, errorMessage.MessagePlaceholderValues);
                            }
                        }

                        // An error state with none of these flags falls through to the fan-speed
                        // text below.
                        break;
                    }
                }

                return _languageService.GetResourceString(StringKey.RemoteFanSpeed, FanSpeed);
            }
        }

        protected override void InitializeValuesList()
        {
            // Runs only while the list is empty, so repeated initialization never adds duplicate
            // value entries.
            if (Values.Count == 0)
            {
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

                var vocValue = Resolver.Resolve<IPurifierValueViewModel>();
                vocValue.ValueType = PurifierValueType.TVOC;
                vocValue.Title = StringKey.TVOC;

                vocValue.SetParentViewModel(this);

                var eco2Value = Resolver.Resolve<IPurifierValueViewModel>();
                eco2Value.ValueType = PurifierValueType.ECO2;
                eco2Value.Title = StringKey.CO2;

                eco2Value.SetParentViewModel(this);

                var tempValue = Resolver.Resolve<IPurifierValueViewModel>();
                tempValue.ValueType = PurifierValueType.Temp;
                tempValue.Title = StringKey.Temperature;

                tempValue.SetParentViewModel(this);

                var rhValue = Resolver.Resolve<IPurifierValueViewModel>();
                rhValue.ValueType = PurifierValueType.Humidity;
                rhValue.Title = StringKey.Humidity;

                rhValue.SetParentViewModel(this);

                // The list order differs from the creation order: PM2.5 comes first, and humidity
                // comes before temperature.
                Values.Add(pm25Value);
                Values.Add(pm1Value);
                Values.Add(pm10Value);
                Values.Add(vocValue);
                Values.Add(eco2Value);
                Values.Add(rhValue);
                Values.Add(tempValue);
            }
        }

        protected override async Task<ApplianceStatus<PurifierStatus>?> FetchPurifierStatus()
        {
            var response = await _connectivityCloudService.GetPurifierStatus<PureA7PurifierStatus>(ItemId);
            // A failed call or empty payload yields null instead of a status. The caller gets no
            // partial data.
            if (!response.Success || response.Data == null)
            {
                return null;
            }

            return response.Data.Convert<PurifierStatus>();
        }

        protected override async Task UpdateValuesFromFetching(PurifierStatus status)
        {
            // The base update runs first, then the model-specific fields are applied. A status of
            // any other concrete type stops here after the base update.
            await base.UpdateValuesFromFetching(status);

            var pureA7Status = status as PureA7PurifierStatus;
            if (pureA7Status == null)
            {
                return;
            }

            // A null work mode keeps the current WorkMode. Most other fields below are overwritten
            // unconditionally.
            if (pureA7Status.Workmode != null)
            {
                WorkMode = pureA7Status.Workmode.Value;
            }

            FanSpeed = pureA7Status.FanSpeed;

            ParseFilterData(pureA7Status);

            Ionizer = pureA7Status.Ionizer;
            SafetyLock = pureA7Status.SafetyLock;

            ShowAirQualityLight = pureA7Status.UILight;

            // Missing firmware strings become empty strings, so the bound text is never null.
            FirmwareVersion = pureA7Status.FirmwareVersion ?? "";
            FirmwareVersionMcu = pureA7Status.VmNo_MCU ?? "";

            // Errors are set before PM2.5 is updated, so each write here re-derives the PM2.5 flag
            // from the previous Pm25. CheckPM25TooHigh below does one more write after the new
            // value is in place.
            SetErrors(pureA7Status);

            if (pureA7Status.SignalStrength != null)
            {
                SignalStrength = pureA7Status.SignalStrength.Value;
            }

            SetByValueType(PurifierValueType.PM1, pureA7Status.PM1);
            SetByValueType(PurifierValueType.PM10, pureA7Status.PM10);
            SetByValueType(PurifierValueType.TVOC, pureA7Status.TVOC);
            // Temperature is rounded to a whole number with Math.Round's default to-even rule. So
            // 21.5 gives 22 and 22.5 also gives 22.
            SetByValueType(PurifierValueType.Temp, (int) Math.Round(pureA7Status.Temp));
            SetByValueType(PurifierValueType.Humidity, pureA7Status.Humidity);

            ParseECO2Data(pureA7Status);

            SetByValueType(PurifierValueType.PM2_5, pureA7Status.PM2_5);

            // Runs after PM2.5 is set, so it is the last write to Errors in this update.
            CheckPM25TooHigh(pureA7Status.PM2_5);

            UpdateStatusTexts();

            // These two are raised explicitly so the PM2.5 reading and its colour refresh after
            // every fetch.
            NotifyPropertyChanged(nameof(Pm25));
            NotifyPropertyChanged(nameof(Pm25Color));
        }

        protected override void UpdateReportedFromSocket(IPurifierReported? reported)
        {
            // A null or other-model payload is ignored, so the view keeps its previous values.
            if (!(reported is PureA7Reported pureA7Reported))
            {
                return;
            }

            // NotSet is treated like a missing value, so a partial message cannot switch the
            // displayed mode.
            if (pureA7Reported.Workmode.HasValue && pureA7Reported.Workmode.Value != PurifierWorkMode.NotSet)
            {
                WorkMode = pureA7Reported.Workmode.Value;
            }

            // The literal "MissingStringValue" marks a field the message did not carry. A real
            // null still clears the version to an empty string.
            if (pureA7Reported.FrmVer_NIU != "MissingStringValue")
            {
                FirmwareVersion = pureA7Reported.FrmVer_NIU ?? "";
            }

            if (pureA7Reported.VmNo_MCU != "MissingStringValue")
            {
                FirmwareVersionMcu = pureA7Reported.VmNo_MCU ?? "";
            }

            ParseFilterData(pureA7Reported);

            // int.MinValue marks a fan speed absent from this message.
            if (pureA7Reported.Fanspeed != int.MinValue)
            {
                FanSpeed = pureA7Reported.Fanspeed;
            }

            if (pureA7Reported.Ionizer != null)
            {
                Ionizer = pureA7Reported.Ionizer.Value;
            }

            if (pureA7Reported.SafetyLock != null)
            {
                SafetyLock = pureA7Reported.SafetyLock.Value;
            }

            if (pureA7Reported.UILight != null)
            {
                ShowAirQualityLight = pureA7Reported.UILight.Value;
            }

            // Error flags are only touched when the message says they changed. This avoids a full
            // notification round for every socket update.
            if (pureA7Reported.HasErrorChanged)
            {
                SetErrors(pureA7Reported);
            }

            // WifiStrength.None is treated as "not reported", so a message without signal data
            // keeps the last known strength.
            if (pureA7Reported.SignalStrength != null && pureA7Reported.SignalStrength.Value != WifiStrength.None)
            {
                SignalStrength = pureA7Reported.SignalStrength.Value;
            }
        }

        protected override PurifierSocketAppliance<IPurifierReported> ParseSocketData(string data, JsonSerializerSettings jsonSerializerSettings)
        {
            try
            {
                // The payload is read as the model-specific reported type and then converted to
                // the shared interface the base class works with.
                var deserializedObject = JsonConvert.DeserializeObject<PurifierSocketAppliance<PureA7Reported>>(data, jsonSerializerSettings);

                // A JSON literal null gives a null object here, and the method then returns null.
                return deserializedObject?.Convert<IPurifierReported>();
            }
            catch (Exception e)
            {
                _loggerService?.LogTrace($"PureA7.Parsing socket message failed: '{e.Message}', data: '{data}'");
                _loggerService?.LogError($"PureA7.Parsing socket message failed: '{e.Message}', data: '{data}'", null);

                return null;
            }
        }

        protected override void ParseFilterData(PurifierStatus status)
        {
            if (!(status is PureA7PurifierStatus pureA7Status))
            {
                return;
            }

            // Always builds exactly two filters: particle filter first, carbon filter second.
            // CarbonFilterType depends on this order.
            Filters = new List<PurifierFilter>
            {
                new PurifierFilter
                {
                    FilterType = pureA7Status.FilterType_1,
                    FilterLife = pureA7Status.FilterLife_1,
                    FilterName = Helper.MapPureA7ParticleFilterTypeToName(pureA7Status.FilterType_1),
                    FilterTitle = StringKey.DeviceInformationParticleFilterHeader,
                    FilterTypeClass = Helper.MapPureA7ParticleFilterType(pureA7Status.FilterType_1)
                }, 
                new PurifierFilter
                {
                    FilterType = pureA7Status.FilterType_2,
                    FilterLife = pureA7Status.FilterLife_2,
                    FilterName = Helper.MapPureA7CarbonFilterTypeToName(pureA7Status.FilterType_2),
                    FilterTitle = StringKey.DeviceInformationVOCFilterHeader,
                    FilterTypeClass = Helper.MapPureA7CarbonFilterType(pureA7Status.FilterType_2)
                }
            };
        }

        protected override void ParseFilterData(PurifierReported reported)
        {
            if (!(reported is PureA7Reported pureA7Reported))
            {
                return;
            }

            // The list is left untouched only when all four fields are absent. If just some are
            // absent, the new list is still built, and those entries hold int.MinValue.
            if (pureA7Reported.FilterType_1 == int.MinValue &&
                pureA7Reported.FilterLife_1 == int.MinValue &&
                pureA7Reported.FilterType_2 == int.MinValue &&
                pureA7Reported.FilterLife_2 == int.MinValue)
            {
                return;
            }

            Filters = new List<PurifierFilter>
            {
                new PurifierFilter
                {
                    FilterType = pureA7Reported.FilterType_1,
                    FilterLife = pureA7Reported.FilterLife_1,
                    FilterName = Helper.MapPureA7ParticleFilterTypeToName(pureA7Reported.FilterType_1),
                    FilterTitle = StringKey.DeviceInformationParticleFilterHeader,
                    FilterTypeClass = Helper.MapPureA7ParticleFilterType(pureA7Reported.FilterType_1)
                }, 
                new PurifierFilter
                {
                    FilterType = pureA7Reported.FilterType_2,
                    FilterLife = pureA7Reported.FilterLife_2,
                    FilterName = Helper.MapPureA7CarbonFilterTypeToName(pureA7Reported.FilterType_2),
                    FilterTitle = StringKey.DeviceInformationVOCFilterHeader,
                    FilterTypeClass = Helper.MapPureA7CarbonFilterType(pureA7Reported.FilterType_2)
                }
            };
        }

        protected override void ParseECO2Data(PurifierStatus status)
        {
            // The REST status always overwrites eCO2.
            SetByValueType(PurifierValueType.ECO2, status.ECO2);
        }

        protected override void ParseECO2Data(PurifierTelemetry telemetry)
        {
            // Telemetry without an eCO2 reading is skipped, so the last value stays shown.
            if (telemetry.ECO2 == int.MinValue)
            {
                return;
            }

            SetByValueType(PurifierValueType.ECO2, telemetry.ECO2);
        }

        protected override PurifierCommand CreateToggleShowAirQualityLightCommand()
        {
            // The command carries only the inverted light flag, so each call toggles the current
            // state. For example, a light that is shown sends UILight = false.
            return new PureA5A7Command
            {
                UILight = !ShowAirQualityLight
            };
        }

        /// <summary>
        /// Backing store for all error flags from both feeds, plus the derived PM2.5 flag.
        /// </summary>
        private AspenErrors _errors;
        private AspenErrors Errors
        {
            get => _errors;
            set
            {
                // Every assignment re-derives the PM2.5 flag from the current Pm25. The flag
                // therefore follows Pm25 whatever the assigned value had in that bit.
                _errors = value;

                if (Pm25 >= Pm25TooHighThreshold)
                {
                    _errors |= AspenErrors.PM2_5_Too_High;
                }
                else
                {
                    _errors &= ~AspenErrors.PM2_5_Too_High;
                }

                // Every write, even one that changes nothing, raises this full set of
                // notifications. One SetErrors call therefore raises eleven rounds.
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
        /// Counts the PM2.5 flag too, so a high reading alone makes HasErrors true.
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
                var messages = new List<PurifierErrorMessage>();

                // Enum.GetValues returns the members sorted by value, so messages come out in flag
                // order, not in the order the errors appeared.
                foreach (AspenErrors value in Enum.GetValues(typeof(AspenErrors)))
                {
                    if (value != AspenErrors.None && Errors.HasFlag(value))
                    {
                        messages.Add(AspenHelper.GetErrorMessage(value));
                    }
                }

                return messages;
            }
        }

        /// <summary>
        /// Sets or clears all eleven device error flags from the REST status. Every flag is
        /// rewritten, so an error missing from the payload is cleared.
        /// </summary>
        protected override void SetErrors(PurifierStatus status)
        {
            if (!(status is PureA7PurifierStatus pureA7Status))
            {
                return;
            }

            ParseAndUpdateRestError(pureA7Status.ErrNfcTagNotPres_1, AspenErrors.Err_NfcTagNotPres_1);
            ParseAndUpdateRestError(pureA7Status.ErrNfcTagPresNotValid_1, AspenErrors.Err_NfcTagPresNotValid_1);
            ParseAndUpdateRestError(pureA7Status.ErrNfcTransceiver_1, AspenErrors.Err_NfcTransceiver_1);
            ParseAndUpdateRestError(pureA7Status.ErrNfcTagNotPres_2, AspenErrors.Err_NfcTagNotPres_2);
            ParseAndUpdateRestError(pureA7Status.ErrNfcTagPresNotValid_2, AspenErrors.Err_NfcTagPresNotValid_2);
            ParseAndUpdateRestError(pureA7Status.ErrNfcTransceiver_2, AspenErrors.Err_NfcTransceiver_2);
            ParseAndUpdateRestError(pureA7Status.ErrImpellerStuck, AspenErrors.Err_ImpellerStuck);
            ParseAndUpdateRestError(pureA7Status.ErrGasNotResp, AspenErrors.Err_GasNotResp);
            ParseAndUpdateRestError(pureA7Status.ErrPmNotResp, AspenErrors.Err_PmNotResp);
            ParseAndUpdateRestError(pureA7Status.ErrTempRhNotResp, AspenErrors.Err_TempRhNotResp);
            ParseAndUpdateRestError(pureA7Status.ErrCommSensorUIBrd, AspenErrors.Err_CommSensorUIBrd);
        }

        /// <summary>
        /// Same eleven flags as the REST overload, but each field marked missing leaves its flag
        /// unchanged.
        /// </summary>
        protected override void SetErrors(IPurifierReported reported)
        {
            if (!(reported is PureA7Reported pureA7Reported))
            {
                return;
            }

            ParseAndUpdateSocketError(pureA7Reported.ErrNfcTagNotPres_1, AspenErrors.Err_NfcTagNotPres_1);
            ParseAndUpdateSocketError(pureA7Reported.ErrNfcTagPresNotValid_1, AspenErrors.Err_NfcTagPresNotValid_1);
            ParseAndUpdateSocketError(pureA7Reported.ErrNfcTransceiver_1, AspenErrors.Err_NfcTransceiver_1);
            ParseAndUpdateSocketError(pureA7Reported.ErrNfcTagNotPres_2, AspenErrors.Err_NfcTagNotPres_2);
            ParseAndUpdateSocketError(pureA7Reported.ErrNfcTagPresNotValid_2, AspenErrors.Err_NfcTagPresNotValid_2);
            ParseAndUpdateSocketError(pureA7Reported.ErrNfcTransceiver_2, AspenErrors.Err_NfcTransceiver_2);
            ParseAndUpdateSocketError(pureA7Reported.ErrImpellerStuck, AspenErrors.Err_ImpellerStuck);
            ParseAndUpdateSocketError(pureA7Reported.ErrGasNotResp, AspenErrors.Err_GasNotResp);
            ParseAndUpdateSocketError(pureA7Reported.ErrPmNotResp, AspenErrors.Err_PmNotResp);
            ParseAndUpdateSocketError(pureA7Reported.ErrTempRhNotResp, AspenErrors.Err_TempRhNotResp);
            ParseAndUpdateSocketError(pureA7Reported.ErrCommSensorUIBrd, AspenErrors.Err_CommSensorUIBrd);
        }

        protected override void CheckPM25TooHigh(int pm25)
        {
            // Same threshold as the Errors setter: a value equal to Pm25TooHighThreshold already
            // counts as too high.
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
            // Matching ignores case, so "Active" or "ACTIVE" set the flag. Any other text,
            // including null, clears it.
            if (data?.ToLower() == "active")
            {
                Errors |= error;
                return;
            }

            Errors &= ~error;
        }

        private void ParseAndUpdateSocketError(string data, AspenErrors error)
        {
            // The sentinel check is case-sensitive and happens before the "active" test. A missing
            // field keeps the flag as it was.
            if (data == "MissingStringValue")
            {
                return;
            }

            if (data?.ToLower() == "active")
            {
                Errors |= error;
                return;
            }

            // An explicit non-"active" value, including null, clears the flag.
            Errors &= ~error;
        }

        /// <summary>
        /// Filters being null or empty passes null to the mapper. The result then depends on how
        /// the mapper handles null.
        /// </summary>
        private PureA7CarbonFilterType CarbonFilterType => Helper.MapPureA7CarbonFilterType(Filters?.LastOrDefault()?.FilterType);
    }
}
