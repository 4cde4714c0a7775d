/*
 * Configures an ErrorToUserState screen with the appliance-authentication-problem title and body,
 * a continue button and a support contact button. The list it returns through PossibleStatuses
 * holds Next, Prev, Error and Exit.
 */
using System.Collections.Generic;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class RequestCertificateDataFromApplianceErrorState : ErrorToUserState, IRequestCertificateDataFromApplianceErrorState
    {
        /// <summary>
        /// The list is readonly and assigned once in the constructor, and it replaces the base's
        /// NextState-only list.
        /// </summary>
        private readonly IList<StateStatus> _possibleStatuses;
        public override IList<StateStatus> PossibleStatuses
        {
            get
            {
                return _possibleStatuses;
            }
        }
        public RequestCertificateDataFromApplianceErrorState()
        {
            FriendlyName = "Onboarding Appliance Authentication Error";
            _possibleStatuses = new List<StateStatus>()
            {
                StateStatus.NextState,
                StateStatus.PrevState,
                StateStatus.Error,
                StateStatus.Exit
            };
            Title = StringKey.ErrorApplianceAuthProblemHeader;
            Body = StringKey.ErrorApplianceAuthProblemBody;
            NextButtonText = StringKey.ContinueButton;
            ContactButtonText = StringKey.ProfileSytavioSupport;
            // ShowNextButton is not set here, so it keeps the true value given by the base
            // constructor.
            ShowContactButton = true;
        }
    }
}
