/*
 * Presents one robot vacuum to the UI and sends it commands, combining cloud REST fetches with
 * messages pushed over a per-appliance socket. Init loads cleaning sessions, status and
 * interactive maps in that order. StartMonitoringChanges then subscribes to the socket, whose
 * messages flow through ApplienceMessageReceivedFromSocket into UpdateValuesFromSocket, which sets
 * Status, Errors, battery, power mode and live-map fields. Derived properties such as State,
 * StatusText and StatusDescription are recomputed on every read, and each setter raises change
 * notifications for the properties that depend on it. An onboarding timer and a heartbeat timer,
 * both guarded by timerLock, re-evaluate connection state until StopMonitoringChanges or CleanUp
 * stops them. Selecting clean zones forces the Adaptive power mode, and clearing the selection
 * restores the mode the robot last reported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using MvvmMobile.Core;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Messaging;
using MvvmMobile.Core.Mvvm.Api;
using MvvmMobile.Core.ViewModel;
using Newtonsoft.Json;
using SkiaSharp;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Socket;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Analytics.Abstractions;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.Services.NotificationHandlers.LocalNotification;
using WellbeingMobile.Core.ViewModels.FloorPlanner;
using WellbeingMobile.Core.ViewModels.MyAppliances;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using Color = WellbeingMobile.Core.Models.Color;
using Timer = System.Timers.Timer;

namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    /// <summary>
    /// View model for a single appliance identified by ItemId. Every cloud call, socket filter and
    /// storage key in this class is scoped by that id.
    /// </summary>
    public class RobotViewModel : ApplianceBase, IRobotViewModel
    {
        private readonly ICloudConnectivityService _connectivityCloudService;
        private readonly ICloudSocketService _cloudSocketService;
        private readonly ICloudRvcService _cloudRvcService;
        private readonly ICloudTelemetryService _cloudTelemetryService;
        private readonly ILoggerService _loggerService;
        private readonly IColors _colors;
        private readonly ISharedServices _sharedServices;
        private readonly IMapDrawerService _mapDrawerService;
        private readonly IMapsHandler _mapsHandler;
        private readonly IAnalyticsService _analyticsService;
        private readonly IAppDataService _appDataService;
        private readonly IUnitConversionService _unitConversionService;
        private readonly IStateConfigurations _stateConfigurations;
        private readonly ILanguageService _languageService;
        private readonly IPersistanceHelper _persistanceHelper;
        private readonly IAppStorageService _appStorageService;

        /// <summary>
        /// Built once in the constructor and used for every socket message deserialization. It
        /// applies UTC date handling and the shared CloudConstants converters, and it ignores null
        /// values.
        /// </summary>
        private JsonSerializerSettings _jsonSerializerSettings;

        /// <summary>
        /// True after construction and after StopMonitoringChanges, and cleared only when Init
        /// completes all three fetches without throwing. StartMonitoringChanges refetches status
        /// only while it is true, so a resumed screen gets fresh status before the socket
        /// reconnects.
        /// </summary>
        private bool shouldFetchApplianceStatus;

        /// <summary>
        /// Set once by CleanUp. After that, StartTimerIfNotStarted refuses to create timers, and
        /// both Elapsed handlers cancel their own timer instead of doing work.
        /// </summary>
        private bool _dead;

        /// <summary>
        /// Guards the creation, stopping and disposal of both timers. Their Elapsed events run on
        /// thread-pool threads while CleanUp and the State getter run elsewhere. Monitor locks are
        /// re-entrant, so CancelTimer can take this lock while StartTimerIfNotStarted already holds
        /// it.
        /// </summary>
        private readonly object timerLock;
        
        private Timer afterOnboardingTimer;
        private Timer heartbeatTimer;
        /// <summary>
        /// Time of the last assignment of a non-Unknown value to ConnectionState, even one that did
        /// not change the value. FetchApplianceStatus resets the state to Unknown when this is
        /// older than 10 minutes. RefreshConnectionState pings the robot when it is older than 10
        /// seconds.
        /// </summary>
        private DateTime latestConnectionStateUpdate;

        /// <summary>
        /// One-slot gates, so that overlapping calls to GetInteractiveMaps or UpdateMapCherry run
        /// one at a time. Each early return in those methods releases its gate before leaving.
        /// </summary>
        private readonly SemaphoreSlim getInteractiveMapsSemaphoreSlim = new SemaphoreSlim(1, 1);
        private readonly SemaphoreSlim cherrySemaphoreSlim = new SemaphoreSlim(1, 1);
        
        /// <summary>
        /// Cache of the full cleaned-area list filled by UpdateCleanedArea. SetHistoricalMap and
        /// GetHistoricalMaps fetch it only while it is null, so later calls reuse the first
        /// successful result.
        /// </summary>
        private RobotCleanedAreaList cleanedAreas;

        /// <summary>
        /// Paints and icon colour are built in FetchApplianceStatus after a successful status
        /// response, from the colour derived from Information. Both drawing methods pass them to
        /// the map drawer.
        /// </summary>
        private SKColor robotIconColor;
        private SKPaint mapPersistentBodyPaint;
        private SKPaint mapSessionBodyPaint;
        
        /// <summary>
        /// Latest session and live map received over the socket, kept across messages because one
        /// message may carry only one of them. They are copied into LiveCleaningSession and LiveMap
        /// only while IsValidStatesForGettingLiveData holds, and ClearLiveMapData resets them.
        /// </summary>
        private RobotCleaningSession latestKnownCleaningSession;
        private RvcMapCleaningSession latestKnownLiveMap;

        /// <summary>
        /// Set when play is pressed; default means no measurement is pending. When a socket status
        /// of Cleaning arrives, the elapsed time is sent to analytics and the field returns to
        /// default, so each press is measured at most once.
        /// </summary>
        private DateTime _latestPlayActionDateTime = default;

        #region RH Properties

        /// <summary>
        /// Last power mode and eco flag the robot reported, kept apart from the UI's PowerMode.
        /// They restore PowerMode when the zone selection is cleared. The eco flag also lets
        /// ExecuteSetPowerModeCommand skip an update that would not change anything.
        /// </summary>
        private RobotPowerModes _lastPowerMode;
        private bool _lastEcoMode;

        /// <summary>
        /// Raised with ItemId when Status, ConnectionState, LastCleaningSession or Errors actually
        /// changes value.
        /// </summary>
        public event EventHandler<EventArgs<ApplianceID>> StateChanged;
        public override Type ViewModelInterfaceType => typeof(IRobotViewModel);

        private RobotCleanedArea _cleanedArea;
        /// <summary>
        /// Unlike most setters here, this one notifies even when the same value is assigned, and it
        /// always refreshes the two text properties derived from it.
        /// </summary>
        public RobotCleanedArea CleanedArea
        {
            get
            {
                return _cleanedArea;
            }
            set
            {
                _cleanedArea = value;
                NotifyPropertyChanged(nameof(CleanedArea));
                NotifyPropertyChanged(nameof(LastCleaningTime));
                NotifyPropertyChanged(nameof(LastCleaningArea));
            }
        }

        /// <summary>
        /// Picks a format by the age of CleanedArea.TimeStamp. For example, a timestamp 5 hours old
        /// gives the short time; one 2 days old gives the localized weekday inserted into
        /// RVCStatusRecentlyCleanedDay; one 4 days old gives the long date. A timestamp exactly 3
        /// days old matches neither date branch and gives an empty string.
        /// </summary>
        public string LastCleaningTime
        {
            get
            {
                // Returns an empty string when no cleaned area is known (the null-conditional
                // yields null) or when its timestamp is the default DateTime.
                if (CleanedArea?.TimeStamp == null || CleanedArea.TimeStamp == default) {
                    return "";
                }

                if (CleanedArea?.TimeStamp.AddHours(8) > DateTime.Now) {
                    return CleanedArea?.TimeStamp.ToShortTimeString();
                }

                if (CleanedArea?.TimeStamp.AddDays(3) > DateTime.Now)
                {
                    var dateHeader = _languageService.GetResourceString(DateTimeHelper.GetDayOfWeekStringKey(CleanedArea.TimeStamp.DayOfWeek));

                    return _languageService.GetResourceString(StringKey.RVCStatusRecentlyCleanedDay, dateHeader);
                }

                if (CleanedArea?.TimeStamp.AddDays(3) < DateTime.Now)
                {
                    return CleanedArea.TimeStamp.ToLongDateString();
                }

                return "";
            }
        }

        /// <summary>
        /// Converts the stored area through the unit service and inserts the number into the
        /// SurfaceUnit2 resource string. Returns an empty string when there is no cleaned area.
        /// </summary>
        public string LastCleaningArea
        {
            get
            {
                if (CleanedArea == null)
                    return "";

                return _languageService.GetResourceString(_unitConversionService.SurfaceUnit2, _unitConversionService.ConvertSurface(CleanedArea.CleanedArea).ToString());
            }
        }

        private DateTime _created;
        /// <summary>
        /// Set only from a fetched status or from socket ApplianceData, and only with values later
        /// than DateTime.MinValue. State compares it with the current UTC time to decide when
        /// onboarding has timed out.
        /// </summary>
        public DateTime Created
        {
            get
            {
                return _created;
            }
            private set
            {
                if (value != _created)
                {
                    _created = value;
                    NotifyPropertyChanged(nameof(Created));
                    NotifyPropertyChanged(nameof(State));
                    NotifyPropertyChanged(nameof(StatusText));
                    NotifyPropertyChanged(nameof(StatusDescription));
                }
            }
        }

        private ConnectionState _connectionState;
        public ConnectionState ConnectionState
        {
            get
            {
                return _connectionState;
            }
            // The change branch logs, notifies and raises StateChanged only on a real change. The
            // timestamp below is refreshed on every non-Unknown assignment, so repeated
            // confirmations of Connected keep RefreshConnectionState from pinging.
            set
            {
                if (value != _connectionState)
                {
                    _connectionState = value;
                    _loggerService?.LogTrace($"RVC '{ApplianceName}' connection state changed to: {_connectionState}");
                    NotifyPropertyChanged(nameof(ConnectionState));
                    NotifyPropertyChanged(nameof(State));
                    NotifyPropertyChanged(nameof(StatusText));
                    NotifyPropertyChanged(nameof(StatusDescription));
                    StateChanged?.Invoke(this, new EventArgs<ApplianceID>(ItemId));
                }

                if (value != ConnectionState.Unknown)
                {
                    latestConnectionStateUpdate = DateTime.Now;
                }
            }
        }

        private RobotState _prevState;
        private RobotState state;
        /// <summary>
        /// Computed on every read from the current fields, checked in priority order: onboarding,
        /// disconnected, unknown, errors, then Status, then the age of the last session. The getter
        /// is not side-effect free: it writes the state field, starts or stops the onboarding
        /// timer, and may send an analytics event.
        /// </summary>
        public RobotState State
        {
            get
            {
                // The onboarding branch applies only after FirmwareVersion has been assigned at
                // least once, since the raw field is still null before that. It then matches when
                // firmware is empty, or when the state is already waiting or timed out while
                // ConnectionState is Disconnected; the && binds tighter than ||.
                if (_firmwareVersion != null && (string.IsNullOrEmpty(FirmwareVersion) || (state == RobotState.WaitingForConnectionAfterOnboarding || state == RobotState.ConnectionAfterOnboardingTimeout) && ConnectionState == ConnectionState.Disconnected))
                {
                    // The timeout is sticky once reached. Otherwise it is measured from Created,
                    // or from LatestKnownOnboarding when Created is unknown. For example, Created
                    // at 12:00:00 UTC read at 12:05:01 is more than 300 seconds old, so the state
                    // becomes ConnectionAfterOnboardingTimeout.
                    if (state == RobotState.ConnectionAfterOnboardingTimeout || (Created > DateTime.MinValue && Created < DateTime.UtcNow.AddSeconds(-300)) || (Created == DateTime.MinValue && LatestKnownOnboarding < DateTime.UtcNow.AddSeconds(-300)))
                    {
                        state = RobotState.ConnectionAfterOnboardingTimeout;
                    }
                    else
                    {
                        state = RobotState.WaitingForConnectionAfterOnboarding;
                    }
                }
                else if (ConnectionState == ConnectionState.Disconnected)
                {
                    state = RobotState.Unavailable;
                }
                else if (Status == Status.NotSet || ConnectionState == ConnectionState.Unknown)
                {
                    state = RobotState.Unknown;
                }
                else if (HasErrors)
                {
                    state = RobotState.Error;
                }
                else if (Status == Status.FWUpgrade)
                {
                    state = RobotState.FirmwareUpgrade;
                }
                else if (Status == Status.Pitstop)
                {
                    state = RobotState.Pitstop;
                }
                else if (Status == Status.ReturnForPitstop)
                {
                    state = RobotState.ReturnforPitstop;
                }
                else if (Status == Status.Cleaning)
                {
                    state = RobotState.Cleaning;
                }
                else if (Status == Status.SpotCleaning)
                {
                    state = RobotState.SpotCleaning;
                }
                else if (Status == Status.Return)
                {
                    state = RobotState.Return;
                }
                else if (Status == Status.PausedCleaning
                    || Status == Status.PausedReturn
                    || Status == Status.PausedSpotCleaning
                    || Status == Status.PausedReturnForPitstop)
                {
                    state = RobotState.Paused;
                }
                else
                {
                    // LastCleaningSession never returns null because its getter substitutes an
                    // empty object, so in practice this test catches a default timestamp.
                    if (LastCleaningSession?.TimeStamp == null || LastCleaningSession.TimeStamp == default)
                    {
                        state = RobotState.NeverUsed;
                    }
                    else if (LastCleaningSession?.TimeStamp.AddHours(8) > DateTime.Now
                             && (Status == Status.Charging || Status == Status.Sleeping))
                    {
                        state = RobotState.JustCleaned;
                    }
                    else if (LastCleaningSession?.TimeStamp.AddDays(3) > DateTime.Now
                             && (Status == Status.Charging || Status == Status.Sleeping))
                    {
                        state = RobotState.RecentlyCleaned;
                    }
                    else if (LastCleaningSession?.TimeStamp.AddDays(3) < DateTime.Now
                             && (Status == Status.Charging || Status == Status.Sleeping))
                    {
                        state = RobotState.CleanedLongTimeAgo;
                    }
                    else
                    {
                        state = RobotState.NeverUsed;
                    }
                }

                // Runs on every read, so the onboarding timer starts and stops as the computed
                // state enters or leaves WaitingForConnectionAfterOnboarding.
                HandleOnboardingTimer();

                // Reports the cloud connection once, when a read moves from waiting to a state
                // that is not onboarding-related, Unavailable or Unknown. Because _prevState
                // changes only when State is read, the event fires only if a consumer reads State
                // across the transition.
                if (_prevState == RobotState.WaitingForConnectionAfterOnboarding
                    && state != RobotState.WaitingForConnectionAfterOnboarding
                    && state != RobotState.ConnectionAfterOnboardingTimeout
                    && state != RobotState.Unavailable
                    && state != RobotState.Unknown)
                {
                    _analyticsService?.TrackEvent(Event.EngagementOnboardingPureI9ConnectedToCloud);
                }

                _prevState = state;

                return state;
            }
        }

        private RobotCapabilityTypes _capabilities;
        public RobotCapabilityTypes Capabilities
        {
            get
            {
                return _capabilities;
            }
            // Also notifies HasPowerLevels, which is derived from these flags.
            set
            {
                if (value != _capabilities)
                {
                    _capabilities = value;
                    NotifyPropertyChanged(nameof(Capabilities));
                    NotifyPropertyChanged(nameof(HasPowerLevels));
                }
            }
        }

        /// <summary>
        /// Maps the computed State to a localized title. For Error it shows the message of the
        /// first entry in ErrorMessages, which follows enum order. When Status is Error but no flag
        /// is set, the list is empty and the generic unknown-appliance header is used.
        /// </summary>
        public string StatusText
        {
            get
            {
                switch (State)
                {
                    case RobotState.Unavailable:
                        return _languageService.GetResourceString(StringKey.RVCStatusUnavailable);
                    case RobotState.Error:
                        if (!ErrorMessages.Any())
                        {
                            return _languageService.GetResourceString(StringKey.ErrorApplianceUnknownHeader);
                        }

                        return _languageService.GetResourceString(ErrorMessages.FirstOrDefault()?.Message);
                    case RobotState.FirmwareUpgrade:
                        return _languageService.GetResourceString(StringKey.RVCStatusFWUpgradeTitle);
                    case RobotState.Pitstop:
                        return _languageService.GetResourceString(StringKey.RVCStatusPausedCharging);
                    case RobotState.ReturnforPitstop:
                        return _languageService.GetResourceString(StringKey.RVCStatusPitstop);
                    case RobotState.Cleaning:
                    case RobotState.SpotCleaning:
                        return _languageService.GetResourceString(StringKey.RVCStatusCleaning);
                    case RobotState.JustCleaned:
                    case RobotState.Return:
                        return _languageService.GetResourceString(StringKey.RVCStatusJustCleaned);
                    case RobotState.RecentlyCleaned:
                        return _languageService.GetResourceString(StringKey.RVCStatusRecentlyCleaned);
                    case RobotState.CleanedLongTimeAgo:
                        return _languageService.GetResourceString(StringKey.RVCStatusLastCleaned);
                    case RobotState.Paused:
                        return _languageService.GetResourceString(StringKey.RVCStatusPaused);
                    case RobotState.NeverUsed:
                        return _languageService.GetResourceString(StringKey.RVCStatusSleeping);
                    case RobotState.WaitingForConnectionAfterOnboarding:
                        return _languageService.GetResourceString(StringKey.ConnectingCloudHeader);
                    case RobotState.ConnectionAfterOnboardingTimeout:
                        return _languageService.GetResourceString(StringKey.ErrorConnectingHeader);
                    case RobotState.Unknown:
                        return "";
                    default:
                        return string.Empty;
                }
            }
        }

        public string StatusDescription
        {
            get
            {
                // Localized body text for the same State. Paused shows the battery wording.
                // Cleaning distinguishes zone cleaning from cleaning everywhere through
                // IsZoneCleaning. The date-based cases read the timestamp of LastCleaningSession.
                switch (State)
                {
                    case RobotState.Unavailable:
                        return _languageService.GetResourceString(StringKey.RVCStatusUnavailableBody);
                    case RobotState.Error:
                        if (!ErrorMessages.Any())
                        {
                            return _languageService.GetResourceString(StringKey.ErrorApplianceUnknownBody);
                        }

                        return _languageService.GetResourceString(ErrorMessages.FirstOrDefault()?.Description);
                    case RobotState.FirmwareUpgrade:
                        return _languageService.GetResourceString(StringKey.RVCStatusFWUpgradeBody);
                    case RobotState.Paused:
                        return BatteryStatusText;
                    case RobotState.Pitstop:
                        return _languageService.GetResourceString(StringKey.RVCStatusResumeShortly);
                    case RobotState.Return:
                    case RobotState.ReturnforPitstop:
                        return _languageService.GetResourceString(StringKey.RVCStatusReturn);
                    case RobotState.Cleaning:
                        if (IsZoneCleaning())
                        {
                            return _languageService.GetResourceString(StringKey.RemoteCleanZones);
                        }

                        return _languageService.GetResourceString(StringKey.RemoteCleanEverywhere);
                    case RobotState.SpotCleaning:
                        return _languageService.GetResourceString(StringKey.RVCStatusSpotCleaning);
                    case RobotState.JustCleaned:
                        return _languageService.GetResourceString(StringKey.RVCStatusCleaningFinished, LastCleaningSession?.TimeStamp.ToShortTimeString());
                    case RobotState.RecentlyCleaned:
                        var dateHeader = _languageService.GetResourceString(DateTimeHelper.GetDayOfWeekStringKey(LastCleaningSession.TimeStamp.DayOfWeek));

                        return _languageService.GetResourceString(StringKey.RVCStatusRecentlyCleanedDay, dateHeader);
                    case RobotState.CleanedLongTimeAgo:
                        return LastCleaningSession.TimeStamp.ToLongDateString();
                    case RobotState.NeverUsed:
                        return _languageService.GetResourceString(StringKey.RVCStatusSleepingMessage);
                    case RobotState.WaitingForConnectionAfterOnboarding:
                        return _languageService.GetResourceString(StringKey.ConnectingCloudBody);
                    case RobotState.ConnectionAfterOnboardingTimeout:
                        return _languageService.GetResourceString(StringKey.ErrorConnectingPasswordBody);
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// The number shown beside the status; StatusValueUnit supplies its unit. For example, a
        /// CleanedLongTimeAgo session 4 days and 3 hours old gives "4". Cleaning and Paused show
        /// the live session's converted area, or 0 when there is no live session. Other states give
        /// a single space.
        /// </summary>
        public string StatusValue
        {
            get
            {
                switch (State)
                {
                    case RobotState.JustCleaned:
                    case RobotState.RecentlyCleaned:
                        return _unitConversionService.ConvertSurface(LastCleaningSession.CleanedArea).ToString();
                    case RobotState.CleanedLongTimeAgo:
                        var diffDate = DateTime.Now - LastCleaningSession.TimeStamp;
                        return diffDate.Days.ToString();
                    case RobotState.Cleaning:
                    case RobotState.Paused:
                        var area = LiveCleaningSession?.AreaCovered ?? 0;
                        area = _unitConversionService.ConvertSurface(area);
                        return area.ToString();
                    default:
                        return " ";
                }
            }
        }

        /// <summary>
        /// Matches the cases of StatusValue. Area states use the unit service's surface unit key,
        /// and CleanedLongTimeAgo uses the days label.
        /// </summary>
        public string StatusValueUnit
        {
            get
            {
                switch (State)
                {
                    case RobotState.Cleaning:
                    case RobotState.JustCleaned:
                    case RobotState.RecentlyCleaned:
                    case RobotState.Paused:
                        return _languageService.GetResourceString(_unitConversionService.SurfaceUnit);
                    case RobotState.CleanedLongTimeAgo:
                        return _languageService.GetResourceString(StringKey.RVCStatusLastCleanedDays);
                    default:
                        return " ";
                }
            }
        }

        /// <summary>
        /// Gets if the description should have a call to action button.
        /// </summary>
        public bool ErrorCallToActionAvailable
        {
            // Reading this property also sets ErrorCtaButtonText and ErrorCtaButtonAction for the
            // states that have a button. States without one return false and keep whatever text
            // and action an earlier read set. The setup payload for the timeout case is built
            // fresh on each read.
            get
            {
                var ret = false;
                switch (State)
                {
                    case RobotState.ConnectionAfterOnboardingTimeout:
                        ret = true;
                        ErrorCtaButtonText = StringKey.StartOverButton;
                        var payload = new StartProductSetupPayload()
                        {
                            Configuration = _stateConfigurations.GetRobotConfiguration(typeof(IBottomNavigationViewModel)),
                            RefererType = typeof(IBottomNavigationViewModel)
                        };
                        ErrorCtaButtonAction = () =>
                        {
                            Navigation.NavigateTo<IStartProductSetupViewModel>(payload);
                        };
                        break;
                    case RobotState.Error:
                        // Only these two error flags offer the support button. Any other error
                        // returns false.
                        if (Errors.HasFlag(RobotErrors.ProductionDataInvalid) ||
                            Errors.HasFlag(RobotErrors.NeedsService))
                        {
                            ret = true;
                            ErrorCtaButtonText = StringKey.ProfileSytavioSupport;
                            ErrorCtaButtonAction = () =>
                            {
                                _sharedServices?.SupportCommand?.Execute();
                            };
                        }

                        break;
                    case RobotState.Unavailable:
                        ret = true;
                        ErrorCtaButtonText = StringKey.LearnMoreButton;
                        ErrorCtaButtonAction = () => Navigation.NavigateToFaq(3);
                        break;
                }

                return ret;
            }
        }

        private StringKey _ctaButtonText;
        public StringKey CtaButtonText
        {
            get
            {
                return _ctaButtonText;
            }
            private set
            {
                _ctaButtonText = value;
                NotifyPropertyChanged(nameof(CtaButtonText));
            }
        }

        private Action _ctaButtonAction;
        public Action CtaButtonAction
        {
            get
            {
                return _ctaButtonAction;
            }
            private set
            {
                _ctaButtonAction = value;
                NotifyPropertyChanged(nameof(CtaButtonAction));
            }
        }

        private StringKey _errorCtaButtonText;
        public StringKey ErrorCtaButtonText
        {
            get
            {
                return _errorCtaButtonText;
            }
            private set
            {
                _errorCtaButtonText = value;
                NotifyPropertyChanged(nameof(ErrorCtaButtonText));
            }
        }

        private Action _errorCtaButtonAction;
        public Action ErrorCtaButtonAction
        {
            get
            {
                return _errorCtaButtonAction;
            }
            private set
            {
                _errorCtaButtonAction = value;
                NotifyPropertyChanged(nameof(ErrorCtaButtonAction));
            }
        }

        private Status _status;
        public Status Status
        {
            get
            {
                return _status;
            }
            // On a real change, notifies every Status-derived property and raises StateChanged. It
            // then starts UpdateMapCherry on the thread pool without awaiting it, so the setter
            // returns before that storage round trip finishes.
            set
            {
                if (value != _status)
                {
                    _status = value;
                    _loggerService?.LogTrace($"RVC '{ApplianceName}' status changed to: {_status}");
                    NotifyPropertyChanged(nameof(Status));
                    NotifyPropertyChanged(nameof(HasErrors));
                    NotifyPropertyChanged(nameof(State));
                    NotifyPropertyChanged(nameof(StatusText));
                    NotifyPropertyChanged(nameof(StatusDescription));
                    NotifyPropertyChanged(nameof(StatusValue));
                    NotifyPropertyChanged(nameof(StatusValueUnit));
                    NotifyPropertyChanged(nameof(IsPaused));
                    NotifyPropertyChanged(nameof(IsCharging));
                    NotifyPropertyChanged(nameof(ErrorCallToActionAvailable));

                    StateChanged?.Invoke(this, new EventArgs<ApplianceID>(ItemId));
                    Task.Run(async () => { await UpdateMapCherry(); });
                }
            }
        }

        private RobotCleanedArea _lastCleaningSession;
        public RobotCleanedArea LastCleaningSession
        {
            // Substitutes a new empty object for null, so callers can read TimeStamp without a
            // null check. The setter compares with != before notifying.
            get => _lastCleaningSession ?? new RobotCleanedArea();
            set
            {
                if (value != _lastCleaningSession)
                {
                    _lastCleaningSession = value;
                    NotifyPropertyChanged(nameof(LastCleaningSession));
                    NotifyPropertyChanged(nameof(State));
                    NotifyPropertyChanged(nameof(StatusText));
                    NotifyPropertyChanged(nameof(StatusDescription));
                    NotifyPropertyChanged(nameof(StatusValue));
                    NotifyPropertyChanged(nameof(StatusValueUnit));
                    NotifyPropertyChanged(nameof(ErrorCallToActionAvailable));

                    StateChanged?.Invoke(this, new EventArgs<ApplianceID>(ItemId));
                }
            }
        }

        private BatteryStatus _batteryStatus;
        public BatteryStatus BatteryStatus
        {
            get
            {
                return _batteryStatus;
            }
            set
            {
                if (value != _batteryStatus)
                {
                    _batteryStatus = value;
                    NotifyPropertyChanged(nameof(BatteryStatus));
                    NotifyPropertyChanged(nameof(BatteryStatusPercent));
                    NotifyPropertyChanged(nameof(BatteryStatusText));
                }
            }
        }

        /// <summary>
        /// Maps the battery level to a localized word and inserts it into
        /// BatteryStatusNotInCharger. NotSet, Dead and any unlisted value all use the Empty
        /// wording.
        /// </summary>
        public string BatteryStatusText
        {
            get
            {
                string batteryLifeLevel;

                switch (BatteryStatus)
                {
                    case BatteryStatus.NotSet:
                        batteryLifeLevel = _languageService.GetResourceString(StringKey.BatteryLifeEmpty);
                        break;
                    case BatteryStatus.Dead:
                        batteryLifeLevel = _languageService.GetResourceString(StringKey.BatteryLifeEmpty);
                        break;
                    case BatteryStatus.CriticalLow:
                        batteryLifeLevel = _languageService.GetResourceString(StringKey.BatteryLifeCriticalLow);
                        break;
                    case BatteryStatus.Low:
                        batteryLifeLevel = _languageService.GetResourceString(StringKey.BatteryLifeLow);
                        break;
                    case BatteryStatus.Medium:
                        batteryLifeLevel = _languageService.GetResourceString(StringKey.BatteryLifeMedium);
                        break;
                    case BatteryStatus.Normal:
                        batteryLifeLevel = _languageService.GetResourceString(StringKey.BatteryLifeHigh);
                        break;
                    case BatteryStatus.High:
                        batteryLifeLevel = _languageService.GetResourceString(StringKey.BatteryLifeFull);
                        break;
                    default:
                        batteryLifeLevel = _languageService.GetResourceString(StringKey.BatteryLifeEmpty);
                        break;
                }

                return string.Format(_languageService.GetResourceString(StringKey.BatteryStatusNotInCharger,batteryLifeLevel));
            }
        }

        /// <summary>
        /// Coarse percentage for each battery level, for example Medium gives 25 and High gives
        /// 100. NotSet, Dead and unlisted values give 0.
        /// </summary>
        public int BatteryStatusPercent
        {
            get
            {
                switch (BatteryStatus)
                {
                    case BatteryStatus.NotSet:
                        return 0;
                    case BatteryStatus.Dead:
                        return 0;
                    case BatteryStatus.CriticalLow:
                        return 1;
                    case BatteryStatus.Low:
                        return 5;
                    case BatteryStatus.Medium:
                        return 25;
                    case BatteryStatus.Normal:
                        return 50;
                    case BatteryStatus.High:
                        return 100;
                    default:
                        return 0;
                }
            }
        }

        private string _firmwareVersion;
        public string FirmwareVersion
        {
            get
            {
                // Returns an empty string while the field is null. State reads the raw field to
                // tell "never assigned" (null) from "assigned but empty". A failed status fetch
                // stores "-".
                return _firmwareVersion ?? "";
            }
            set
            {
                if (value != _firmwareVersion)
                {
                    _firmwareVersion = value;
                    NotifyPropertyChanged(nameof(FirmwareVersion));
                    NotifyPropertyChanged(nameof(State));
                    NotifyPropertyChanged(nameof(StatusText));
                    NotifyPropertyChanged(nameof(StatusDescription));
                }
            }
        }

        private DateTime _firmwareLastUpdated;
        public DateTime FirmwareLastUpdated
        {
            get
            {
                return _firmwareLastUpdated;
            }
            set
            {
                if (value != _firmwareLastUpdated)
                {
                    _firmwareLastUpdated = value;
                    NotifyPropertyChanged(nameof(FirmwareLastUpdated));
                    NotifyPropertyChanged(nameof(FirmwareLastUpdatedText));
                }
            }
        }

        /// <summary>
        /// "-" when the telemetry query failed or has not run, since UpdateFirmwareLastUpdated then
        /// stores DateTime.MinValue. Otherwise the value is formatted in the current culture.
        /// </summary>
        public string FirmwareLastUpdatedText => FirmwareLastUpdated == DateTime.MinValue
            ? "-"
            : FirmwareLastUpdated.ToString(CultureInfo.CurrentCulture);

        private List<string> _availableLanguages;
        public List<string> AvailableLanguages
        {
            get
            {
                return _availableLanguages;
            }
            set
            {
                if (value != _availableLanguages)
                {
                    _availableLanguages = value;
                    NotifyPropertyChanged(nameof(AvailableLanguages));
                }
            }
        }

        private string _currentLanguage;
        public string CurrentLanguage
        {
            get
            {
                return _currentLanguage;
            }
            set
            {
                if (value != _currentLanguage)
                {
                    _currentLanguage = value;
                    NotifyPropertyChanged(nameof(CurrentLanguage));
                }
            }
        }

        /// <summary>
        /// Derived from Status alone, not from State. It is true only for the six statuses listed.
        /// </summary>
        public bool IsPaused => Status == Status.PausedReturnForPitstop
                               || Status == Status.Charging
                               || Status == Status.Sleeping
                               || Status == Status.Error
                               || Status == Status.Pitstop
                               || Status == Status.FWUpgrade;

        public bool IsCharging => Status == Status.Charging || Status == Status.Pitstop;

        private bool _isMute;
        public bool IsMute
        {
            get
            {
                return _isMute;
            }
            set
            {
                if (value != _isMute)
                {
                    _isMute = value;
                    NotifyPropertyChanged(nameof(IsMute));
                }
            }
        }

        /// <summary>
        /// True only when the last status fetch reported a PowerLevels capability. This decides
        /// between sending PowerMode or EcoMode and how many mode items are offered.
        /// </summary>
        public bool HasPowerLevels => Capabilities.HasFlag(RobotCapabilityTypes.PowerLevels);

        private List<RobotModeItem> _powerModeItems;
        /// <summary>
        /// Rebuilt as a new list by UpdateValuesFromFetching. GetInteractiveMaps later edits the
        /// Adaptive item in place without raising a notification.
        /// </summary>
        public List<RobotModeItem> PowerModeItems { get => _powerModeItems; private set {
                _powerModeItems = value;
                NotifyPropertyChanged(nameof(PowerModeItems));
            }
        }

        private WellbeingRobotPowerModes _powerMode;
        public WellbeingRobotPowerModes PowerMode
        {
            get
            {
                return _powerMode;
            }
            // NotSet is accepted only while clean zones are selected; otherwise the assignment is
            // dropped. The cloud-sync paths in this class update PowerMode only while it is not
            // NotSet and no zones are selected.
            set
            {
                if (value != _powerMode)
                {
                    if (value == WellbeingRobotPowerModes.NotSet && !CleanZonesSelected)
                    {
                        return;
                    }

                    _powerMode = value;
                    NotifyPropertyChanged(nameof(PowerMode));
                }
            }
        }

        private bool _isSendingCommandEnabled;
        /// <summary>
        /// False while a SendCommand or UpdateApplianceCommand request is in flight, and true again
        /// once it returns, whatever the result.
        /// </summary>
        public bool IsSendingCommandEnabled
        {
            get
            {
                return _isSendingCommandEnabled;
            }
            set
            {
                if (value != _isSendingCommandEnabled)
                {
                    _isSendingCommandEnabled = value;
                    NotifyPropertyChanged(nameof(IsSendingCommandEnabled));
                }
            }
        }

        private RobotErrors _errors;
        public RobotErrors Errors
        {
            get
            {
                return _errors;
            }
            // On change, notifies every error-dependent property and raises StateChanged. New
            // values arrive through GetUnitedRobotErrors, which merges them with the current
            // flags.
            set
            {
                if (_errors != value)
                {
                    _errors = value;
                    NotifyPropertyChanged(nameof(Errors));
                    NotifyPropertyChanged(nameof(ErrorMessages));
                    NotifyPropertyChanged(nameof(HasErrors));
                    NotifyPropertyChanged(nameof(State));
                    NotifyPropertyChanged(nameof(StatusText));
                    NotifyPropertyChanged(nameof(StatusDescription));
                    NotifyPropertyChanged(nameof(StatusValue));
                    NotifyPropertyChanged(nameof(StatusValueUnit));
                    NotifyPropertyChanged(nameof(ErrorCallToActionAvailable));

                    StateChanged?.Invoke(this, new EventArgs<ApplianceID>(ItemId));
                }
            }
        }

        public bool HasErrors => Status == Status.Error || Errors != 0;

        /// <summary>
        /// Builds one message for each set flag, in enum declaration order, by testing every
        /// RobotErrors value with HasFlag. Zero is skipped because HasFlag(0) is always true. Any
        /// combined enum value would also match when all its bits are set.
        /// </summary>
        public List<RobotErrorMessage> ErrorMessages
        {
            get
            {
                var ret = new List<RobotErrorMessage>();
                foreach (RobotErrors errorFlag in Enum.GetValues(typeof(RobotErrors)))
                {
                    if (Errors.HasFlag(errorFlag) && errorFlag != 0)
                    {
                        ret.Add(RobotErrorCommon.GetErrorMessage(errorFlag));
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// Case-insensitive match on Information.Colour. A null or unrecognized colour, including a
        /// missing Information, gives ShaleGrey.
        /// </summary>
        public RobotColor RobotColor
        {
            get
            {
                switch (Information?.Colour?.ToUpper())
                {
                    case "SHALEGREY":
                        return RobotColor.ShaleGrey;
                    case "DARKGOLD":
                        return RobotColor.DarkGold;
                    case "INDIGOBLUE":
                        return RobotColor.IndigoBlue;
                    case "MAHOGANY":
                        return RobotColor.MahoganyBronze;
                    case "SPACETEAL":
                        return RobotColor.SpaceTeal;
                    case "BRIGHTSILVER":
                        return RobotColor.BrightSilver;
                    case "SOFTSAND":
                        return RobotColor.SoftSand;
                    case "SOFTWHIE":
                        return RobotColor.White;
                    default:
                        return RobotColor.ShaleGrey;
                }
            }
        }

        /// <summary>
        /// Same colour-to-palette mapping as the two properties below, each falling back to the
        /// ShaleGrey entry. FetchApplianceStatus parses these into the icon colour and map paints.
        /// </summary>
        public Color RobotColorHex
        {
            get
            {
                switch (RobotColor)
                {
                    case RobotColor.ShaleGrey:
                        return _colors.RobotShaleGrey;
                    case RobotColor.DarkGold:
                        return _colors.RobotDarkGold;
                    case RobotColor.IndigoBlue:
                        return _colors.RobotIndigoBlue;
                    case RobotColor.MahoganyBronze:
                        return _colors.RobotMahoganyBronze;
                    case RobotColor.SpaceTeal:
                        return _colors.RobotSpaceTeal;
                    case RobotColor.BrightSilver:
                        return _colors.RobotBrightSilver;
                    case RobotColor.SoftSand:
                        return _colors.RobotSoftSand;
                    case RobotColor.White:
                        return _colors.RobotWhite;
                    default:
                        return _colors.RobotShaleGrey;
                }
            }
        }

        public Color RobotPersistentMapColorHex
        {
            get
            {
                switch (RobotColor)
                {
                    case RobotColor.ShaleGrey:
                        return _colors.RobotShaleGreyPersistentMap;
                    case RobotColor.DarkGold:
                        return _colors.RobotDarkGoldPersistentMap;
                    case RobotColor.IndigoBlue:
                        return _colors.RobotIndigoBluePersistentMap;
                    case RobotColor.MahoganyBronze:
                        return _colors.RobotMahoganyBronzePersistentMap;
                    case RobotColor.SpaceTeal:
                        return _colors.RobotSpaceTealPersistentMap;
                    case RobotColor.BrightSilver:
                        return _colors.RobotBrightSilverPersistentMap;
                    case RobotColor.SoftSand:
                        return _colors.RobotSoftSandPersistentMap;
                    case RobotColor.White:
                        return _colors.RobotWhitePersistentMap;
                    default:
                        return _colors.RobotShaleGreyPersistentMap;
                }
            }
        }

        public Color RobotLiveMapColorHex
        {
            get
            {
                switch (RobotColor)
                {
                    case RobotColor.ShaleGrey:
                        return _colors.RobotShaleGreyLiveMap;
                    case RobotColor.DarkGold:
                        return _colors.RobotDarkGoldLiveMap;
                    case RobotColor.IndigoBlue:
                        return _colors.RobotIndigoBlueLiveMap;
                    case RobotColor.MahoganyBronze:
                        return _colors.RobotMahoganyBronzeLiveMap;
                    case RobotColor.SpaceTeal:
                        return _colors.RobotSpaceTealLiveMap;
                    case RobotColor.BrightSilver:
                        return _colors.RobotBrightSilverLiveMap;
                    case RobotColor.SoftSand:
                        return _colors.RobotSoftSandLiveMap;
                    case RobotColor.White:
                        return _colors.RobotWhiteLiveMap;
                    default:
                        return _colors.RobotShaleGreyLiveMap;
                }
            }
        }

        private IMarchingSquareMapsHolder historicalMap;

        /// <summary>
        /// Set by SetHistoricalMap from the maps handler's cache for this ItemId, or null when the
        /// handler has no entry.
        /// </summary>
        public IMarchingSquareMapsHolder HistoricalMap
        {
            get
            {
                return historicalMap;
            }
            set
            {
                historicalMap = value;
                NotifyPropertyChanged(nameof(HistoricalMap));
            }
        }

        /// <summary>
        /// Interactive maps from the appliance.
        /// </summary>
        private List<MapItem> _maps;
        public List<MapItem> Maps
        {
            get
            {
                return _maps;
            }
            // Always notifies, even for the same list. It then starts UpdateMapCherry on the
            // thread pool without awaiting it, so that state is refreshed whenever the map list is
            // replaced.
            set
            {
                _maps = value;
                NotifyPropertyChanged(nameof(Maps));
                Task.Run(async () => { await UpdateMapCherry(); });
            }
        }

        private RobotZoneClean _selectedZoneClean;

        public RobotZoneClean SelectedZoneClean
        {
            get => _selectedZoneClean;

            // Moves the ZoneChanged subscription from the old instance to the new one, so only the
            // current selection raises SelectedZoneClean notifications. Only assignments through
            // this setter move the subscription. PowerMode is notified as well, because whether
            // NotSet is accepted depends on CleanZonesSelected.
            private set
            {
                if (_selectedZoneClean != null)
                {
                    _selectedZoneClean.ZoneChanged -= SelectedZoneClean_ZoneChanged;
                }

                _selectedZoneClean = value;

                if (_selectedZoneClean != null)
                {
                    _selectedZoneClean.ZoneChanged += SelectedZoneClean_ZoneChanged;
                }

                NotifyPropertyChanged(nameof(SelectedZoneClean));
                NotifyPropertyChanged(nameof(CleanZonesSelected));
                NotifyPropertyChanged(nameof(PowerMode));
            }

        }

        /// <summary>
        /// False when nothing is selected or the selection holds no zones.
        /// </summary>
        public bool CleanZonesSelected => _selectedZoneClean?.HasAnyZones() == true;

        private RobotCleaningSession _liveCleaningSession;

        public virtual RobotCleaningSession LiveCleaningSession
        {
            get => _liveCleaningSession;

            private set
            {
                if (_liveCleaningSession != value)
                {
                    _liveCleaningSession = value;
                    NotifyPropertyChanged(nameof(LiveCleaningSession));
                    NotifyPropertyChanged(nameof(StatusValue));
                    NotifyPropertyChanged(nameof(StatusValueUnit));
                    NotifyPropertyChanged(nameof(StatusDescription));
                }
            }
        }

        private IMarchingSquareMapsHolder _liveMap;
        public IMarchingSquareMapsHolder LiveMap
        {
            get { return _liveMap; }
            set
            {
                _liveMap = value;
                NotifyPropertyChanged(nameof(LiveMap));
            }
        }

        /// <summary>
        /// Each comparison reads State again, so one evaluation recomputes State up to seven times
        /// along with its side effects. Cleaning, paused, returning, pitstop and error states keep
        /// live map data.
        /// </summary>
        public bool IsValidStatesForGettingLiveData => State == RobotState.Cleaning ||
                                                        State == RobotState.SpotCleaning ||
                                                        State == RobotState.Paused ||
                                                        State == RobotState.Return ||
                                                        State == RobotState.ReturnforPitstop ||
                                                        State == RobotState.Pitstop ||
                                                        State == RobotState.Error;

        public int? LastSelectedLiveCleaningTabPosition
        {
            // Persisted through the persistence helper under a fixed key that contains no
            // appliance id. A null value is passed through as-is.
            get => _persistanceHelper.Ints["RobotViewModel.LastSelectedLiveCleaningTabPosition"];
            set => _persistanceHelper.Ints["RobotViewModel.LastSelectedLiveCleaningTabPosition"] = value;
        }

        private bool _showCherry;
        public bool ShowCherry
        {
            // Only UpdateMapCherry sets this value.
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

        private bool isAwaitingWSMessage;
        public bool IsAwaitingWSMessage
        {
            // Set to true after every SendCommand. Cleared when a socket message carrying reported
            // properties arrives, or when a status fetch completes.
            get
            {
                return isAwaitingWSMessage;
            }
            private set
            {
                if (isAwaitingWSMessage != value)
                {
                    isAwaitingWSMessage = value;
                    NotifyPropertyChanged(nameof(IsAwaitingWSMessage));
                }
            }
        }

        #endregion

        #region RH Commands

        public RelayCommandAsync HomeCommand { get; }
        public RelayCommandAsync StopCommand { get; }
        public RelayCommandAsync PlayPauseCommand { get; }
        public RelayCommandAsync PauseCommand { get; }

        public RelayCommandAsync<bool> SetMuteCommand { get; }

        /// <summary>
        /// Gets a <see cref="RelayCommand{T}"/> that should be executed
        /// to set the current language.
        /// </summary>
        public RelayCommandAsync<string> SetCurrentLanguageCommand { get; }
        public RelayCommandAsync<WellbeingRobotPowerModes> SetPowerModeCommand { get; }
        public RelayCommand<RobotZoneCleanItem> AddCleanZoneCommand { get; }
        public RelayCommand<RobotZoneCleanItem> RemoveCleanZoneCommand { get; }
        public RelayCommand RemoveAllCleanZoneCommand { get; }
        public RelayCommand GoToMapsFromDetailsCommand { get; }

        #endregion

        #region Constructors

        /// <summary>
        /// Stores the services, forces PowerMode toward NotSet, builds the JSON settings, enables
        /// command sending, and wires every command. The language command sends only the update
        /// request and ignores its response; CurrentLanguage changes only when the robot later
        /// reports the new language.
        /// </summary>
        public RobotViewModel(IWellbeingNavigation aNavigation,
            ICloudConnectivityService aCloudConnectivityService,
            ICloudSocketService cloudSocketService,
            ICloudRvcService cloudRvcService,
            ILoggerService loggerService,
            IColors colors,
            ISharedServices sharedServices,
            ICloudTelemetryService cloudTelemetryService,
            IMapDrawerService mapDrawerService,
            IMapsHandler mapsHandler,
            IAnalyticsService analyticsService,
            IAppDataService appDataService,
            IUnitConversionService unitConversionService,
            IStateConfigurations stateConfigurations,
            ILanguageService languageService,
            IPersistanceHelper persistanceHelper,
            IAppStorageService appStorageService)
            : base(aNavigation)
        {
            _loggerService = loggerService;
            _connectivityCloudService = aCloudConnectivityService;
            _cloudTelemetryService = cloudTelemetryService;
            _cloudSocketService = cloudSocketService;
            _cloudRvcService = cloudRvcService;
            _colors = colors;
            _sharedServices = sharedServices;
            _mapDrawerService = mapDrawerService;
            _mapsHandler = mapsHandler;
            _analyticsService = analyticsService;
            _appDataService = appDataService;
            _unitConversionService = unitConversionService;
            _stateConfigurations = stateConfigurations;
            _languageService = languageService;
            _persistanceHelper = persistanceHelper;
            _appStorageService = appStorageService;
            PowerMode = WellbeingRobotPowerModes.NotSet;
            _jsonSerializerSettings = new JsonSerializerSettings
            {
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                DateParseHandling = DateParseHandling.None,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                Converters = CloudConstants.JsonConverters,
                Formatting = Formatting.None,
                NullValueHandling = NullValueHandling.Ignore
            };

            timerLock = new object();
            shouldFetchApplianceStatus = true;
            IsSendingCommandEnabled = true;

            HomeCommand = new RelayCommandAsync(ExecuteHomeCommand);
            StopCommand = new RelayCommandAsync(ExecuteStopCommand);
            PlayPauseCommand = new RelayCommandAsync(ExecutePlayPauseCommand);
            PauseCommand = new RelayCommandAsync(ExecutePauseCommand);
            SetMuteCommand = new RelayCommandAsync<bool>(ExecuteSetMuteCommand);
            SetPowerModeCommand = new RelayCommandAsync<WellbeingRobotPowerModes>(ExecuteSetPowerModeCommand);

            SetCurrentLanguageCommand = new RelayCommandAsync<string>(async (languageCode) =>
            {
                var requestData = new UpdateApplianceRequestItem()
                {
                    Language = languageCode
                };

                var response = await UpdateApplianceCommand(requestData);
            }, null);

            AddCleanZoneCommand = new RelayCommand<RobotZoneCleanItem>(ExecuteAddCleanZoneCommand);
            RemoveCleanZoneCommand = new RelayCommand<RobotZoneCleanItem>(ExecuteRemoveCleanZoneCommand);
            RemoveAllCleanZoneCommand = new RelayCommand(ExecuteRemoveAllCleanZoneCommand);
            GoToMapsFromDetailsCommand = new RelayCommand(ExecuteGoToMapsFromDetailsCommand);
        }
        #endregion

        /// <summary>
        /// Configures the shared map drawer for static display, then fetches cleaning sessions,
        /// status and maps in that order; maps come last so that PowerModeItems already exist for
        /// the Adaptive description. Any exception is logged, and shouldFetchApplianceStatus stays
        /// true so that StartMonitoringChanges fetches status again.
        /// </summary>
        public override async Task Init()
        {
            _mapDrawerService.GesturesEnabled = false;
            _mapDrawerService.ShowZonesLabels = false;
            _mapDrawerService.AvoidZoneColor = SKColor.Parse(_colors.RobotAvoidZone.ColorString);
            _mapDrawerService.AvoidZoneBackgroundAlpha = _appDataService.RobotAvoidZoneBackgroundAlpha;

            try
            {
                await FetchCleaningSessionsWithMaps();
                await FetchApplianceStatus();
                await GetInteractiveMaps();
                shouldFetchApplianceStatus = false;
            }
            catch (Exception error)
            {
                _loggerService.LogException(error);
            }
        }

        /// <summary>
        /// _dead is set before anything else, so a timer callback already running cancels itself
        /// instead of working on a torn-down instance. The timers are then disposed and cleared
        /// under the lock, because CancelTimer ignores timers that are already stopped.
        /// </summary>
        public override void CleanUp()
        {
            _loggerService.LogTrace("RobotViewModel.CleanUp: " + ApplianceName);
            _dead = true;
            StopMonitoringChanges();

            lock (timerLock)
            {
                afterOnboardingTimer?.Dispose();
                afterOnboardingTimer = null;
                heartbeatTimer?.Dispose();
                heartbeatTimer = null;
            }
        }

        /// <summary>
        /// Returns early if already cancelled. Otherwise it clears live data, refetches status when
        /// needed, and connects the socket only if none is open for this ItemId. An existing
        /// connection keeps its current subscription untouched.
        /// </summary>
        public override async Task StartMonitoringChanges(CancellationTokenSource cancellationTokenSource)
        {
            if (cancellationTokenSource.Token.IsCancellationRequested)
                return;

            ClearLiveMapData();

            if (shouldFetchApplianceStatus)
            {
                await FetchApplianceStatus();
            }

            if (_cloudSocketService.IsConnected(ItemId))
            {
                return;
            }

            // Unsubscribing before subscribing keeps exactly one handler attached even when this
            // method runs repeatedly.
            _cloudSocketService.ApplienceMessageReceived -= ApplienceMessageReceivedFromSocket;
            _cloudSocketService.ApplienceMessageReceived += ApplienceMessageReceivedFromSocket;

            await _cloudSocketService.Connect(ItemId, cancellationTokenSource);
        }

        /// <summary>
        /// Detaches and disconnects, stops both timers, and marks status as stale so the next
        /// StartMonitoringChanges fetches it again before reconnecting.
        /// </summary>
        public override void StopMonitoringChanges()
        {
            _loggerService.LogTrace("RobotViewModel.StopMonitoringChanges: " + ApplianceName);

            _cloudSocketService.ApplienceMessageReceived -= ApplienceMessageReceivedFromSocket;
            _cloudSocketService.Disconnect(ItemId);

            // CancelTimer acts only on running timers, so calling it on a stopped or null timer
            // does nothing.
            CancelTimer(ref afterOnboardingTimer, OnboardingTimer_Elapsed, OnboardingTimer_AfterCancel);
            CancelTimer(ref heartbeatTimer, HeartbeatTimer_Elapsed);

            shouldFetchApplianceStatus = true;
        }

        /// <summary>
        /// Notifies only the two colour properties. The map paints and icon colour are rebuilt from
        /// Information only in FetchApplianceStatus.
        /// </summary>
        public override void InformationWasUpdated()
        {
            NotifyPropertyChanged(nameof(RobotColor));
            NotifyPropertyChanged(nameof(RobotColorHex));
        }

        /// <summary>
        /// On failure, logs the error and leaves Information unchanged.
        /// </summary>
        private async Task GetApplianceInfo()
        {
            var response = await _connectivityCloudService.GetApplianceInfo(ItemId).ConfigureAwait(true);

            if (!response.Success)
            {
                _loggerService?.LogError($"RobotViewModel: Call to _cloudTelemetryService.GetApplianceInfo failed with message = '{response?.ErrorResponse?.Message}'");
                return;
            }

            Information = response.Data;
        }

        /// <summary>
        /// Converts the cloud's interactive maps into MapItem entries, prunes the saved zone
        /// selection against them, and publishes the list while holding the semaphore. A failed or
        /// empty response leaves Maps unchanged.
        /// </summary>
        public async Task GetInteractiveMaps()
        {
            await getInteractiveMapsSemaphoreSlim.WaitAsync().ConfigureAwait(true);

            var response = await _cloudRvcService.GetInteractiveMaps(ItemId);

            if (!response.Success || response.Data == null)
            {
                getInteractiveMapsSemaphoreSlim.Release();
                return;
            }

            var maps = new List<MapItem>();

            int index = 1;
            foreach (Models.Cloud.Appliances.RobotInteractiveMaps.InteractiveMap map in response?.Data)
            {
                // Maps without an Id are skipped, and they do not use up a number.
                if (map?.Id == null)
                {
                    continue;
                }

                var item = new MapItem
                {
                    ApplianceId = ItemId,
                    PersistentMapId = map.Id,
                    InteractiveMap = map
                };

                // Unnamed maps are numbered in order of appearance. For example, the list
                // [unnamed, "Home", unnamed] gives "1", "Home" and "2", formatted through
                // MapPredefined. Named maps do not advance the counter.
                item.Name = string.IsNullOrWhiteSpace(map.Name)
                    ? _languageService?.GetResourceString(StringKey.MapPredefined, index++)
                    : map.Name;

                item.SequenceNumber = map.SequenceNumber;

                // A null Freeze counts as unlocked. UpdateMapCherry considers only unlocked maps.
                item.Locked = map.Freeze ?? false;

                maps.Add(item);
            }

            // Fix selected zone clean from old saved data
            try
            {
                if (SelectedZoneClean?.OrderedZones?.Any() == true)
                {
                    var selectedZonesAvailable = maps?.Where(x => x?.InteractiveMap?.Zones != null)?.SelectMany(x => x.InteractiveMap.Zones)?.Select(x => x?.Id)?.ToList();

                    // Remove zones that arent part of the interactive map any longer but is still selected
                    if (selectedZonesAvailable?.Any() == true)
                    {
                        // Iterates backwards, so that RemoveZone does not shift entries that have
                        // not been visited yet. For example, with zones [a, b, c] where only b is
                        // stale, index 2 keeps c, index 1 removes b, and index 0 keeps a.
                        for (int i = SelectedZoneClean.OrderedZones.Count - 1; i >= 0; i--)
                        {
                            RobotOrderedZone zone = SelectedZoneClean.OrderedZones[i];
                            if (!selectedZonesAvailable.Contains(zone.ZoneId))
                            {
                                SelectedZoneClean.RemoveZone(zone.ZoneId);
                            }
                        }
                    }
                    // Remove the zone clean complete, if we no longer have and zones
                    else
                    {
                        // Replaced through the setter, which also moves the ZoneChanged
                        // subscription to the new empty selection.
                        SelectedZoneClean = new RobotZoneClean();
                    }
                }
                else
                {
                    SelectedZoneClean = new RobotZoneClean();
                }
            }
            catch
            {
                // Any failure during pruning discards the saved selection instead of keeping it
                // half-pruned.
                SelectedZoneClean = new RobotZoneClean();
            }

            // Assigned while the semaphore is still held, so overlapping callers publish complete
            // lists in turn. The setter starts the cherry refresh in the background.
            Maps = maps;
            getInteractiveMapsSemaphoreSlim.Release();

            // The Adaptive item's disabled text depends on whether any map has zones. This only
            // edits an item that already exists, because PowerModeItems is built by
            // UpdateValuesFromFetching.
            var cleaningZonesAvailable = Maps?.Any(m => m?.InteractiveMap?.Zones?.Count > 0) ?? false;
            var cleaningZonesNotAvailableDescription = string.Empty;

            if (!cleaningZonesAvailable)
                cleaningZonesNotAvailableDescription = _languageService.GetResourceString(StringKey.RemoteCleanZonesUnavailableDescription);
            else
                cleaningZonesNotAvailableDescription = _languageService.GetResourceString(StringKey.RemoteCleaningModesAdaptiveUnavailableDescription);

            if (PowerModeItems?.Any() == true)
            {
                if (PowerModeItems.Exists(i => i.Mode == WellbeingRobotPowerModes.Adaptive))
                {
                    PowerModeItems.FirstOrDefault(i => i.Mode == WellbeingRobotPowerModes.Adaptive).DisabledDescription = cleaningZonesNotAvailableDescription;
                }
            }
        }

        /// <summary>
        /// On success, caches the full list and sets CleanedArea to the newest entry that has a
        /// cleaning session. On failure, both keep their previous values.
        /// </summary>
        public async Task UpdateCleanedArea()
        {
            var cleanedAreasResponse = await _cloudRvcService.GetCleanedAreas(ItemId).ConfigureAwait(true);

            if (cleanedAreasResponse.Success)
            {
                cleanedAreas = cleanedAreasResponse.Data;
                CleanedArea = cleanedAreas.Where(x => x.CleaningSession != null).OrderByDescending((x) => x.TimeStamp).FirstOrDefault();
            }
        }

        /// <summary>
        /// Fetches cleaned areas only if none are cached. Lets the maps handler build the
        /// historical map, then reads it back from the handler's dictionary.
        /// </summary>
        public async Task SetHistoricalMap()
        {
            if (cleanedAreas == null)
            {
                await UpdateCleanedArea().ConfigureAwait(true);
            }

            if (cleanedAreas != null)
            {
                await _mapsHandler.SetHistoricalMap(ItemId, cleanedAreas).ConfigureAwait(true);
                HistoricalMap = _mapsHandler.HistoricalMaps.ContainsKey(ItemId) ? _mapsHandler.HistoricalMaps[ItemId] : null;
            }
        }

        /// <summary>
        /// Returns the renderable maps and the filtered areas, newest first. An area whose map the
        /// handler returns as null is skipped, so the two lists can differ in length and position.
        /// </summary>
        public async Task<(List<IMarchingSquareMapsHolder> mapHolders, List<RobotCleanedArea> cleanedAreas)> GetHistoricalMaps(int numberOfItems = -1)
        {
            var result = new List<IMarchingSquareMapsHolder>();

            if (this.cleanedAreas == null)
            {
                await UpdateCleanedArea().ConfigureAwait(true);
            }

            var cleanedAreas = this.cleanedAreas
                ?.Where(x => x?.CleaningSession != null)
                ?.OrderByDescending(x => x.TimeStamp)
                ?.ToList();

            cleanedAreas?.ForEach((area) => {
                // Writes MapName onto the cached area objects, using the matching Maps entry or
                // the localized unnamed-map header.
                area.MapName = Maps?.FirstOrDefault(m => m?.PersistentMapId == area?.CleaningSession?.PersistentMapId)?.Name ?? _languageService.GetResourceString(StringKey.RvcUnnamedMapHeader);
            });

            // Trims only when numberOfItems is between 1 and the list count. For example, 3 of 10
            // keeps the 3 newest entries, while 20 of 10, or the default -1, keeps all 10.
            if (numberOfItems > 0 && numberOfItems <= cleanedAreas?.Count)
            {
                cleanedAreas = cleanedAreas?.Take(numberOfItems)?.ToList();
            }

            if (cleanedAreas != null)
            {
                foreach (var item in cleanedAreas)
                {
                    var map = await _mapsHandler.GetHistoricalMap(ItemId, item);

                    if (map == null)
                        continue;

                    result.Add(map);
                }
            }

            return (result, cleanedAreas);
        }

        public void DrawMapIfCan(SKCanvas canvas, float width, float height, float oneDpInPx, string backgroundColor = "")
        {
            // Takes a local copy, because LiveMap may be reassigned from a socket callback while
            // drawing.
            var map = LiveMap;
            if(map == null)
            {
                return;
            }

            // Recomputes the session map's iso sets before drawing, so that the newest points are
            // included.
            map[RvcMapType.SessionMap]?.SetIsoSets();

            _mapDrawerService.Zones = map.Zones;
            _mapDrawerService.NormalizedRotation = map.NormalizedRotation;

            var inputBackgroundColor = String.IsNullOrWhiteSpace(backgroundColor) ? SKColor.Parse(_colors.Background.ColorString) : SKColor.Parse(backgroundColor);

            _mapDrawerService.DrawMapIfCan(canvas, width, height, oneDpInPx, inputBackgroundColor, map.GeneralBounds,
                map[RvcMapType.PersistentMap]?.IsoSets, mapPersistentBodyPaint,
                map[RvcMapType.SessionMap]?.IsoSets, mapSessionBodyPaint,
                map[RvcMapType.SessionMap]?.ObjectPosition,
                _appDataService.RobotIconPath, robotIconColor);
        }

        /// <summary>
        /// Draws a past session with a drawer obtained from Resolver and configured like Init's.
        /// The zones and rotation of this map are set on that drawer rather than on the live
        /// drawer.
        /// </summary>
        public void DrawHistoricalMap(IMarchingSquareMapsHolder map, SKCanvas canvas, float width, float height, float oneDpInPx, string backgroundColor = "")
        {
            if (map == null)
            {
                return;
            }

            var generalBounds = map.GeneralBounds;
            var persistentMap = map[RvcMapType.PersistentMap];
            var sessionMap = map[RvcMapType.SessionMap];

            var mapDrawerService =  Resolver.Resolve<IMapDrawerService>();

            mapDrawerService.GesturesEnabled = false;
            mapDrawerService.ShowZonesLabels = false;
            mapDrawerService.AvoidZoneColor = SKColor.Parse(_colors.RobotAvoidZone.ColorString);
            mapDrawerService.AvoidZoneBackgroundAlpha = _appDataService.RobotAvoidZoneBackgroundAlpha;

            mapDrawerService.Zones = map.Zones;
            mapDrawerService.NormalizedRotation = map.NormalizedRotation;

            var inputBackgroundColor = String.IsNullOrWhiteSpace(backgroundColor) ? SKColor.Parse(_colors.Background.ColorString) : SKColor.Parse(backgroundColor);

            mapDrawerService.DrawMapIfCan(canvas, width, height, oneDpInPx, inputBackgroundColor, generalBounds, persistentMap?.IsoSets, mapPersistentBodyPaint, sessionMap?.IsoSets, mapSessionBodyPaint, sessionMap?.ObjectPosition,
                _appDataService.RobotIconPath, robotIconColor, true, true, 0.85f);
        }

        public bool IsZoneSelected(string zoneId)
        {
            // False when there is no selection.
            return SelectedZoneClean?.ContainsZone(zoneId) ?? false;
        }

        public void UpdateZoneOrders(List<string> zoneIdsInOrder)
        {
            // Reorders through the backing field and then notifies manually, since no setter runs.
            _selectedZoneClean?.UpdateZoneOrders(zoneIdsInOrder);

            NotifyPropertyChanged(nameof(SelectedZoneClean));
            NotifyPropertyChanged(nameof(CleanZonesSelected));
        }

        #region Private

        /// <summary>
        /// Filters out messages for other appliances, parses binary payloads as a live map only and
        /// text payloads as a full appliance update, then applies the update. Each accepted message
        /// restarts the heartbeat and refetches the last cleaning session over REST.
        /// </summary>
        async void ApplienceMessageReceivedFromSocket(object sender, Models.Cloud.EventArgs<Models.Cloud.Socket.SocketMessageResponse> e)
        {
            if (e.Value.Id != ItemId)
            {
                return;
            }

            _loggerService.LogTrace($"ROBOT.ApplienceMessageReceivedFromSocket: This is '{ItemId}'. Processing socket message for '{e.Value.Id}'");

            RobotSocketAppliance data = null;

            try
            {
                if (e.Value.IsBinaryData)
                    data = new RobotSocketAppliance
                    {
                        LiveMap = JsonConvert.DeserializeObject<RvcMapCleaningSession>(e.Value.Data, _jsonSerializerSettings)
                    };
                else
                {
                    data = JsonConvert.DeserializeObject<RobotSocketAppliance>(e.Value.Data, _jsonSerializerSettings);
                }
            }
            catch (Exception ex)
            {
                _loggerService?.LogTrace($"ROBOT.Parsing socket message failed: '{ex.Message}', data: '{e?.Value?.Data}'");
                _loggerService?.LogError($"ROBOT.Parsing socket message failed: '{ex.Message}', data: '{e?.Value?.Data}'");
            }           

            // A parse failure has already been logged at this point, and the message is dropped
            // without touching state or the heartbeat.
            if (data == null)
            {
                return;
            }

            _loggerService.LogTrace($"{ViewModelInterfaceType.Name}.ApplienceMessageReceivedFromSocket: This is '{ItemId}', '{GetHashCode()}'. Parsed socket message SUCCESS!");

            await UpdateValuesFromSocket(data).ConfigureAwait(true);
            HandleHeartbeatTimer();
            await FetchCleaningSessionsWithMaps();
        }

        /// <summary>
        /// Keeps the previous LastCleaningSession when the call fails or returns nothing. Otherwise
        /// it picks the newest session larger than 1 in CleanedArea, so for example an entry with
        /// 0.5 is ignored. If every entry is filtered out, it stores null, which the getter turns
        /// into an empty object.
        /// </summary>
        private async Task FetchCleaningSessionsWithMaps()
        {
            var cleanedAreasResponse = await _cloudRvcService.GetCleanedAreas(ItemId);

            if (cleanedAreasResponse.Success && cleanedAreasResponse?.Data != null && cleanedAreasResponse.Data.Count != 0)
            {
                LastCleaningSession = cleanedAreasResponse.Data.Where(c => c?.CleaningSession != null && c?.CleanedArea > 1)
                    .OrderByDescending(c => c?.TimeStamp)
                    .FirstOrDefault();
            }
        }

        private async Task FetchApplianceStatus()
        {
            // A connection state older than 10 minutes, or never set, is considered stale and
            // shown as Unknown until RefreshConnectionState runs.
            if (latestConnectionStateUpdate == DateTime.MinValue || latestConnectionStateUpdate < DateTime.Now.AddMinutes(-10))
            {
                ConnectionState = ConnectionState.Unknown;
            }

            // Information must load first, because the colours parsed below come from it.
            await GetApplianceInfo();

            var response = await _connectivityCloudService.GetRobotStatus(ItemId).ConfigureAwait(true);

            if (!response.Success || response.Data?.Values == null)
            {
                // Writes the state field directly and marks the appliance as disconnected. The
                // next State read computes Unavailable from that, unless the onboarding condition
                // applies.
                state = RobotState.Unavailable;
                FirmwareVersion = "-";
                ConnectionState = ConnectionState.Disconnected;
                NotifyPropertyChanged(nameof(ErrorCallToActionAvailable));
                return;
            }

            robotIconColor = SKColor.Parse(RobotColorHex.ColorString);
            mapPersistentBodyPaint = new SKPaint() { Color = SKColor.Parse(RobotPersistentMapColorHex.ColorString), Style = SKPaintStyle.Fill };
            mapSessionBodyPaint = new SKPaint() { Color = SKColor.Parse(RobotLiveMapColorHex.ColorString), Style = SKPaintStyle.Fill };

            // Created is updated only with a real value that differs from the current one, so an
            // empty response cannot reset the onboarding clock.
            if (response.Data?.Created != null && response.Data.Created > DateTime.MinValue && Created != response.Data.Created)
            {
                Created = response.Data.Created;
            }

            await UpdateValuesFromFetching(response.Data.Values, response.Data.ConnectionState).ConfigureAwait(true);

            await UpdateFirmwareLastUpdated().ConfigureAwait(true);
        }

        /// <summary>
        /// Asks telemetry when firmwareVersion last changed, using the LastChanged aggregate. It
        /// stores the start of the first datapoint, or DateTime.MinValue when there is none.
        /// </summary>
        private async Task UpdateFirmwareLastUpdated()
        {
            var request = new QueryRequest()
            {
                ApplianceId = ItemId,
                StartDateTime = DateTime.Now,
                Properties = new List<string>()
                {
                    "firmwareVersion"
                }
            };

            request.SetAggregateLevel(QueryRequestAggregateLevel.LastChanged);

            var response = await _cloudTelemetryService.Query<string>(request);

            if (!response.Success 
                ||response.Data == null 
                || response.Data.Datapoints?.FirstOrDefault() == null)
            {
                FirmwareLastUpdated = DateTime.MinValue;
                _loggerService?.LogError($"RobotViewModel: Call to _cloudTelemetryService.Query for fetching FirmwareLastUpdated failed with message = '{response?.ErrorResponse?.Message}'");
            }
            else
            {
                FirmwareLastUpdated = response.Data.Datapoints.First().StartDateTime.DateTime;
            }
        }

        /// <summary>
        /// Decides whether to ping the robot or to trust a supposed state. Connected is always
        /// trusted. Other supposed values, or a current Connected state, cause a ping only when the
        /// last update is older than 10 seconds. With no supposed value and a current state other
        /// than Connected, it always pings. Returns true if ConnectionState was assigned.
        /// </summary>
        private async Task<bool> RefreshConnectionState(ConnectionState? supposedConnectionState = null)
        {
            bool updated = false;
            bool shouldPing;

            if (supposedConnectionState != null || ConnectionState == ConnectionState.Connected)
            {
                // For example, a heartbeat passing Unknown 30 seconds after the last update pings,
                // and the result sets Connected or Disconnected. The same call 5 seconds after the
                // last update sets Unknown without pinging.
                shouldPing = supposedConnectionState != ConnectionState.Connected && latestConnectionStateUpdate < DateTime.Now.AddSeconds(-10);
            }
            else
            {
                shouldPing = true;
            }

            if (shouldPing)
            {
                var result = await _connectivityCloudService.SendCommand(ItemId, new RobotCommand() { Pong = true }, "ping").ConfigureAwait(true);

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
        /// Applies a parsed socket message. Connection state comes first, then reported properties,
        /// then live data. Fields the message leaves out keep their current values.
        /// </summary>
        private async Task UpdateValuesFromSocket(RobotSocketAppliance status)
        {
            if (status != null)
            {
                if (status.Twin?.ConnectionState != null)
                {
                    await RefreshConnectionState(status.Twin.ConnectionState.Value).ConfigureAwait(true);
                }

                var robotPushMessage = status?.Telemetry?.RobotPushMessage;
                if (robotPushMessage?.Type == "ScheduleCleaningStarted" && robotPushMessage?.Value == "Started")
                {
                    // A scheduled cleaning that starts on its own clears any zone selection and
                    // restores the last reported power mode.
                    ExecuteRemoveAllCleanZoneCommand();
                }

                var robotReported = status?.Twin?.Properties?.Reported;

                if (robotReported != null)
                {
                    _loggerService?.LogTrace($"We HAVE a new status: {robotReported.RobotStatus}");
                    // Called with no supposed value, so a stale or non-Connected state triggers a
                    // ping before the new status is applied.
                    await RefreshConnectionState().ConfigureAwait(true);

                    if (robotReported.RobotStatus != Status.NotSet)
                    {
                        _loggerService?.LogTrace($"We SET a new status: {robotReported.RobotStatus}");

                        Status = robotReported.RobotStatus;

                        if (Status == Status.Cleaning && _latestPlayActionDateTime != default)
                        {
                            _analyticsService?.TrackTimestamp("RVC_PLAY", "Time from play button pressed to robot status changed", DateTime.Now.Subtract(_latestPlayActionDateTime));
                            _latestPlayActionDateTime = default;
                        }

                        // Capabilities arrive only from the REST status, so a message received
                        // before any successful fetch triggers a full fetch.
                        if (Capabilities == RobotCapabilityTypes.None)
                        {
                            await FetchApplianceStatus().ConfigureAwait(true);
                        }
                    }

                    if (robotReported.BatteryStatus != BatteryStatus.NotSet)
                    {
                        BatteryStatus = status.Twin.Properties.Reported.BatteryStatus;
                    }

                    // "MissingStringValue" marks a string field that was absent from the message,
                    // so the current value is kept.
                    if (robotReported.FirmwareVersion != "MissingStringValue")
                    {
                        FirmwareVersion = status.Twin.Properties.Reported.FirmwareVersion ?? "";
                    }

                    if (robotReported.EcoMode != null)
                    {
                        _lastEcoMode = robotReported.EcoMode.Value;

                        // Only update UI PowerModes from Cloud, if we have powermodes default selected and no zones selected
                        if (PowerMode != WellbeingRobotPowerModes.NotSet && !CleanZonesSelected)
                            PowerMode = RobotHelper.TransformPowerModeFromEco(robotReported.EcoMode.Value);
                    }

                    if (robotReported.Mute != null)
                    {
                        IsMute = robotReported.Mute.Value;
                    }

                    if (robotReported.PowerMode != RobotPowerModes.NotSet)
                    {
                        _lastPowerMode = robotReported.PowerMode;

                        // Only update UI PowerModes from Cloud, if we have powermodes default selected and no zones selected
                        if (PowerMode != WellbeingRobotPowerModes.NotSet && !CleanZonesSelected)
                            PowerMode = RobotHelper.TransformPowerMode(robotReported.PowerMode);
                    }

                    if (robotReported.Language != "MissingStringValue")
                    {
                        CurrentLanguage = robotReported.Language;
                    }

                    // Merged rather than replaced, so that a message without error or dustbin
                    // information keeps the current flags.
                    Errors = GetUnitedRobotErrors(Errors, robotReported.Errors, robotReported.Dustbin);
                }

                if (status?.CleaningSession != null)
                {
                    latestKnownCleaningSession = status.CleaningSession;
                }

                if (status?.LiveMap != null)
                {
                    latestKnownLiveMap = status.LiveMap;
                }

                // In live states, the newest known session and map are promoted and the map is
                // rebuilt by the handler. In other states, live data is cleared, except while the
                // state is Unknown or Unavailable, so a brief connection loss keeps the last map
                // on screen.
                if (IsValidStatesForGettingLiveData)
                {
                    if (latestKnownCleaningSession != null)
                    {
                        LiveCleaningSession = latestKnownCleaningSession;
                    }

                    if (latestKnownLiveMap != null)
                    {
                        LiveMap = await _mapsHandler.RefreshLiveMapLazy(ItemId, LiveCleaningSession, latestKnownLiveMap).ConfigureAwait(true);
                    }
                }
                else
                {
                    if (State != RobotState.Unknown && State != RobotState.Unavailable)
                    {
                        ClearLiveMapData();
                    }
                }

                if (status.ApplianceData?.Created != null && status.ApplianceData.Created > DateTime.MinValue && Created != status.ApplianceData.Created)
                {
                    Created = status.ApplianceData.Created;
                }

                NotifyPropertyChanged(nameof(State));
                NotifyPropertyChanged(nameof(ErrorCallToActionAvailable));

                // Only a message with reported properties counts as the reply a sent command was
                // waiting for.
                if (robotReported != null)
                {
                    IsAwaitingWSMessage = false;
                }
            }
        }

        /// <summary>
        /// Applies a full REST status. Every field is overwritten, except PowerMode, which follows
        /// the cloud only under the conditions below.
        /// </summary>
        private async Task UpdateValuesFromFetching(RobotStatus status, ConnectionState connectionState)
        {
            await RefreshConnectionState().ConfigureAwait(true);

            if (status.Capabilities == null)
            {
                Capabilities = RobotCapabilityTypes.None;
            }
            else
            {
                // Each capability that is present, even if empty, adds its flag. For example,
                // DisabledAvoidZones and PowerLevels present gives those two flags combined, and a
                // null Capabilities object gives None.
                RobotCapabilityTypes capabilities = RobotCapabilityTypes.None;
                if (status.Capabilities.DisabledAvoidZones != null)
                {
                    capabilities |= RobotCapabilityTypes.DisabledAvoidZones;
                }

                if (status.Capabilities.InteractiveMap != null)
                {
                    capabilities |= RobotCapabilityTypes.InteractiveMap;
                }

                if (status.Capabilities.EcoMode != null)
                {
                    capabilities |= RobotCapabilityTypes.EcoMode;
                }

                if (status.Capabilities.PowerLevels != null)
                {
                    capabilities |= RobotCapabilityTypes.PowerLevels;
                }

                if (status.Capabilities.MultipleScheduledCleaningsPerDay != null)
                {
                    capabilities |= RobotCapabilityTypes.MultipleScheduledCleaningsPerDay;
                }

                Capabilities = capabilities;
            }

            // Errors are set before Status, so the State notification raised by the Status setter
            // already sees the merged flags.
            Errors = GetUnitedRobotErrors(Errors, status.Errors, status.Dustbin);
            
            Status = status.Status;

            BatteryStatus = status.BatteryStatus;

            FirmwareVersion = status.FirmwareVersion ?? "";

            if (status.PowerMode != RobotPowerModes.NotSet)
            {
                _lastPowerMode = status.PowerMode;
            }

            // A missing eco flag counts as false.
            _lastEcoMode = status.EcoMode ?? default;

            // Only update UI PowerModes from Cloud, if we have powermodes default selected and no zones selected
            if (PowerMode != WellbeingRobotPowerModes.NotSet && !CleanZonesSelected)
            {
                if (HasPowerLevels)
                {
                    if (status.PowerMode != RobotPowerModes.NotSet)
                    {
                        PowerMode = RobotHelper.TransformPowerMode(status.PowerMode);
                    }
                }
                else
                {
                    PowerMode = RobotHelper.TransformPowerModeFromEco(_lastEcoMode);
                }
            }

            IsMute = status.Mute == null ? false : (bool)status.Mute;

            AvailableLanguages = status.AvailableLanguages;
            if (status.Language != "MissingStringValue")
            {
                CurrentLanguage = status.Language;
            }

            // With power levels there are three base items (Power, Regular, Eco); without them
            // there are two (Power, Eco). An Adaptive item is appended when the robot supports
            // interactive maps, for up to four items in total.
            List<RobotModeItem> powerModeItems = new List<RobotModeItem>();

            if (HasPowerLevels)
            {
                powerModeItems.Add(new RobotModeItem()
                {
                    Mode = WellbeingRobotPowerModes.Power,
                    Title = _languageService.GetResourceString(StringKey.RemoteCleaningModesPower),
                    Description = _languageService.GetResourceString(StringKey.RemoteCleaningModesPowerDescription)
                });

                powerModeItems.Add(new RobotModeItem()
                {
                    Mode = WellbeingRobotPowerModes.Regular,
                    Title = _languageService.GetResourceString(StringKey.RemoteCleaningModesRegular),
                    Description = _languageService.GetResourceString(StringKey.RemoteCleaningModesRegularDescription)
                });

                powerModeItems.Add(new RobotModeItem()
                {
                    Mode = WellbeingRobotPowerModes.Eco,
                    Title = _languageService.GetResourceString(StringKey.RemoteCleaningModesSilent),
                    Description = _languageService.GetResourceString(StringKey.RemoteCleaningModesSilentDescription)
                });
            }
            else
            {
                powerModeItems.Add(new RobotModeItem()
                {
                    Mode = WellbeingRobotPowerModes.Power,
                    Title = _languageService.GetResourceString(StringKey.RemoteCleaningModesPower),
                    Description = _languageService.GetResourceString(StringKey.RemoteCleaningModesPowerDescription)
                });

                powerModeItems.Add(new RobotModeItem()
                {
                    Mode = WellbeingRobotPowerModes.Eco,
                    Title = _languageService.GetResourceString(StringKey.RemoteCleaningModesSilentEco),
                    Description = _languageService.GetResourceString(StringKey.RemoteCleaningModesSilentDescription)
                });
            }

            if (Capabilities.HasFlag(RobotCapabilityTypes.InteractiveMap))
            {
                powerModeItems.Add(new RobotModeItem()
                {
                    Mode = WellbeingRobotPowerModes.Adaptive,
                    Title = _languageService.GetResourceString(StringKey.RemoteCleaningModesAdaptive),
                    Description = _languageService.GetResourceString(StringKey.RemoteCleaningModesAdaptiveDescription),
                    DisabledDescription = _languageService.GetResourceString(StringKey.RemoteCleanZonesUnavailableDescription)
                });
            }

            PowerModeItems = powerModeItems;
            IsAwaitingWSMessage = false;
        }

        /// <summary>
        /// Merges new error data with the current flags. NotDefined keeps the current non-dustbin
        /// flags, and anything else replaces them. DustbinOut is set when the dustbin is Empty,
        /// kept when the dustbin is NotSet and it was already set, and cleared otherwise. For
        /// example, current DustbinOut with NotDefined and NotSet stays DustbinOut.
        /// </summary>
        private RobotErrors GetUnitedRobotErrors(RobotErrors currentUnitedErrors, RobotErrors newRobotErrors, Dustbin newDustbinState)
        {
            RobotErrors unitedErrors = RobotErrors.None;

            // Overwrite errors that are not dustbin
            unitedErrors |= newRobotErrors == RobotErrors.NotDefined ? currentUnitedErrors : newRobotErrors;

            // Set dustbin errors
            if (newDustbinState == Dustbin.Empty || (newDustbinState == Dustbin.NotSet && currentUnitedErrors.HasFlag(RobotErrors.DustbinOut)))
            {
                unitedErrors |= RobotErrors.DustbinOut;
            }
            else
            {
                unitedErrors &= ~RobotErrors.DustbinOut;
            }

            return unitedErrors;
        }

        /// <summary>
        /// Each of the single-command methods below builds one RobotCommand and sends it through
        /// SendCommand, which toggles the sending flags.
        /// </summary>
        private async Task ExecuteHomeCommand()
        {
            RobotCommand command = new RobotCommand
            {
                CleaningCommand = RobotCommands.Home
            };
            await SendCommand(command);
        }

        private async Task ExecuteStopCommand()
        {
            RobotCommand command = new RobotCommand
            {
                CleaningCommand = RobotCommands.Stop
            };
            await SendCommand(command);
        }

        /// <summary>
        /// Sends zone cleaning for the selected map. Nothing is sent when no zones are selected or
        /// when no entry in Maps matches the selection's MapId. Live data is cleared first, so the
        /// old session's map is not shown while the new one starts.
        /// </summary>
        private async Task ExecuteCustomPlayCommand()
        {
            _latestPlayActionDateTime = DateTime.Now;

            if (!CleanZonesSelected)
            {
                return;
            }

            var mapHolder = Maps?.FirstOrDefault(m => m?.PersistentMapId == SelectedZoneClean.MapId);

            if (mapHolder != null)
            {
                List<CustomPlayZone> zones = new List<CustomPlayZone>();
                foreach (var zone in SelectedZoneClean.OrderedZones)
                {
                    var interactiveMapZone = mapHolder.InteractiveMap?.Zones?.FirstOrDefault(z => z?.Id == zone.ZoneId);
                    if (PowerMode == WellbeingRobotPowerModes.Adaptive)
                    {
                        // In Adaptive mode, a zone's mode is sent only when it differs from the
                        // mode stored on that map zone. null means the map's own setting applies.
                        zones.Add(new CustomPlayZone() { ZoneId = zone.ZoneId, PowerMode = zone.PowerMode == interactiveMapZone?.PowerMode ? null : zone.PowerMode });
                    }
                    else
                    {
                        // Outside Adaptive mode, every zone gets the same mode, converted from the
                        // global PowerMode according to HasPowerLevels.
                        zones.Add(new CustomPlayZone() { ZoneId = zone.ZoneId, PowerMode = RobotHelper.TransformPowerMode(PowerMode, HasPowerLevels) });
                    }
                }

                RobotCommand command = new RobotCommand
                {
                    CustomPlay = new CustomPlay
                    {
                        PersistentMapId = SelectedZoneClean.MapId,
                        Zones = zones
                    }
                };

                ClearLiveMapData();

                var response = await SendCommand(command);
            }
        }

        /// <summary>
        /// Starts cleaning: zone cleaning when zones are selected, otherwise a plain Play that
        /// clears live data first. Pausing goes through PauseCommand.
        /// </summary>
        private async Task ExecutePlayPauseCommand()
        {
            _latestPlayActionDateTime = DateTime.Now;
            if (CleanZonesSelected)
            {
                await ExecuteCustomPlayCommand();
            }
            else 
            {
                RobotCommand command = new RobotCommand
                {
                    CleaningCommand = RobotCommands.Play
                };

                ClearLiveMapData();

                await SendCommand(command);
            }
        }

        private async Task ExecutePauseCommand()
        {
            RobotCommand command = new RobotCommand
            {
                CleaningCommand = RobotCommands.Pause
            };
            await SendCommand(command);
        }

        /// <summary>
        /// IsMute is updated locally only when the update request succeeds.
        /// </summary>
        private async Task ExecuteSetMuteCommand(bool shouldBeMute)
        {
            var requestData = new UpdateApplianceRequestItem()
            {
                Mute = shouldBeMute
            };

            var response = await UpdateApplianceCommand(requestData);
            if (response.Success)
            {
                IsMute = shouldBeMute;
            }
        }

        /// <summary>
        /// Stores the mode locally first. Adaptive is never sent, because it only affects the zones
        /// in the next custom play. Robots with power levels receive PowerMode. Others receive
        /// EcoMode, which is skipped when it equals the last reported value.
        /// </summary>
        private async Task ExecuteSetPowerModeCommand(WellbeingRobotPowerModes powerMode)
        {
            PowerMode = powerMode;

            if (powerMode == WellbeingRobotPowerModes.Adaptive)
            {
                return;
            }

            if (HasPowerLevels)
            {
                var requestData = new UpdateApplianceRequestItem()
                {
                    PowerMode = RobotHelper.TransformPowerMode(powerMode)
                };

                await UpdateApplianceCommand(requestData);

                // The switch covers the modes that can reach this point. The string.Empty fallback
                // applies only to other values, such as NotSet.
                _analyticsService.TrackEvent(powerMode switch
                {
                    WellbeingRobotPowerModes.Regular => Event.EngagementRvcPowerModeSmart,
                    WellbeingRobotPowerModes.Power => Event.EngagementRvcPowerModePower,
                    WellbeingRobotPowerModes.Eco => Event.EngagementRvcPowerModeSilent,
                    _ => string.Empty
                });
            }
            else
            {
                bool newEcoMode = RobotHelper.TransformPowerModeToEco(powerMode);

                if (newEcoMode == _lastEcoMode)
                {
                    return;
                }

                var requestData = new UpdateApplianceRequestItem()
                {
                    EcoMode = newEcoMode
                };

                await UpdateApplianceCommand(requestData);

                _analyticsService.TrackEvent(newEcoMode ? Event.EngagementRvcEcoModeOn : Event.EngagementRvcEcoModeOff);
            }
        }

        /// <summary>
        /// Adds a zone to the selection. The item is ignored when it is null, belongs to another
        /// map or is already selected. The zone takes its power mode from the interactive map, or
        /// the default for this robot type, and the first zone added switches PowerMode to
        /// Adaptive.
        /// </summary>
        private void ExecuteAddCleanZoneCommand(RobotZoneCleanItem item)
        {
            if (item == null)
            {
                return;
            }

            // Assigned through the backing field, so the setter's ZoneChanged subscription and
            // notifications do not run here. They are raised manually at the end of the method.
            if (_selectedZoneClean == null)
            {
                _selectedZoneClean = new RobotZoneClean();
            }

            bool isFirstZoneInSelectedZoneClean = false;

            // Only the first zone defines valid power modes
            if (_selectedZoneClean.OrderedZones.Count == 0)
            {
                isFirstZoneInSelectedZoneClean = true;
            }

            //This should never happen
            if (!string.IsNullOrWhiteSpace(_selectedZoneClean.MapId) && _selectedZoneClean.MapId != item.MapId)
            {
                return;
            }

            // This will probably never happen
            if (_selectedZoneClean.ContainsZone(item.ZoneId))
            {
                return;
            }

            //Check if interactive zone
            var interactiveZone = Maps?.FirstOrDefault(m => m?.PersistentMapId == item.MapId)?.InteractiveMap?.Zones?.FirstOrDefault(z => z?.Id == item.ZoneId);

            _selectedZoneClean.MapId = item.MapId;
            _selectedZoneClean.AddZone(new RobotOrderedZone()
            {
                ZoneId = item.ZoneId,
                ZoneName = item.ZoneName,
                Index = item.Index,
                PowerMode = interactiveZone?.PowerMode ?? RobotHelper.DefaultPowerModeInt(HasPowerLevels)
            });

            // When we add the first zone in the SelectedZoneClean, we have to adjust the PowerModes, to only allow Adaptive mode
            if (isFirstZoneInSelectedZoneClean)
            {
                PowerMode = WellbeingRobotPowerModes.Adaptive;
            }

            _analyticsService?.TrackEvent(Event.EngagementRvcRemoteSelectCleanZones);

            NotifyPropertyChanged(nameof(SelectedZoneClean));
            NotifyPropertyChanged(nameof(CleanZonesSelected));
        }

        /// <summary>
        /// Removes one selected zone. When the last zone goes, the selection is reset through the
        /// backing field and PowerMode is restored from the last reported power mode or eco flag.
        /// </summary>
        private void ExecuteRemoveCleanZoneCommand(RobotZoneCleanItem item)
        {
            if (_selectedZoneClean == null || !_selectedZoneClean.ContainsZone(item.ZoneId))
            {
                return;
            }

            _selectedZoneClean.RemoveZone(item.ZoneId);

            if (!_selectedZoneClean.HasAnyZones())
            {
                _selectedZoneClean = new RobotZoneClean();

                if (HasPowerLevels)
                {
                    PowerMode = RobotHelper.TransformPowerMode(_lastPowerMode);
                }
                else
                {
                    PowerMode = RobotHelper.TransformPowerModeFromEco(_lastEcoMode);
                }

                _analyticsService?.TrackEvent(Event.EngagementRvcRemoteSelectCleanEverywhere);
            }

            NotifyPropertyChanged(nameof(SelectedZoneClean));
            NotifyPropertyChanged(nameof(CleanZonesSelected));
        }

        /// <summary>
        /// Closes the current panel, then queues the robot menu followed by the map list, so that
        /// back navigation from the map list returns to the menu.
        /// </summary>
        private void ExecuteGoToMapsFromDetailsCommand()
        {
            Navigation?.DismissPanel();

            BatchNavigationPayload batchNavigationPayload = new BatchNavigationPayload()
            {
                NavigationQueue = new Queue<NavigationQueueItem>()
            };

            batchNavigationPayload.NavigationQueue.Enqueue(new NavigationQueueItem()
            {
                WellbeingBaseViewModelType = typeof(IRobotMeatBallMenuViewModel),
                Payload = new ApplianceIdPayload()
                {
                    ApplianceID = ItemId,
                    ModelType = ApplianceModel.PureI9
                }
            });

            batchNavigationPayload.NavigationQueue.Enqueue(new NavigationQueueItem()
            {
                WellbeingBaseViewModelType = typeof(IMapListViewModel),
                Payload = new ApplianceIdPayload()
                {
                    ApplianceID = ItemId,
                    ModelType = ApplianceModel.PureI9
                }
            });

            StartNavigationQueue(batchNavigationPayload);
        }

        /// <summary>
        /// Clears the selection through the setter and restores the last reported mode, matching
        /// what removing the final zone does.
        /// </summary>
        private void ExecuteRemoveAllCleanZoneCommand()
        {
            SelectedZoneClean = new RobotZoneClean();

            if (HasPowerLevels)
            {
                PowerMode = RobotHelper.TransformPowerMode(_lastPowerMode);
            }
            else
            {
                PowerMode = RobotHelper.TransformPowerModeFromEco(_lastEcoMode);
            }

            _analyticsService?.TrackEvent(Event.EngagementRvcRemoteSelectCleanEverywhere);
        }

        /// <summary>
        /// Sets IsAwaitingWSMessage whether or not the request succeeded. The flag stays set until
        /// a socket message with reported properties or a status fetch clears it.
        /// </summary>
        private async Task<ApiResponse<Empty>> SendCommand(RobotCommand aCommand)
        {
            IsSendingCommandEnabled = false;
            var response = await _connectivityCloudService.SendCommand(ItemId, aCommand).ConfigureAwait(true);
            IsSendingCommandEnabled = true;
            IsAwaitingWSMessage = true;

            return response;
        }

        /// <summary>
        /// Like SendCommand, but leaves IsAwaitingWSMessage untouched.
        /// </summary>
        private async Task<ApiResponse<ApplianceStatus<RobotStatus>>> UpdateApplianceCommand(UpdateApplianceRequestItem updateData)
        {
            IsSendingCommandEnabled = false;
            var response = await _connectivityCloudService.UpdateRobotTwin(ItemId, updateData).ConfigureAwait(true);
            IsSendingCommandEnabled = true;
            return response;
        }

        private void NavigateToMappingCompletedIfNeeded(string persistentMapId)
        {
            // Opens the mapping-completed screen for the given map, with the Interstitial entry
            // point.
            this.Navigation.NavigateTo<IRobotMappingCompletedViewModel>(new RobotMappingCompletedPayload
            {
                ApplianceID = ItemId,
                ModelType = ApplianceModel.PureI9,
                PersistentMapId = persistentMapId,
                EntryPoint = RobotMappingCompleteEntryPointTypes.Interstitial
            });
        }

        /// <summary>
        /// Creates and starts a timer only when the current one is missing or stopped. Because the
        /// field is passed by ref, the caller's field holds the new instance. Nothing happens after
        /// CleanUp.
        /// </summary>
        private void StartTimerIfNotStarted(ref Timer timer, ElapsedEventHandler eventHandler, Action afterCancelAction, double interval, bool autoReset)
        {
            if (_dead)
                return;

            lock (timerLock)
            {
                if (timer?.Enabled != true)
                {
                    CancelTimer(ref timer, eventHandler, afterCancelAction);

                    timer = new Timer
                    {
                        AutoReset = autoReset,
                        Interval = interval
                    };
                    timer.Elapsed += eventHandler;
                    timer.Start();
                }
            }
        }

        /// <summary>
        /// Only a running timer is stopped, unhooked and disposed, and only then does
        /// afterCancelAction run. The field keeps the disposed instance, which
        /// StartTimerIfNotStarted later replaces because Enabled is false.
        /// </summary>
        private void CancelTimer(ref Timer timer, ElapsedEventHandler eventHandler, Action afterCancelAction = null)
        {
            lock (timerLock)
            {
                if (timer?.Enabled == true)
                {
                    timer.Stop();
                    timer.Elapsed -= eventHandler;
                    timer.Dispose();
                    afterCancelAction?.Invoke();
                }
            }
        }

        /// <summary>
        /// While waiting for onboarding, ticks every 10 seconds. Any other state cancels the timer,
        /// which runs OnboardingTimer_AfterCancel.
        /// </summary>
        private void HandleOnboardingTimer()
        {
            if (state == RobotState.WaitingForConnectionAfterOnboarding)
            {
                StartTimerIfNotStarted(ref afterOnboardingTimer, OnboardingTimer_Elapsed, OnboardingTimer_AfterCancel,
                    10000, true);
            }
            else
            {
                CancelTimer(ref afterOnboardingTimer, OnboardingTimer_Elapsed, OnboardingTimer_AfterCancel);
            }
        }

        /// <summary>
        /// Re-notifies the State-derived texts, so the UI reads State again and the 300-second
        /// timeout check is re-evaluated. For example, about 30 ticks after Created the state
        /// becomes ConnectionAfterOnboardingTimeout, and the next read cancels this timer.
        /// </summary>
        private void OnboardingTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (_dead)
            {
                CancelTimer(ref afterOnboardingTimer, OnboardingTimer_Elapsed);
                return;
            }

            _loggerService.LogTrace($"RobotViewModel.OnboardingTimer_Elapsed for: {ApplianceName}");
            NotifyPropertyChanged(nameof(State));
            NotifyPropertyChanged(nameof(StatusText));
            NotifyPropertyChanged(nameof(StatusDescription));
        }

        /// <summary>
        /// Runs after cancellation. When the cause was the timeout, the UI is told to show the
        /// timeout texts and the start-over button.
        /// </summary>
        private void OnboardingTimer_AfterCancel()
        {
            if (state == RobotState.ConnectionAfterOnboardingTimeout)
            {
                NotifyPropertyChanged(nameof(State));
                NotifyPropertyChanged(nameof(StatusText));
                NotifyPropertyChanged(nameof(StatusDescription));
                NotifyPropertyChanged(nameof(ErrorCallToActionAvailable));
            }
        }

        /// <summary>
        /// Cancelling before starting restarts the 60-second countdown, so the heartbeat fires only
        /// after 60 seconds without a socket message and then repeats every 60 seconds.
        /// </summary>
        private void HandleHeartbeatTimer()
        {
            CancelTimer(ref heartbeatTimer, HeartbeatTimer_Elapsed);
            StartTimerIfNotStarted(ref heartbeatTimer, HeartbeatTimer_Elapsed, null, 60000, true);
        }

        /// <summary>
        /// async void, because it is a timer event handler. Passing Unknown lets
        /// RefreshConnectionState ping when the last update is older than 10 seconds.
        /// </summary>
        private async void HeartbeatTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (_dead)
            {
                CancelTimer(ref heartbeatTimer, HeartbeatTimer_Elapsed);
                return;
            }

            _loggerService.LogTrace($"RobotViewModel.HeartbeatTimer_Elapsed for: {ApplianceName}");

            var updated = await RefreshConnectionState(ConnectionState.Unknown).ConfigureAwait(true);

            if (updated)
            {
                NotifyPropertyChanged(nameof(State));
                NotifyPropertyChanged(nameof(StatusText));
                NotifyPropertyChanged(nameof(StatusDescription));
                NotifyPropertyChanged(nameof(ErrorCallToActionAvailable));
            }
        }

        /// <summary>
        /// Also clears the maps handler's cached live map for this ItemId, so the next live map
        /// starts from a fresh state.
        /// </summary>
        private void ClearLiveMapData()
        {
            latestKnownCleaningSession = null;
            latestKnownLiveMap = null;
            LiveCleaningSession = null;
            _mapsHandler.LiveMaps[ItemId] = null;
            LiveMap = null;
        }

        /// <summary>
        /// Raised by the current selection only, because the SelectedZoneClean setter moves the
        /// subscription.
        /// </summary>
        private void SelectedZoneClean_ZoneChanged(object sender, System.EventArgs e)
        {
            NotifyPropertyChanged(nameof(SelectedZoneClean));
        }

        /// <summary>
        /// Uses the live session when it lists zones, and reports true only if one of them is a
        /// clean zone. Without a session or zone list, it falls back to whether zones are selected
        /// locally.
        /// </summary>
        public bool IsZoneCleaning()
        {
            return LiveCleaningSession?.Zones?.Any(z => z?.Type == CleaningSessionZoneType.CleanZone) ?? CleanZonesSelected;
        }

        /// <summary>
        /// Syncs the stored per-map flags with the current unlocked interactive maps and sets
        /// ShowCherry when any map's flag is false. If no such map exists, ShowCherry becomes false
        /// without touching storage. If storage cannot be read, ShowCherry keeps its value.
        /// </summary>
        public async Task UpdateMapCherry()
        {
            await cherrySemaphoreSlim.WaitAsync().ConfigureAwait(true);

            var newMaps = Maps?.Where(m => m?.InteractiveMap != null && m?.Locked == false && !string.IsNullOrWhiteSpace(m?.PersistentMapId));

            if(newMaps == null || newMaps.Count() == 0)
            {
                ShowCherry = false;
                cherrySemaphoreSlim.Release();
                return;
            }

            var storage = await _appStorageService.GetAppStorage(ItemId);

            if (!storage.Success)
            {
                cherrySemaphoreSlim.Release();
                return;
            }

            // Starts from new data when storage holds none, so new maps still get entries.
            var data = storage.Data?.Data ?? new AppStorageData();

            // Add new maps to storage
            foreach (var map in newMaps)
            {
                if (data.RvcMapCherry.ContainsKey(map.PersistentMapId))
                {
                    continue;
                }

                // New maps get false. For example, stored {A: true, B: false} with candidates A
                // and C becomes {A: true, C: false} after the removal below, and ShowCherry
                // becomes true.
                data.RvcMapCherry.Add(map.PersistentMapId, false);
            }

            // Remove deleted maps from storage
            try
            {
                // Builds the key list before removing, because the dictionary cannot be changed
                // while its keys are being enumerated.
                var deleteKeys = data.RvcMapCherry.Keys?.Where(key => !newMaps.Any(map => map.PersistentMapId == key))?.ToList();
                if (deleteKeys != null)
                {
                    foreach (var key in deleteKeys)
                    {
                        data.RvcMapCherry.Remove(key);
                    }
                }
            }
            catch
            {
                // Ignore error
            }

            ShowCherry = data.RvcMapCherry.Any(r => r.Value == false);

            // Saves the reconciled data for this ItemId while the semaphore is still held, so
            // overlapping calls do not overwrite each other's result.
            await _appStorageService.SetAppStorageData(data, ItemId);

            cherrySemaphoreSlim.Release();
        }  

        #endregion
    }
}
