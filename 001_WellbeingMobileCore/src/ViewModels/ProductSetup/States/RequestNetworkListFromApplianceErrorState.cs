/*
 * Configures an ErrorToUserState screen with the generic something-went-wrong title and body, a
 * continue button and a support contact button. The base constructor runs first, and its defaults
 * are overwritten here.
 */
using System.Collections.Generic;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class RequestNetworkListFromApplianceErrorState : ErrorToUserState, IRequestNetworkListFromApplianceErrorState
    {
        /// <summary>
        /// The PossibleStatuses override returns this list, which lists Next, Prev, Error and Exit
        /// instead of the base's single NextState.
        /// </summary>
        private IList<StateStatus> possibleStatuses;

        public override IList<StateStatus> PossibleStatuses
        {
            get
            {
                return possibleStatuses;
            }
        }

        public RequestNetworkListFromApplianceErrorState()
        {
            FriendlyName = "Onboarding Request Network List From Appliance Error";
            possibleStatuses = new List<StateStatus>()
            {
                StateStatus.NextState,
                StateStatus.PrevState,
                StateStatus.Error,
                StateStatus.Exit
            };
            Title = StringKey.ErrorSomethingWentWrongTitle;
            Body = StringKey.ErrorSomethingWentWrongBody;
            NextButtonText = StringKey.ContinueButton;
            ContactButtonText = StringKey.ProfileSytavioSupport;
            // This repeats the base constructor's true value for ShowNextButton.
            ShowNextButton = true;
            ShowContactButton = true;
        }
    }
}
