/*
 * Instruction screen asking the user to plug in the purifier. It does no work of its own and only
 * routes on the user's choice. Execute checks ExitSetup first, then GoToPreviousState, and
 * otherwise moves on with NextState. The appliance model arrives through SetStateData and is
 * copied into DeviceModel on activation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class HimalayaPlugInState : StateBaseViewModel, IHimalayaPlugInState
    {
        private ApplianceModel _applianceModel;
        private IList<StateStatus> _possibleStatuses;


        public override IList<StateStatus> PossibleStatuses => _possibleStatuses;

        public HimalayaPlugInState()
            : base(StateOptions.None)
        {
            FriendlyName = "Onboarding Plugin Purifier";

            _possibleStatuses = new List<StateStatus>
            {
                StateStatus.NextState,
                StateStatus.PrevState,
                StateStatus.Exit
            };
        }

        /// <summary>
        /// Returns already-completed tasks without awaiting anything. For example, with both
        /// ExitSetup and GoToPreviousState set, Exit is returned.
        /// </summary>
        public override Task<StateStatus> Execute()
        {
            if (ExitSetup)
            {
                return Task.FromResult(StateStatus.Exit);
            }
            else if (GoToPreviousState)
            {
                return Task.FromResult(StateStatus.PrevState);
            }
            else
                return Task.FromResult(StateStatus.NextState);
        }

        public override List<StateDataKey> GetDataDependencies()
        {
            return new List<StateDataKey> { StateDataKey.ApplianceModel };
        }

        public override void SetStateData(StateDataKey key, object data)
        {
            switch (key)
            {
                case StateDataKey.ApplianceModel:
                    _applianceModel = data.AsEnum<ApplianceModel>();
                    break;
                default:
                    // Any key other than ApplianceModel throws ArgumentException.
                    throw new ArgumentException($"Unexpected data: {key}");
            }
        }

        public override void OnActivated()
        {
            // Set before base.OnActivated, so the model for this appliance is in place when the
            // base code runs.
            DeviceModel = _applianceModel;
            base.OnActivated();
        }
    }
}
