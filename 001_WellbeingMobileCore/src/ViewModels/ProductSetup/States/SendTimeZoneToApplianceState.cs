/*
 * Setup step that asks the appliance service to send the time-zone setting to the appliance, with
 * the no-internet notification suppressed; a thrown exception becomes Error and success becomes
 * NextState.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class SendTimeZoneToApplianceState : StateBase, ISendTimeZoneToApplianceState
    {
        private readonly IApplianceService _applianceService;
        private IList<StateStatus> _possibleStatuses;

        public override IList<StateStatus> PossibleStatuses => _possibleStatuses;

        public SendTimeZoneToApplianceState(IApplianceService anApplianceService)
            : base(StateOptions.SuppressNoInternetNotification)
        {
            FriendlyName = "Onboarding Send TimeZone To Appliance State";

            _applianceService = anApplianceService;
            _possibleStatuses = new List<StateStatus>()
            {
                StateStatus.NextState,
                StateStatus.Error
            };
        }

        public override async Task<StateStatus> Execute()
        {
            // The call takes no input from this state, and no state data is read or produced.
            try
            {
                await _applianceService.SendSetTimeZone();
            }
            catch (Exception)
            {
                return StateStatus.Error;
            }

            return StateStatus.NextState;
        }
    }
}
