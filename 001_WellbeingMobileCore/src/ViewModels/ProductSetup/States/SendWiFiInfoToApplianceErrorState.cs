/*
 * Configures an ErrorToUserState screen with the could-not-connect header and network body, and a
 * support contact button. Its next button is labelled try-again instead of continue. The
 * PossibleStatuses it returns are Next, Prev, Error and Exit.
 */
using System.Collections.Generic;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class SendWiFiInfoToApplianceErrorState : ErrorToUserState, ISendWiFiInfoToApplianceErrorState
    {
        /// <summary>
        /// The PossibleStatuses override returns this list in place of the base's NextState-only
        /// list.
        /// </summary>
        private IList<StateStatus> possibleStatuses;
        public override IList<StateStatus> PossibleStatuses
        {
            get
            {
                return possibleStatuses;
            }
        }

        public SendWiFiInfoToApplianceErrorState()
        {
            FriendlyName = "Onboarding Send WiFi Info To Appliance Error";
            possibleStatuses = new List<StateStatus>()
            {
                StateStatus.NextState,
                StateStatus.PrevState,
                StateStatus.Error,
                StateStatus.Exit
            };
            Title = StringKey.ErrorCouldNotConnectHeader;
            Body = StringKey.ErrorCouldNotConnectToNetworkAirBody;
            // This replaces the base's default NextButton label.
            NextButtonText = StringKey.TryAgainButton;
            ContactButtonText = StringKey.ProfileSytavioSupport;
            ShowNextButton = true;
            ShowContactButton = true;
        }
    }
}
