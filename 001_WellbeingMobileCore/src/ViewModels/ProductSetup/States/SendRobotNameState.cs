/*
 * Setup step that sends the appliance name, received as ApplianceName through SetStateData, to the
 * appliance. Failures are swallowed, so Execute always returns NextState, the only status this
 * state lists.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class SendRobotNameState : StateBase, ISendRobotNameState
    {
        private readonly IApplianceService _applianceService;
        private string _applianceName;
        private IList<StateStatus> _possibleStatuses;

        public override IList<StateStatus> PossibleStatuses => _possibleStatuses;

        public SendRobotNameState(IApplianceService anApplianceService)
            : base (StateOptions.SuppressNoInternetNotification)
        {
            FriendlyName = "Onboarding Send Robot Name State";

            _applianceService = anApplianceService;
            _possibleStatuses = new List<StateStatus>() { StateStatus.NextState };
        }

        public override async Task<StateStatus> Execute()
        {
            try
            {
                // _applianceName is null if SetStateData has not supplied a name before Execute
                // runs.
                await _applianceService.SetRobotName(_applianceName);
            }
            catch (Exception)
            {
                // Just ignore the error as the state above would have executed already so better have progress with the other states
            }

            return StateStatus.NextState;
        }

        public override List<StateDataKey> GetDataDependencies()
        {
            return new List<StateDataKey> {StateDataKey.ApplianceName };
        }

        /// <summary>
        /// Only ApplianceName is accepted and any other key throws ArgumentException. The value is
        /// stored through ToString, so a null value throws NullReferenceException.
        /// </summary>
        public override void SetStateData(StateDataKey key, object data)
        {
            switch(key)
            {
                case StateDataKey.ApplianceName:
                    _applianceName = data.ToString();
                    break;
                default:
                    throw new ArgumentException($"Unexpected data: {key}");
            }
        }
    }
}
