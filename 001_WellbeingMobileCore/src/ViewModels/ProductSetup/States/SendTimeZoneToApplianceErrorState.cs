/*
 * Configures an ErrorToUserState screen with the unknown-time-zone header and body, a continue
 * button and a support contact button. The PossibleStatuses it returns are Next, Prev, Error and
 * Exit.
 */
using System.Collections.Generic;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class SendTimeZoneToApplianceErrorState : ErrorToUserState, ISendTimeZoneToApplianceErrorState
    {
        /// <summary>
        /// This is assigned once in the constructor and shadows the base's NextState-only list.
        /// </summary>
        private readonly IList<StateStatus> _possibleStatuses;
        public override IList<StateStatus> PossibleStatuses
        {
            get
            {
                return _possibleStatuses;
            }
        }

        public SendTimeZoneToApplianceErrorState()
        {
            FriendlyName = "Onboarding Time Zone Error";
            _possibleStatuses = new List<StateStatus>()
            {
                StateStatus.NextState,
                StateStatus.PrevState,
                StateStatus.Error,
                StateStatus.Exit
            };

            Title = StringKey.ErrorUnknownTimeZoneHeader;
            Body = StringKey.ErrorUnknownTimeZoneBody;
            NextButtonText = StringKey.ContinueButton;
            ContactButtonText = StringKey.ProfileSytavioSupport;
            // ShowNextButton is left as the base constructor set it, which is true.
            ShowContactButton = true;
        }
    }
}
