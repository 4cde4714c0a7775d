/*
 * Setup step that asks the appliance service to set the local appliance password, with the
 * no-internet notification suppressed; it reports Error if the call throws and NextState
 * otherwise.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class SendLocalAppliancePasswordState : StateBase, ISendLocalAppliancePasswordState
    {
        private readonly IApplianceService _applianceService;
        private IList<StateStatus> _possibleStatuses;

        public override IList<StateStatus> PossibleStatuses => _possibleStatuses;

        public SendLocalAppliancePasswordState(IApplianceService anApplianceService)
            : base(StateOptions.SuppressNoInternetNotification)
        {
            FriendlyName = "Onboarding Send Local Appliance Password State";

            _applianceService = anApplianceService;
            _possibleStatuses = new List<StateStatus>()
            {
                StateStatus.NextState,
                StateStatus.Error
            };
        }

        public override async Task<StateStatus> Execute()
        {
            // Any exception, whatever its type, becomes the Error status instead of reaching the
            // state machine.
            try
            {
                await _applianceService.SetLocalAppliancePassword();
            }
            catch (Exception)
            {
                return StateStatus.Error;
            }

            return StateStatus.NextState;
        }
    }
}
