/*
 * Error screen shown when setup fails, offering a try-again button and a support contact button.
 * Before the shared user-error handling runs, Execute leaves the unprotected Wi-Fi network,
 * releases its network resources, and waits for a Wi-Fi connection. The outcome chosen on the
 * screen comes from base.Execute, which the method returns unchanged.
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
    public class SetupFailedErrorState : ErrorToUserState, ISetupFailedErrorState
    {
        private readonly IConnectToWifiNetwork _connectToWifiNetwork;
        private readonly IConnectivityWrapper _connectivityWrapper;

        private IList<StateStatus> possibleStatuses;

        public override IList<StateStatus> PossibleStatuses => possibleStatuses;

        public SetupFailedErrorState(IConnectToWifiNetwork connectToWifiNetwork, IConnectivityWrapper connectivityWrapper)
        {
            FriendlyName = "Onboarding Setup Failed Error";

            _connectToWifiNetwork = connectToWifiNetwork;
            _connectivityWrapper = connectivityWrapper;

            possibleStatuses = new List<StateStatus>
            {
                StateStatus.NextState,
                StateStatus.PrevState,
                StateStatus.Error,
                StateStatus.Exit
            };

            // Texts and button flags are fixed in the constructor and do not change between runs
            // of Execute.
            Title = StringKey.ErrorSetUpFailedHeader;
            Body = StringKey.ErrorSetUpFailedBody;
            NextButtonText = StringKey.TryAgainButton;
            ContactButtonText = StringKey.ProfileSytavioSupport;

            ShowNextButton = true;
            ShowContactButton = true;
        }

        public override async Task<StateStatus> Execute()
        {
            // Awaited in sequence: the disconnect completes before the Wi-Fi wait starts. The
            // wait's outcome is not checked, so base.Execute runs whether or not a connection
            // appeared.
            await _connectToWifiNetwork.DisconnectFromUnprotectedWifiAndReleaseNetworkResources(true).ConfigureAwait(true);
            await _connectivityWrapper.WaitForWiFiConnection(true, 5000).ConfigureAwait(true);

            return await base.Execute().ConfigureAwait(true);
        }
    }
}
