/*
 * Error screen for an unknown appliance failure, showing an OK button and the contact button.
 * Execute first leaves the unprotected Wi-Fi network and releases its resources, then waits for a
 * Wi-Fi connection. Only then does it hand control to base.Execute, whose result it returns
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class UnknownErrorState : ErrorToUserState, IUnknownErrorState
    {
        private IList<StateStatus> _possibleStatuses;

        private readonly IConnectToWifiNetwork _connectToWifiNetwork;
        private readonly IConnectivityWrapper _connectivityWrapper;

        public override IList<StateStatus> PossibleStatuses => _possibleStatuses;

        public UnknownErrorState(IConnectToWifiNetwork connectToWifiNetwork, IConnectivityWrapper connectivityWrapper)
        {
            FriendlyName = "Onboarding Unknown Error";

            _connectToWifiNetwork = connectToWifiNetwork;
            _connectivityWrapper = connectivityWrapper;

            _possibleStatuses = new List<StateStatus>
            {
                StateStatus.NextState,
                StateStatus.PrevState,
                StateStatus.Error,
                StateStatus.Exit
            };

            // The next button reads OK, and the set of possible statuses is the same as in
            // SetupFailedErrorState.
            Title = StringKey.ErrorApplianceUnknownHeader;
            Body = StringKey.ErrorApplianceUnknownBody;
            NextButtonText = StringKey.OkButton;

            ShowNextButton = true;
            ShowContactButton = true;
        }

        public override async Task<StateStatus> Execute()
        {
            // Uses the same two-step network cleanup as SetupFailedErrorState. The disconnect
            // completes before the wait, and whatever the wait yields, base.Execute still runs.
            await _connectToWifiNetwork.DisconnectFromUnprotectedWifiAndReleaseNetworkResources(true).ConfigureAwait(true);
            await _connectivityWrapper.WaitForWiFiConnection(true, 5000).ConfigureAwait(true);

            return await base.Execute().ConfigureAwait(true);
        }
    }
}
