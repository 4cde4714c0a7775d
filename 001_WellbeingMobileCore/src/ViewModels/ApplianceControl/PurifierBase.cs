/*
 * Backs the screen for one connected air purifier. It keeps a local status object and a list of
 * per-reading value view models, and turns cloud data into bindable properties, a derived State
 * and localized status texts. Init or StartMonitoringChanges fetch appliance info, status and
 * firmware history from the connectivity and telemetry services. After that, socket messages flow
 * through UpdateValuesFromSocket, which refreshes the connection state, readings and reported
 * properties and then rebuilds the status texts. Each read of State recomputes it and starts or
 * cancels the onboarding and firmware timers, whose ticks raise State again. CleanUp marks the
 * instance dead and disposes all four timers under one lock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Mvvm.Api;
using MvvmMobile.Core.ViewModel;
using Newtonsoft.Json;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Common.UI;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Socket;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Analytics.Abstractions;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.ViewModels.ProductSetup;

namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    /// <summary>
    /// Base view model that model-specific purifiers derive from. The protected virtual hooks below
    /// return empty results here, so a subclass has to supply fetching, socket parsing, the value
    /// list and error handling.
    /// </summary>
    public class PurifierBase : ApplianceBase, IPurifierBase
    {
        /// <summary>
        /// Afer the initial onboarding of an aspen appliance, 
        /// the device will be not connected to the cloud for 
        /// some 6-10 seconds, after that is will be previously 
        /// shown as disconnected device. This timer helps so 
        /// weird states of these appliances are catched.
        /// </summary>
        private System.Timers.Timer afterOnboardingTimer;

        /// <summary>
        /// Ticks every 10 seconds while State is UpdatingFirmware, so bindings keep re-reading
        /// State. HandleUpdatingFirmwareTimer starts and cancels it.
        /// </summary>
        private System.Timers.Timer updatingFirmwareTimer;

        /// <summary>
        /// Handles updating appliance status periodically
        /// </summary>
        private System.Timers.Timer heartbeatTimer;
        /// <summary>
        /// Guards creating, cancelling and disposing all four timers. Elapsed handlers run on
        /// thread-pool threads and may race with CleanUp or the State getter.
        /// </summary>
        private readonly object timerLock;

        /// <summary>
        /// OAQ service is nott push-based and requires fetching periodically
        /// </summary>
        private System.Timers.Timer oaqDataTimer;

        /// <summary>
        /// Starts true and is cleared only after Init fetches the status without throwing.
        /// StopMonitoringChanges sets it back, so the next StartMonitoringChanges fetches again.
        /// </summary>
        private bool shouldFetchApplianceStatus = true;

        /// <summary>
        /// Local time (DateTime.Now) of the last assignment of a non-Unknown ConnectionState, even
        /// when the value did not change. FetchApplianceStatus compares it with a 10-minute window
        /// and RefreshConnectionState with a 10-second window.
        /// </summary>
        private DateTime latestConnectionStateUpdate;

        /// <summary>
        /// UTC time at which UpdatingFirmware was first entered; default means not started. The
        /// State getter keeps the firmware state for at most 10 minutes from this stamp.
        /// </summary>
        private DateTime updatingFirmwareStartedTime;

        /// <summary>
        /// State value from the previous read of State. It is compared with the new value to detect
        /// the onboarding-connected transition and the end of a firmware update.
        /// </summary>
        private PurifierState _prevState;

        /// <summary>
        /// Local mirror of work mode, fan speed, ionizer, safety lock and UI light. It is created
        /// once in the constructor, and the property setters change its fields.
        /// </summary>
        private readonly PurifierStatus _currentStatus;
        /// <summary>
        /// Set by CleanUp. From then on no timer can start, and any timer that still fires cancels
        /// itself.
        /// </summary>
        private bool _dead = false;

        /// <summary>
        /// Passed to ParseSocketData. Dates stay as ISO strings (no automatic date parsing), times
        /// are UTC, null members are ignored, and the shared cloud converters are used.
        /// </summary>
        private readonly JsonSerializerSettings _jsonSerializerSettings;

        /// <summary>
        /// Lets only one RefreshOutdoorAirQualityData run at a time, so the call from
        /// StartMonitoringChanges and the retry-timer calls cannot interleave.
        /// </summary>
        private readonly System.Threading.SemaphoreSlim refreshOutdoorAirQualityDataSemaphoreSlim = new System.Threading.SemaphoreSlim(1, 1);

        /// <summary>
        /// Services injected through the constructor. The connectivity service carries commands,
        /// pings and appliance info; the socket service carries the live messages.
        /// </summary>
        protected readonly ICloudConnectivityService _connectivityCloudService;
        protected readonly ICloudSocketService _cloudSocketService;
        protected readonly ILoggerService _loggerService;
        private readonly ICloudOutdoorAirQualityService _cloudOutdoorAirQualityService;
        private readonly ICloudTelemetryService _cloudTelemetryService;
        private readonly IAnalyticsService _analyticsService;
        private readonly ISharedServices _sharedServices;

        protected const int Pm25TooHighThreshold = 999;
        /// <summary>
        /// 4320 minutes is 72 hours, that is 3 days. IsCalibratingTVOC adds it to Created.
        /// </summary>
        protected const int TVOCCalibrationTimeInMinutes = 4320;
        /// <summary>
        /// Returned by GetValue when no value view model of the requested type exists. Pm25Text
        /// shows it as an empty string, and CreateEmptyEntries uses it for placeholder chart
        /// points.
        /// </summary>
        private const int UnknownValue = -1;

        /// <summary>
        /// Resolved through GetViewModelInterfaceType, which returns null in this base class.
        /// </summary>
        public override Type ViewModelInterfaceType => GetViewModelInterfaceType();

        /// <summary>
        /// Last value computed by State. The timer after-cancel actions read it, and
        /// FetchApplianceStatus writes Unavailable into it directly when no status comes back.
        /// </summary>
        protected PurifierState _state;

        private DateTime _created;
        /// <summary>
        /// Creation time taken from the cloud status or from socket ApplianceData. The setter also
        /// raises State, because the onboarding timeout compares Created with now minus 300
        /// seconds.
        /// </summary>
        public DateTime Created
        {
            get => _created;
            private set
            {
                if (value == _created) return;
                _created = value;
                NotifyPropertyChanged(nameof(Created));
                NotifyPropertyChanged(nameof(State));
            }
        }

        /// <summary>
        /// Reads and writes the work mode in the local status. A change updates every binding that
        /// depends on it, then raises WorkModeChanged and finally StateChanged.
        /// </summary>
        public PurifierWorkMode WorkMode
        {
            get => _currentStatus?.Workmode ?? PurifierWorkMode.NotSet;
            set
            {
                if (value == _currentStatus.Workmode) return;

                _currentStatus.Workmode = value;
                NotifyPropertyChanged(nameof(WorkMode));
                NotifyPropertyChanged(nameof(State));
                NotifyPropertyChanged(nameof(Pm25Color));
                NotifyPropertyChanged(nameof(IsModeRemoteControlEnabled));
                NotifyPropertyChanged(nameof(IsOptionRemoteControlEnabled));
                NotifyPropertyChanged(nameof(ExtendedViewHeader));
                
                WorkModeChanged?.Invoke(this, new EventArgs());

                NotifyStateChanged();
            }
        }

        public event EventHandler<EventArgs> WorkModeChanged;

        private ConnectionState _connectionState;
        /// <summary>
        /// The setter raises notifications only when the value changes. It still refreshes
        /// latestConnectionStateUpdate on every non-Unknown assignment, so a repeated Connected
        /// result keeps the 10-second ping window fresh.
        /// </summary>
        public ConnectionState ConnectionState
        {
            get => _connectionState;
            set
            {
                if (value != _connectionState)
                {
                    _connectionState = value;
                    NotifyPropertyChanged(nameof(ConnectionState));
                    NotifyPropertyChanged(nameof(IsModeRemoteControlEnabled));
                    NotifyPropertyChanged(nameof(IsOptionRemoteControlEnabled));
                    NotifyPropertyChanged(nameof(ExtendedViewHeader));
                    NotifyPropertyChanged(nameof(State));

                    NotifyStateChanged();
                }

                // Unknown is not counted as an observation. Because of this, the reset to Unknown
                // in FetchApplianceStatus does not make the 10-minute staleness window look
                // recent.
                if (value == ConnectionState.Unknown)
                {
                    return;
                }
                
                latestConnectionStateUpdate = DateTime.Now;
            }
        }

        /// <summary>
        /// Each reading is looked up in Values by GetValue and is -1 when the list has no entry of
        /// that type. UpdateValuesFromSocket raises the change notifications after it writes
        /// through SetByValueType.
        /// </summary>
        public int Pm25 => GetValue(PurifierValueType.PM2_5);

        public int Pm1 => GetValue(PurifierValueType.PM1);

        public int Pm10 => GetValue(PurifierValueType.PM10);

        public int TVOC => GetValue(PurifierValueType.TVOC);

        public int ECO2 => GetValue(PurifierValueType.ECO2);

        public int Humidity => GetValue(PurifierValueType.Humidity);

        public int Temperature => GetValue(PurifierValueType.Temp);

        /// <summary>
        /// An unknown reading (-1) is shown as an empty string rather than "-1".
        /// </summary>
        public string Pm25Text => Pm25 == UnknownValue ? "" : $"{Pm25}";

        /// <summary>
        /// Reading State here recomputes the state and may start or cancel timers. So asking for
        /// the colour has the same side effects as reading State.
        /// </summary>
        public PurifierPm25Colors Pm25Color
        {
            get
            {
                // When the purifier is off, its mode is unset, it is unavailable or it is still
                // waiting after onboarding, no colour is shown; otherwise the PM2.5 value picks
                // the colour for the regional model.
                if ((WorkMode == PurifierWorkMode.PowerOff || WorkMode == PurifierWorkMode.NotSet || State == PurifierState.Unavailable) || State == PurifierState.WaitingForConnectionAfterOnboarding)
                {
                    return PurifierPm25Colors.None;
                }

                return ApplianceValueMapper.MapValueToColor(Pm25, PurifierValueType.PM2_5, Model);
            }
        }

        /// <summary>
        /// The market is upper-cased before matching, so "usa" becomes "USA" and maps to US.
        /// Missing information, a missing market or an unlisted market all map to EU.
        /// </summary>
        public PurifierModel Model => (Information?.Market?.ToUpper() ?? "") switch
        {
            "KOREA" => PurifierModel.KRH,
            "TAIWAN" => PurifierModel.KRH,
            "THAILAND" => PurifierModel.KRH,
            "JAPAN" => PurifierModel.KRH,
            "MIDDLE_EAST_NORTH_CENTRAL_AFRICA" => PurifierModel.KRH,
            "USA" => PurifierModel.US,
            "AUSTRALIA" => PurifierModel.ANZ,
            _ => PurifierModel.EU
        };

        /// <summary>
        /// Item3 of the MapValue tuple is the colour. Item1 and Item2 of the same mapping give the
        /// status header and body keys used in UpdateStatusTexts.
        /// </summary>
        public string Pm25HexColor
        {
            get
            {
                var mapping = ApplianceValueMapper.MapValue(Pm25, PurifierValueType.PM2_5, Model);
                return mapping.Item3.ColorString;
            }
        }

        public string Pm10HexColor
        {
            get
            {
                var mapping = ApplianceValueMapper.MapValue(Pm10, PurifierValueType.PM10, Model);
                return mapping.Item3.ColorString;
            }
        }

        private string _statusText;
        /// <summary>
        /// Written by UpdateStatusTexts. Unlike the state properties, this setter raises a change
        /// notification even when the value is unchanged.
        /// </summary>
        public string StatusText
        {
            get => _statusText;
            protected set
            {
                _statusText = value;
                NotifyPropertyChanged(nameof(StatusText));
            }
        }

        private string _statusDescription;
        public string StatusDescription
        {
            get => _statusDescription;
            protected set
            {
                _statusDescription = value;
                NotifyPropertyChanged(nameof(StatusDescription));
            }
        }

        private bool _errorCallToActionAvailable;
        public bool ErrorCallToActionAvailable
        {
            get => _errorCallToActionAvailable;
            protected set
            {
                _errorCallToActionAvailable = value;
                NotifyPropertyChanged(nameof(ErrorCallToActionAvailable));
            }
        }

        /// <summary>
        /// The CTA text and action are not cleared in the branches that hide the button, so they
        /// keep their last values while ErrorCallToActionAvailable is false.
        /// </summary>
        private StringKey errorCtaButtonText;
        public StringKey ErrorCtaButtonText
        {
            get => errorCtaButtonText;
            private set
            {
                errorCtaButtonText = value;
                NotifyPropertyChanged(nameof(ErrorCtaButtonText));
            }
        }

        private Action errorCtaButtonAction;
        public Action ErrorCtaButtonAction
        {
            get => errorCtaButtonAction;
            private set
            {
                errorCtaButtonAction = value;
                NotifyPropertyChanged(nameof(ErrorCtaButtonAction));
            }
        }

        private List<PurifierFilter> _filters;
        /// <summary>
        /// The guard compares references, so changing the current list in place raises nothing;
        /// assign a new list to notify. HasVocFilter and IsIonizerAlwaysOn are raised as well, so
        /// their bindings re-read on a filter change.
        /// </summary>
        public List<PurifierFilter> Filters
        {
            get => _filters; set
            {
                if (ReferenceEquals(value, _filters)) return;

                _filters = value;
                NotifyPropertyChanged(nameof(Filters));
                NotifyPropertyChanged(nameof(HasVocFilter));
                NotifyPropertyChanged(nameof(IsIonizerAlwaysOn));
            }
        }

        /// <summary>
        /// Changes only the local mirror and raises FanSpeedChanged. Sending a speed to the
        /// appliance goes through SetFanSpeedCommand.
        /// </summary>
        public int FanSpeed
        {
            get => _currentStatus.FanSpeed;
            set
            {
                if (value != _currentStatus.FanSpeed)
                {
                    _currentStatus.FanSpeed = value;
                    NotifyPropertyChanged(nameof(FanSpeed));
                    FanSpeedChanged?.Invoke(this, new EventArgs());
                    NotifyPropertyChanged(nameof(ExtendedViewHeader));
                }
            }
        }

        public event EventHandler<EventArgs> FanSpeedChanged;

        /// <summary>
        ///  Turns ioniser on or off.
        ///  Can not be turned off on X6 and X7 models.
        ///  Should be on in the VOC mode.
        /// </summary>
        public bool Ionizer
        {
            // Reports on whenever IsIonizerAlwaysOn is true, whatever the stored flag says. The
            // setter compares with the stored flag, not the getter. For example, on an always-on
            // model with the stored flag false, setting true updates the flag and raises
            // IonizerChanged even though the getter already returned true.
            get => _currentStatus.Ionizer || IsIonizerAlwaysOn;
            set
            {
                if (value == _currentStatus.Ionizer)
                {
                    return;
                }

                _currentStatus.Ionizer = value;
                NotifyPropertyChanged(nameof(Ionizer));
                IonizerChanged?.Invoke(this, new EventArgs());
            }
        }

        public event EventHandler<EventArgs> IonizerChanged;

        /// <summary>
        /// Local mirror of the child lock. ToggleChildLockCommand sends the opposite of this value.
        /// </summary>
        public bool SafetyLock
        {
            get => _currentStatus.SafetyLock;
            set
            {
                if (value == _currentStatus.SafetyLock)
                {
                    return;
                }

                _currentStatus.SafetyLock = value;
                NotifyPropertyChanged(nameof(SafetyLock));
                SafetyLockChanged?.Invoke(this, new EventArgs());
            }
        }

        public event EventHandler<EventArgs> SafetyLockChanged;

        /// <summary>
        /// Maps to the UILight flag. Unlike the other toggles it raises no separate event.
        /// </summary>
        public bool ShowAirQualityLight
        {
            get => _currentStatus.UILight;
            set
            {
                if (value == _currentStatus.UILight)
                {
                    return;
                }

                _currentStatus.UILight = value;
                NotifyPropertyChanged(nameof(ShowAirQualityLight));
            }
        }

        private string _firmwareVersion;
        public string FirmwareVersion
        {
            // A null field is shown as "", but the field itself stays null. This lets State tell
            // "no version received yet" apart from a blank version.
            get => _firmwareVersion ?? "";
            set
            {
                if (value == _firmwareVersion)
                {
                    return;
                }

                _firmwareVersion = value;
                NotifyPropertyChanged(nameof(FirmwareVersion));
                // State is raised too, because the firmware and onboarding branches of State read
                // the version.
                NotifyPropertyChanged(nameof(State));
            }
        }

        private string _firmwareVersionMcu;
        public string FirmwareVersionMcu
        {
            get => _firmwareVersionMcu ?? "";
            set
            {
                if (value == _firmwareVersionMcu)
                {
                    return;
                }

                _firmwareVersionMcu = value;
                NotifyPropertyChanged(nameof(FirmwareVersionMcu));
            }
        }

        private DateTime _firmwareLastUpdated;
        /// <summary>
        /// MinValue means unknown. UpdateFirmwareLastUpdated sets it when the telemetry query fails
        /// or returns no datapoint.
        /// </summary>
        public DateTime FirmwareLastUpdated
        {
            get => _firmwareLastUpdated;
            set
            {
                if (value == _firmwareLastUpdated)
                {
                    return;
                }

                _firmwareLastUpdated = value;
                NotifyPropertyChanged(nameof(FirmwareLastUpdated));
                NotifyPropertyChanged(nameof(FirmwareLastUpdatedText));
            }
        }

        /// <summary>
        /// Shows "-" for the MinValue sentinel; any other value is formatted in the current
        /// culture.
        /// </summary>
        public string FirmwareLastUpdatedText => $"{(FirmwareLastUpdated == DateTime.MinValue ? "-" : FirmwareLastUpdated.ToString(CultureInfo.CurrentCulture))}";

        private IMvvmList _values;
        /// <summary>
        /// Holds items whose ViewModel is an IPurifierValueViewModel. GetValue, SetByValueType,
        /// GetByValueType and GetHistoricalValues scan it in order. Replacing it raises only
        /// Values, not the individual reading properties.
        /// </summary>
        public IMvvmList Values
        {
            get => _values;
            set
            {
                _values = value;
                NotifyPropertyChanged(nameof(Values));
            }
        }

        public IColors Colors { get; }

        private (string, string) outdoorAirQualityData;
        /// <summary>
        /// A pair of display value and colour. RefreshOutdoorAirQualityData publishes "-" with the
        /// primary colour until a value arrives.
        /// </summary>
        public (string, string) OutdoorAirQualityData
        {
            get => outdoorAirQualityData;
            private set
            {
                outdoorAirQualityData = value;
                NotifyPropertyChanged(nameof(OutdoorAirQualityData));
            }
        }

        private WifiStrength _signalStrength;
        public WifiStrength SignalStrength
        {
            get => _signalStrength;
            protected set
            {
                _signalStrength = value;
                NotifyPropertyChanged(nameof(SignalStrength));
            }
        }

        /// <summary>
        /// Each command only sends a PurifierCommand through the connectivity service. None of them
        /// changes the local properties; those follow the data that comes back through the socket
        /// or a fetch.
        /// </summary>
        public RelayCommandAsync<PurifierWorkMode> SetWorkModeCommand { get; }
        public RelayCommandAsync<int> SetFanSpeedCommand { get; }
        public RelayCommandAsync ToggleIonizerCommand { get; }
        public RelayCommandAsync ToggleChildLockCommand { get; }
        public RelayCommandAsync ToggleShowAirQualityLightCommand { get; }
        public RelayCommand SupportCommand { get; }

        /// <summary>
        /// Every read recomputes the state in branch order, and the first match wins. It also
        /// writes _state and _prevState, starts or cancels the onboarding and firmware timers, may
        /// track analytics and may start a refetch. Raising a change notification for State
        /// therefore drives this logic through whatever reads it.
        /// </summary>
        public virtual PurifierState State
        {
            get
            {
                // A firmware update is assumed only for the A5 and A7 view models, and only while
                // the appliance reports Disconnected and its versions pass ShouldFirmwareUpdate.
                // The first time this holds, the start time is stamped so that this branch and the
                // next can bound how long the state lasts.
                if (_firmwareVersion != null && !string.IsNullOrWhiteSpace(FirmwareVersion) && (GetViewModelInterfaceType() == typeof(IPureA5ViewModel) || GetViewModelInterfaceType() == typeof(IPureA7ViewModel)) && ConnectionState == ConnectionState.Disconnected && ShouldFirmwareUpdate(FirmwareVersion, FirmwareVersionMcu) == true && (updatingFirmwareStartedTime == default || updatingFirmwareStartedTime > DateTime.UtcNow.AddMinutes(-10)))
                {
                    _state = PurifierState.UpdatingFirmware;
                    if (updatingFirmwareStartedTime == default)
                    {
                        updatingFirmwareStartedTime = DateTime.UtcNow;
                    }
                }
                else if ((_state == PurifierState.UpdatingFirmware && ShouldFirmwareUpdate(FirmwareVersion, FirmwareVersionMcu) == true && updatingFirmwareStartedTime > DateTime.UtcNow.AddMinutes(-10)))
                {
                    // Keeps UpdatingFirmware after the appliance reconnects, as long as the
                    // versions still qualify and the stamp is less than 10 minutes old. For
                    // example, a stamp from 4 minutes ago with the old versions gives
                    // UpdatingFirmware even while Connected; at 11 minutes the read falls through
                    // to the next branches.
                    _state = PurifierState.UpdatingFirmware;
                }
                else if (_firmwareVersion != null && (string.IsNullOrWhiteSpace(FirmwareVersion) || ((_state == PurifierState.WaitingForConnectionAfterOnboarding || _state == PurifierState.ConnectionAfterOnboardingTimeout) && (ConnectionState == ConnectionState.Disconnected || WorkMode == PurifierWorkMode.NotSet))))
                {
                    // Reached when a version field was received but is blank, or when the state is
                    // already waiting or timed out and the appliance is still disconnected or has
                    // no work mode. Timeout holds once reached. Otherwise it begins 300 seconds
                    // after Created, or after LatestKnownOnboarding when Created is unknown. For
                    // example, Created 2 minutes ago gives Waiting; at 6 minutes it gives Timeout.
                    if (_state == PurifierState.ConnectionAfterOnboardingTimeout || ((Created > DateTime.MinValue && Created < DateTime.UtcNow.AddSeconds(-300)) || (Created == DateTime.MinValue && LatestKnownOnboarding < DateTime.UtcNow.AddSeconds(-300))))
                    {
                        _state = PurifierState.ConnectionAfterOnboardingTimeout;
                    }
                    else
                    {
                        _state = PurifierState.WaitingForConnectionAfterOnboarding;
                    }
                }
                else if (ConnectionState == ConnectionState.Unknown)
                {
                    // An Unknown connection takes precedence over Disconnected and over errors.
                    _state = PurifierState.Unknown;
                }
                else if (ConnectionState == ConnectionState.Disconnected)
                {
                    _state = PurifierState.Unavailable;
                }
                else if (HasErrors)
                {
                    // HasErrors is false in this base class, so only subclasses can reach Error.
                    _state = PurifierState.Error;
                }
                else
                {
                    _state = PurifierState.Normal;
                }

                // The timers follow the new _state. A start is ignored while that timer is already
                // running, so repeated reads do not restart the 10-second ticks.
                HandleOnboardingTimer();
                HandleUpdatingFirmwareTimer();

                // Fires when a read moves from Waiting to Normal or Error. Because _prevState is
                // overwritten below, it fires once. A path such as Waiting, then Unavailable, then
                // Normal does not fire, since the prior state is no longer Waiting at the last
                // step.
                if (_prevState == PurifierState.WaitingForConnectionAfterOnboarding && _state != PurifierState.WaitingForConnectionAfterOnboarding && _state != PurifierState.ConnectionAfterOnboardingTimeout && _state != PurifierState.UpdatingFirmware && _state != PurifierState.Unavailable && _state != PurifierState.Unknown)
                {
                    if (GetViewModelInterfaceType() == typeof(IPureA5ViewModel) || GetViewModelInterfaceType() == typeof(IPureA7ViewModel))
                    {
                        _analyticsService?.TrackEvent(Event.EngagementOnboardingAspenConnectedToCloud, new Dictionary<string, string>() { { EventProperty.Device, Helper.GetApplianceFriendlyName(DeviceModel) } });
                    }
                    else
                    {
                        _analyticsService?.TrackEvent(Event.EngagementOnboardingHimalayaConnectedToCloud, null);
                    }
                }

                // Leaving the firmware update starts a fresh status fetch. The getter does not
                // wait for the returned task and returns the new state at once.
                if (_prevState == PurifierState.UpdatingFirmware && _state != PurifierState.UpdatingFirmware)
                {
                    FetchApplianceStatus();
                }

                _prevState = _state;

                return _state;
            }
        }

        /// <summary>
        /// Base defaults are zero, false or empty. Subclasses override them per model.
        /// </summary>
        public virtual int MinFanSpeed { get; }
        public virtual int MaxFanSpeed { get; }
        public virtual bool IsTVOCCalibrating { get; }
        public virtual bool IsIonizerAlwaysOn => false;
        public virtual bool HasVocFilter => false;
        public virtual bool HasIonizer => false;
        public virtual bool IsModeRemoteControlEnabled => true;
        public virtual bool IsOptionRemoteControlEnabled => true;
        public virtual string ExtendedViewHeader => "";
        public virtual StateMachineConfiguration OnboardingConfiguration { get; }

        /// <summary>
        /// Null here, so the A5/A7 firmware checks in State fail and ViewModelInterfaceType is null
        /// unless a subclass overrides this.
        /// </summary>
        protected virtual Type GetViewModelInterfaceType() => null;

        /// <summary>
        /// This inits a list of Values based on Model number.
        /// </summary>
        protected virtual void InitializeValuesList()
        { }

        /// <summary>
        /// Awaiting the null task returned here throws, so a subclass must override this before
        /// FetchApplianceStatus runs. Init catches and logs that exception.
        /// </summary>
        protected virtual Task<ApplianceStatus<PurifierStatus>> FetchPurifierStatus()
        {
            return null;
        }

        /// <summary>
        /// The base only refreshes the connection state. An override that does not call it skips
        /// that refresh.
        /// </summary>
        protected virtual async Task UpdateValuesFromFetching(PurifierStatus status)
        {
            await RefreshConnectionState();
        }

        protected virtual void UpdateReportedFromSocket(IPurifierReported reported)
        { }

        /// <summary>
        /// A null result makes the socket handler drop the message without updating anything.
        /// </summary>
        protected virtual PurifierSocketAppliance<IPurifierReported> ParseSocketData(string data, JsonSerializerSettings jsonSerializerSettings)
        {
            return null;
        }

        protected virtual void ParseFilterData(PurifierStatus status)
        { }

        protected virtual void ParseFilterData(PurifierReported reported)
        { }

        protected virtual void ParseECO2Data(PurifierStatus status)
        { }

        protected virtual void ParseECO2Data(PurifierTelemetry telemetry)
        { }

        /// <summary>
        /// A null command makes ToggleShowAirQualityLightCommand return without sending.
        /// </summary>
        protected virtual PurifierCommand CreateToggleShowAirQualityLightCommand()
        {
            return null;
        }

        public virtual bool HasErrors => false;

        public virtual bool HasPMTooHighError => false;

        public virtual bool HasFanError => false;

        /// <summary>
        /// Null here. UpdateStatusTexts calls FirstOrDefault on it in the Error branch, which is
        /// reached only when a subclass overrides HasErrors.
        /// </summary>
        public virtual List<PurifierErrorMessage> ErrorMessages => null;

        protected virtual void SetErrors(PurifierStatus status)
        {}

        protected virtual void SetErrors(IPurifierReported reported)
        {}

        protected virtual void CheckPM25TooHigh(int pm25)
        { }

        /// <summary>
        /// The status object and timerLock are created before WorkMode is assigned, because the
        /// WorkMode setter reads _currentStatus. The commands are built here and capture this
        /// instance.
        /// </summary>
        public PurifierBase(IWellbeingNavigation aNavigation, ICloudConnectivityService aCloudConnectivityService, ICloudSocketService cloudSocketService, ILoggerService loggerService, ICloudOutdoorAirQualityService cloudOutdoorAirQualityService, ICloudTelemetryService cloudTelemetryService, IColors colors, IAnalyticsService analyticsService, ISharedServices sharedServices) : base(aNavigation)
        {
            _loggerService = loggerService;
            _cloudOutdoorAirQualityService = cloudOutdoorAirQualityService;
            _connectivityCloudService = aCloudConnectivityService;
            _cloudSocketService = cloudSocketService;
            _cloudTelemetryService = cloudTelemetryService;
            _analyticsService = analyticsService;
            _sharedServices = sharedServices;
            Colors = colors;

            _currentStatus = new PurifierStatus();
            timerLock = new object();

            // Going through the property raises notifications and StateChanged only if a new
            // PurifierStatus starts with a different work mode.
            WorkMode = PurifierWorkMode.NotSet;
            _jsonSerializerSettings = new JsonSerializerSettings
            {
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                DateParseHandling = DateParseHandling.None,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                Converters = CloudConstants.JsonConverters,
                Formatting = Formatting.None,
                NullValueHandling = NullValueHandling.Ignore
            };

            // Manual and Auto are each tracked as their own mode and as power "On"; PowerOff is
            // tracked as power "Off". Any other mode is sent without tracking.
            SetWorkModeCommand = new RelayCommandAsync<PurifierWorkMode>(async (PurifierWorkMode workMode) =>
            {
                var command = new PurifierCommand { WorkMode = workMode };

                switch (workMode)
                {
                    case PurifierWorkMode.Manual:
                        _analyticsService?.TrackEvent(Event.EngagementManualMode, new Dictionary<string, string>() { { EventProperty.Device, Helper.GetApplianceFriendlyName(ModelType) } });
                        _analyticsService?.TrackEvent(Event.EngagementPower, new Dictionary<string, string>() { { EventProperty.Device, Helper.GetApplianceFriendlyName(ModelType) }, { EventProperty.Power, "On" } });
                        break;
                    case PurifierWorkMode.Auto:
                        _analyticsService?.TrackEvent(Event.EngagementSmartMode, new Dictionary<string, string>() { { EventProperty.Device, Helper.GetApplianceFriendlyName(ModelType) } });
                        _analyticsService?.TrackEvent(Event.EngagementPower, new Dictionary<string, string>() { { EventProperty.Device, Helper.GetApplianceFriendlyName(ModelType) }, { EventProperty.Power, "On" } });
                        break;
                    case PurifierWorkMode.PowerOff:
                        _analyticsService?.TrackEvent(Event.EngagementPower, new Dictionary<string, string>() { { EventProperty.Device, Helper.GetApplianceFriendlyName(ModelType) }, { EventProperty.Power, "Off" } });
                        break;
                }

                // The command result is not inspected. The local work mode changes only when the
                // appliance reports back.
                var response = await _connectivityCloudService?.SendCommand(ItemId, command);
            });

            SetFanSpeedCommand = new RelayCommandAsync<int>(async (int fanSpeed) =>
            {
                var command = new PurifierCommand { FanSpeed = fanSpeed };
                var response = await _connectivityCloudService?.SendCommand(ItemId, command);
            });

            ToggleIonizerCommand = new RelayCommandAsync(async () =>
            {
                // Toggles against the Ionizer getter, which includes always-on. While powered off
                // it always sends false. For example, with the mode Auto and Ionizer true it sends
                // false; with PowerOff it sends false whatever the current value.
                var command = new PurifierCommand { Ionizer = (WorkMode != PurifierWorkMode.PowerOff && !Ionizer) };
                _analyticsService?.TrackEvent(Event.EngagementIonizer, new Dictionary<string, string>() { { EventProperty.Device, Helper.GetApplianceFriendlyName(ModelType) } });

                var response = await _connectivityCloudService?.SendCommand(ItemId, command);
            });

            ToggleChildLockCommand = new RelayCommandAsync(async () =>
            {
                // Sends the opposite of the local mirror. Two quick taps before a report arrives
                // both send the same value.
                var command = new PurifierCommand { SafetyLock = !SafetyLock };
                _analyticsService?.TrackEvent(Event.EngagementChildlock, new Dictionary<string, string>() { { EventProperty.Device, Helper.GetApplianceFriendlyName(ModelType) } });

                var response = await _connectivityCloudService?.SendCommand(ItemId, command);
            });

            ToggleShowAirQualityLightCommand = new RelayCommandAsync(async () =>
            {
                var command = CreateToggleShowAirQualityLightCommand();
                if (command == null)
                {
                    return;
                }

                var response = await _connectivityCloudService?.SendCommand(ItemId, command);
            });

            SupportCommand = new RelayCommand(() =>
            {
                // Runs the shared support command when the shared services and the command are
                // both present.
                _sharedServices?.SupportCommand?.Execute();
            });

            // Perform default initialization.
            Values = new MvvmList();
        }

        /// <summary>
        /// The value list is built before the fetch, so SetByValueType and GetValue have entries to
        /// work on. If anything throws, shouldFetchApplianceStatus stays true and the next
        /// StartMonitoringChanges fetches again.
        /// </summary>
        public override async Task Init()
        {
            try
            {
                InitializeValuesList();
                await FetchApplianceStatus();
                shouldFetchApplianceStatus = false;
            }
            catch (Exception e)
            {
                _loggerService.LogException(e);
            }
        }

        /// <summary>
        /// _dead is set first, so a timer callback racing with cleanup cancels itself.
        /// StopMonitoringChanges then cancels running timers with their after-cancel actions, and
        /// the lock block disposes every timer, including stopped ones.
        /// </summary>
        public override void CleanUp()
        {
            _loggerService.LogTrace("PurifierBase.CleanUp: " + ApplianceName);
            _dead = true;

            StopMonitoringChanges();

            lock (timerLock)
            {
                afterOnboardingTimer?.Dispose();
                afterOnboardingTimer = null;

                updatingFirmwareTimer?.Dispose();
                updatingFirmwareTimer = null;

                heartbeatTimer?.Dispose();
                heartbeatTimer = null;

                oaqDataTimer?.Dispose();
                oaqDataTimer = null;
            }
        }

        public override void InformationWasUpdated()
        { }

        /// <summary>
        /// Fetches if needed, then returns early when the socket for this appliance is already
        /// connected; in that case the outdoor air refresh is skipped too. Removing the handler
        /// before adding it keeps it subscribed at most once.
        /// </summary>
        public override async Task StartMonitoringChanges(System.Threading.CancellationTokenSource cancellationTokenSource)
        {
            if (cancellationTokenSource?.Token.IsCancellationRequested == true)
            {
                return;
            }

            if (shouldFetchApplianceStatus)
            {
                await FetchApplianceStatus();
            }

            if (_cloudSocketService.IsConnected(ItemId))
            {
                return;
            }

            _cloudSocketService.ApplienceMessageReceived -= ApplienceMessageReceivedFromSocket;
            _cloudSocketService.ApplienceMessageReceived += ApplienceMessageReceivedFromSocket;

            await _cloudSocketService.Connect(ItemId, cancellationTokenSource);

            // Fire-and-forget: monitoring does not wait for outdoor air data.
            _ = RefreshOutdoorAirQualityData();
        }

        /// <summary>
        /// Besides disconnecting, it cancels all four timers. The onboarding and firmware cancels
        /// can refresh the status texts through their after-cancel actions.
        /// </summary>
        public override void StopMonitoringChanges()
        {
            _loggerService.LogTrace("PurifierBase.StopMonitoringChanges: " + ApplianceName);

            _cloudSocketService.ApplienceMessageReceived -= ApplienceMessageReceivedFromSocket;
            _cloudSocketService.Disconnect(ItemId);

            CancelTimer(ref afterOnboardingTimer, OnboardingTimer_Elapsed, () => OnboardingTimer_AfterCancel());
            CancelTimer(ref updatingFirmwareTimer, UpdatingFirmwareTimer_Elapsed, () => UpdatingFirmwareTimer_AfterCancel());
            CancelTimer(ref heartbeatTimer, HeartbeatTimer_Elapsed);
            CancelTimer(ref oaqDataTimer, OaqDataTimer_Elapsed);

            shouldFetchApplianceStatus = true;
        }

        /// <summary>
        /// The socket event is shared by all appliances, so messages for other ids are dropped.
        /// After each parsed message the heartbeat countdown restarts, so the heartbeat fires 60
        /// seconds after the last message.
        /// </summary>
        private async void ApplienceMessageReceivedFromSocket(object sender, EventArgs<SocketMessageResponse> e)
        {
            if (e.Value.Id != ItemId)
            {
                return;
            }

            _loggerService.LogTrace($"PURIFIER.ApplienceMessageReceivedFromSocket: This is '{ItemId}', '{GetHashCode()}'. Processing socket message for '{e.Value.Id}'");

            var data = ParseSocketData(e.Value.Data, _jsonSerializerSettings);
            if (data == null)
            {
                return;
            }

            _loggerService.LogTrace($"{ViewModelInterfaceType.Name}.ApplienceMessageReceivedFromSocket: This is '{ItemId}', '{GetHashCode()}'. Parsed socket message SUCCESS!");

            await UpdateValuesFromSocket(data).ConfigureAwait(true);

            HandleHeartbeatTimer();
        }

        private async Task FetchApplianceStatus()
        {
            // When no real connection update was recorded in the last 10 minutes, or ever, the
            // state is first set to Unknown. This makes the UI show Unknown while the fetch runs.
            if (latestConnectionStateUpdate == DateTime.MinValue || latestConnectionStateUpdate < DateTime.Now.AddMinutes(-10))
            {
                ConnectionState = ConnectionState.Unknown;
            }
            await GetApplianceInfo();

            var status = await FetchPurifierStatus();
            // With no status the appliance is shown as Unavailable. "-" is not blank and has no
            // dot, so ShouldFirmwareUpdate returns false and the onboarding branch is not entered
            // through a blank version. State then resolves to Unavailable through Disconnected,
            // unless it is already waiting or timed out after onboarding.
            if (status?.Values == null)
            {
                _state = PurifierState.Unavailable;

                FirmwareVersion = "-";
                FirmwareVersionMcu = "-";

                ConnectionState = ConnectionState.Disconnected;
                UpdateStatusTexts();
                return;
            }
            // Created is copied only when the cloud gives a real time that differs from the
            // current one.
            if (status?.Created > DateTime.MinValue && Created != status.Created)
            {
                Created = status.Created;
            }
            await UpdateValuesFromFetching(status.Values).ConfigureAwait(true);

            await UpdateFirmwareLastUpdated();
        }

        /// <summary>
        /// On failure the error is logged and the previous Information is kept, so Model and other
        /// market-based values stay as they were.
        /// </summary>
        private async Task GetApplianceInfo()
        {
            var response = await _connectivityCloudService.GetApplianceInfo(ItemId);

            if (!response.Success)
            {
                _loggerService?.LogError("PurifierBase: Call to _cloudTelemetryService.GetApplianceInfo failed with message = '" + response?.ErrorResponse?.Message + "'");

                return;
            }

            Information = response.Data;
        }

        /// <summary>
        /// Asks telemetry for the last change of the "FrmVer_NIU" property. The start time of the
        /// first datapoint becomes FirmwareLastUpdated; a failure or no datapoint gives MinValue,
        /// which is shown as "-".
        /// </summary>
        private async Task UpdateFirmwareLastUpdated()
        {
            var request = new QueryRequest
            {
                ApplianceId = ItemId,
                StartDateTime = DateTime.Now,
                Properties = new List<string> { "FrmVer_NIU" }
            };
            request.SetAggregateLevel(QueryRequestAggregateLevel.LastChanged);
            var response = await _cloudTelemetryService.Query<string>(request);

            if (!response.Success || response.Data?.Datapoints?.FirstOrDefault() == null)
            {
                FirmwareLastUpdated = DateTime.MinValue;
                _loggerService?.LogError("PurifierBase: Call to _cloudTelemetryService.Query for fetching FirmwareLastUpdated failed with message = '" + response?.ErrorResponse?.Message + "'");

                return;
            }

            FirmwareLastUpdated = response.Data.Datapoints.First().StartDateTime.DateTime;
        }

        /// <summary>
        /// Pings when no state is supposed and the appliance is not Connected, or when the supposed
        /// state is not Connected (or absent) and the last update is older than 10 seconds.
        /// Otherwise a supposed state is adopted. For example, Connected supposed gives Connected
        /// with no ping; Disconnected supposed 5 seconds after an update is adopted, but 20 seconds
        /// after one it triggers a ping. Returns whether ConnectionState was assigned, even to the
        /// same value.
        /// </summary>
        private async Task<bool> RefreshConnectionState(ConnectionState? supposedConnectionState = null)
        {
            bool updated = false;

            if (!(supposedConnectionState != null || ConnectionState == ConnectionState.Connected) || (supposedConnectionState != ConnectionState.Connected && latestConnectionStateUpdate < DateTime.Now.AddSeconds(-10)))
            {
                // A successful ping response counts as Connected; any failure counts as
                // Disconnected.
                var result = await _connectivityCloudService.SendCommand(ItemId, new PurifierCommand { Pong = true }, "ping").ConfigureAwait(true);
                ConnectionState = result.Success ? ConnectionState.Connected : ConnectionState.Disconnected;
                updated = true;
            }
            else if (supposedConnectionState != null)
            {
                ConnectionState = supposedConnectionState.Value;
                updated = true;
            }

            return updated;
        }

        /// <summary>
        /// The twin connection state is applied first, so the telemetry and reported steps see it.
        /// Each telemetry field equal to int.MinValue is treated as absent and left unchanged.
        /// </summary>
        private async Task UpdateValuesFromSocket(PurifierSocketAppliance<IPurifierReported> status)
        {
            if (status == null)
            {
                return;
            }

            if (status.Twin?.ConnectionState != null)
            {
                await RefreshConnectionState(status.Twin.ConnectionState.Value).ConfigureAwait(true);
            }

            if (status.Telemetry != null)
            {
                // Telemetry arriving confirms the link, but a ping goes out only when the state is
                // not Connected or the last update is older than 10 seconds.
                await RefreshConnectionState().ConfigureAwait(true);

                if (status.Telemetry.PM1 != int.MinValue)
                {
                    SetByValueType(PurifierValueType.PM1, status.Telemetry.PM1);
                    NotifyPropertyChanged(nameof(Pm1));
                }

                if (status.Telemetry.PM2_5 != int.MinValue)
                {
                    SetByValueType(PurifierValueType.PM2_5, status.Telemetry.PM2_5);
                    NotifyPropertyChanged(nameof(Pm25));
                    NotifyPropertyChanged(nameof(Pm25Color));

                    // The hook gets the raw value after it has been stored, so overrides can read
                    // Pm25 as well.
                    CheckPM25TooHigh(status.Telemetry.PM2_5);
                }

                if (status.Telemetry.PM10 != int.MinValue)
                {
                    SetByValueType(PurifierValueType.PM10, status.Telemetry.PM10);
                    NotifyPropertyChanged(nameof(Pm10));
                }

                if (status.Telemetry.TVOC != int.MinValue)
                {
                    SetByValueType(PurifierValueType.TVOC, status.Telemetry.TVOC);
                    NotifyPropertyChanged(nameof(TVOC));
                }

                if (status.Telemetry.Temp != int.MinValue)
                {
                    // The temperature is rounded away from zero: 21.5 becomes 22 and -0.5 becomes
                    // -1.
                    SetByValueType(PurifierValueType.Temp, (int)Math.Round(status.Telemetry.Temp, MidpointRounding.AwayFromZero));
                    NotifyPropertyChanged(nameof(Temperature));
                }

                if (status.Telemetry.Humidity != int.MinValue)
                {
                    SetByValueType(PurifierValueType.Humidity, status.Telemetry.Humidity);
                    NotifyPropertyChanged(nameof(Humidity));
                }

                ParseECO2Data(status.Telemetry);
            }

            if (status.Twin?.Properties?.Reported != null)
            {
                await RefreshConnectionState().ConfigureAwait(true);

                UpdateReportedFromSocket(status.Twin?.Properties?.Reported);
            }

            if (status.ApplianceData?.Created > DateTime.MinValue && Created != status.ApplianceData.Created)
            {
                Created = status.ApplianceData.Created;
            }

            // The texts are rebuilt after every socket message, even one that changed nothing.
            UpdateStatusTexts();
        }

        /// <summary>
        /// Each branch condition reads State, so the state can be recomputed several times, with
        /// its timer side effects, in one call. The branches run in order; the PowerOff and PM2.5
        /// branches are reached only when State read as Normal.
        /// </summary>
        protected void UpdateStatusTexts()
        {
            var languageService = Resolver.Resolve<ILanguageService>();

            if (State == PurifierState.WaitingForConnectionAfterOnboarding)
            {
                _loggerService.LogTrace($"--- Purifier '{ApplianceName}' waiting for coming online after onboarding!");

                StatusText = languageService.GetResourceString(StringKey.ConnectingCloudHeader);
                StatusDescription = languageService.GetResourceString(StringKey.ConnectingCloudBody);
                ErrorCallToActionAvailable = false;
            }
            else if (State == PurifierState.ConnectionAfterOnboardingTimeout)
            {
                _loggerService.LogTrace($"--- Purifier '{ApplianceName}' onboarding timeout!");

                StatusText = languageService.GetResourceString(StringKey.ErrorConnectingHeader);
                StatusDescription = languageService.GetResourceString(StringKey.ErrorConnectingPasswordBody);

                // Start Over opens product setup with this appliance's onboarding configuration
                // and the bottom navigation as referer.
                ErrorCtaButtonText = StringKey.StartOverButton;
                StartProductSetupPayload payload = new StartProductSetupPayload()
                {
                    Configuration = OnboardingConfiguration,
                    RefererType = typeof(IBottomNavigationViewModel)
                };

                ErrorCtaButtonAction = () => Navigation.NavigateTo<IStartProductSetupViewModel>(payload);
                ErrorCallToActionAvailable = true;
            }
            else if (State == PurifierState.UpdatingFirmware)
            {
                _loggerService.LogTrace($"--- Purifier '{ApplianceName}' updating firmware!");

                StatusText = languageService.GetResourceString(StringKey.RVCStatusFWUpgradeTitle);
                StatusDescription = languageService.GetResourceString(StringKey.AspenStatusFWUpgradeBody);
                ErrorCallToActionAvailable = false;
            }
            else if (State == PurifierState.Unavailable)
            {
                _loggerService.LogTrace($"--- Purifier '{ApplianceName}' disconnected!");

                StatusText = languageService.GetResourceString(StringKey.AirDimensionUnavailableHeader);
                StatusDescription = languageService.GetResourceString(StringKey.AirDimensionUnavailableBody);

                ErrorCtaButtonText = StringKey.LearnMoreButton;
                ErrorCtaButtonAction = () => Navigation.NavigateToFaq(FaqCategories.WifiConnection);
                ErrorCallToActionAvailable = true;
            }
            else if (State == PurifierState.Error)
            {
                // Only the first error message is shown. Its header and body take the message's
                // placeholder values.
                PurifierErrorMessage error = ErrorMessages.FirstOrDefault();

                if (error == null)
                {
                    StatusText = string.Empty;
                    StatusDescription = string.Empty;
                    ErrorCallToActionAvailable = false;

                    _loggerService.LogError("PurifierBase: Appliance in error state, but no errors are available.");
                }
                else
                {
                    _loggerService.LogTrace($"--- Purifier '{ApplianceName}' has errors!");
                    _loggerService.LogTrace($"'{error.Message}', '{error.Description}'");

                    StatusText = languageService.GetResourceString(error.Message, error.MessagePlaceholderValues);
                    StatusDescription = languageService.GetResourceString(error.Description, error.DescriptionPlaceholderValues);

                    if (error.ShowCallToAction)
                    {
                        // The PM-too-high error links to an FAQ; every other error with a call to
                        // action opens support.
                        if (error.Message == StringKey.AirDimensionPMHighHeader)
                        {
                            ErrorCtaButtonText = StringKey.LearnMoreButton;
                            ErrorCtaButtonAction = () =>
                            {
                                Navigation?.NavigateToFaq(FaqCategories.WifiConnection);
                            };
                        }
                        else
                        {
                            ErrorCtaButtonText = StringKey.ProfileSytavioSupport;

                            ErrorCtaButtonAction = () =>
                            {
                                var dataProtectionService = Resolver.Resolve<ISharedServices>();
                                dataProtectionService.SupportCommand.Execute();
                            };
                        }
                    }

                    ErrorCallToActionAvailable = error.ShowCallToAction;
                }
            }
            else if (State == PurifierState.Unknown)
            {
                // Only StatusText is cleared here; StatusDescription keeps its previous value.
                StatusText = "";
                ErrorCallToActionAvailable = false;
            }
            else if (WorkMode == PurifierWorkMode.PowerOff)
            {
                _loggerService.LogTrace($"--- Purifier '{ApplianceName}' is off!");

                StatusText = languageService.GetResourceString(StringKey.HomeAirDeviceOffHeader);
                StatusDescription = string.Empty;
                ErrorCallToActionAvailable = false;
            }
            else
            {
                _loggerService.LogTrace($"--- Purifier '{ApplianceName}' is working! PM2.5 = {Pm25}");

                // Item1 and Item2 of the PM2.5 mapping are the header and body keys for the air
                // quality band of the current model.
                var result = ApplianceValueMapper.MapValue(Pm25, PurifierValueType.PM2_5, Model);

                StatusText = languageService.GetResourceString(result.Item1);
                StatusDescription = languageService.GetResourceString(result.Item2);
                ErrorCallToActionAvailable = false;
            }
        }

        /// <summary>
        /// Does nothing after CleanUp or while the timer is running. Otherwise it replaces the
        /// timer reference with a new, started timer that has the given interval in milliseconds
        /// and the given AutoReset.
        /// </summary>
        private void StartTimerIfNotStarted(ref System.Timers.Timer timer, System.Timers.ElapsedEventHandler eventHandler, Action afterCancelAction, double interval, bool autoReset)
        {
            if (_dead)
            {
                return;
            }

            lock (timerLock)
            {
                // A property pattern, so a null timer counts as not running.
                if (timer is { Enabled: true })
                {
                    return;
                }

                CancelTimer(ref timer, eventHandler, afterCancelAction);
                timer = new System.Timers.Timer { AutoReset = autoReset, Interval = interval };
                timer.Elapsed += eventHandler;
                timer.Start();
            }
        }

        /// <summary>
        /// Acts only on an enabled timer. It stops it, detaches the handler, disposes it and runs
        /// the after-cancel action. The field keeps pointing at the disposed timer; its Enabled is
        /// false, so later cancels do nothing and the next start replaces it. A one-shot timer that
        /// already fired is likewise left untouched.
        /// </summary>
        private void CancelTimer(ref System.Timers.Timer timer, System.Timers.ElapsedEventHandler eventHandler, Action afterCancelAction = null)
        {
            lock (timerLock)
            {
                if (timer?.Enabled != true)
                {
                    return;
                }

                timer.Stop();
                timer.Elapsed -= eventHandler;
                timer.Dispose();

                // Runs while timerLock is held. If this leads to UpdateStatusTexts, which reads
                // State and locks again on the same thread, the lock is reentrant and does not
                // block.
                afterCancelAction?.Invoke();
            }
        }

        /// <summary>
        /// Runs every 10 seconds while waiting. Raising State makes bindings re-read it, and the
        /// read that passes the 300-second mark switches to Timeout and cancels this timer.
        /// </summary>
        private void OnboardingTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (_dead)
            {
                CancelTimer(ref afterOnboardingTimer, OnboardingTimer_Elapsed);
                return;
            }

            _loggerService.LogTrace("PurifierBase.OnboardingTimer_Elapsed for: " + ApplianceName);

            // Force UI to update state.
            NotifyPropertyChanged(nameof(State));
        }

        /// <summary>
        /// When the State getter cancels the onboarding timer, _state already holds the new state.
        /// So the texts are rebuilt here exactly when waiting has just turned into Timeout, which
        /// shows the Start Over call to action.
        /// </summary>
        private void OnboardingTimer_AfterCancel()
        {
            if (_state == PurifierState.ConnectionAfterOnboardingTimeout)
            {
                UpdateStatusTexts();
            }
        }

        protected void UpdatingFirmwareTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (_dead)
            {
                CancelTimer(ref updatingFirmwareTimer, UpdatingFirmwareTimer_Elapsed);
                return;
            }

            _loggerService.LogTrace("PurifierBase.UpdatingFirmwareTimer_Elapsed for: " + ApplianceName);

            // Force UI to update state.
            NotifyPropertyChanged(nameof(State));
        }

        /// <summary>
        /// When the State getter cancels this timer, _state has already left UpdatingFirmware, so
        /// nothing happens. The texts are rebuilt only when the timer is cancelled while the state
        /// is still UpdatingFirmware, as from StopMonitoringChanges.
        /// </summary>
        private void UpdatingFirmwareTimer_AfterCancel()
        {
            if (_state == PurifierState.UpdatingFirmware)
            {
                UpdateStatusTexts();
            }
        }

        /// <summary>
        /// The timer is cancelled before it is started, so each call restarts the full 60 seconds.
        /// With AutoReset it then fires every 60 seconds until the next message.
        /// </summary>
        private void HandleHeartbeatTimer()
        {
            CancelTimer(ref heartbeatTimer, HeartbeatTimer_Elapsed);
            StartTimerIfNotStarted(ref heartbeatTimer, HeartbeatTimer_Elapsed, null, 60000, true);
        }

        private async void HeartbeatTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (_dead)
            {
                CancelTimer(ref heartbeatTimer, HeartbeatTimer_Elapsed);
                return;
            }

            _loggerService.LogTrace("PurifierBase.HeartbeatTimer_Elapsed for: " + ApplianceName);

            // Passing Unknown as the supposed state means a ping when the last update is older
            // than 10 seconds, which is the usual case 60 seconds after the last message. A failed
            // ping moves the appliance to Disconnected.
            bool updated = await RefreshConnectionState(ConnectionState.Unknown).ConfigureAwait(true);
            if (updated)
            {
                UpdateStatusTexts();
            }
        }

        /// <summary>
        /// Returns the first matching entry. Any exception during the scan is logged at trace level
        /// and gives null.
        /// </summary>
        public IPurifierValueViewModel GetByValueType(PurifierValueType aValueType)
        {
            try
            {
                for (int i = 0; i < Values.Count; i++)
                {
                    var vm = Values[i].ViewModel as IPurifierValueViewModel;
                    if (vm.ValueType == aValueType)
                        return vm;
                }
            }
            catch (Exception ex)
            {
                _loggerService?.LogTrace("PurifierBase.GetByValueType failed: " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Returns the value of the first matching entry, or -1 when none matches.
        /// </summary>
        public int GetValue(PurifierValueType aValueType)
        {
            for (int i = 0; i < Values.Count; i++)
            {
                var vm = Values[i].ViewModel as IPurifierValueViewModel;
                if (vm.ValueType == aValueType)
                    return vm.Value;
            }

            return UnknownValue;
        }

        /// <summary>
        /// While TVOC is calibrating, the loaded points are replaced by placeholders with the same
        /// labels and colours and a value of -1. A type missing from Values gives an empty list.
        /// </summary>
        public async Task<List<Microcharts.Entry>> GetHistoricalValues(PurifierValueType aValueType)
        {
            for (int i = 0; i < Values.Count; i++)
            {
                var vm = Values[i].ViewModel as IPurifierValueViewModel;
                if (vm.ValueType == aValueType)
                {
                    var entries = await vm.LoadHistoricalValues(PurifierValueGrouping.Hour, 7);

                    if (aValueType == PurifierValueType.TVOC && IsTVOCCalibrating)
                    {
                        return CreateEmptyEntries(entries);
                    }

                    return entries;
                }
            }

            return new List<Microcharts.Entry>();
        }

        private List<Microcharts.Entry> CreateEmptyEntries(List<Microcharts.Entry> entries)
        {
            List<Microcharts.Entry> result = new List<Microcharts.Entry>();

            foreach (var entry in entries)
            {
                result.Add(new Microcharts.Entry(UnknownValue)
                {
                    Label = entry.Label,
                    ValueLabel = entry.ValueLabel,
                    TextColor = entry.TextColor,
                    Color = entry.Color,
                });
            }

            return result;
        }

        /// <summary>
        /// Needs at least two dot parts in the firmware and three in the MCU string, and reads the
        /// MCU model as the third underscore token of the first part. For example, firmware "2.5"
        /// with MCU "X_Y_1.0.3" gives model 1, major 0, release 3 and returns true; with
        /// "X_Y_2.0.0" it returns false. Any parse error returns false.
        /// </summary>
        private bool ShouldFirmwareUpdate(string firmware, string mcu)
        {
            try
            {
                if (string.IsNullOrEmpty(firmware) || string.IsNullOrEmpty(mcu))
                    return false;

                var firmwareParts = firmware.Split(".", StringSplitOptions.RemoveEmptyEntries);
                var mcuParts = mcu.Split(".", StringSplitOptions.RemoveEmptyEntries);

                if (firmwareParts == null || firmwareParts.Length < 2 || mcuParts == null || mcuParts.Length < 3)
                    return false;

                var firmWareMajor = int.Parse(firmwareParts[0]);
                var firmwareMinor = int.Parse(firmwareParts[1]);

                var mcuModel = int.Parse(mcuParts[0]?.Split("_")[2]);
                var mcuMajor = int.Parse(mcuParts[1]);
                var mcuRelease = int.Parse(mcuParts[2]);

                // Either an old firmware (major at most 1 and minor at most 27) or an old MCU
                // (model at most 1, major 0, release at most 3) is enough.
                if ((firmWareMajor <= 1 && firmwareMinor <= 27) || (mcuModel <= 1 && mcuMajor <= 0 && mcuRelease <= 3))
                    return true;

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Keeps the 10-second tick alive only in WaitingForConnectionAfterOnboarding. Any other
        /// state cancels it, which runs OnboardingTimer_AfterCancel.
        /// </summary>
        protected void HandleOnboardingTimer()
        {
            switch (_state)
            {
                case PurifierState.WaitingForConnectionAfterOnboarding:
                    // 10s
                    StartTimerIfNotStarted(ref afterOnboardingTimer, OnboardingTimer_Elapsed, () => OnboardingTimer_AfterCancel(), 10000, true);
                    break;
                default:
                    CancelTimer(ref afterOnboardingTimer, OnboardingTimer_Elapsed, () => OnboardingTimer_AfterCancel());
                    break;
            }
        }

        /// <summary>
        /// Keeps the 10-second tick alive only in UpdatingFirmware. Any other state cancels it.
        /// </summary>
        protected void HandleUpdatingFirmwareTimer()
        {
            switch (_state)
            {
                case PurifierState.UpdatingFirmware:
                    // 10s
                    StartTimerIfNotStarted(ref updatingFirmwareTimer, UpdatingFirmwareTimer_Elapsed, () => UpdatingFirmwareTimer_AfterCancel(), 10000, true);
                    break;
                default:
                    CancelTimer(ref updatingFirmwareTimer, UpdatingFirmwareTimer_Elapsed, () => UpdatingFirmwareTimer_AfterCancel());
                    // Leaving UpdatingFirmware while connected clears the start stamp, so a later
                    // update gets its own 10-minute window.
                    if (ConnectionState == ConnectionState.Connected)
                    {
                        updatingFirmwareStartedTime = default;
                    }
                    break;
            }
        }

        /// <summary>
        /// Unlike GetValue, this writes to every matching entry, not only the first. It raises no
        /// property notifications; the callers do that.
        /// </summary>
        protected void SetByValueType(PurifierValueType aValueType, int value)
        {
            try
            {
                for (int i = 0; i < Values.Count; i++)
                {
                    var vm = Values[i].ViewModel as IPurifierValueViewModel;
                    if (vm.ValueType == aValueType)
                    {
                        vm.Value = value;
                    }
                }
            }
            catch (Exception ex)
            {
                _loggerService?.LogTrace("PurifierBase.SetByValueType failed: " + ex.Message);
            }
        }

        /// <summary>
        /// True for 3 days after Created. For example, Created 2 days ago gives true. An unset
        /// Created (MinValue) plus 3 days is long past, so it gives false.
        /// </summary>
        protected bool IsCalibratingTVOC()
        {
            return Created.AddMinutes(TVOCCalibrationTimeInMinutes) >= DateTime.UtcNow;
        }

        /// <summary>
        /// A value found cancels the retry timer and takes its PM2.5 colour for this model. No
        /// value starts a 5-second one-shot retry. Either way the pair is published, with "-" and
        /// the primary colour as the fallback.
        /// </summary>
        public async Task RefreshOutdoorAirQualityData()
        {
            await refreshOutdoorAirQualityDataSemaphoreSlim.WaitAsync().ConfigureAwait(true);

            string value = "-";
            string color = Colors.Primary.ColorString;

            var latestRelevantOAQValue = await _cloudOutdoorAirQualityService.GetLatestRelevantOutdoorAirQualityValue(ItemId).ConfigureAwait(true);
            if (latestRelevantOAQValue != null)
            {
                CancelTimer(ref oaqDataTimer, OaqDataTimer_Elapsed);
                value = latestRelevantOAQValue.Value.ToString();
                color = ApplianceValueMapper.MapValue((int)latestRelevantOAQValue.Value, PurifierValueType.PM2_5, Model).Item3.ColorString;
            }
            else
            {
                HandleOaqDataTimer();
            }

            OutdoorAirQualityData = (value, color);

            refreshOutdoorAirQualityDataSemaphoreSlim.Release();
        }

        /// <summary>
        /// Uses a one-shot timer. Each empty refresh arms a new one, so the retries repeat every 5
        /// seconds until a value arrives, monitoring stops or the instance is cleaned up.
        /// </summary>
        private void HandleOaqDataTimer()
        {
            CancelTimer(ref oaqDataTimer, OaqDataTimer_Elapsed);
            StartTimerIfNotStarted(ref oaqDataTimer, OaqDataTimer_Elapsed, null, 5000, false);
        }

        private async void OaqDataTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (_dead)
            {
                CancelTimer(ref oaqDataTimer, OaqDataTimer_Elapsed);
                return;
            }

            _loggerService.LogTrace("PurifierBase.OaqDataTimer_Elapsed for: " + ApplianceName);

            await RefreshOutdoorAirQualityData().ConfigureAwait(true);
        }

        /// <summary>
        /// The event carries ItemId, so a listener watching several appliances can tell which one
        /// changed.
        /// </summary>
        protected void NotifyStateChanged()
        {
            StateChanged?.Invoke(this, new EventArgs<ApplianceID>(ItemId));
        }

        public event EventHandler<EventArgs<ApplianceID>> StateChanged;

        /// <summary>
        /// The Model property produces only EU, KRH, US and ANZ.
        /// </summary>
        public enum PurifierModel
        {
            EU,
            KRH,
            US,
            ANZ,
            PureOneGIS,
            PM2_5Plus,
            PMPlus
        }

        public enum PurifierCommands
        {
            WorkMode,
            FanSpeed,
            Ionizer
        }
    }
}
