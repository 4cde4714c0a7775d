/*
 * Builds the screen-by-screen setup flows for three appliance models as state-machine
 * configurations. Each public method creates a fresh StateMachineConfiguration and seeds it with
 * shared data values: the hotspot IP address, the appliance model, null name and Wi-Fi name, a
 * default location and SkipConnectingHotspot off. It then registers each state interface with the
 * types it moves to on next, retry, back and error, and marks IShowPreSetupGoodToKnowState as the
 * start. The Himalaya and Aspen flows match from IInformUserConnectingToApplianceState onward and
 * differ in the model and a few screens before that. The robot flow orders its steps differently
 * and sends several failures to IUnknownErrorState.
 */
using System;
using System.Net;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.OsirisBinaryProtocol;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;

namespace WellbeingMobile.Core.ViewModels.ProductSetup
{
    /// <summary>
    /// Has no fields, so an instance carries no state between calls. Each method's result depends
    /// only on its startViewModel argument.
    /// </summary>
    public class StateConfigurations : IStateConfigurations
    {
        /// <summary>
        /// Builds the PureA9 flow: intro screens, barcode scan, side-panel and plug-in prompts,
        /// pairing and connection to the appliance, an automated configuration sequence, Wi-Fi
        /// selection, then reconnection, naming and cloud registration. startViewModel only affects
        /// where back leads from the first screen.
        /// </summary>
        public StateMachineConfiguration GetHimalayaConfiguration(Type startViewModel = null)
        {
            var newConfig = new StateMachineConfiguration();

            // IPAddress.Parse throws FormatException if the constant is not a valid address, so an
            // invalid hotspot value makes this method fail before any state is registered.
            newConfig.SetData(StateDataKey.IPAddress, IPAddress.Parse(OBPConstants.HotSpotAddress));
            // This model value is the only seeded data item that differs from
            // GetAspenConfiguration; the other five SetData calls are the same in all three
            // methods.
            newConfig.SetData(StateDataKey.ApplianceModel, ApplianceModel.PureA9);
            // ApplianceName and WiFiName start as null; nothing in this method assigns them again.
            newConfig.SetData(StateDataKey.ApplianceName, null);
            // A default-constructed Location is stored rather than null, so the Location key
            // always holds an object when the configuration is returned.
            newConfig.SetData(StateDataKey.Location, new Xamarin.Essentials.Location());
            newConfig.SetData(StateDataKey.SkipConnectingHotspot, false);
            newConfig.SetData(StateDataKey.WiFiName, null);

            // With no argument, back from the first screen goes to IStartProductSetupViewModel.
            // Passing a type, for example another entry screen, replaces it, so the caller
            // controls where the user leaves the flow.
            newConfig
               .AddStateToConfig<IShowPreSetupGoodToKnowState>(next: typeof(IShowPreSetupInfoState), back: startViewModel ?? typeof(IStartProductSetupViewModel), bottomNavModel: typeof(IBottomNavigationViewModel));

            // Only the Himalaya flow puts IScanBarcodeInstructionsState between the info screen
            // and the scanner; the other two flows go straight to IScanBarcodeState.
            newConfig
               .AddStateToConfig<IShowPreSetupInfoState>(next: typeof(IScanBarcodeInstructionsState), bottomNavModel: typeof(IBottomNavigationViewModel), back: typeof(IShowPreSetupGoodToKnowState));

            // Back from the instructions screen returns to the info screen, which in turn backs to
            // the good-to-know screen, giving a linear back chain to startViewModel.
            newConfig
               .AddStateToConfig<IScanBarcodeInstructionsState>(next: typeof(IScanBarcodeState), bottomNavModel: typeof(IBottomNavigationViewModel), back: typeof(IShowPreSetupInfoState));

            // C# requires a named argument followed by positional ones to sit in its declared
            // position. The unnamed typeof after retry therefore binds to whichever parameter
            // AddStateToConfig declares right after retry. Reordering that signature would change
            // which transition receives IScanBarcodeCameraDisabledState.
            newConfig
               .AddStateToConfig<IScanBarcodeState>(
                    next: typeof(IAskUserToCloseSidePanelState),
                    retry: typeof(IGetProductIdState),
                    typeof(IScanBarcodeCameraDisabledState),
                    back: typeof(IScanBarcodeInstructionsState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Retry, back and bottomNavModel match those of IScanBarcodeState, and next returns to
            // the scanner. Whichever of the two screens the user is on, the same places are
            // reachable.
            newConfig
               .AddStateToConfig<IScanBarcodeCameraDisabledState>(
                    next: typeof(IScanBarcodeState),
                    retry: typeof(IGetProductIdState),
                    back: typeof(IScanBarcodeInstructionsState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Next matches the scanner's next, so the scan route and the retry route through this
            // state both arrive at IAskUserToCloseSidePanelState.
            newConfig
               .AddStateToConfig<IGetProductIdState>(
                    next: typeof(IAskUserToCloseSidePanelState),
                    retry: typeof(IScanBarcodeState),
                    typeof(IScanBarcodeInstructionsState),
                    back: typeof(IScanBarcodeState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Back skips the instructions screen and returns to the scanner itself.
            newConfig
               .AddStateToConfig<IAskUserToCloseSidePanelState>(
                    next: typeof(IHimalayaPlugInState),
                    back: typeof(IScanBarcodeState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // This plug-in step exists only in the Himalaya flow; Aspen goes from the side-panel
            // screen straight to IConfirmPairingModeState.
            newConfig
               .AddStateToConfig<IHimalayaPlugInState>(
                    next: typeof(IConfirmPairingModeState),
                    back: typeof(IAskUserToCloseSidePanelState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Back leads to the plug-in screen here, while the Aspen flow backs to the side-panel
            // screen.
            newConfig
               .AddStateToConfig<IConfirmPairingModeState>(
                    next: typeof(IInformUserConnectingToApplianceState),
                    back: typeof(IHimalayaPlugInState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            newConfig
               .AddStateToConfig<IInformUserConnectingToApplianceState>(
                    next: typeof(IConnectToApplianceState),
                    back: typeof(IConfirmPairingModeState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // The only error branch into the connection-recovery screens. For example, a failed
            // connect goes error to IConnectionToApplianceFailedState, then next to
            // IAskUserToSwitchNetworkState, then next back here, so the user can loop through
            // attempts indefinitely.
            newConfig
               .AddStateToConfig<IConnectToApplianceState>(
                    next: typeof(IConnectionToApplianceSuccessfulState),
                    error: typeof(IConnectionToApplianceFailedState),
                    back: typeof(IInformUserConnectingToApplianceState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Next and retry pick between the two recovery screens. Back returns to the connecting
            // screen rather than to this state's predecessor, IConnectToApplianceState.
            newConfig
               .AddStateToConfig<IConnectionToApplianceFailedState>(
                    next: typeof(IAskUserToSwitchNetworkState),
                    retry: typeof(IAskUserToPairApplianceState),
                    back: typeof(IInformUserConnectingToApplianceState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Retry goes to ISetupFailedErrorState, whose next and back both lead to
            // IShowPreSetupInfoState. Giving up here restarts from the info screen, not from the
            // start state.
            newConfig
               .AddStateToConfig<IAskUserToPairApplianceState>(
                    next: typeof(IConnectToApplianceState),
                    retry: typeof(ISetupFailedErrorState),
                    back: typeof(IConnectionToApplianceFailedState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Same targets as IAskUserToPairApplianceState, so both recovery screens either retry
            // the connection or end in ISetupFailedErrorState.
            newConfig
               .AddStateToConfig<IAskUserToSwitchNetworkState>(
                    next: typeof(IConnectToApplianceState),
                    retry: typeof(ISetupFailedErrorState),
                    back: typeof(IConnectionToApplianceFailedState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Next starts a run of states, down to IGenerateAndSendCloudPasswordToApplianceState,
            // that are registered with only next and error and no back or bottomNavModel.
            newConfig
               .AddStateToConfig<IConnectionToApplianceSuccessfulState>(
                    next: typeof(ISendTimeZoneToApplianceState),
                    back: typeof(IInformUserConnectingToApplianceState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Each step in this run has its own error state. Those error states are registered
            // after IHimalayaInformationalStepsState, further down.
            newConfig
               .AddStateToConfig<ISendTimeZoneToApplianceState>(
                    next: typeof(IRequestCertificateDataFromApplianceState),
                    error: typeof(ISendTimeZoneToApplianceErrorState)
                );

            // Sits between the time-zone step and the network-list request, so certificate data is
            // requested only after the time zone step reports next.
            newConfig
               .AddStateToConfig<IRequestCertificateDataFromApplianceState>(
                    next: typeof(IRequestNetworkListFromApplianceState),
                    error: typeof(IRequestCertificateDataFromApplianceErrorState)
                );

            // Shares its error target with IRequestRefreshNetworkListFromApplianceState, so a
            // failed first request and a failed refresh land on the same screen.
            newConfig
               .AddStateToConfig<IRequestNetworkListFromApplianceState>(
                    next: typeof(IAskUserToSelectWiFiFromListState),
                    error: typeof(IRequestNetworkListFromApplianceErrorState)
                );

            // Retry goes to the refresh state, whose next comes back here, so the user can refresh
            // the list any number of times. Back skips the automated steps and returns to
            // IConnectionToApplianceSuccessfulState.
            newConfig
               .AddStateToConfig<IAskUserToSelectWiFiFromListState>(
                    next: typeof(IAskUserForWiFiPasswordState),
                    retry: typeof(IRequestRefreshNetworkListFromApplianceState),
                    back: typeof(IConnectionToApplianceSuccessfulState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Has no back target, so it either returns to the list or fails to the shared
            // network-list error state.
            newConfig
               .AddStateToConfig<IRequestRefreshNetworkListFromApplianceState>(
                    next: typeof(IAskUserToSelectWiFiFromListState),
                    error: typeof(IRequestNetworkListFromApplianceErrorState)
                );

            // Back returns to the list so a different network can be chosen before anything is
            // sent.
            newConfig
               .AddStateToConfig<IAskUserForWiFiPasswordState>(
                    next: typeof(ISendWiFiInfoToApplianceState),
                    back: typeof(IAskUserToSelectWiFiFromListState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Next goes to the cloud-password step, which the robot flow does not have; there
            // send-Wi-Fi leads straight to naming.
            newConfig
               .AddStateToConfig<ISendWiFiInfoToApplianceState>(
                    next: typeof(IGenerateAndSendCloudPasswordToApplianceState),
                    error: typeof(ISendWiFiInfoToApplianceErrorState)
                );

            // Last step that talks to the appliance before IDisconnectFromApplianceState.
            newConfig
               .AddStateToConfig<IGenerateAndSendCloudPasswordToApplianceState>(
                    next: typeof(IDisconnectFromApplianceState),
                    error: typeof(IGenerateAndSendCloudPasswordToApplianceErrorState)
                );

            // Registered with next only, so this step has no error or back target in this
            // configuration.
            newConfig
               .AddStateToConfig<IDisconnectFromApplianceState>(
                    next: typeof(IAppReconnectsToInternetState)
                );

            // On error the user is asked to switch networks, and that screen's next comes back
            // here. Reconnection is retried until it reports next.
            newConfig
               .AddStateToConfig<IAppReconnectsToInternetState>(
                    next: typeof(IAskUserForApplianceNameState),
                    error: typeof(IAskUserToSwitchToInternetState)
                );

            // Has no back target, so the only way out in this configuration is next, back into the
            // reconnect step.
            newConfig
               .AddStateToConfig<IAskUserToSwitchToInternetState>(
                next: typeof(IAppReconnectsToInternetState),
                bottomNavModel: typeof(IBottomNavigationViewModel)
            );

            // In this flow the name is asked after the phone is back online and just before cloud
            // registration. The robot flow asks before disconnecting.
            newConfig
               .AddStateToConfig<IAskUserForApplianceNameState>(
                    next: typeof(IAppRegistersApplianceInCloudState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // A registration failure goes to ISetupFailedErrorState, the same target the recovery
            // screens use when the user gives up.
            newConfig
               .AddStateToConfig<IAppRegistersApplianceInCloudState>(
                    next: typeof(IFetchAppliancesState),
                    error: typeof(ISetupFailedErrorState)
                );

            // Registered with next only; no error target is configured for the fetch.
            newConfig
               .AddStateToConfig<IFetchAppliancesState>(
                    next: typeof(IHimalayaInformationalStepsState)
                );

            // No next, retry, back or error is given, making this the last state of the Himalaya
            // flow.
            newConfig
               .AddStateToConfig<IHimalayaInformationalStepsState>(
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Error states

            newConfig
               .AddStateToConfig<ISendTimeZoneToApplianceErrorState>(
                    next: typeof(IAskUserToPairApplianceState),
                    back: typeof(IConnectionToApplianceSuccessfulState),
                    error: typeof(IBottomNavigationViewModel),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Like the time-zone error state above it, next goes to IAskUserToPairApplianceState,
            // whose next is IConnectToApplianceState. Recovering from any mid-sequence failure
            // reconnects and then reruns the automated steps from the time zone onward. Back goes
            // to IConnectionToApplianceSuccessfulState, and error leaves to
            // IBottomNavigationViewModel.
            newConfig
               .AddStateToConfig<IRequestCertificateDataFromApplianceErrorState>(
                    next: typeof(IAskUserToPairApplianceState),
                    back: typeof(IConnectionToApplianceSuccessfulState),
                    error: typeof(IBottomNavigationViewModel),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Shared by the first network-list request and the refresh, so both failures recover
            // through re-pairing rather than by retrying the request alone.
            newConfig
               .AddStateToConfig<IRequestNetworkListFromApplianceErrorState>(
                    next: typeof(IAskUserToPairApplianceState),
                    back: typeof(IConnectionToApplianceSuccessfulState),
                    error: typeof(IBottomNavigationViewModel),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Same four targets as the other automated-step error states in this method.
            newConfig
               .AddStateToConfig<ISendWiFiInfoToApplianceErrorState>(
                    next: typeof(IAskUserToPairApplianceState),
                    back: typeof(IConnectionToApplianceSuccessfulState),
                    error: typeof(IBottomNavigationViewModel),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Same four targets as the other automated-step error states in this method.
            newConfig
               .AddStateToConfig<IGenerateAndSendCloudPasswordToApplianceErrorState>(
                    next: typeof(IAskUserToPairApplianceState),
                    back: typeof(IConnectionToApplianceSuccessfulState),
                    error: typeof(IBottomNavigationViewModel),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Next and back both lead to IShowPreSetupInfoState, so leaving this screen either way
            // restarts at the second screen and keeps the first screen's back route to
            // startViewModel.
            newConfig
               .AddStateToConfig<ISetupFailedErrorState>(
                    next: typeof(IShowPreSetupInfoState),
                    back: typeof(IShowPreSetupInfoState),
                    error: typeof(IBottomNavigationViewModel),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // The start state is the screen registered first above, whose back target is the
            // startViewModel fallback.
            newConfig.SetStartState<IShowPreSetupGoodToKnowState>();
            // A new configuration is returned on every call, so callers never receive one
            // another's instance from this method.
            return newConfig;
        }

        /// <summary>
        /// Builds the PureI9 flow. It has no instructions, side-panel, plug-in or pairing-mode
        /// screens, and it checks for an existing name right after scanning. After connecting it
        /// sends a local appliance password first, asks for and sends the name before
        /// disconnecting, and ends through IRobotDoneState. Its failures mostly retry the failed
        /// step or go to IUnknownErrorState.
        /// </summary>
        public StateMachineConfiguration GetRobotConfiguration(Type startViewModel = null)
        {
            var newConfig = new StateMachineConfiguration();

            newConfig.SetData(StateDataKey.IPAddress, IPAddress.Parse(OBPConstants.HotSpotAddress));
            // Apart from this model value, the seeded data matches the other two methods.
            newConfig.SetData(StateDataKey.ApplianceModel, ApplianceModel.PureI9);
            newConfig.SetData(StateDataKey.ApplianceName, null);
            newConfig.SetData(StateDataKey.Location, new Xamarin.Essentials.Location());
            newConfig.SetData(StateDataKey.SkipConnectingHotspot, false);
            newConfig.SetData(StateDataKey.WiFiName, null);

            // Identical to the first registration in the other methods, including the
            // startViewModel fallback for back.
            newConfig
               .AddStateToConfig<IShowPreSetupGoodToKnowState>(next: typeof(IShowPreSetupInfoState), back: startViewModel ?? typeof(IStartProductSetupViewModel), bottomNavModel: typeof(IBottomNavigationViewModel));

            // Goes straight to the scanner; this flow registers no IScanBarcodeInstructionsState.
            newConfig
               .AddStateToConfig<IShowPreSetupInfoState>(next: typeof(IScanBarcodeState), bottomNavModel: typeof(IBottomNavigationViewModel), back: typeof(IShowPreSetupGoodToKnowState));

            // As in the other flows, the unnamed IScanBarcodeCameraDisabledState binds to the
            // parameter declared after retry. Next goes to the name check instead of a side-panel
            // screen, and back goes to the info screen.
            newConfig
               .AddStateToConfig<IScanBarcodeState>(
                    next: typeof(ICheckForExistingApplianceNameState),
                    retry: typeof(IGetProductIdState),
                    typeof(IScanBarcodeCameraDisabledState),
                    back: typeof(IShowPreSetupInfoState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Mirrors the scanner's retry and back, and returns to the scanner on next.
            newConfig
               .AddStateToConfig<IScanBarcodeCameraDisabledState>(
                    next: typeof(IScanBarcodeState),
                    retry: typeof(IGetProductIdState),
                    back: typeof(IShowPreSetupInfoState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Retry and the positional argument after it are both IScanBarcodeState here.
            // Whichever of those two transitions fires, the user returns to the scanner.
            newConfig
               .AddStateToConfig<IGetProductIdState>(
                    next: typeof(ICheckForExistingApplianceNameState),
                    retry: typeof(IScanBarcodeState),
                    typeof(IScanBarcodeState),
                    back: typeof(IScanBarcodeState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Registered with next only, with no back, error or bottomNavModel.
            newConfig
               .AddStateToConfig<ICheckForExistingApplianceNameState>(next: typeof(IInformUserConnectingToApplianceState));

            // Back goes to the scanner because this flow has no pairing or side-panel screens
            // between scanning and connecting.
            newConfig
               .AddStateToConfig<IInformUserConnectingToApplianceState>(
                    next: typeof(IConnectToApplianceState),
                    back: typeof(IScanBarcodeState),
                    bottomNavModel: typeof(IBottomNavigationViewModel));

            // Same connection targets as the other flows; an error enters the robot's own recovery
            // chain below.
            newConfig
               .AddStateToConfig<IConnectToApplianceState>(
                    next: typeof(IConnectionToApplianceSuccessfulState),
                    error: typeof(IConnectionToApplianceFailedState),
                    back: typeof(IInformUserConnectingToApplianceState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Identical targets to the other flows, but the screens it leads to escalate
            // differently here.
            newConfig
               .AddStateToConfig<IConnectionToApplianceFailedState>(
                    next: typeof(IAskUserToSwitchNetworkState),
                    retry: typeof(IAskUserToPairApplianceState),
                    back: typeof(IInformUserConnectingToApplianceState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Retry moves on to the switch-network screen instead of ending setup. That makes the
            // recovery screens a chain: pair, then switch network, then reset.
            newConfig
               .AddStateToConfig<IAskUserToPairApplianceState>(
                    next: typeof(IConnectToApplianceState),
                    retry: typeof(IAskUserToSwitchNetworkState),
                    back: typeof(IConnectionToApplianceFailedState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Retry leads to the reset screen. Tracing the whole chain: a connect error goes to
            // IConnectionToApplianceFailedState, then retry to pair, retry to switch network,
            // retry to reset, and next to IShowPreSetupGoodToKnowState.
            newConfig
               .AddStateToConfig<IAskUserToSwitchNetworkState>(
                    next: typeof(IConnectToApplianceState),
                    retry: typeof(IAskUserToResetRobotState),
                    back: typeof(IConnectionToApplianceFailedState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Next restarts at the start state, the only place in these flows that loops back to
            // the very first screen.
            newConfig
               .AddStateToConfig<IAskUserToResetRobotState>(
                next: typeof(IShowPreSetupGoodToKnowState),
                back: typeof(IAskUserToSwitchNetworkState),
                bottomNavModel: typeof(IBottomNavigationViewModel)
            );

            // Next goes to the local-password step, which only this flow has, before the time zone
            // is sent.
            newConfig
               .AddStateToConfig<IConnectionToApplianceSuccessfulState>(
                    next: typeof(ISendLocalAppliancePasswordState),
                    back: typeof(IInformUserConnectingToApplianceState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Failure here goes to ISetupFailedErrorState, which restarts at the info screen.
            newConfig
               .AddStateToConfig<ISendLocalAppliancePasswordState>(
                    next: typeof(ISendTimeZoneToApplianceState),
                    error: typeof(ISetupFailedErrorState)
                );

            // Its error state, registered near the end, retries this same step on next or back.
            newConfig
               .AddStateToConfig<ISendTimeZoneToApplianceState>(
                    next: typeof(IRequestCertificateDataFromApplianceState),
                    error: typeof(ISendTimeZoneToApplianceErrorState)
                );

            // Its error state, registered near the end, likewise re-enters this step on next or
            // back.
            newConfig
               .AddStateToConfig<IRequestCertificateDataFromApplianceState>(
                    next: typeof(IRequestNetworkListFromApplianceState),
                    error: typeof(IRequestCertificateDataFromApplianceErrorState)
                );

            // Unlike the other flows, a network-list failure goes directly to IUnknownErrorState.
            // No IRequestNetworkListFromApplianceErrorState is registered in this configuration.
            newConfig
               .AddStateToConfig<IRequestNetworkListFromApplianceState>(
                    next: typeof(IAskUserToSelectWiFiFromListState),
                    error: typeof(IUnknownErrorState)
                );

            // Same list-and-refresh loop as the other flows: retry refreshes, and the refresh's
            // next comes back here.
            newConfig
               .AddStateToConfig<IAskUserToSelectWiFiFromListState>(
                    next: typeof(IAskUserForWiFiPasswordState),
                    retry: typeof(IRequestRefreshNetworkListFromApplianceState),
                    back: typeof(IConnectionToApplianceSuccessfulState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // A refresh failure also goes to IUnknownErrorState.
            newConfig
               .AddStateToConfig<IRequestRefreshNetworkListFromApplianceState>(
                    next: typeof(IAskUserToSelectWiFiFromListState),
                    error: typeof(IUnknownErrorState)
                );

            // Back returns to the list so another network can be picked.
            newConfig
               .AddStateToConfig<IAskUserForWiFiPasswordState>(
                    next: typeof(ISendWiFiInfoToApplianceState),
                    back: typeof(IAskUserToSelectWiFiFromListState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Next goes straight to naming; this flow has no cloud-password step. A failure goes
            // to IUnknownErrorState.
            newConfig
               .AddStateToConfig<ISendWiFiInfoToApplianceState>(
                    next: typeof(IAskUserForApplianceNameState),
                    error: typeof(IUnknownErrorState)
                );

            // The name is collected before disconnecting, so ISendRobotNameState can run while the
            // app is still connected to the appliance.
            newConfig
               .AddStateToConfig<IAskUserForApplianceNameState>(
                    next: typeof(ISendRobotNameState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Registered with next only; no error target is configured for sending the name.
            newConfig
               .AddStateToConfig<ISendRobotNameState>(
                    next: typeof(IDisconnectFromApplianceState)
                );

            // Registered with next only, as in the other flows.
            newConfig
               .AddStateToConfig<IDisconnectFromApplianceState>(
                    next: typeof(IAppReconnectsToInternetState)
                );

            // Next goes straight to cloud registration, since naming already happened earlier in
            // this flow.
            newConfig
               .AddStateToConfig<IAppReconnectsToInternetState>(
                    next: typeof(IAppRegistersApplianceInCloudState),
                    error: typeof(IAskUserToSwitchToInternetState)
                );

            // Forms the same reconnect loop as the other flows: its next returns to
            // IAppReconnectsToInternetState.
            newConfig
               .AddStateToConfig<IAskUserToSwitchToInternetState>(
                next: typeof(IAppReconnectsToInternetState),
                bottomNavModel: typeof(IBottomNavigationViewModel)
            );

            // Success leads to IRobotDoneState rather than IFetchAppliancesState; failure goes to
            // ISetupFailedErrorState.
            newConfig
               .AddStateToConfig<IAppRegistersApplianceInCloudState>(
                    next: typeof(IRobotDoneState),
                    error: typeof(ISetupFailedErrorState)
                );

            // Only the robot flow has this screen between registration and the informational
            // steps.
            newConfig
               .AddStateToConfig<IRobotDoneState>(
                    next: typeof(IRobotInformationalStepsState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // No transitions besides bottomNavModel, making this the last state of the robot flow.
            newConfig
               .AddStateToConfig<IRobotInformationalStepsState>(
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Error States

            newConfig
               .AddStateToConfig<ISendTimeZoneToApplianceErrorState>(
                    next: typeof(ISendTimeZoneToApplianceState),
                    back: typeof(ISendTimeZoneToApplianceState),
                    error: typeof(IUnknownErrorState),
                    bottomNavModel: typeof(IUnknownErrorState)
                );

            // Like the time-zone error state above it, next and back both re-enter the failed
            // operation, so recovery repeats just that step instead of re-pairing. Error and
            // bottomNavModel both point to IUnknownErrorState.
            newConfig
               .AddStateToConfig<IRequestCertificateDataFromApplianceErrorState>(
                    next: typeof(IRequestCertificateDataFromApplianceState),
                    back: typeof(IRequestCertificateDataFromApplianceState),
                    error: typeof(IUnknownErrorState),
                    bottomNavModel: typeof(IUnknownErrorState)
                );

            // Same targets as in the other flows, so a robot setup failure restarts at the info
            // screen.
            newConfig
               .AddStateToConfig<ISetupFailedErrorState>(
                    next: typeof(IShowPreSetupInfoState),
                    back: typeof(IShowPreSetupInfoState),
                    error: typeof(IBottomNavigationViewModel),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Every registered transition goes to IBottomNavigationViewModel, so this screen leads
            // out of the setup flow whichever way the user leaves it.
            newConfig
               .AddStateToConfig<IUnknownErrorState>(
                    next: typeof(IBottomNavigationViewModel),
                    back: typeof(IBottomNavigationViewModel),
                    error: typeof(IBottomNavigationViewModel),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Same start state as the other flows; back from it uses startViewModel or
            // IStartProductSetupViewModel.
            newConfig.SetStartState<IShowPreSetupGoodToKnowState>();
            return newConfig;
        }

        /// <summary>
        /// Builds the PureA5 flow. It is the Himalaya flow without the instructions and plug-in
        /// screens, with back targets adjusted to match. It reuses IHimalayaInformationalStepsState
        /// as its final screen.
        /// </summary>
        public StateMachineConfiguration GetAspenConfiguration(Type startViewModel = null)
        {
            var newConfig = new StateMachineConfiguration();

            newConfig.SetData(StateDataKey.IPAddress, IPAddress.Parse(OBPConstants.HotSpotAddress));
            // The only seeded value that differs from GetHimalayaConfiguration.
            newConfig.SetData(StateDataKey.ApplianceModel, ApplianceModel.PureA5);
            newConfig.SetData(StateDataKey.ApplianceName, null);
            newConfig.SetData(StateDataKey.Location, new Xamarin.Essentials.Location());
            newConfig.SetData(StateDataKey.SkipConnectingHotspot, false);
            newConfig.SetData(StateDataKey.WiFiName, null);

            newConfig
               .AddStateToConfig<IShowPreSetupGoodToKnowState>(next: typeof(IShowPreSetupInfoState), back: startViewModel ?? typeof(IStartProductSetupViewModel), bottomNavModel: typeof(IBottomNavigationViewModel));

            // Goes straight to the scanner, with no instructions screen.
            newConfig
               .AddStateToConfig<IShowPreSetupInfoState>(next: typeof(IScanBarcodeState), bottomNavModel: typeof(IBottomNavigationViewModel), back: typeof(IShowPreSetupGoodToKnowState));

            // With no instructions screen, back from the scanner returns to the info screen.
            newConfig
               .AddStateToConfig<IScanBarcodeState>(
                    next: typeof(IAskUserToCloseSidePanelState),
                    retry: typeof(IGetProductIdState),
                    typeof(IScanBarcodeCameraDisabledState),
                    back: typeof(IShowPreSetupInfoState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Back also returns to the info screen, matching the scanner.
            newConfig
               .AddStateToConfig<IScanBarcodeCameraDisabledState>(
                    next: typeof(IScanBarcodeState),
                    retry: typeof(IGetProductIdState),
                    back: typeof(IShowPreSetupInfoState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // The positional argument after retry is IShowPreSetupInfoState here, where the
            // Himalaya flow passes IScanBarcodeInstructionsState.
            newConfig
               .AddStateToConfig<IGetProductIdState>(
                    next: typeof(IAskUserToCloseSidePanelState),
                    retry: typeof(IScanBarcodeState),
                    typeof(IShowPreSetupInfoState),
                    back: typeof(IScanBarcodeState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Next goes directly to the pairing-mode confirmation, skipping the plug-in step.
            newConfig
               .AddStateToConfig<IAskUserToCloseSidePanelState>(
                    next: typeof(IConfirmPairingModeState),
                    bottomNavModel: typeof(IBottomNavigationViewModel),
                    back: typeof(IScanBarcodeState)
                );

            // Back returns to the side-panel screen because there is no plug-in screen in between.
            newConfig
               .AddStateToConfig<IConfirmPairingModeState>(
                    next: typeof(IInformUserConnectingToApplianceState),
                    bottomNavModel: typeof(IBottomNavigationViewModel),
                    back: typeof(IAskUserToCloseSidePanelState)
                );

            // From here on the registrations match GetHimalayaConfiguration target for target.
            newConfig
               .AddStateToConfig<IInformUserConnectingToApplianceState>(
                    next: typeof(IConnectToApplianceState),
                    bottomNavModel: typeof(IBottomNavigationViewModel),
                    back: typeof(IConfirmPairingModeState)
                );

            // A connect error enters the same recovery screens as the Himalaya flow.
            newConfig
               .AddStateToConfig<IConnectToApplianceState>(
                    next: typeof(IConnectionToApplianceSuccessfulState),
                    error: typeof(IConnectionToApplianceFailedState),
                    back: typeof(IInformUserConnectingToApplianceState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            newConfig
               .AddStateToConfig<IConnectionToApplianceFailedState>(
                    next: typeof(IAskUserToSwitchNetworkState),
                    retry: typeof(IAskUserToPairApplianceState),
                    back: typeof(IInformUserConnectingToApplianceState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // As in the Himalaya flow, giving up from either recovery screen goes to
            // ISetupFailedErrorState rather than on to a reset screen.
            newConfig
               .AddStateToConfig<IAskUserToPairApplianceState>(
                    next: typeof(IConnectToApplianceState),
                    retry: typeof(ISetupFailedErrorState),
                    back: typeof(IConnectionToApplianceFailedState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            newConfig
               .AddStateToConfig<IAskUserToSwitchNetworkState>(
                    next: typeof(IConnectToApplianceState),
                    retry: typeof(ISetupFailedErrorState),
                    back: typeof(IConnectionToApplianceFailedState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Next goes straight to the time-zone step; there is no local-password step in this
            // flow.
            newConfig
               .AddStateToConfig<IConnectionToApplianceSuccessfulState>(
                    next: typeof(ISendTimeZoneToApplianceState),
                    back: typeof(IInformUserConnectingToApplianceState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            newConfig
               .AddStateToConfig<ISendTimeZoneToApplianceState>(
                    next: typeof(IRequestCertificateDataFromApplianceState),
                    error: typeof(ISendTimeZoneToApplianceErrorState)
                );

            newConfig
               .AddStateToConfig<IRequestCertificateDataFromApplianceState>(
                    next: typeof(IRequestNetworkListFromApplianceState),
                    error: typeof(IRequestCertificateDataFromApplianceErrorState)
                );

            newConfig
               .AddStateToConfig<IRequestNetworkListFromApplianceState>(
                    next: typeof(IAskUserToSelectWiFiFromListState),
                    error: typeof(IRequestNetworkListFromApplianceErrorState)
                );

            // Retry refreshes the list, and the refresh's next returns here, so the list can be
            // reloaded repeatedly.
            newConfig
               .AddStateToConfig<IAskUserToSelectWiFiFromListState>(
                    next: typeof(IAskUserForWiFiPasswordState),
                    retry: typeof(IRequestRefreshNetworkListFromApplianceState),
                    back: typeof(IConnectionToApplianceSuccessfulState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            newConfig
               .AddStateToConfig<IRequestRefreshNetworkListFromApplianceState>(
                    next: typeof(IAskUserToSelectWiFiFromListState),
                    error: typeof(IRequestNetworkListFromApplianceErrorState)
                );

            newConfig
               .AddStateToConfig<IAskUserForWiFiPasswordState>(
                    next: typeof(ISendWiFiInfoToApplianceState),
                    bottomNavModel: typeof(IBottomNavigationViewModel),
                    back: typeof(IAskUserToSelectWiFiFromListState)
                );

            // Next leads to the cloud-password step before disconnecting, as in the Himalaya flow.
            newConfig
               .AddStateToConfig<ISendWiFiInfoToApplianceState>(
                    next: typeof(IGenerateAndSendCloudPasswordToApplianceState),
                    error: typeof(ISendWiFiInfoToApplianceErrorState)
                );

            newConfig
               .AddStateToConfig<IGenerateAndSendCloudPasswordToApplianceState>(
                    next: typeof(IDisconnectFromApplianceState),
                    error: typeof(IGenerateAndSendCloudPasswordToApplianceErrorState)
                );

            newConfig
               .AddStateToConfig<IDisconnectFromApplianceState>(
                    next: typeof(IAppReconnectsToInternetState)
                );

            // Name, registration and fetch follow once reconnection reports next.
            newConfig
               .AddStateToConfig<IAppReconnectsToInternetState>(
                    next: typeof(IAskUserForApplianceNameState),
                    error: typeof(IAskUserToSwitchToInternetState)
                );

            newConfig
               .AddStateToConfig<IAskUserToSwitchToInternetState>(
                next: typeof(IAppReconnectsToInternetState),
                bottomNavModel: typeof(IBottomNavigationViewModel)
            );

            newConfig
               .AddStateToConfig<IAskUserForApplianceNameState>(
                    next: typeof(IAppRegistersApplianceInCloudState),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Success leads on to fetching appliances; failure restarts through
            // ISetupFailedErrorState.
            newConfig
               .AddStateToConfig<IAppRegistersApplianceInCloudState>(
                    next: typeof(IFetchAppliancesState),
                    error: typeof(ISetupFailedErrorState)
                );

            newConfig
               .AddStateToConfig<IFetchAppliancesState>(
                    next: typeof(IHimalayaInformationalStepsState)
                );

            // Has no next, so this shared final state ends the Aspen flow just as it ends the
            // Himalaya one.
            newConfig
               .AddStateToConfig<IHimalayaInformationalStepsState>(
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Error states

            newConfig
               .AddStateToConfig<ISendTimeZoneToApplianceErrorState>(
                    next: typeof(IAskUserToPairApplianceState),
                    back: typeof(IConnectionToApplianceSuccessfulState),
                    error: typeof(IBottomNavigationViewModel),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Like the time-zone error state above it, recovery goes through
            // IAskUserToPairApplianceState and then IConnectToApplianceState, rerunning the
            // automated steps after reconnecting.
            newConfig
               .AddStateToConfig<IRequestCertificateDataFromApplianceErrorState>(
                    next: typeof(IAskUserToPairApplianceState),
                    back: typeof(IConnectionToApplianceSuccessfulState),
                    error: typeof(IBottomNavigationViewModel),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Shared by the first network-list request and the refresh, as in the Himalaya flow.
            newConfig
               .AddStateToConfig<IRequestNetworkListFromApplianceErrorState>(
                    next: typeof(IAskUserToPairApplianceState),
                    back: typeof(IConnectionToApplianceSuccessfulState),
                    error: typeof(IBottomNavigationViewModel),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            newConfig
               .AddStateToConfig<ISendWiFiInfoToApplianceErrorState>(
                    next: typeof(IAskUserToPairApplianceState),
                    back: typeof(IConnectionToApplianceSuccessfulState),
                    error: typeof(IBottomNavigationViewModel),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            newConfig
               .AddStateToConfig<IGenerateAndSendCloudPasswordToApplianceErrorState>(
                    next: typeof(IAskUserToPairApplianceState),
                    back: typeof(IConnectionToApplianceSuccessfulState),
                    error: typeof(IBottomNavigationViewModel),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // Next and back both restart at IShowPreSetupInfoState.
            newConfig
               .AddStateToConfig<ISetupFailedErrorState>(
                    next: typeof(IShowPreSetupInfoState),
                    back: typeof(IShowPreSetupInfoState),
                    error: typeof(IBottomNavigationViewModel),
                    bottomNavModel: typeof(IBottomNavigationViewModel)
                );

            // The start state is the first screen, so the full flow runs from its beginning on
            // every new configuration.
            newConfig.SetStartState<IShowPreSetupGoodToKnowState>();
            return newConfig;
        }
    }
}
