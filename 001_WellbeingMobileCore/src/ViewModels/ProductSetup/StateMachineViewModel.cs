/*
 * Runs a configured sequence of setup states, moving data and control from one state to the next
 * until the flow exits. OnLoaded pauses socket and connectivity monitoring and turns on the wake
 * lock. InitWithPayload loads the configuration and the screen to return to, and OnActivated
 * starts the flow through SetConfiguration. ExecuteStateInternal then runs each state, copies the
 * state's output into the shared configuration and looks up the next state for the returned
 * status. It either shows the next state's view, runs a state that has no view straight away, or
 * hands over to an ordinary screen. ExitStateMachine and HandleExitTasks undo the OnLoaded
 * settings when the flow ends.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.CustomExceptions;
using WellbeingMobile.Core.IoC;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using Xamarin.Essentials;

namespace WellbeingMobile.Core.ViewModels.ProductSetup
{
    /// <summary>
    /// Entry point of the setup flow; every state reads its inputs from, and writes its outputs to,
    /// the one configuration object held here.
    /// </summary>
    public class StateMachineViewModel : WellbeingBaseViewModel, IStateMachineViewModel
    {
        readonly IPlatformService _platformService;
        readonly IApplianceStateService _applianceStateService;
        readonly ISharedServices _sharedServices;
        readonly ILocationService _locationService;
        readonly IConnectToWifiNetwork _connectToWifiNetwork;
        readonly IAnalyticsService _analyticsService;
        readonly ILoggerService _loggerService;
        readonly IAutofacResolver _container;
        /// <summary>
        /// Shared store for the whole run: it holds the segue table used by GetNextState and the
        /// keyed values passed between states.
        /// </summary>
        StateMachineConfiguration _config;

        /// <summary>
        /// Kept in a field so that ExitStateMachine can cancel a location lookup still in progress;
        /// the update handler clears it once a fix arrives.
        /// </summary>
        CancellationTokenSource locationCts;

        public Type RefererType { get; private set; }
        /// <summary>
        /// Set when SetConfiguration starts and cleared on exit; OnActivated will not restart a
        /// running flow, and ExecuteStateInternal does nothing while it is false.
        /// </summary>
        public bool IsRunning { get; private set; }
        /// <summary>
        /// Gets the current state.
        /// </summary>
        /// <value>The current state.</value>
        public Type CurrentState { get; private set; }

        public StateMachineViewModel(IWellbeingNavigation aNavigation, IAppDataService anAppDataService, IPlatformService platformService, IApplianceStateService applianceStateService, ISharedServices sharedServices, ILocationService locationService, IConnectToWifiNetwork connectToWifiNetwork, IAnalyticsService analyticsService, ILoggerService loggerService) : base(aNavigation)
        {
            _container = anAppDataService.AutofacResolver;
            _platformService = platformService;
            _applianceStateService = applianceStateService;
            _sharedServices = sharedServices;
            _locationService = locationService;
            _connectToWifiNetwork = connectToWifiNetwork;
            _analyticsService = analyticsService;
            _loggerService = loggerService;
        }

        /// <summary>
        /// Prepares the device for setup: keeps the screen awake and pauses socket and connectivity
        /// monitoring. HandleExitTasks reverses each of these steps.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();
            _loggerService.LogTrace("StateMachineViewModel.OnLoaded");
            IsRunning = false;
            _platformService.EnableWakeLock();
            _sharedServices.ShouldConnectSockets = false;
            _sharedServices.ShouldMonitorConnectivity = false;
            _applianceStateService.StopMonitoringChanges();
            _sharedServices.StopMonitoringConnectivity();
        }

        public override void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);
            _loggerService.LogTrace("StateMachineViewModel.InitWithPayload");

            // If no payload is found, the referer and configuration keep their previous values,
            // and OnActivated then starts nothing while _config is still null.
            var payload = LoadPayload<IStateMachinePayload>(payloadId);
            if (payload != null)
            {
                RefererType = payload.RefererType;
                _config = payload.Configuration;
            }
        }

        public override void OnActivated()
        {
            base.OnActivated();
            _loggerService.LogTrace("StateMachineViewModel.OnActivated");

            if (IsRunning || _config == null)
            {
                _loggerService.LogTrace("StateMachineViewModel.OnActivated: Is already running or config is null");
                return;
            }

            // The task is not awaited, so OnActivated returns before the first state has finished.
            SetConfiguration(_config).ConfigureAwait(false);
        }

        /// <summary>
        /// Starts the flow at the configuration's start state. A start state with a view gets its
        /// dependencies and is shown, and it runs later through ExecuteState. A start state without
        /// a view is executed at once.
        /// </summary>
        public async Task SetConfiguration(StateMachineConfiguration aConfig, Action aStateChangeListener = null)
        {
            _loggerService.LogTrace("StateMachineViewModel.SetConfiguration");

            _config = aConfig;

            CurrentState = _config.GetStartState();
            IsRunning = true;

            // Each state instance gets a new cancellation source when it is entered.
            // ExitStateMachine cancels this source.
            var currentStateInstance = _container.Resolve<IState>(CurrentState);
            currentStateInstance.ExecuteCancellation = new CancellationTokenSource();

            CheckingCurrentStateConfiguration();

            if (currentStateInstance is IStateViewModel firstSubView)
            {
                foreach (var key in currentStateInstance.GetDataDependencies())
                {
                    currentStateInstance.SetStateData(key, _config.GetData(key));
                }

                Navigation.NavigateToSubView(CurrentState, null, null, false);
            }
            else
            {
                await ExecuteStateInternal(currentStateInstance, aStateChangeListener);
            }
        }

        /// <summary>
        /// Called to run the state named by CurrentState. When exitStateMachine is true, the state
        /// is not run. The machine leaves straight away, using that state's options and
        /// cancellation source.
        /// </summary>
        public async Task ExecuteState(Action aStateChangeListener = null, bool exitStateMachine = false)
        {
            _loggerService.LogTrace("StateMachineViewModel.ExecuteState");

            if (exitStateMachine)
            {
                var referertStateInstance = _container.Resolve<IState>(CurrentState);
                if (referertStateInstance != null)
                {
                    await ExitStateMachine(referertStateInstance);
                }

                return;
            }

            var currentStateInstance = _container.Resolve<IState>(CurrentState);
            if (currentStateInstance != null)
            {
                await ExecuteStateInternal(currentStateInstance, aStateChangeListener);
            }
        }

        #region Location

        /// <summary>
        /// Starts a background location lookup; the result arrives through OnLocationUpdated, which
        /// stores it in the configuration for later states.
        /// </summary>
        public void GetLocationInvoke()
        {
            // Ten-minute span handed to GetLocationAsync.
            var elapsed = new TimeSpan(0, 10, 0);
            locationCts = new CancellationTokenSource();
            _locationService.GetLocationAsync(elapsed, locationCts.Token);
            //Subscribe (only once) location changed event
            _locationService.OnLocationUpdated -= LocationService_OnLocationUpdated;
            _locationService.OnLocationUpdated += LocationService_OnLocationUpdated;
        }

        /// <summary>
        /// The latest fix is stored under StateDataKey.Location, which
        /// AppRegistersApplianceInCloudState requires before it will run; a lookup without a fix
        /// stores an empty Location, as the flows seed it.
        /// </summary>
        void LocationService_OnLocationUpdated(object sender, Location e)
        {
            // Clearing the source here means a later ExitStateMachine has nothing to cancel once a
            // fix has arrived.
            locationCts?.Dispose();
            locationCts = null;
            _config.SetData(StateDataKey.Location, e ?? new Location());

        }

        #endregion

        /// <summary>
        /// Runs one state and follows its segue. States without a view are chained by calling this
        /// method again, so one call can run several states in a row. It stops at a state with a
        /// view, at a plain view model, or on exit.
        /// </summary>
        async Task ExecuteStateInternal(IState aCurrentStateInstance, Action aStateChangeListener)
        {
            _loggerService.LogTrace("StateMachineViewModel.ExecuteStateInternal");

            if (!IsRunning)
            {
                _loggerService.LogTrace("StateMachineViewModel.ExecuteStateInternal: Is not running");
                return;
            }

            if (aCurrentStateInstance == null)
            {
                _loggerService.LogTrace("StateMachineViewModel.ExecuteStateInternal: Current state is null");
                var exception = new Exception("Invalid state! The requested state was not available.");
                HandleCustomException(exception);
                return;
            }

            _loggerService.LogTrace($"StateMachineViewModel.ExecuteStateInternal: Current state is '{aCurrentStateInstance.GetType()?.Name}'");

            // A state with a view has its commands turned off while it runs, so it cannot be
            // triggered twice. Its DeviceModel is copied here for the analytics below.
            var stateViewModel = aCurrentStateInstance as IStateViewModel;
            if (stateViewModel != null)
            {
                _loggerService.LogTrace("StateMachineViewModel.ExecuteStateInternal: Commands should not be enabled");
                stateViewModel.CommandsEnabled = false;
                DeviceModel = stateViewModel.DeviceModel;
            }

            // ConfigureAwait(true) resumes on the captured context, so the navigation calls that
            // follow run there.
            var stateStatus = await aCurrentStateInstance.ExecuteOnceThreadSafe(aCurrentStateInstance.Execute).ConfigureAwait(true);
            // Exit keeps the cancellation source, so ExitStateMachine can still cancel it; NoChange
            // keeps it, so the state can run again from its own screen.
            if (stateStatus != StateStatus.Exit && stateStatus != StateStatus.NoChange)
            {
                // For other statuses the old source is dropped; a new one is made each time the
                // state is entered again.
                aCurrentStateInstance.ExecuteCancellation = null;
            }

            if (stateStatus == StateStatus.Exit)
            {
                _loggerService.LogTrace("StateMachineViewModel.ExecuteStateInternal: Exit");
                IsRunning = false;

                // The state itself is passed, so a state without a view exits the flow as well.
                await ExitStateMachine(aCurrentStateInstance);
                return;
            }

            if (stateStatus == StateStatus.NoChange)
            {
                _loggerService.LogTrace("StateMachineViewModel.ExecuteStateInternal: No Change");

                if (stateViewModel != null)
                {
                    stateViewModel.CommandsEnabled = true;
                }
                return;
            }

            // Error does not end the flow. After commands are turned back on, it falls through to
            // the segue lookup like NextState, so the configuration decides where an error leads.
            if (stateStatus == StateStatus.Error)
            {
                _loggerService.LogTrace("StateMachineViewModel.ExecuteStateInternal: Error");

                if (stateViewModel != null)
                {
                    stateViewModel.CommandsEnabled = true;
                }
                //Command was disabled so we have to enable it in case the state doesn't navigate forward. Happens when connect fails.
            }


            // Outputs are copied into the configuration before the next state's dependencies are
            // read. This is how values such as ApplianceName reach later states.
            foreach (var item in aCurrentStateInstance.GetStateData())
            {
                _config.SetData(item.Key, item.Value);
            }

            // The lookup uses CurrentState, not the instance's type. For a state with a view,
            // CurrentState was set when its view was shown.
            var nextState = _config.GetNextState(this.CurrentState, stateStatus);

            if (nextState == null)
            {
                _loggerService.LogTrace("StateMachineViewModel.ExecuteStateInternal: Next state is null");
                var exception = new Exception($"No segue from {CurrentState} to {stateStatus}");
                HandleCustomException(exception);
                return;
            }

            _loggerService.LogTrace($"StateMachineViewModel.ExecuteStateInternal: Next state is '{nextState.Name}'");

            // Resolved as object, because a segue target may be another state or an ordinary view
            // model that ends the flow.
            var nextStateInstanceObject = _container.Resolve<object>(nextState);
            if (nextStateInstanceObject is IState nextStateInstance)
            {
                _loggerService.LogTrace("StateMachineViewModel.ExecuteStateInternal: Next state is a state");
                nextStateInstance.ExecuteCancellation = new CancellationTokenSource();

                foreach (var key in nextStateInstance.GetDataDependencies())
                {
                    nextStateInstance.SetStateData(key, _config.GetData(key));
                }

                if (nextStateInstance is IStateViewModel nextSubView)
                {
                    _loggerService.LogTrace("StateMachineViewModel.ExecuteStateInternal: Next state has a view");

                    // check if not already aborted
                    if (IsRunning)
                    {
                        _loggerService.LogTrace("StateMachineViewModel.ExecuteStateInternal: Show next state view");
                        // The state with a view is only shown here, not executed; it runs when
                        // ExecuteState is later called for it.
                        Navigation.NavigateToSubView(nextState, null, null, true);
                        CurrentState = nextState;

                        CheckingCurrentStateConfiguration();
                    }
                }
                else
                {
                    _loggerService.LogTrace("StateMachineViewModel.ExecuteStateInternal: Next state does not have a view");

                    // CurrentState is updated before the listener and the recursive call, so
                    // segues are then looked up from the new state.
                    CurrentState = nextState;
                    aStateChangeListener?.Invoke();

                    CheckingCurrentStateConfiguration();

                    // Only StateBase states with a non-blank FriendlyName are tracked, tagged with
                    // the appliance name derived from DeviceModel.
                    if (nextStateInstance is StateBase nextStateBase && !string.IsNullOrWhiteSpace(nextStateBase.FriendlyName))
                    {
                        var analytics = MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<IAnalyticsService>();
                        analytics?.TrackEvent(nextStateBase.FriendlyName, new System.Collections.Generic.Dictionary<string, string>
                        {
                            { Services.Analytics.Abstractions.EventProperty.Device, Helper.GetApplianceFriendlyName(DeviceModel) },
                        });
                    }

                    await ExecuteStateInternal(nextStateInstance, aStateChangeListener);
                }
            }
            else if (nextStateInstanceObject is IWellbeingBaseViewModel nextViewModel)
            {
                _loggerService.LogTrace("StateMachineViewModel.ExecuteStateInternal: Next state is a VM");

                if (nextStateInstanceObject is IState nextStateObj)
                {
                    nextStateObj.ExecuteCancellation = new CancellationTokenSource();
                }

                // A PrevState status navigates back to the target screen and any other status
                // navigates forward. In both cases the machine then ends through HandleExitTasks,
                // without returning to the referer.
                if (stateStatus == StateStatus.PrevState)
                {
                    _loggerService.LogTrace("StateMachineViewModel.ExecuteStateInternal: Back");
                    await Navigation.NavigateBack(nextState);
                }
                else
                {
                    _loggerService.LogTrace("StateMachineViewModel.ExecuteStateInternal: Next");
                    Navigation.NavigateTo(nextState, null);
                }

                await HandleExitTasks();
            }
            else
            {
                _loggerService.LogTrace("StateMachineViewModel.ExecuteStateInternal: Unknown state");
                // A target that is neither a state nor a view model is only reported; no
                // navigation takes place.
                var exception = new TypeLoadException($"Could not resolve {nextState}");
                HandleCustomException(exception);

                return;
            }
        }

        /// <summary>
        /// Leaves the flow: cancels the state's work and any location lookup, and releases the
        /// setup Wi-Fi. It then returns to RefererType and restores the device settings. The
        /// state's StateOptions decides whether the no-internet notification is suppressed during
        /// the disconnect.
        /// </summary>
        async Task ExitStateMachine(IState currentState)
        {
            _loggerService.LogTrace("StateMachineViewModel.ExitStateMachine");

            currentState.ExecuteCancellation?.Cancel();
            locationCts?.Cancel();

            await _connectToWifiNetwork.DisconnectFromUnprotectedWifiAndReleaseNetworkResources(currentState.StateOptions == StateOptions.SuppressNoInternetNotification);

            await Navigation.NavigateBack(RefererType);

            await HandleExitTasks();
        }

        /// <summary>
        /// Ends the run and reverses OnLoaded: releases the wake lock and turns socket and
        /// connectivity monitoring back on.
        /// </summary>
        async Task HandleExitTasks()
        {
            _loggerService.LogTrace("StateMachineViewModel.HandleExitTasks");

            IsRunning = false;
            _platformService.DisableWakeLock();
            _sharedServices.ShouldMonitorConnectivity = true;
            _sharedServices.ShouldConnectSockets = true;
            await _sharedServices.StartMonitoringConnectivity();
        }

        /// <summary>
        /// Checks that the segue table matches the state's declared statuses. For example, a state
        /// declaring NextState and Error fails when Error maps to null. It also fails when the
        /// table maps PrevState, a status the state does not declare, to a type. A failure is only
        /// reported; the flow goes on.
        /// </summary>
        void CheckingCurrentStateConfiguration()
        {
            var instanceState = _container.Resolve<IState>(CurrentState);

            if (instanceState != null)
            {
                var statuses = instanceState.PossibleStatuses;
                if (statuses == null)
                {
                    var exception = new NullReferenceException($"The state {instanceState} does not define any segues.");
                    HandleCustomException(exception);
                }
                else
                {
                    var segues = _config.GetSelectedStateConfiguration(CurrentState);

                    foreach (var status in statuses)
                    {
                        var type = segues[status];

                        if (type == null)
                        {
                            var exception = new NullReferenceException($"The state {instanceState} does not implement all segues.");
                            HandleCustomException(exception);
                            return;
                        }
                    }

                    foreach (var segue in segues)
                    {
                        if (!statuses.Contains(segue.Key) && segue.Value != null)
                        {
                            var exception = new Exception($"Not all segues are defined for {instanceState}");
                            HandleCustomException(exception);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only sends the exception to analytics and does not throw; callers return on their own
        /// where the flow must stop.
        /// </summary>
        void HandleCustomException(Exception ex)
        {
            _analyticsService.TrackHandledExceptions(ex, new System.Collections.Generic.Dictionary<string, string>());
        }
    }
}
