/*
 * Backs the expanded detail card for one robot vacuum. It finds the robot view model whose id is
 * in its navigation payload. From the robot's Status, State and Errors it derives status text,
 * battery text, button sets, mode and clean labels, a start–steps–finish cleaning timeline and
 * live session figures. The robot's PropertyChanged events re-raise these derived properties and
 * rebuild the timeline, which keeps zone data between updates under a lock. Commands pass start,
 * pause, resume and cancel to the robot's own commands, and opening history fetches lifetime
 * totals and three seven-bar chart series from the cloud service.
 */
using Microcharts;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Mvvm.Api;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Account;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Domains;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Analytics.Abstractions;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.ViewModels.FloorPlanner;
using WellbeingMobile.Core.ViewModels.MyAppliances;

namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    /// <summary>
    /// Most derived properties read Appliance, which stays null until InitWithPayload finds a
    /// matching robot. Every getter that reads it checks for null first and returns an empty
    /// string, "-", None or another placeholder.
    /// </summary>
    public class RobotDetailViewModel : WellbeingBaseViewModel, IRobotDetailViewModel
    {
        /// <summary>
        /// Number of past periods in the history charts. The daily request starts six days back and
        /// the monthly requests six months back. GetCleaningSessionsEntries builds one bar for each
        /// of those periods plus the current one, so each chart has seven bars.
        /// </summary>
        private const int PastHistoryPeriodInCharts = 6;

        private readonly ICloudRvcService _cloudRvcService;
        private readonly IAppDataService _appDataService;
        private readonly ILanguageService _languageService;
        private readonly IApplianceStateService _applianceStateService;
        private readonly ICloudDomainManagerService _cloudDomainManagerService;
        private readonly IUnitConversionService _unitConversionService;
        private readonly ILoggerService _loggerService;
        private readonly IAnalyticsService _analyticsService;
        private readonly IColors _colors;

        /// <summary>
        /// Seperate error flags as they are handled differently
        /// </summary>
        private readonly List<RobotErrors> _robotErrorsForVisibleButtonsStart;
        /// <summary>
        /// Error flags for which VisibleButtons offers Resume. This list is checked only after the
        /// Start list, so a flag present in both would yield Start.
        /// </summary>
        private readonly List<RobotErrors> _robotErrorsForVisibleButtonsResume;
        /// <summary>
        /// Error flags that make DisabledButtons report NotValid. An error set that matches none of
        /// these only disables cancel, through NoCancel.
        /// </summary>
        private readonly List<RobotErrors> _robotErrorsForDisabledButtonsNotValid;
        /// <summary>
        /// Serialises the read-compare-write of _lastRobotState in the State branch of
        /// Appliance_PropertyChanged.
        /// </summary>
        private readonly object _lastRobotStateLock = new object();
        /// <summary>
        /// Held by RefreshTimeline and CheckAndResetLastZoneStatus. C# locks are re-entrant on the
        /// same thread, so RefreshTimeline can call CheckAndResetLastZoneStatus while it already
        /// holds this lock.
        /// </summary>
        private readonly object _timelineLock = new object();
        /// <summary>
        /// Robot state at the time the button properties were last re-raised. Both the Appliance
        /// setter and the State handler set it, and the handler uses it to skip button refreshes
        /// when State is raised again without a change.
        /// </summary>
        private RobotState _lastRobotState;
        /// <summary>
        /// Last zone statuses and zones seen in a live cleaning session. RefreshTimeline reuses
        /// them when a later session update lacks them, and they are cleared once the robot is
        /// charging or sleeping.
        /// </summary>
        private List<CleaningSessionZoneStatus> _lastZoneStatus;
        private List<CleaningSessionZone> _lastLiveZones;
        private IRobotViewModel _appliance;
        private RobotTimeline _timeline;
        private bool _isCleanOptionsEnabled;
        private bool _isModeOptionsEnabled;
        /// <summary>
        /// Lifetime cleaned area, already converted to the user's surface unit by
        /// GetCleaningSessions.
        /// </summary>
        private int _sumAreaCleanedTotal;
        /// <summary>
        /// These three loading flags are raised together at the start of GetCleaningSessions. Any
        /// of them still being true makes a second call return at once.
        /// </summary>
        private bool _loadingDailyCleaningSessions;
        private bool _loadingMonthlyCleaningSessions;
        private bool _loadingNumCleaningSessionsMonthly;

        // background colour for our charts
        public SKColor HistoryChartBackgroundColor { get; private set; }

        // alike is SignatureTextColor on the design but don't want to overload this one now
        public SKColor HistoryChartValueColor { get; private set; }

        /// <summary>
        /// Setting the robot re-raises every property derived from it. It also records the robot's
        /// State as the baseline for later button refreshes, and a null robot records Unknown.
        /// </summary>
        public IRobotViewModel Appliance
        {
            get => _appliance;
            private set
            {
                _appliance = value;
                NotifyPropertyChanged(nameof(Appliance));
                NotifyPropertyChanged(nameof(StatusText));
                NotifyPropertyChanged(nameof(StatusDescription));
                NotifyPropertyChanged(nameof(VisibleButtons));
                NotifyPropertyChanged(nameof(DisabledButtons));
                NotifyPropertyChanged(nameof(ModeText));
                NotifyPropertyChanged(nameof(ModeIcon));
                NotifyPropertyChanged(nameof(CleanText));
                NotifyPropertyChanged(nameof(CleanIcon));
                _lastRobotState = _appliance?.State ?? RobotState.Unknown;
            }
        }
        /// <summary>
        /// Notification is skipped when the stored timeline's Equals reports the new one as equal.
        /// A null stored timeline always takes the new value and notifies.
        /// </summary>
        public RobotTimeline Timeline
        {
            get => _timeline;
            private set
            {
                if (_timeline?.Equals(value) ?? false) return;
                _timeline = value;
                NotifyPropertyChanged(nameof(Timeline));
            }
        }
        /// <summary>
        /// True for the Charging, Pitstop and ReturnForPitstop statuses. RefreshTimeline uses it to
        /// decide whether the start and zone steps get a charging subtitle.
        /// </summary>
        public bool IsCharging =>
            _appliance?.Status == Status.Charging ||
            _appliance?.Status == Status.Pitstop ||
            _appliance?.Status == Status.ReturnForPitstop;
        /// <summary>
        /// Maps the robot's Status to a localised heading, and an Unavailable State takes priority
        /// over any status. The language service is resolved here instead of using the injected
        /// field, and if it resolves to null the getter returns null.
        /// </summary>
        public string StatusText
        {
            get
            {
                if (Appliance is null)
                {
                    return string.Empty;
                }

                var langService = Resolver.Resolve<ILanguageService>();

                if (Appliance.State == RobotState.Unavailable)
                {
                    return langService?.GetResourceString(StringKey.RVCStatusUnavailable);
                }

                // Statuses share headings: both cleaning statuses give the cleaning text, all four
                // paused statuses give the paused text, and both return statuses give the return
                // text. Pitstop has its own paused-charging text.
                switch (Appliance.Status)
                {
                    case Status.Cleaning:
                    case Status.SpotCleaning:
                        return langService?.GetResourceString(StringKey.RVCStatusCleaning);
                    case Status.PausedCleaning:
                    case Status.PausedSpotCleaning:
                    case Status.PausedReturn:
                    case Status.PausedReturnForPitstop:
                        return langService?.GetResourceString(StringKey.RVCStatusPaused);
                    case Status.Return:
                    case Status.ReturnForPitstop:
                        return langService?.GetResourceString(StringKey.RVCStatusReturn);
                    case Status.Charging:
                        return langService?.GetResourceString(StringKey.RVCStatusCharging);
                    case Status.Sleeping:
                        return langService?.GetResourceString(StringKey.RVCStatusSleeping);
                    case Status.Pitstop:
                        return langService?.GetResourceString(StringKey.RVCStatusPausedCharging);
                    case Status.FWUpgrade:
                        return langService?.GetResourceString(StringKey.RVCStatusFWUpgradeTitle);
                    case Status.Error:
                        // With no error messages a generic unknown-error heading is shown.
                        // Otherwise the first message's Message string is itself passed as the
                        // resource key.
                        if (!(Appliance.ErrorMessages?.Any() ?? false))
                        {
                            return langService?.GetResourceString(StringKey.ErrorApplianceUnknownHeader);
                        }

                        return langService?.GetResourceString(Appliance.ErrorMessages?.FirstOrDefault()?.Message);
                    case Status.NotSet:
                        if (Appliance.State == RobotState.Unavailable)
                        {
                            return langService?.GetResourceString(StringKey.RVCStatusUnavailable);
                        }
                        return string.Empty;
                    default:
                        return string.Empty;
                }
            }
        }
        /// <summary>
        /// Battery text for the status line. It shows "-" when no robot is loaded, when the robot
        /// is Unavailable or when its Errors include MissingBattery.
        /// </summary>
        public string StatusDescription
        {
            get
            {
                if (Appliance is null)
                {
                    return "-";
                }
                if (Appliance.State == RobotState.Unavailable ||
                    Appliance.Errors.HasFlag(RobotErrors.MissingBattery))
                {
                    return "-";
                }
                return Appliance.BatteryStatusText;
            }
        }
        /// <summary>
        /// Returns a combined flag set of the buttons to show. For example, Cleaning shows Pause
        /// and Cancel, PausedReturn shows only Resume, and an Unavailable robot shows Start
        /// whatever its status.
        /// </summary>
        public RobotDetailButtonTypes VisibleButtons
        {
            get
            {
                if (Appliance is null)
                {
                    return RobotDetailButtonTypes.None;
                }
                if (Appliance.State == RobotState.Unavailable)
                {
                    return RobotDetailButtonTypes.Start;
                }
                switch (Appliance.Status)
                {
                    case Status.Cleaning:
                    case Status.SpotCleaning:
                        return RobotDetailButtonTypes.Pause | RobotDetailButtonTypes.Cancel;
                    case Status.PausedCleaning:
                    case Status.PausedSpotCleaning:
                    case Status.Pitstop:
                        return RobotDetailButtonTypes.Resume | RobotDetailButtonTypes.Cancel;
                    case Status.PausedReturn:
                    case Status.PausedReturnForPitstop:
                        return RobotDetailButtonTypes.Resume;
                    case Status.Return:
                    case Status.ReturnForPitstop:
                        return RobotDetailButtonTypes.Pause;
                    case Status.Charging:
                    case Status.Sleeping:
                    case Status.FWUpgrade:
                        return RobotDetailButtonTypes.Start;
                    case Status.Error:
                        // In Error status the flag lists decide. Any flag from the Start list
                        // wins, then the Resume list, and an error matching neither shows no
                        // buttons. For example, MissingBattery shows Start and SideBrushStuck
                        // shows Resume.
                        if (_robotErrorsForVisibleButtonsStart.Any(x => Appliance.Errors.HasFlag(x)))
                            return RobotDetailButtonTypes.Start;
                        if (_robotErrorsForVisibleButtonsResume.Any(x => Appliance.Errors.HasFlag(x)))
                            return RobotDetailButtonTypes.Resume;
                        return RobotDetailButtonTypes.None;
                    case Status.NotSet:
                        if (Appliance.State == RobotState.Unavailable)
                        {
                            return RobotDetailButtonTypes.Start;
                        }
                        return RobotDetailButtonTypes.None;
                    default:
                        return RobotDetailButtonTypes.None;
                }
            }
        }
        /// <summary>
        /// NotValid covers a missing or Unavailable robot, an unset status, a firmware upgrade and
        /// any error from _robotErrorsForDisabledButtonsNotValid. Other errors yield NoCancel. For
        /// example, DustbinOut gives NotValid, LeftMotorStuck gives NoCancel, and no error gives
        /// None.
        /// </summary>
        public RobotDetailButtonTypes DisabledButtons
        {
            get
            {
                if (Appliance is null ||
                   Appliance.State == RobotState.Unavailable ||
                   Appliance.Status == Status.NotSet ||
                   Appliance.Status == Status.FWUpgrade ||
                   (Appliance.HasErrors && _robotErrorsForDisabledButtonsNotValid.Any(x => Appliance.Errors.HasFlag(x))))
                {
                    return RobotDetailButtonTypes.NotValid;
                }
                if (Appliance.HasErrors)
                {
                    return RobotDetailButtonTypes.NoCancel;
                }
                return RobotDetailButtonTypes.None;
            }
        }
        /// <summary>
        /// The power mode label and ModeIcon below both come from RobotHelper, which is given
        /// HasPowerLevels along with the mode.
        /// </summary>
        public string ModeText => Appliance is null
                ? string.Empty
                : _languageService.GetResourceString(RobotHelper.PowerModeText(Appliance.PowerMode, Appliance.HasPowerLevels));
        public RobotModeIconTypes ModeIcon => Appliance is null
                ? RobotModeIconTypes.None
                : RobotHelper.PowerModeIcon(Appliance.PowerMode, Appliance.HasPowerLevels);
        /// <summary>
        /// Shows the zones text when the robot reports zone cleaning, otherwise the
        /// clean-everywhere text. CleanIcon below makes the same choice between Zones and
        /// Everywhere.
        /// </summary>
        public string CleanText
        {
            get
            {
                if (Appliance is null)
                {
                    return string.Empty;
                }

                var langService = Resolver.Resolve<ILanguageService>();
                return Appliance?.IsZoneCleaning() ?? false
                    ? langService.GetResourceString(StringKey.RemoteCleanZones)
                    : langService.GetResourceString(StringKey.RemoteCleanEverywhere);
            }
        }
        public RobotCleanIconTypes CleanIcon => Appliance is null
                ? RobotCleanIconTypes.None
                : (Appliance?.IsZoneCleaning() ?? false)
                    ? RobotCleanIconTypes.Zones
                    : RobotCleanIconTypes.Everywhere;
        /// <summary>
        /// Recomputed in InitWithPayload and on every Status change. It is true only for robots
        /// with an interactive map that are Charging, Sleeping or in FWUpgrade.
        /// </summary>
        public bool IsCleanOptionsEnabled
        {
            get => _isCleanOptionsEnabled;
            set
            {
                _isCleanOptionsEnabled = value;
                NotifyPropertyChanged(nameof(IsCleanOptionsEnabled));
            }
        }
        /// <summary>
        /// Recomputed in InitWithPayload and on every State change. It is false while State is
        /// Error or Unavailable, which ShowModeControlCommand also checks.
        /// </summary>
        public bool IsModeOptionsEnabled
        {
            get => _isModeOptionsEnabled;
            set
            {
                _isModeOptionsEnabled = value;
                NotifyPropertyChanged(nameof(IsModeOptionsEnabled));
            }
        }

        /// <summary>
        /// Lifetime cleaned area in the user's surface unit. It is reset to 0 when the lifetime
        /// request fails.
        /// </summary>
        public int SumAreaCleanedTotal
        {
            get => _sumAreaCleanedTotal;
            private set
            {
                _sumAreaCleanedTotal = value;
                NotifyPropertyChanged(nameof(SumAreaCleanedTotal));
            }
        }

        /// <summary>
        /// Lifetime cleaning time, built from the tick count returned by the service. For example,
        /// 36,000,000,000 ticks give one hour.
        /// </summary>
        public TimeSpan SumDurationCleanedTotal
        {
            get => _sumDurationCleanedTotal;
            private set
            {
                _sumDurationCleanedTotal = value;
                NotifyPropertyChanged(nameof(SumDurationCleanedTotal));
            }
        }

        /// <summary>
        /// Seven bars of area cleaned per day, oldest first, filled by GetCleaningSessions.
        /// SumAreaCleanedMonthly and NumCleaningSessionsMonthly below hold the monthly area and the
        /// monthly session counts in the same shape.
        /// </summary>
        public List<Entry> SumAreaCleanedDaily
        {
            get => _dailyCleaningSessions;
            set
            {
                _dailyCleaningSessions = value;
                NotifyPropertyChanged(nameof(SumAreaCleanedDaily));
            }
        }

        public List<Entry> SumAreaCleanedMonthly
        {
            get => _monthlyCleaningSessions;
            set
            {
                _monthlyCleaningSessions = value;
                NotifyPropertyChanged(nameof(SumAreaCleanedMonthly));
            }
        }

        public List<Entry> NumCleaningSessionsMonthly
        {
            get => _numCleaningSessionsMonthly;
            set
            {
                _numCleaningSessionsMonthly = value;
                NotifyPropertyChanged(nameof(NumCleaningSessionsMonthly));
            }
        }

        /// <summary>
        /// Each chart's loading flag is cleared as soon as its own series is assigned, so the three
        /// charts stop loading one after another.
        /// </summary>
        public bool LoadingSumAreaCleanedDaily
        {
            get => _loadingDailyCleaningSessions;
            set
            {
                _loadingDailyCleaningSessions = value;
                NotifyPropertyChanged(nameof(LoadingSumAreaCleanedDaily));
            }
        }

        public bool LoadingSumAreaCleanedMonthly
        {
            get => _loadingMonthlyCleaningSessions;
            set
            {
                _loadingMonthlyCleaningSessions = value;
                NotifyPropertyChanged(nameof(LoadingSumAreaCleanedMonthly));
            }
        }

        public bool LoadingNumCleaningSessionsMonthly
        {
            get => _loadingNumCleaningSessionsMonthly;
            set
            {
                _loadingNumCleaningSessionsMonthly = value;
                NotifyPropertyChanged(nameof(LoadingNumCleaningSessionsMonthly));
            }
        }
        /// <summary>
        /// Shows "-" when there is no live session or its start is DateTime.MinValue. Otherwise it
        /// uses 24-hour time, so a start at 14:05 shows "14:05".
        /// </summary>
        public string LiveCleaningSessionStartTime
        {
            get
            {
                DateTime? startTime = _appliance?.LiveCleaningSession?.StartTime;
                if (startTime is null || startTime == DateTime.MinValue)
                    return "-";
                return startTime.Value.ToString("HH:mm");
            }
        }

        public string LiveCleaningSessionDuration
        {
            get
            {
                // The duration is read as a tick count and turned into a DateTime from year 1, so
                // its Hour and Minute can be read. Values outside DateTime's tick range show "-".
                // For example, 51,000,000,000 ticks (1 h 25 min) give Hour 1 and Minute 25, so the
                // hours and minutes texts are joined with a space. Forty minutes gives Hour 0, so
                // only the minutes text is shown.
                long? cleaningDuration = _appliance?.LiveCleaningSession?.CleaningDuration;
                if (cleaningDuration is null || cleaningDuration <= long.MinValue || cleaningDuration <= DateTime.MinValue.Ticks || cleaningDuration >= DateTime.MaxValue.Ticks)
                    return "-";

                DateTime time = new DateTime(cleaningDuration.Value);
                if (time.Hour < 1)
                    return _languageService.GetResourceString(StringKey.TimerMinutes, time.Minute);
                else
                    return _languageService.GetResourceString(StringKey.TimerHours, time.Hour) + " " + _languageService.GetResourceString(StringKey.TimerMinutes, time.Minute);
            }
        }

        public string LiveCleaningSessionAreaCovered
        {
            get
            {
                // Converts the session's covered area to the user's surface unit and formats it
                // through the SurfaceUnit2 resource string. With no live session it shows "-".
                float? areaCovered = _appliance?.LiveCleaningSession?.AreaCovered;
                if (areaCovered is null)
                    return "-";
                var area = _unitConversionService.ConvertSurface((float)areaCovered);
                return _languageService.GetResourceString(_unitConversionService.SurfaceUnit2, area);
            }
        }

        /// <summary>
        /// Until a live map arrives, a loading placeholder is shown only when the robot reports a
        /// state valid for fetching live data; otherwise the live map area is hidden.
        /// </summary>
        public VisibleLiveMapView VisibleLiveMapView
        {
            get
            {
                if (_appliance == null)
                {
                    return VisibleLiveMapView.NoLiveMap;
                }

                if (_appliance.LiveMap == null)
                {
                    if (_appliance.IsValidStatesForGettingLiveData)
                    {
                        return VisibleLiveMapView.LoadingLiveMap;
                    }
                    else
                    {
                        return VisibleLiveMapView.NoLiveMap;
                    }
                }
                return VisibleLiveMapView.LiveMap;
            }
        }

        /// <summary>
        /// Resource key of the user's surface unit label, taken from the unit conversion service.
        /// </summary>
        public StringKey SurfaceUnit => _unitConversionService.SurfaceUnit;

        private bool _showCherry;
        /// <summary>
        /// Mirrors the robot's ShowCherry value. It notifies only when the value actually changes.
        /// </summary>
        public bool ShowCherry
        {
            get => _showCherry;
            private set
            {
                if (_showCherry != value)
                {
                    _showCherry = value;
                    NotifyPropertyChanged(nameof(ShowCherry));
                }
            }
        }
        public RelayCommand ShowModeControlCommand { get; }
        public RelayCommand ShowCleanControlCommand { get; }
        public RelayCommand ShowApplianceInfoCommand { get; }
        public RelayCommand CancelCommand { get; }
        /// <summary>
        /// Start and Resume both run the robot's PlayPauseCommand and differ only in the analytics
        /// event they send. Pause runs the separate PauseCommand.
        /// </summary>
        public RelayCommandAsync StartRobotCommand { get; }
        public RelayCommandAsync ResumeRobotCommand { get; }
        public RelayCommandAsync PauseRobotCommand { get; }
        public RelayCommandAsync CancelRobotCommand { get; }
        public RelayCommandAsync ShowRobotHistoryCommand { get; }
        public RelayCommand GoToMapsCommand { get; }
        /// <summary>
        /// Saved chart state for the history screens, stored as plain objects.
        /// ShowRobotHistoryCommand resets HistorySavedState to null each time history opens.
        /// </summary>
        public object HistorySavedState { get; set; } = null;
        public object HistoryNerdSavedState { get; set; } = null;

        /// <summary>
        /// Stores the services and builds the three error lists behind VisibleButtons and
        /// DisabledButtons. It then wires every command and parses the two chart colours from the
        /// colour theme. The chart colours are read only here.
        /// </summary>
        public RobotDetailViewModel(IWellbeingNavigation navigation,
            ICloudRvcService cloudRvcService,
            IAppDataService appDataService,
            ILanguageService languageService,
            IApplianceStateService applianceStateService,
            ICloudDomainManagerService cloudDomainManagerService,
            IUnitConversionService unitConversionService,
            IAnalyticsService analyticsService,
            IColors colors,
            ILoggerService loggerService)
            : base(navigation)
        {
            FriendlyName = "Robot Expanded Card View";
            _cloudRvcService = cloudRvcService;
            _appDataService = appDataService;
            _languageService = languageService;
            _applianceStateService = applianceStateService;
            _cloudDomainManagerService = cloudDomainManagerService;
            _unitConversionService = unitConversionService;
            _colors = colors;
            _loggerService = loggerService;
            _analyticsService = analyticsService;

            // Seperate error flags as they are handled differently
            _robotErrorsForVisibleButtonsStart = new List<RobotErrors> {
                RobotErrors.MissingBattery,
                RobotErrors.ChargerUnderVoltage,
                RobotErrors.ChargerOverVoltage,
                RobotErrors.NavigationBoardNotStarting,
                RobotErrors.NavigationBoardNoHeartbeat,
                RobotErrors.UnableToChargeCellUnavailable,
                RobotErrors.UnableToChargeLowTimeout,
                RobotErrors.UnableToChargeNormalTimeout,
                RobotErrors.BatteryVoltageDifference,
                RobotErrors.ChargingOverTemperature,
                RobotErrors.UIBoardNoHeartbeat,
                RobotErrors.ProductionDataInvalid,
                RobotErrors.TooMuchSlipping,
                RobotErrors.NavigationBoardNoInternalHeartbeat,
                RobotErrors.ChargerTooWeak,
                RobotErrors.SoftwareUpgradeFailed,
                RobotErrors.ModeWrongProtocolVersion,
                RobotErrors.NeedsService,
                RobotErrors.LaserSupervision,
                RobotErrors.RampupTimeout,
                RobotErrors.WatchdogReset,
                RobotErrors.LeftLaserShouldBeOff,
                RobotErrors.RightLaserShouldBeOff,
                RobotErrors.LeftLaserIntensityTooHigh,
                RobotErrors.RightLaserIntensityTooHigh,
                RobotErrors.LeftLaserPulseTooLong,
                RobotErrors.RightLaserPulseTooLong,
                RobotErrors.LeftLaserFrequencyTooHigh,
                RobotErrors.RightLaserFrequencyTooHigh,
                RobotErrors.LeftLaserFrequencyTooLow,
                RobotErrors.RightLaserFrequencyTooLow,
                RobotErrors.LeftLaserIntensityTooLow,
                RobotErrors.RightLaserIntensityTooLow,
                RobotErrors.MainAssertion,
                RobotErrors.DebProgrammingError,
                RobotErrors.DebLaserSupervision,
                RobotErrors.DebRampupTimeout,
                RobotErrors.DebSpeedTimeout,
                RobotErrors.DebWatchdogTimeout,
                RobotErrors.BatteryCriticallyCold,
                RobotErrors.BatteryCriticallyHot,
                RobotErrors.NavigationInternalNoHeartbeat,
                RobotErrors.DustbinOut,
                RobotErrors.Unknown,
            };
            _robotErrorsForVisibleButtonsResume = new List<RobotErrors> {
                RobotErrors.LeftMotorStuck,
                RobotErrors.RightMotorStuck,
                RobotErrors.RollerBrushStuck,
                RobotErrors.RobotStuckCantUntangle,
                RobotErrors.ClearingCameraFailed1,
                RobotErrors.ClearingCameraFailed2,
                RobotErrors.SideBrushStuck,
                RobotErrors.RobotStuckUntangleFails,
                RobotErrors.DebNavRobotLost
            };
            _robotErrorsForDisabledButtonsNotValid = new List<RobotErrors> {
                RobotErrors.MissingBattery,
                RobotErrors.NavigationBoardNotStarting,
                RobotErrors.UIBoardNoHeartbeat,
                RobotErrors.ProductionDataInvalid,
                RobotErrors.NavigationBoardNoInternalHeartbeat,
                RobotErrors.SoftwareUpgradeFailed,
                RobotErrors.ModeWrongProtocolVersion,
                RobotErrors.NeedsService,
                RobotErrors.WatchdogReset,
                RobotErrors.DebLaserSupervision,
                RobotErrors.BatteryCriticallyCold,
                RobotErrors.BatteryCriticallyHot,
                RobotErrors.NavigationInternalNoHeartbeat,
                RobotErrors.DustbinOut,
            };

            // Opens the robot's menu screen. The payload carries the robot's id, view model
            // interface type and model type, and nothing happens while no robot is loaded.
            ShowApplianceInfoCommand = new RelayCommand(() =>
            {
                if (Appliance is null)
                {
                    return;
                }
                var params1 = new ApplianceIdPayload
                {
                    ApplianceID = Appliance.ItemId,
                    ViewModelInterfaceType = Appliance.ViewModelInterfaceType,
                    ModelType = Appliance.ModelType
                };

                Navigation?.NavigateTo<IRobotMeatBallMenuViewModel>(params1);
            });

            // Leaves the detail screen by navigating back.
            CancelCommand = new RelayCommand(() =>
            {
                Navigation?.NavigateBack();
            });

            // Sends the start event to analytics before awaiting the robot's play/pause command.
            // ResumeRobotCommand below does the same with its own event.
            StartRobotCommand = new RelayCommandAsync(async () =>
            {
                analyticsService?.TrackEvent(Event.EngagementRvcStart);
                await Appliance?.PlayPauseCommand?.Execute();
            });

            ResumeRobotCommand = new RelayCommandAsync(async () =>
            {
                analyticsService?.TrackEvent(Event.EngagementRvcResume);
                await Appliance?.PlayPauseCommand?.Execute();
            });

            // Pause uses the robot's dedicated PauseCommand rather than the play/pause command
            // shared by Start and Resume.
            PauseRobotCommand = new RelayCommandAsync(async () =>
            {
                analyticsService?.TrackEvent(Event.EngagementRvcPause);
                await Appliance?.PauseCommand?.Execute();
            });

            CancelRobotCommand = new RelayCommandAsync(async () =>
            {
                analyticsService?.TrackEvent(Event.EngagementRvcCancel);

                // In a pitstop the stop command is sent, otherwise the robot is sent home
                if (Appliance?.State == RobotState.Pitstop )
                {
                    await Appliance?.StopCommand?.Execute();
                }
                else
                {
                    await Appliance?.HomeCommand?.Execute();
                }
            });

            // The modes remote does not open while the robot is missing, in Error or Unavailable,
            // which matches the IsModeOptionsEnabled rule.
            ShowModeControlCommand = new RelayCommand(() =>
            {
                if (Appliance is null || Appliance.State == RobotState.Error || Appliance.State == RobotState.Unavailable)
                {
                    return;
                }
                Navigation?.ShowRemote(Appliance, RemoteTypes.RobotModes);
            });

            // The zones remote opens for any loaded robot. Unlike the modes remote, no state is
            // checked here.
            ShowCleanControlCommand = new RelayCommand(() =>
            {
                if (Appliance is null)
                {
                    return;
                }
                Navigation?.ShowRemote(Appliance, RemoteTypes.RobotZones);
            });

            // Navigates to history first, then loads data in order: chart series, cleaned area and
            // historical map. ConfigureAwait(true) resumes each step on the captured context, so
            // the property changes raised after each await come back there.
            ShowRobotHistoryCommand = new RelayCommandAsync(async () =>
            {
                analyticsService?.TrackEvent(Event.EngagementRvcHistory);
                Navigation?.ShowRobotHistory(this);

                // This is used to tell the RobotHistoryViewModel that it needs the default chart settings
                HistorySavedState = null;
                if (Appliance != null)
                {
                    await GetCleaningSessions().ConfigureAwait(true);
                    await Appliance.UpdateCleanedArea().ConfigureAwait(true);
                    await Appliance.SetHistoricalMap().ConfigureAwait(true);
                }
            });

            // Queues two navigation steps, the robot menu and then its map list, and hands them to
            // StartNavigationQueue in that order. Both payloads carry the robot id and the same
            // fixed model type.
            GoToMapsCommand = new RelayCommand(() =>
            {
                if (Appliance is null)
                {
                    return;
                }

                var queue = new BatchNavigationPayload
                {
                    NavigationQueue = new Queue<NavigationQueueItem>()
                };

                queue.NavigationQueue.Enqueue(new NavigationQueueItem
                {
                    WellbeingBaseViewModelType = typeof(IRobotMeatBallMenuViewModel),
                    Payload = new ApplianceIdPayload
                    {
                        ApplianceID = Appliance.ItemId,
                        ModelType = ApplianceModel.PureI9
                    }
                });

                queue.NavigationQueue.Enqueue(new NavigationQueueItem
                {
                    WellbeingBaseViewModelType = typeof(IMapListViewModel),
                    Payload = new ApplianceIdPayload
                    {
                        ApplianceID = Appliance.ItemId,
                        ModelType = ApplianceModel.PureI9
                    }
                });

                StartNavigationQueue(queue);
            });

            // background colour for our charts
            HistoryChartBackgroundColor = SKColor.Parse(_colors.SmallPanelBackground.ColorString);

            // alike is SignatureTextColor on the design but don't want to overload this one now
            HistoryChartValueColor = SKColor.Parse(_colors.BodyText.ColorString);
        }

        /// <summary>
        /// Finds the robot whose ItemId matches the payload. It returns without setting any flags
        /// when the payload or the robot is missing. Setting Appliance raises all derived
        /// properties before the option flags below are computed.
        /// </summary>
        public override void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);
            var payload = LoadPayload<ApplianceIdPayload>(payloadId);
            if (payload == null)
            {
                return;
            }

            Appliance = _applianceStateService
                .GetAppliances<IRobotViewModel>()
                .FirstOrDefault(a => a.ItemId.Equals(payload.ApplianceID));

            if (Appliance == null)
            {
                return;
            }

            // clear the clean zones when the robot has no interactive map
            if (!Appliance.Capabilities.HasFlag(RobotCapabilityTypes.InteractiveMap))
            {
                Appliance?.RemoveAllCleanZoneCommand?.Execute();
            }

            // Same rule as in the Status handler: clean options need an interactive map and a
            // Charging, Sleeping or FWUpgrade status.
            IsCleanOptionsEnabled = Appliance.Capabilities.HasFlag(RobotCapabilityTypes.InteractiveMap)
                && (Appliance.Status == Status.Charging
                || Appliance.Status == Status.Sleeping
                || Appliance.Status == Status.FWUpgrade);

            IsModeOptionsEnabled = Appliance.State != RobotState.Error &&
                                   Appliance.State != RobotState.Unavailable;

            ShowCherry = Appliance?.ShowCherry ?? false;
            // Unsubscribing first keeps a single handler when the view model is initialised again
            // for the same robot.
            Appliance.PropertyChanged -= Appliance_PropertyChanged;
            Appliance.PropertyChanged += Appliance_PropertyChanged;
        }

        /// <summary>
        /// An async void method, so callers cannot await it, and the interactive maps load only
        /// after the rest of the method has run. The last live-cleaning tab is restored before base
        /// activation, with position 0 meaning the timeline and any other value the floor map.
        /// </summary>
        public override async void OnActivated()
        {
            if (Appliance?.LastSelectedLiveCleaningTabPosition is int position)
            {
                ViewOption = position == 0 ? "Timeline" : "Floormap";
            }

            base.OnActivated();

            // Clears the stored zone data if the robot is now charging or sleeping, then rebuilds
            // the timeline from current data.
            CheckAndResetLastZoneStatus();
            RefreshTimeline();

            // Removing before adding keeps one name-change subscription across repeated
            // activations.
            _cloudDomainManagerService.ApplianceNameChanged -= ApplianceNameChanged;
            _cloudDomainManagerService.ApplianceNameChanged += ApplianceNameChanged;

            if (Appliance is not null)
            {
                await Appliance.GetInteractiveMaps();
            }
        }

        /// <summary>
        /// Logs a timeline engagement event. SendAnalyticsForLiveView below logs the live view
        /// event in the same way.
        /// </summary>
        public void SendAnalyticsForTimeline()
        {
            _analyticsService.TrackEvent(Event.EngagementTimeline);
        }

        public void SendAnalyticsForLiveView()
        {
            _analyticsService.TrackEvent(Event.EngagementLiveView);
        }

        /// <summary>
        /// Routes each robot property change to the derived properties it affects. The checks are
        /// independent ifs keyed on the property name. Changes to Status, State, PowerMode,
        /// SelectedZoneClean and LiveCleaningSession also rebuild the timeline.
        /// </summary>
        private void Appliance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Appliance.Status))
            {
                NotifyPropertyChanged(nameof(StatusText));
                NotifyPropertyChanged(nameof(StatusDescription));
                NotifyPropertyChanged(nameof(IsCharging));
                // Clean-option availability depends on Status, so it is recomputed here. The zone
                // reset runs before the rebuild, so a robot now charging or sleeping gets a
                // timeline without stale zones.
                IsCleanOptionsEnabled = Appliance.Capabilities.HasFlag(RobotCapabilityTypes.InteractiveMap)
                    && (Appliance.Status == Status.Charging
                    || Appliance.Status == Status.Sleeping
                    || Appliance.Status == Status.FWUpgrade);

                CheckAndResetLastZoneStatus();
                RefreshTimeline();
            }
            // The State is more general and should be monitored.
            if (e.PropertyName == nameof(Appliance.State))
            {
                NotifyPropertyChanged(nameof(StatusText));
                NotifyPropertyChanged(nameof(StatusDescription));
                NotifyPropertyChanged(nameof(ModeText));
                NotifyPropertyChanged(nameof(ModeIcon));
                NotifyPropertyChanged(nameof(CleanText));
                NotifyPropertyChanged(nameof(CleanIcon));
                NotifyPropertyChanged(nameof(VisibleLiveMapView));

                IsModeOptionsEnabled = Appliance.State != RobotState.Error &&
                                       Appliance.State != RobotState.Unavailable;

                lock (_lastRobotStateLock)
                {
                    // Buttons are re-raised only when State differs from the last notified state,
                    // or when the robot is awaiting a WS message while Sleeping, paused or in a
                    // pitstop. For example, Cleaning to Return refreshes the buttons, but Cleaning
                    // raised again with no pending message does not.
                    if (Appliance.State != _lastRobotState ||
                       (Appliance.IsAwaitingWSMessage &&
                        (Appliance.Status == Status.Sleeping ||
                         Appliance.Status == Status.PausedCleaning ||
                         Appliance.Status == Status.PausedReturn ||
                         Appliance.Status == Status.PausedReturnForPitstop ||
                         Appliance.Status == Status.PausedSpotCleaning ||
                         Appliance.Status == Status.Pitstop)
                       ))
                    {
                        _loggerService.LogTrace($"RobotDetailViewModel: Update buttons for state change to = {Appliance.State}, {Appliance.Status}");
                        _lastRobotState = Appliance.State;
                        NotifyPropertyChanged(nameof(VisibleButtons));
                        NotifyPropertyChanged(nameof(DisabledButtons));
                    }
                }
                RefreshTimeline();
            }
            if (e.PropertyName == nameof(Appliance.LiveMap))
            {
                NotifyPropertyChanged(nameof(VisibleLiveMapView));
            }
            // Matches a property named IsCharging raised by the robot itself. StatusText and
            // StatusDescription are re-raised so they follow it.
            if (e.PropertyName == nameof(IsCharging))
            {
                NotifyPropertyChanged(nameof(StatusText));
                NotifyPropertyChanged(nameof(StatusDescription));
            }
            if (e.PropertyName == nameof(Appliance.Errors))
            {
                NotifyPropertyChanged(nameof(StatusText));
                NotifyPropertyChanged(nameof(StatusDescription));
            }
            if (e.PropertyName == nameof(Appliance.Capabilities))
            {
                NotifyPropertyChanged(nameof(ModeText));
                NotifyPropertyChanged(nameof(ModeIcon));
            }
            if (e.PropertyName == nameof(Appliance.PowerMode))
            {
                NotifyPropertyChanged(nameof(ModeText));
                NotifyPropertyChanged(nameof(ModeIcon));
                RefreshTimeline();
            }
            if (e.PropertyName == nameof(Appliance.HistoricalMap))
            {
                // Re-raises the HistoricalMap name from this view model so listeners here see the
                // robot's new historical map.
                NotifyPropertyChanged(nameof(Appliance.HistoricalMap));
            }
            if (e.PropertyName == nameof(Appliance.CleanZonesSelected))
            {
                NotifyPropertyChanged(nameof(CleanText));
                NotifyPropertyChanged(nameof(CleanIcon));
            }
            if (e.PropertyName == nameof(Appliance.SelectedZoneClean))
            {
                RefreshTimeline();
            }
            if (e.PropertyName == nameof(Appliance.LiveCleaningSession))
            {
                NotifyPropertyChanged(nameof(LiveCleaningSessionStartTime));
                NotifyPropertyChanged(nameof(LiveCleaningSessionDuration));
                NotifyPropertyChanged(nameof(LiveCleaningSessionAreaCovered));
                NotifyPropertyChanged(nameof(CleanText));
                NotifyPropertyChanged(nameof(CleanIcon));
                RefreshTimeline();
            }
            if (e.PropertyName == nameof(ShowCherry))
            {
                // Copies the robot's ShowCherry value into this view model. The setter ignores
                // values that have not changed.
                ShowCherry = Appliance.ShowCherry;
            }
        }

        /// <summary>
        /// Returns true and forgets the stored zone statuses and zones when the robot is Charging
        /// or Sleeping. Otherwise it returns false and leaves them intact. RefreshTimeline uses the
        /// result to decide whether to fall back to them.
        /// </summary>
        private bool CheckAndResetLastZoneStatus()
        {
            lock (_timelineLock)
            {
                if (Appliance?.Status == Status.Charging || Appliance?.Status == Status.Sleeping)
                {
                    _lastZoneStatus = null;
                    _lastLiveZones = null;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the whole timeline under _timelineLock as a Start item, one or more step items
        /// and a Finish item. The zone data comes from the live session, or from the stored
        /// fallback when the session lacks it, and the result replaces Timeline only if it is well
        /// formed.
        /// </summary>
        private void RefreshTimeline()
        {
            lock (_timelineLock)
            {
                // Only in Adaptive power mode does each zone step get a per-zone power title from
                // GetTimelinePowerModeText.
                bool isAdaptiveMode = Appliance?.PowerMode == WellbeingRobotPowerModes.Adaptive;
                var liveZones = Appliance?.LiveCleaningSession?.Zones;
                var liveZoneStatus = Appliance?.LiveCleaningSession?.ZoneStatus;
                // When the latest session lacks zone statuses or zones, the previous ones are
                // reused, unless the robot is charging or sleeping, in which case the stored data
                // is cleared instead. For example, a mid-clean update with Zones but a null
                // ZoneStatus keeps showing the last known zone progress.
                if (liveZoneStatus == null && _lastZoneStatus != null && !CheckAndResetLastZoneStatus())
                {
                    liveZoneStatus = _lastZoneStatus;
                }
                if (liveZones == null && _lastLiveZones != null && !CheckAndResetLastZoneStatus())
                {
                    liveZones = _lastLiveZones;
                }
                // Whatever was chosen, fresh or reused, becomes the fallback for the next rebuild,
                // including null.
                _lastZoneStatus = liveZoneStatus;
                _lastLiveZones = liveZones;

                // Zone cleaning means zones are selected or at least one live zone exists, and it
                // never applies while spot cleaning. For example, CleanZonesSelected with status
                // SpotCleaning gives false and a single spot step.
                var isZoneCleaning = ((Appliance?.CleanZonesSelected ?? false) ||
                    (liveZones?.Count > 0)) &&
                        Appliance?.Status != Status.SpotCleaning &&
                                  Appliance?.Status != Status.PausedSpotCleaning;
                // The status of the first live zone decides whether Start is still current. With
                // no live zones or statuses this is null.
                var firstStepStatus = liveZoneStatus?.FirstOrDefault(z => z?.Id == liveZones?.FirstOrDefault()?.Id);

                // The Start item gets the charging subtitle only while IsCharging is true and
                // Start itself is the current step.
                var timeline = new RobotTimeline()
                {
                    new RobotTimelineItem()
                    {
                        Title = _languageService.GetResourceString(StringKey.RVCStartHeader),
                        SubTitle = IsCharging && GetTimelineStartState(firstStepStatus, isZoneCleaning) == RobotTimelineItem.States.Current ?
                            _languageService.GetResourceString(StringKey.RVCStatusCharging) : string.Empty,
                        Type = RobotTimelineItem.Types.Start,
                        State = GetTimelineStartState(firstStepStatus, isZoneCleaning)
                    }
                };

                if (isZoneCleaning)
                {
                    // Before the session reports zones, steps come from the selected zone plan in
                    // its order. Names are taken from the interactive zones of the map whose id
                    // matches the plan's MapId, and a missing match leaves the title null.
                    if (liveZones is null || liveZones.Count == 0)
                    {
                        try
                        {
                            foreach (var zone in Appliance?.SelectedZoneClean?.OrderedZones)
                            {
                                var mapZone = Appliance?.Maps?.FirstOrDefault(m => m?.PersistentMapId == Appliance?.SelectedZoneClean?.MapId)?.InteractiveMap?.Zones?.FirstOrDefault(z => z?.Id == zone?.ZoneId);
                                timeline.Add(new RobotTimelineItem()
                                {
                                    Title = mapZone?.Name,
                                    SubTitle = IsCharging && GetTimelineStepState(liveZoneStatus?.FirstOrDefault(zs => zs?.Id == zone?.ZoneId), isZoneCleaning) == RobotTimelineItem.States.Current ? _languageService.GetResourceString(StringKey.RVCStatusPausedCharging) : string.Empty,
                                    PowerTitle = isAdaptiveMode ? GetTimelinePowerModeText(zone?.ZoneId) : string.Empty,
                                    Type = RobotTimelineItem.Types.Step,
                                    State = GetTimelineStepState(liveZoneStatus?.FirstOrDefault(zs => zs?.Id == zone?.ZoneId), isZoneCleaning)
                                });
                            }
                        }
                        catch (InvalidOperationException)
                        {
                            // If the zone loop throws InvalidOperationException, Timeline is set
                            // to an empty timeline and no Finish item is added.
                            Timeline = new RobotTimeline();
                            return;
                        }
                    }
                    else
                    {
                        // Once the session reports zones, only its CleanZone entries become steps.
                        // Their names are looked up in the map whose id matches the session's
                        // PersistentMapId.
                        try
                        {
                            foreach (var zone in liveZones?.Where(z => z.Type == CleaningSessionZoneType.CleanZone))
                            {
                                var mapZone = Appliance?.Maps?.FirstOrDefault(m => m?.PersistentMapId == Appliance?.LiveCleaningSession?.PersistentMapId)?.InteractiveMap?.Zones?.FirstOrDefault(z => z?.Id == zone?.Id);
                                timeline.Add(new RobotTimelineItem()
                                {
                                    Title = mapZone?.Name,
                                    SubTitle = IsCharging && GetTimelineStepState(liveZoneStatus?.FirstOrDefault(zs => zs?.Id == zone?.Id), isZoneCleaning) == RobotTimelineItem.States.Current ? _languageService.GetResourceString(StringKey.RVCStatusPausedCharging) : string.Empty,
                                    PowerTitle = isAdaptiveMode ? GetTimelinePowerModeText(zone?.Id) : string.Empty,
                                    Type = RobotTimelineItem.Types.Step,
                                    State = GetTimelineStepState(liveZoneStatus?.FirstOrDefault(zs => zs?.Id == zone?.Id), isZoneCleaning)
                                });
                            }
                        }
                        catch (InvalidOperationException)
                        {
                            Timeline = new RobotTimeline();
                            return;
                        }
                    }
                }
                else
                {
                    // Without zones, one step stands for the whole job. It uses the
                    // clean-everywhere text with the robot's name, or the spot-cleaning text in
                    // metric or imperial wording chosen by the user's surface unit.
                    var title = _languageService.GetResourceString(StringKey.RVCCleanEverywhereHeader);
                    var subtitle = _languageService.GetResourceString(StringKey.RVCCleanEverywhereBody, Appliance?.ApplianceName);
                    if (Appliance?.Status == Status.SpotCleaning || Appliance?.Status == Status.PausedSpotCleaning)
                    {
                        title = _languageService.GetResourceString(StringKey.RVCStatusSpotCleaning);
                        subtitle = _appDataService?.MeasurementUnits?.SurfaceMeasurementUnit == SurfaceMeasurementUnitType.SquareMeter ?
                            $"{_languageService.GetResourceString(StringKey.RVCSpotCleaningMetricBody)}" :
                            $"{_languageService.GetResourceString(StringKey.RVCSpotCleaningImperialBody)}";
                    }

                    timeline.Add(new RobotTimelineItem()
                    {
                        Title = title,
                        SubTitle = subtitle,
                        Type = RobotTimelineItem.Types.Step,
                        State = GetTimelineStepState(null, false)     // Always happening
                    });
                }

                // The Finish state follows the status of the last live zone. It is null when there
                // are no live zones.
                var lastStepStatus = liveZoneStatus?.FirstOrDefault(z => z?.Id == liveZones?.LastOrDefault()?.Id);
                timeline.Add(new RobotTimelineItem()
                {
                    Title = _languageService.GetResourceString(StringKey.RVCFinishHeader),
                    SubTitle = string.Empty,
                    Type = RobotTimelineItem.Types.Finish,
                    State = GetTimelineEndState(lastStepStatus, isZoneCleaning)
                });

                // A usable timeline has Start first, Finish last and at least one step between
                // them. For example, a zone plan with no zones yields only two items, and Timeline
                // keeps its previous value.
                if (timeline.Count < 3 || timeline.First().Type != RobotTimelineItem.Types.Start || timeline.Last().Type != RobotTimelineItem.Types.Finish)
                {
                    // Timeline not properly initialized
                    return;
                }

                Timeline = timeline;
            }
        }

        /// <summary>
        /// Looks up the zone's power mode in the selected zone plan, not in the live session. A
        /// zone missing from the plan, or a zone with no mode, gets an empty title. The code goes
        /// through TransformPowerMode before its label key is read.
        /// </summary>
        private string GetTimelinePowerModeText(string zoneId)
        {
            var modeCode = Appliance?.SelectedZoneClean?.OrderedZones?.FirstOrDefault(z => z?.ZoneId == zoneId)?.PowerMode;
            if (modeCode == null)
            {
                return string.Empty;
            }
            return _languageService.GetResourceString(RobotHelper.PowerModeText(
                RobotHelper.TransformPowerMode(modeCode, Appliance?.HasPowerLevels ?? false),
                Appliance?.HasPowerLevels ?? false));
        }

        /// <summary>
        /// For zone cleaning, Start stays Current (or Error while State is Error) until the first
        /// zone leaves Idle, then becomes Done. Without zones, Start is Done once the robot is
        /// cleaning, spot cleaning, returning, paused, in a pitstop or in error. An error while
        /// Sleeping or Charging marks Start as Error instead. For example, plain Charging with no
        /// error gives Current.
        /// </summary>
        private RobotTimelineItem.States GetTimelineStartState(CleaningSessionZoneStatus firstStepStatus, bool isZoneCleaning)
        {
            if (isZoneCleaning)
            {
                if (firstStepStatus == null || firstStepStatus?.Status == ZoneState.Idle)
                {
                    if (Appliance?.State == RobotState.Error)
                    {
                        return RobotTimelineItem.States.Error;
                    }
                    return RobotTimelineItem.States.Current;
                }
                return RobotTimelineItem.States.Done;
            }
            if ((Appliance?.Status == Status.Sleeping || Appliance?.Status == Status.Charging) &&
                Appliance?.State == RobotState.Error)
            {
                return RobotTimelineItem.States.Error;
            }
            return Appliance?.State == RobotState.Cleaning ||
                   Appliance?.Status == Status.SpotCleaning ||
                   Appliance?.Status == Status.PausedSpotCleaning ||
                   Appliance?.State == RobotState.Return ||
                   Appliance?.State == RobotState.Error ||
                   Appliance?.Status == Status.PausedCleaning ||
                   Appliance?.Status == Status.Pitstop ||
                   Appliance?.Status == Status.ReturnForPitstop ||
                   Appliance?.Status == Status.PausedReturnForPitstop ||
                   Appliance?.Status == Status.PausedReturn ?
                RobotTimelineItem.States.Done :
                RobotTimelineItem.States.Current;
        }
        /// <summary>
        /// For zone cleaning, Finish stays Upcoming until the last zone is Finished or Terminated.
        /// After that it is Error while State is Error, Current while still cleaning or returning
        /// or when the zone was Terminated, and Done otherwise. Without zones, Finish is Current
        /// while returning, and Error for a return status while State is Error.
        /// </summary>
        private RobotTimelineItem.States GetTimelineEndState(CleaningSessionZoneStatus lastStepStatus, bool isZoneCleaning)
        {
            if (isZoneCleaning)
            {
                if (lastStepStatus == null || (lastStepStatus?.Status != ZoneState.Finished && lastStepStatus?.Status != ZoneState.Terminated))
                {
                    return RobotTimelineItem.States.Upcoming;
                }
                if (Appliance?.State == RobotState.Error)
                {
                    return RobotTimelineItem.States.Error;
                }
                if (Appliance?.State == RobotState.Cleaning ||
                    Appliance?.State == RobotState.Return ||
                    lastStepStatus?.Status == ZoneState.Terminated)
                {
                    return RobotTimelineItem.States.Current;
                }
                return RobotTimelineItem.States.Done;
            }
            if ((Appliance?.Status == Status.Return || Appliance?.Status == Status.PausedReturn) &&
                Appliance?.State == RobotState.Error)
            {
                return RobotTimelineItem.States.Error;
            }
            return Appliance?.State == RobotState.Return ||
                   Appliance?.Status == Status.PausedReturn ?
                RobotTimelineItem.States.Current :
                RobotTimelineItem.States.Upcoming;
        }
        /// <summary>
        /// Zone statuses map directly: Started gives Current, or Error while State is Error.
        /// Approaching gives Approaching, Aborted or Terminated gives Aborted, Finished gives Done,
        /// and anything else or a missing status gives Upcoming.
        /// </summary>
        private RobotTimelineItem.States GetTimelineStepState(CleaningSessionZoneStatus zoneStatus, bool isZoneCleaning)
        {
            if (isZoneCleaning)
            {
                if (zoneStatus == null)
                {
                    return RobotTimelineItem.States.Upcoming;
                }
                if (zoneStatus.Status == ZoneState.Started)
                {
                    if (Appliance?.State == RobotState.Error)
                    {
                        return RobotTimelineItem.States.Error;
                    }
                    return RobotTimelineItem.States.Current;
                }
                if (zoneStatus.Status == ZoneState.Approaching)
                {
                    return RobotTimelineItem.States.Approaching;
                }
                if (zoneStatus.Status == ZoneState.Aborted || zoneStatus.Status == ZoneState.Terminated)
                {
                    return RobotTimelineItem.States.Aborted;
                }
                if (zoneStatus.Status == ZoneState.Finished)
                {
                    return RobotTimelineItem.States.Done;
                }
                return RobotTimelineItem.States.Upcoming;
            }

            // Without zones, the single step is Current while the robot is cleaning, spot
            // cleaning, paused or in a pitstop, provided State is not Error.
            if ((Appliance?.State == RobotState.Cleaning ||
                Appliance?.Status == Status.Pitstop ||
                Appliance?.Status == Status.ReturnForPitstop ||
                Appliance?.Status == Status.PausedReturnForPitstop ||
                Appliance?.Status == Status.SpotCleaning ||
                Appliance?.Status == Status.PausedSpotCleaning ||
                Appliance?.Status == Status.PausedCleaning) &&
                Appliance?.State != RobotState.Error)
            {
                return RobotTimelineItem.States.Current;
            }
            // Reaching this check with one of these statuses implies State is Error, because the
            // check above already returned Current otherwise.
            if (Appliance?.Status == Status.Pitstop ||
                Appliance?.Status == Status.ReturnForPitstop ||
                Appliance?.Status == Status.PausedReturnForPitstop ||
                Appliance?.Status == Status.SpotCleaning ||
                Appliance?.Status == Status.PausedSpotCleaning ||
                Appliance?.Status == Status.PausedCleaning &&
                Appliance?.State == RobotState.Error)
            {
                return RobotTimelineItem.States.Error;
            }
            // A returning robot marks the step Done. GetTimelineEndState makes Finish Current in
            // the same case.
            if (Appliance?.State == RobotState.Return ||
                Appliance?.Status == Status.PausedReturn)
            {
                return RobotTimelineItem.States.Done;
            }
            return RobotTimelineItem.States.Upcoming;
        }

        /// <summary>
        /// Applies the new name only when the event's appliance id matches this robot. A loaded
        /// robot is required.
        /// </summary>
        private void ApplianceNameChanged(object sender, ApplianceNameChangedEventArgs eventArgs)
        {
            if (Appliance is not null && this.Appliance.ItemId.Equals(eventArgs.ApplianceID))
            {
                this.Appliance.ApplianceName = eventArgs.UpdatedName;
            }
        }

        /// <summary>
        /// Does nothing while any chart is still loading. Lifetime totals are fetched first. If
        /// that fails, the totals go to zero, all loading flags clear and no chart is requested;
        /// otherwise the three series are fetched one after another.
        /// </summary>
        private async Task GetCleaningSessions()
        {
            if (LoadingSumAreaCleanedDaily || LoadingSumAreaCleanedMonthly || LoadingNumCleaningSessionsMonthly)
            {
                return;
            }

            LoadingSumAreaCleanedDaily = LoadingSumAreaCleanedMonthly = LoadingNumCleaningSessionsMonthly = true;

            // Both windows start at local midnight. For example, at 15:30 the daily window starts
            // six days earlier at 00:00, and the monthly window starts at 00:00 on the 1st of the
            // month six months back.
            DateTime prevWeekStart = DateTime.Now.AddDays(-(PastHistoryPeriodInCharts));
            DateTime prevPeriodStart = DateTime.Now.AddMonths(-(PastHistoryPeriodInCharts));

            // Use 'local time' DateTime
            prevWeekStart   = new DateTime(prevWeekStart.Year, prevWeekStart.Month, prevWeekStart.Day, 0,0,0, DateTimeKind.Local);
            prevPeriodStart = new DateTime(prevPeriodStart.Year, prevPeriodStart.Month, 1, 0, 0, 0, DateTimeKind.Local);

            // The three requests share the robot id and differ in property (cleaned area or
            // session count) and aggregation level (day or month).
            var sumAreaCleanedDailyRequest = new RobotCleaningHistoryRequest
            {
                ApplianceId = Appliance.ItemId,
                Property = RobotCleaningHistoryRequest.RobotHistoryProperty.CleanedArea,
                AggregateLevel = RobotCleaningHistoryRequest.RobotHistoryAggregateLevel.Day,
                StartDateTime = prevWeekStart
            };

            var sumAreaCleanedMonthlyRequest = new RobotCleaningHistoryRequest
            {
                ApplianceId = Appliance.ItemId,
                Property = RobotCleaningHistoryRequest.RobotHistoryProperty.CleanedArea,
                AggregateLevel = RobotCleaningHistoryRequest.RobotHistoryAggregateLevel.Month,
                StartDateTime = prevPeriodStart
            };

            var numCleaningSessionsMonthlyRequest = new RobotCleaningHistoryRequest
            {
                ApplianceId = Appliance.ItemId,
                Property = RobotCleaningHistoryRequest.RobotHistoryProperty.SessionCount,
                AggregateLevel = RobotCleaningHistoryRequest.RobotHistoryAggregateLevel.Month,
                StartDateTime = prevPeriodStart
            };

            var lifetimeHistory = await _cloudRvcService.GetLifetimeHistory(Appliance.ItemId);
            if (lifetimeHistory is null || !lifetimeHistory.Success)
            {
                SumAreaCleanedTotal = 0;
                SumDurationCleanedTotal = new TimeSpan();
                LoadingSumAreaCleanedDaily = LoadingSumAreaCleanedMonthly = LoadingNumCleaningSessionsMonthly = false;
                return;
            }
            // Lifetime area is converted to the user's surface unit, and the duration is read as a
            // tick count.
            SumAreaCleanedTotal = _unitConversionService.ConvertSurface(lifetimeHistory.Data.CleanedArea);
            var duration = lifetimeHistory.Data.CleaningDuration;
            SumDurationCleanedTotal = new TimeSpan(duration);
            SumAreaCleanedDaily = await GetCleaningSessionsEntries(sumAreaCleanedDailyRequest);
            LoadingSumAreaCleanedDaily = false;
            SumAreaCleanedMonthly = await GetCleaningSessionsEntries(sumAreaCleanedMonthlyRequest);
            LoadingSumAreaCleanedMonthly = false;
            NumCleaningSessionsMonthly = await GetCleaningSessionsEntries(numCleaningSessionsMonthlyRequest);
            LoadingNumCleaningSessionsMonthly = false;
        }

        /// <summary>
        /// When the response is unsuccessful, sessions stays empty and every bar is zero. The dates
        /// are generated from the current time, oldest first: i runs from 6 down to 0, giving seven
        /// dates at day or month level.
        /// </summary>
        private async Task<List<Entry>> GetCleaningSessionsEntries(RobotCleaningHistoryRequest request)
        {
            var sessions = new List<RobotCleaningHistoryResponse>();

            var response = await _cloudRvcService.GetCleaningHistory(request);
            if (response.Success)
            {
                sessions = response.Data;
            }

            var prevDates = new List<DateTime>();
            for (var i = PastHistoryPeriodInCharts; i >= 0; i--)
            {
                // Generate date for that day
                if (request.AggregateLevel == RobotCleaningHistoryRequest.RobotHistoryAggregateLevel.Day)
                    prevDates.Add(DateTime.Now.AddDays(-i));

                else if (request.AggregateLevel == RobotCleaningHistoryRequest.RobotHistoryAggregateLevel.Month)
                    prevDates.Add(DateTime.Now.AddMonths(-i));
            }

            var entries = new List<Entry>();
            for (int i = 0; i < prevDates.Count(); i++)
            {
                var prevDate = prevDates[i];

                RobotCleaningHistoryResponse entry = new RobotCleaningHistoryResponse();

                switch (request.AggregateLevel)
				{
					case RobotCleaningHistoryRequest.RobotHistoryAggregateLevel.Day:
                        // Day level matches year, month and day, and month level matches year and
                        // month. Only the first matching record is used, and when none matches the
                        // bar value is 0.
                        entry = sessions.FirstOrDefault(e => e.Timestamp.Year == prevDate.Year && e.Timestamp.Month == prevDate.Month && e.Timestamp.Day == prevDate.Day);
						break;
					case RobotCleaningHistoryRequest.RobotHistoryAggregateLevel.Month:
                        entry = sessions.FirstOrDefault(e => e.Timestamp.Year == prevDate.Year && e.Timestamp.Month == prevDate.Month);
						break;
				}

                var value = entry != null ? entry.Value : 0;

                // Only area values are converted to the user's surface unit. Session counts are
                // plotted as they are.
                if (request.Property == RobotCleaningHistoryRequest.RobotHistoryProperty.CleanedArea)
                {
                    value = _unitConversionService.ConvertSurface(value);
                }

                string barColor = "";
                // For the Sytavio brand the bars take the robot's persistent map colour, and every
                // other brand uses the shared chart bar colour.
                if (_appDataService.BootSettings.Brand == Brands.Sytavio)
                {
                    barColor = Appliance?.RobotPersistentMapColorHex?.ColorString;
                }
                else
                {
                    barColor = _colors.ChartBarColor.ColorString;
                }

                // Each bar carries a weekday or month label, an integer value label and the chosen
                // bar colour. Its text colour is the body text colour.
                entries.Add(new Entry((float)value)
                {
                    Label = SetEntryLabel(prevDate, request.AggregateLevel),
                    ValueLabel = SetChartValueLabel(value),
                    Color = SKColor.Parse(barColor),
                    TextColor = SKColor.Parse(_colors.BodyText.ColorString)
                });
            }
            return entries;
        }

        /// <summary>
        /// Builds a resource key from the period. Day level gives Weekday_Short_1 to
        /// Weekday_Short_7 (Monday to Sunday), and month level gives MonthShort_ plus a two-digit
        /// month, so March gives MonthShort_03. The DateTime passed in is converted implicitly to a
        /// DateTimeOffset.
        /// </summary>
        private string SetEntryLabel(DateTimeOffset time, RobotCleaningHistoryRequest.RobotHistoryAggregateLevel valueGrouping)
        {
            var entryLabel = valueGrouping switch
            {
                RobotCleaningHistoryRequest.RobotHistoryAggregateLevel.Day => _languageService.GetResourceString(StringKey.Parse($"Weekday_Short_{GetWeekday(time.DayOfWeek)}")),
                RobotCleaningHistoryRequest.RobotHistoryAggregateLevel.Month => _languageService.GetResourceString(StringKey.Parse($"MonthShort_{time.Month.ToString().PadLeft(2,'0')}")),
                _ => string.Empty,
            };

            return entryLabel;
        }

        /// <summary>
        /// Maps Monday to Sunday onto 1 to 7 through the English enum name, so Sunday is 7 rather
        /// than its DayOfWeek value of 0.
        /// </summary>
        private string GetWeekday(DayOfWeek dayOfWeek)
        {
            return dayOfWeek.ToString().ToLower() switch
            {
                "monday" => "1",
                "tuesday" => "2",
                "wednesday" => "3",
                "thursday" => "4",
                "friday" => "5",
                "saturday" => "6",
                "sunday" => "7",
                _ => string.Empty
            };
        }

        /// <summary>
        /// Rounds halves away from zero, then truncates to int. For example, 12.5 gives "13", -2.5
        /// gives "-3" and 2.4 gives "2".
        /// </summary>
        public string SetChartValueLabel(double value)
        {
            var roundValue = Math.Round(value, MidpointRounding.AwayFromZero);
            var formattedValue = (int)roundValue;

            return formattedValue.ToString();
        }

        /// <summary>
        /// The chart lists start empty, so before the first fetch the charts bind to empty lists
        /// rather than null.
        /// </summary>
        private List<Entry> _dailyCleaningSessions = new List<Entry>();

        private List<Entry> _monthlyCleaningSessions = new List<Entry>();

        private List<Entry> _numCleaningSessionsMonthly = new List<Entry>();

        /// <summary>
        /// Stays zero until the lifetime history loads.
        /// </summary>
        private TimeSpan _sumDurationCleanedTotal = new TimeSpan();
    }
}
