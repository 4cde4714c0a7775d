/*
 * Shows the press-and-hold pairing instructions for an air purifier and waits until the user
 * confirms, goes back or exits. Title and instructions are resolved once in the constructor. The
 * model arrives through SetStateData, which also works out whether it is a PureA9 for the view,
 * and OnActivated hands the model to DeviceModel. Execute returns NoChange until one of the view's
 * flags is set.
 */
using Autofac;
using ConfigCat.Client;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class ConfirmPairingModeState : StateBaseViewModel, IConfirmPairingModeState
    {
        #region Fields

        /// <summary>
        /// Model stored here for OnActivated to assign to DeviceModel.
        /// </summary>
        private ApplianceModel _applianceModel;
        private readonly ILanguageService _languageService;

        private IList<StateStatus> _possibleStatuses;

        #endregion Fields

        #region Properties

        public override IList<StateStatus> PossibleStatuses {
            get { return _possibleStatuses; }
        }

        /// <summary>
        /// True only for PureA9, and it reflects the last model received through SetStateData.
        /// </summary>
        public bool IsPureA9 { get; private set; }

        public string Title { get; private set; }

        public string Instructions { get; private set; }

        #endregion Properties

        #region Constructors

        public ConfirmPairingModeState(ILanguageService languageService) : base(StateOptions.None)
        {
            FriendlyName = "Onboarding Set Purifier In Pairing Mode";

            _languageService = languageService;
            // Execute never returns AltNextState, which matches this list.
            _possibleStatuses = new List<StateStatus>() { StateStatus.NextState, StateStatus.PrevState, StateStatus.Exit };

            Title = _languageService.GetResourceString(StringKey.ProductSetupAirPressAndHoldHeader);
            Instructions = _languageService.GetResourceString(StringKey.ProductSetupAirPressAndHoldBody);
        }

        #endregion Constructors

        #region Public Methods

        public override Task<StateStatus> Execute()
        {
            StateStatus state = StateStatus.NoChange;
            // Exit is checked first, so it wins even if back or next was also requested.
            if (ExitSetup)
            {
                state = StateStatus.Exit;
            }
            else if (GoToPreviousState)
            {
                state = StateStatus.PrevState;
            }
            //If user goes next, we've stored the variable GoToNextState to true in the ViewModel in response to Next
            //If user does something other than press next, we need to stay in this state.
            else if (GoToNextState)
            {
                state = StateStatus.NextState;
            }

            return Task.FromResult(state);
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
                    // Example: PureA7 gives false and PureA9 gives true.
                    IsPureA9 = data.AsEnum<ApplianceModel>() == ApplianceModel.PureA9;
                    break;

                default:
                    // Any key other than ApplianceModel is rejected.
                    throw new System.ArgumentException(string.Format("Unexpected data: {0}", key));
            }
        }

        public override void OnActivated()
        {
            // DeviceModel is set before the base activation, so it already holds this appliance's
            // model at that point.
            DeviceModel = _applianceModel;
            base.OnActivated();
        }

        #endregion Public Methods
    }
}
