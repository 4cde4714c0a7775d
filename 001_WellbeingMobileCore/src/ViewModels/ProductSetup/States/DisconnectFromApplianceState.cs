/*
 * Ends the onboarding session with the appliance and releases the phone from the appliance's
 * network. Execute runs three steps in order, each inside its own try/catch that only logs. First
 * it sends a header-only disconnect message whose kind depends on the model, then it closes the
 * appliance connection, and finally it leaves the unprotected Wi-Fi and waits on the connectivity
 * wrapper. Because every failure is caught, later steps still run after an earlier one throws, and
 * Execute returns NextState, the only listed status. If ApplianceModel is not delivered before
 * Execute, _isPurifier stays false and the appliance message kind is used.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.OsirisBinaryProtocol;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class DisconnectFromApplianceState : StateBase, IDisconnectFromApplianceState
    {
        private readonly IApplianceService _applianceService;
        private readonly IConnectToWifiNetwork _connectToWifiNetwork;
        private readonly ILoggerService _loggerService;
        private readonly IConnectivityWrapper _connectivityWrapper;
        private IList<StateStatus> _possibleStatuses;
        /// <summary>
        /// This is set only in SetStateData. It selects which disconnect message kind Execute
        /// sends.
        /// </summary>
        private bool _isPurifier;
        private string _wifiName;
        private string _wifiPass;

        public override IList<StateStatus> PossibleStatuses
        {
            get
            {
                return _possibleStatuses;
            }
        }

        public DisconnectFromApplianceState(IApplianceService anApplianceService, 
                                            IConnectToWifiNetwork connectToWifiNetwork,
                                            ILoggerService loggerService,
                                            IConnectivityWrapper connectivityWrapper) : 
            base(StateOptions.SuppressNoInternetNotification)
        {
            FriendlyName = "Onboarding Disconnect From Appliance State";
            _applianceService = anApplianceService;
            _connectToWifiNetwork = connectToWifiNetwork;
            _loggerService = loggerService;
            _connectivityWrapper = connectivityWrapper;
            _possibleStatuses = new List<StateStatus>()
            {
                StateStatus.NextState
            };
        }

        public override async Task<StateStatus> Execute()
        {
            try
            {
                // For example, PureA7 selects PurifierDisconnectClient, while any non-Pure model
                // selects ApplianceDisconnectClient.
                OBPMessageKind messageKind = _isPurifier ? OBPMessageKind.PurifierDisconnectClient : OBPMessageKind.ApplianceDisconnectClient;
                // The message is sent before Disconnect below, while the appliance connection is
                // still open.
                await _applianceService.SendMessage(new OBPMessageHeaderOnly(messageKind));
            }
            catch (Exception ex)
            {
                _loggerService.LogException(ex);
            }

            try
            {
                // This runs even if sending the message threw, because that exception was caught
                // and logged above.
                _applianceService.Disconnect();
            }
            catch (Exception ex)
            {
                _loggerService.LogException(ex);
            }


            try
            {
                // Leaves the unprotected network first, passing true. It then waits on the
                // connectivity wrapper with false and 3_000 before the state finishes.
                await _connectToWifiNetwork.DisconnectFromUnprotectedWifiAndReleaseNetworkResources(true).ConfigureAwait(true);
                await _connectivityWrapper.WaitForWiFiConnection(false, 3_000).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                _loggerService.LogException(ex);
            }

            return StateStatus.NextState; // Even if there is an error loop, we just move on without exiting the setup flow
        }

        public override List<StateDataKey> GetDataDependencies()
        {
            return new List<StateDataKey>
            {
                StateDataKey.ApplianceModel,
                StateDataKey.WiFiName,
                StateDataKey.WiFiPassword
            };
        }

        /// <summary>
        /// Only the three declared keys are accepted; any other key throws ArgumentException. The
        /// Wi-Fi name and password are stored as plain strings.
        /// </summary>
        public override void SetStateData(StateDataKey key, object data)
        {
            switch (key)
            {
                case StateDataKey.ApplianceModel:
                    var model = data.AsEnum<ApplianceModel>();
                    _isPurifier = model == ApplianceModel.PureA5 || model == ApplianceModel.PureA7 || model == ApplianceModel.PureA9;
                    break;
                case StateDataKey.WiFiName:
                    this._wifiName = (string)data;
                    break;
                case StateDataKey.WiFiPassword:
                    this._wifiPass = (string)data;
                    break;
                default:
                    throw new System.ArgumentException($"Unexpected data: {key}");
            }
        }
    }
}
