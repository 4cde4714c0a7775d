/*
 * Configures an ErrorToUserState screen with the generic something-went-wrong title and body, a
 * continue button and a support contact button. The base constructor runs first, so the values set
 * here replace its placeholders and defaults. The screen lists Next, Prev, Error and Exit as its
 * possible statuses.
 */
using System.Collections.Generic;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class GenerateAndSendCloudPasswordToApplianceErrorState : ErrorToUserState, IGenerateAndSendCloudPasswordToApplianceErrorState
    {
        /// <summary>
        /// This list is returned by the PossibleStatuses override in place of the base's
        /// NextState-only list.
        /// </summary>
        private IList<StateStatus> possibleStatuses;
        public override IList<StateStatus> PossibleStatuses
        {
            get
            {
                return possibleStatuses;
            }
        }

        public GenerateAndSendCloudPasswordToApplianceErrorState()
        {
            FriendlyName = "Onboarding Generate And Send Cloud Password To Appliance Error";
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
            // ShowNextButton is already true from the base constructor; here it is set again.
            ShowNextButton = true;
            ShowContactButton = true;
        }
    }
}
