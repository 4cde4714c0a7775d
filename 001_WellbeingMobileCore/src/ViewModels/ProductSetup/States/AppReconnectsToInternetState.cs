/*
 * Checks that the phone has internet access again after appliance setup. It first waits for a
 * Wi-Fi connection, then reports NextState if the internet can be reached and Error if not. It
 * accepts the certificate data and Wi-Fi name as inputs and keeps the certificate's SSID and the
 * name, but Execute reads neither.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models.Cloud.Domains;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class AppReconnectsToInternetState : StateBase, IAppReconnectsToInternetState
    {
        readonly IConnectToWifiNetwork _connectToWifiNetwork;
        readonly IConnectivityWrapper _connectivityWrapper;
        string _applianceSSID;
        string _wifiName;

        readonly IList<StateStatus> _possibleStatuses;
        public override IList<StateStatus> PossibleStatuses => _possibleStatuses;

        public AppReconnectsToInternetState(IConnectToWifiNetwork aConnectToWifiNetwork, IConnectivityWrapper connectivityWrapper) : base(StateOptions.None)
        {
            FriendlyName = "Onboarding App Reconnects To Internet State";
            _connectToWifiNetwork = aConnectToWifiNetwork;
            _connectivityWrapper = connectivityWrapper;
            // These two statuses must each have a segue in the configuration, as checked by
            // StateMachineViewModel.
            _possibleStatuses = new List<StateStatus> { StateStatus.NextState, StateStatus.Error };
        }

        public override List<StateDataKey> GetDataDependencies()
        {
            return new List<StateDataKey> { StateDataKey.CertificateThumbprint, StateDataKey.WiFiName };
        }

        /// <summary>
        /// A key outside the two declared dependencies throws an ArgumentException. A
        /// CertificateThumbprint value must be CertificateData, or the cast throws.
        /// </summary>
        public override void SetStateData(StateDataKey key, object data)
        {
            switch (key)
            {
                case StateDataKey.CertificateThumbprint:
                    _applianceSSID = ((CertificateData)data).SSID;
                    break;

                case StateDataKey.WiFiName:
                    _wifiName = data.ToString();
                    break;

                default:
                    throw new System.ArgumentException($"Unexpected data: {key}");
            }
        }

        public override async Task<StateStatus> Execute()
        {
            // The result of the wait is not used; only the internet check below decides between
            // NextState and Error.
            await _connectivityWrapper.WaitForWiFiConnection(true, 5000).ConfigureAwait(true);
            if (await _connectToWifiNetwork.IsConnectedToInternet())
               return StateStatus.NextState;

            return StateStatus.Error;
        }
    }
}
