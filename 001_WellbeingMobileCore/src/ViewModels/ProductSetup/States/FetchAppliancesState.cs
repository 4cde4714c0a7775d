/*
 * Refreshes the appliance list during onboarding and picks out the purifier model for the
 * appliance chosen earlier. The ApplianceID arrives through SetStateData. Execute fetches the
 * appliances and the web shop URLs, then looks that appliance up as a purifier. GetStateData
 * passes the model it found on under the HimalayaModel key. The state has a single outcome:
 * Execute reports NextState whether or not the fetch succeeds.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using static WellbeingMobile.Core.ViewModels.ApplianceControl.PurifierBase;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class FetchAppliancesState : StateBase, IFetchAppliancesState
    {
        private ApplianceID _applianceID;
        /// <summary>
        /// Keeps its previous value, which is its default before any successful lookup, when the
        /// lookup returns null or any step throws; GetStateData publishes it either way.
        /// </summary>
        private PurifierModel _purifierModel;
        private readonly IApplianceStateService _applianceService;
        private readonly ILoggerService _loggerService;
        private readonly IWebShopService _webShopService;
        private readonly IList<StateStatus> _possibleStatuses;

        public override IList<StateStatus> PossibleStatuses => _possibleStatuses;

        public FetchAppliancesState(IApplianceStateService applianceService, ILoggerService loggerService, IWebShopService webShopService) : base(StateOptions.None)
        {
            FriendlyName = "Onboarding Fetch Appliances State";

            _applianceService = applianceService;
            _loggerService = loggerService;
            _webShopService = webShopService;

            _possibleStatuses = new List<StateStatus>
            {
                StateStatus.NextState
            };
        }

        public override async Task<StateStatus> Execute()
        {
            // Any exception from the fetch or the lookup is logged and swallowed, so a failed
            // refresh never stops the flow and the state still advances.
            try
            {
                await _applianceService.FetchAppliances(false, true);
                _webShopService.FetchWebShopUrls();

                // Reads _applianceID, so SetStateData must have delivered it first. The lookup
                // runs only after the awaited fetch has completed.
                IPurifierBase purifier = _applianceService.GetPurifierAppliance(typeof(PurifierBase), _applianceID);
                if (purifier != null)
                    _purifierModel = purifier.Model;
            }
            catch (Exception ex)
            {
                _loggerService.LogError($"FetchAppliancesState.Execute: {ex}");
            }

            return StateStatus.NextState;
        }

        public override List<StateDataKey> GetDataDependencies()
        {
            return new List<StateDataKey>{ StateDataKey.ApplianceID };
        }

        public override void SetStateData(StateDataKey key, object data)
        {
            switch (key)
            {
                case StateDataKey.ApplianceID:
                    // This is a direct cast, so data that is not an ApplianceID throws instead of
                    // being ignored.
                    _applianceID = (ApplianceID)data;
                    break;
                default:
                    // Keys other than ApplianceID are rejected, matching the single dependency
                    // declared by GetDataDependencies.
                    throw new ArgumentException($"Unexpected data: {key}");
            }
        }

        public override Dictionary<StateDataKey, object> GetStateData()
        {
            return new Dictionary<StateDataKey, object>
            {
                {StateDataKey.HimalayaModel, _purifierModel}
            };
        }
    }
}
