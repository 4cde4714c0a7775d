/*
 * Looks up the appliance in the cloud by its ID during Execute and, when the lookup works, passes
 * its stored name on under ApplianceName. The ID arrives through SetStateData and must be in place
 * before Execute. The state returns NextState whether or not the lookup worked.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Services.Cloud;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// This state queries the domain to see if there is already an appliance name associated with a given appliance ID.
    /// If there is, it stores this in the setup state data so that subsequent states can use it.
    /// </summary>
    public class CheckForExistingApplianceNameState : StateBase, ICheckForExistingApplianceNameState
    {
        private readonly ICloudDomainManagerService _cloudService;

        /// <summary>
        /// Stays at its default until SetStateData supplies it. A default ID keeps ApplianceName
        /// unset even when the lookup reports success.
        /// </summary>
        private ApplianceID _applianceID;

        private readonly IList<StateStatus> _possibleStatuses;

        public override IList<StateStatus> PossibleStatuses => _possibleStatuses;

        /// <summary>
        /// Stays null until a successful lookup with a non-default ID.
        /// </summary>
        public string ApplianceName { get; private set; } = null;

        #region Constructors

        public CheckForExistingApplianceNameState(ICloudDomainManagerService aCloudService) : base(StateOptions.None)
        {
            FriendlyName = "Onboarding Check For Existing Appliance Name State";
            _cloudService = aCloudService;

            _possibleStatuses = new List<StateStatus>() { StateStatus.NextState };
        }

        #endregion Constructors

        #region Public Methods

        public override List<StateDataKey> GetDataDependencies()
        {
            return new List<StateDataKey> { StateDataKey.ApplianceID };
        }

        public override void SetStateData(StateDataKey key, object data)
        {
            switch (key)
            {
                case StateDataKey.ApplianceID:
                    _applianceID = (ApplianceID)data;
                    break;

                default:
                    throw new System.ArgumentException(string.Format("Unexpected data: {0}", key));
            }
        }

        public async override Task<StateStatus> Execute()
        {
            var result = await _cloudService.GetAppliance(_applianceID);

            // Both a non-default ID and a successful result are needed. On failure, the name keeps
            // whatever value it already had.
            if (_applianceID != default(ApplianceID) && result.Success)
            {
                ApplianceName = result.Data.ApplianceName;
            }

            // The lookup outcome never blocks the flow, and NextState is the only status this
            // state lists.
            return StateStatus.NextState;
        }

        public override Dictionary<StateDataKey, object> GetStateData()
        {
            var data = new Dictionary<StateDataKey, object>();

            // A null or whitespace name adds no entry, so the returned dictionary is empty rather
            // than carrying a blank name.
            if (!string.IsNullOrWhiteSpace(ApplianceName))
            {
                data[StateDataKey.ApplianceName] = ApplianceName;
            }

            return data;
        }

        #endregion Public Methods
    }
}
