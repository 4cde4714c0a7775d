using System;
using System.Collections.Generic;
using System.Linq;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;
using Xunit;

namespace WellbeingMobile.Tests.Core
{
    // P9: the set-up graphs (StateConfigurations) that the state machine follows.
    [Collection(CoreContainerCollection.Name)]
    public class SetupGraphTests
    {
        private static StateMachineConfiguration Flow(string flow)
        {
            var configurations = CoreContainer.Resolve<IStateConfigurations>();
            return flow switch
            {
                "Aspen" => configurations.GetAspenConfiguration(),
                "Himalaya" => configurations.GetHimalayaConfiguration(),
                _ => configurations.GetRobotConfiguration(),
            };
        }

        private static readonly Type[] PurifierPath =
        {
            typeof(IShowPreSetupGoodToKnowState), typeof(IShowPreSetupInfoState), typeof(IScanBarcodeState), typeof(IAskUserToCloseSidePanelState),
            typeof(IConfirmPairingModeState), typeof(IInformUserConnectingToApplianceState), typeof(IConnectToApplianceState),
            typeof(IConnectionToApplianceSuccessfulState), typeof(ISendTimeZoneToApplianceState), typeof(IRequestCertificateDataFromApplianceState),
            typeof(IRequestNetworkListFromApplianceState), typeof(IAskUserToSelectWiFiFromListState), typeof(IAskUserForWiFiPasswordState),
            typeof(ISendWiFiInfoToApplianceState), typeof(IGenerateAndSendCloudPasswordToApplianceState), typeof(IDisconnectFromApplianceState),
            typeof(IAppReconnectsToInternetState), typeof(IAskUserForApplianceNameState), typeof(IAppRegistersApplianceInCloudState),
            typeof(IFetchAppliancesState), typeof(IHimalayaInformationalStepsState),
        };

        private static readonly Type[] RobotPath =
        {
            typeof(IShowPreSetupGoodToKnowState), typeof(IShowPreSetupInfoState), typeof(IScanBarcodeState), typeof(ICheckForExistingApplianceNameState),
            typeof(IInformUserConnectingToApplianceState), typeof(IConnectToApplianceState), typeof(IConnectionToApplianceSuccessfulState),
            typeof(ISendLocalAppliancePasswordState), typeof(ISendTimeZoneToApplianceState), typeof(IRequestCertificateDataFromApplianceState),
            typeof(IRequestNetworkListFromApplianceState), typeof(IAskUserToSelectWiFiFromListState), typeof(IAskUserForWiFiPasswordState),
            typeof(ISendWiFiInfoToApplianceState), typeof(IAskUserForApplianceNameState), typeof(ISendRobotNameState), typeof(IDisconnectFromApplianceState),
            typeof(IAppReconnectsToInternetState), typeof(IAppRegistersApplianceInCloudState), typeof(IRobotDoneState), typeof(IRobotInformationalStepsState),
        };

        [Theory]
        [InlineData("Aspen")]
        [InlineData("Himalaya")]
        [InlineData("Robot")]
        public void NextStates_LeadFromTheStartToTheInformationalSteps(string flow)
        {
            var configuration = Flow(flow);
            var path = new List<Type>();
            for (var state = configuration.GetStartState(); state != null && path.Count < 100; state = configuration.GetNextState(state, StateStatus.NextState))
            {
                path.Add(state);
            }

            var expected = flow switch
            {
                "Aspen" => PurifierPath.ToList(),
                "Himalaya" => PurifierPath.Take(2).Append(typeof(IScanBarcodeInstructionsState)).Concat(PurifierPath.Skip(2).Take(2))
                              .Append(typeof(IHimalayaPlugInState)).Concat(PurifierPath.Skip(4)).ToList(),
                _ => RobotPath.ToList(),
            };
            Assert.Equal(expected, path);
            // Every state a transition names must be in the graph, or the machine cannot look it up.
            var graph = configuration.GetStateConfig();
            var missing = graph.SelectMany(s => s.Value.Values.Where(t => t != null && typeof(IState).IsAssignableFrom(t) && !graph.ContainsKey(t)).Select(t => $"{s.Key.Name} -> {t.Name}"));
            Assert.Empty(missing);
        }

        [Theory]
        [InlineData("Robot", typeof(IConnectToApplianceState), StateStatus.Error, typeof(IConnectionToApplianceFailedState))]
        [InlineData("Robot", typeof(IAskUserToSwitchNetworkState), StateStatus.AltNextState, typeof(IAskUserToResetRobotState))]
        [InlineData("Robot", typeof(IAskUserToResetRobotState), StateStatus.NextState, typeof(IShowPreSetupGoodToKnowState))]
        [InlineData("Aspen", typeof(IScanBarcodeState), StateStatus.AltRightState, typeof(IScanBarcodeCameraDisabledState))]
        [InlineData("Aspen", typeof(IAskUserToPairApplianceState), StateStatus.AltNextState, typeof(ISetupFailedErrorState))]
        [InlineData("Aspen", typeof(IAppRegistersApplianceInCloudState), StateStatus.Error, typeof(ISetupFailedErrorState))]
        [InlineData("Himalaya", typeof(IShowPreSetupGoodToKnowState), StateStatus.PrevState, typeof(IStartProductSetupViewModel))]
        [InlineData("Himalaya", typeof(IAskUserForWiFiPasswordState), StateStatus.Exit, typeof(IBottomNavigationViewModel))]
        public void Transitions_ForRetryBackErrorAndExit(string flow, Type state, StateStatus status, Type expected) =>
            Assert.Equal(expected, Flow(flow).GetNextState(state, status));
    }
}
