/*
 * Shows the error screen after connecting to the appliance failed, offering two answers plus back
 * and exit. SetStateData stores the model. OnLoaded copies the model to DeviceModel, picks a
 * description text by model, and fills the heading and the Yes and No button labels. Execute maps
 * the view's flags to a transition in fixed priority, and the Yes and No labels go to
 * NextButtonText and AltNextButtonText.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class ConnectionToApplianceFailedState : StateBaseViewModel, IConnectionToApplianceFailedState
    {
        private readonly ILanguageService languageService;
        private IList<StateStatus> possibleStatuses;

        #region Properties
        /// <summary>
        /// Readable by the view and set only through SetStateData.
        /// </summary>
        public ApplianceModel ApplianceModel { get; private set; }

        public string Heading { get; private set; }

        public string Instructions { get; private set; }

        public string NextButtonText { get; private set; }

        public string AltNextButtonText { get; private set; }
        #endregion Properties

        #region Constructor
        /// <summary>
        /// Passes SuppressNoInternetNotification to the base, as the Wi-Fi selection and
        /// switch-network states do.
        /// </summary>
        public ConnectionToApplianceFailedState(ILanguageService languageService) : base(StateOptions.SuppressNoInternetNotification)
        {
            FriendlyName = "Onboarding Connection To Appliance Hotspot Failed";

            this.languageService = languageService;

            possibleStatuses = new List<StateStatus> { StateStatus.NextState, StateStatus.AltNextState, StateStatus.PrevState, StateStatus.Exit };
        }
        #endregion Constructor

        #region Public Methods
        public override IList<StateStatus> PossibleStatuses {
            get { return possibleStatuses; }
        }

        public override Task<StateStatus> Execute()
        {
            // NoChange is kept when no flag is set. The checks run in the order exit, back, next,
            // alt-next, so exit wins when several flags are set.
            StateStatus nextState = StateStatus.NoChange;

            if (ExitSetup)
            {
                nextState = StateStatus.Exit;
            }
            else if (GoToPreviousState)
            {
                nextState = StateStatus.PrevState;
            }
            else if (GoToNextState)
            {
                nextState = StateStatus.NextState;
            }
            else if (GoToAltNextState)
            {
                nextState = StateStatus.AltNextState;
            }

            return Task.FromResult(nextState);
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
                    // Stored on the public property, which OnLoaded copies into DeviceModel.
                    ApplianceModel = data.AsEnum<ApplianceModel>();
                    break;

                default:
                    throw new System.ArgumentException(string.Format("Unexpected data: {0}", key));
            }
        }

        public override void OnLoaded()
        {
            DeviceModel = ApplianceModel;
            // The default description is used for any model not matched below.
            var descriptionKey = StringKey.ErrorCouldNotConnectAirBody;

            // Example: PureA9 keeps the default body, while PureI9 switches descriptionKey to the
            // flip-error body.
            if (DeviceModel == Models.Cloud.Appliances.ApplianceModel.PureI9)
            {
                descriptionKey = StringKey.RVCOnboardingFlipErrorBody;
            }

            Heading = languageService.GetResourceString(StringKey.ErrorCouldNotConnectHeader);
            Instructions = languageService.GetResourceString(descriptionKey);

            // The next action carries the Yes label and the alternative action carries the No
            // label.
            NextButtonText = languageService.GetResourceString(StringKey.YesButton);
            AltNextButtonText = languageService.GetResourceString(StringKey.NoButton);

            // The base OnLoaded is called last, after DeviceModel and every text are assigned.
            base.OnLoaded();
        } 
        #endregion Public Methods
    }
}
