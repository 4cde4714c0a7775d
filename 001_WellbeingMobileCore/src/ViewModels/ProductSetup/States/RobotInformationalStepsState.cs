/*
 * Informational screen state for robot setup that holds the appliance model for its view and
 * always ends setup when executed. The state machine supplies ApplianceModel through SetStateData,
 * and OnActivated copies it into DeviceModel before the base activation runs.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// ProductSetupAppliance State Indicating the Informational Steps State
    /// </summary>
    public class RobotInformationalStepsState : StateBaseViewModel, IRobotInformationalStepsState
    {
        private ApplianceModel _applianceModel;
        private readonly IList<StateStatus> _possibleStatuses;

        public override IList<StateStatus> PossibleStatuses => _possibleStatuses;
        /// <summary>
        /// Setup the state
        /// </summary>
        public RobotInformationalStepsState() : base(StateOptions.None)
        {
            FriendlyName = $"Onboarding Robot Informational Steps";
            _possibleStatuses = new List<StateStatus>()
            {
                StateStatus.Exit
            };
        }
        #region IState

        /// <inheritdoc/>
        public override Task<StateStatus> Execute()
        {
            // Returns Exit immediately without reading any navigation flag, which matches Exit
            // being the only listed possible status.
            return Task.FromResult(StateStatus.Exit);
        }

        /// <inheritdoc/>
        public override List<StateDataKey> GetDataDependencies()
        {
            return new List<StateDataKey>()
            {
                StateDataKey.ApplianceModel,
            };
        }

        /// <inheritdoc/>
        public override void SetStateData(StateDataKey key, object data)
        {
            switch (key)
            {
                case StateDataKey.ApplianceModel:
                    // Stored until OnActivated; any other key throws an ArgumentException.
                    _applianceModel = data.AsEnum<ApplianceModel>();
                    break;
                default:
                    throw new System.ArgumentException($"Unexpected data: {key}");
            }
        }
        #endregion

        #region IStateViewModel
        /// <inheritdoc/>
        public override void OnActivated()
        {
            // Copied on each activation, so the view sees the latest model passed to SetStateData.
            DeviceModel = _applianceModel;
            base.OnActivated();
        }
        #endregion
    }
}
