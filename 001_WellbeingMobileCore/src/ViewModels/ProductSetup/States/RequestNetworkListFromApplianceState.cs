/*
 * Asks the appliance, over its binary protocol, for the Wi-Fi networks it can see and passes their
 * names on under ApplianceWiFis. Execute sends a header-only GET_NETWORKS_LIST message, awaits a
 * NETWORKS_LIST reply and converts each blob in that reply into a string. The same class serves
 * both the first request and a refresh, since it implements both interfaces. Each call to Execute
 * rebuilds the list from scratch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models.OsirisBinaryProtocol;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// ProductSetupAppliance Request Network List From Appliance
    /// </summary>
    public class RequestNetworkListFromApplianceState : StateBase, IRequestNetworkListFromApplianceState, IRequestRefreshNetworkListFromApplianceState
    {
        #region Fields
        private readonly IApplianceService _applianceService;
        private List<string> _applianceWiFis;
        private IList<StateStatus> _possibleStatuses;

        #endregion
        #region Props

        /// <inheritdoc/>
        public override IList<StateStatus> PossibleStatuses => _possibleStatuses;
        #endregion

        #region Constructor

        /// <summary>
        /// Setup the state
        /// </summary>
        public RequestNetworkListFromApplianceState(IApplianceService anApplianceService) : base(StateOptions.SuppressNoInternetNotification)
        {
            FriendlyName = $"{L10NConstants.Onboarding} Request Network List From Appliance State";
            _applianceService = anApplianceService;
            _possibleStatuses = new List<StateStatus>()
            {
                StateStatus.NextState,
                StateStatus.Error
            };
        }
        #endregion

        #region IState

        /// <inheritdoc/>
        public override async Task<StateStatus> Execute()
        {
            try
            {
                // Cleared first, so that if the request fails GetStateData hands on null rather
                // than the list from an earlier run.
                _applianceWiFis = null;
                OBPMessageHeaderOnly networkListRequest = new OBPMessageHeaderOnly(OBPMessageKind.GET_NETWORKS_LIST);
                OBPMessageStringBlobMap<OBPBlob> response = await _applianceService.SendAwaitResponse<OBPMessageStringBlobMap<OBPBlob>>(networkListRequest, OBPMessageKind.NETWORKS_LIST);
                // Entries are ordered by key using the default string comparison, so the list
                // follows key order, not the order of the network names.
                IOrderedEnumerable<string> retreivedKeys = response.Keys.OrderBy(s => s);
                _applianceWiFis = new List<string>();
                foreach (string key in retreivedKeys)
                {
                    OBPBlob ssid = response[key];
                    // ToString on each blob gives the network name that is added to the list.
                    _applianceWiFis.Add(ssid.ToString());
                }
            }
            catch (Exception)
            {
                // Any exception from sending, waiting or reading the reply returns Error, with no
                // logging.
                return StateStatus.Error;
            }

            return StateStatus.NextState;
        }

        /// <inheritdoc/>
        public override Dictionary<StateDataKey, object> GetStateData()
        {
            return new Dictionary<StateDataKey, object>()
            {
                { StateDataKey.ApplianceWiFis, _applianceWiFis}
            };
        }
        #endregion
    }
}
