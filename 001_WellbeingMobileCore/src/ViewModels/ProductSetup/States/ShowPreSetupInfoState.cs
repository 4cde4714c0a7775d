/*
 * Onboarding step shown before product setup starts: it displays model-specific heading and
 * instruction texts and, when the user moves forward, makes sure a cloud domain exists before
 * advancing. The state machine supplies the appliance model through SetStateData, which fills the
 * texts. Execute then turns the user's exit, back or next choice into a StateStatus.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Domains;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class ShowPreSetupInfoState : StateBaseViewModel, IShowPreSetupInfoState
    {
        private readonly ICloudDomainManagerService _cloudDomainManagerService;
        private readonly ILanguageService languageService;

        /// <summary>
        /// These are the three transitions this state can report. Execute may also return NoChange
        /// when no choice has been made.
        /// </summary>
        private readonly IList<StateStatus> _possibleStatuses;
        private bool _isLoading;

        public ShowPreSetupInfoState(ICloudDomainManagerService aCloudDomainManagerService, ILanguageService languageService) : base(StateOptions.None)
        {
            FriendlyName = "Onboarding Show info before starting";
            _cloudDomainManagerService = aCloudDomainManagerService;
            this.languageService = languageService;

            _possibleStatuses = new List<StateStatus>
            {
                StateStatus.NextState,
                StateStatus.PrevState,
                StateStatus.Exit
            };
        }

        public ApplianceModel ApplianceModel { get; private set; }

        public string Heading { get; private set; }
        public string Instructions { get; private set; }

        public string NextButtonTitle { get; private set; }

        public override IList<StateStatus> PossibleStatuses => _possibleStatuses;

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Flags are checked in a fixed priority, exit over back over next, so only one transition
        /// is reported per call.
        /// </summary>
        public override async Task<StateStatus> Execute()
        {
            var returnState = StateStatus.NoChange;

            if (ExitSetup)
            {
                returnState = StateStatus.Exit;
            }
            else if (GoToPreviousState)
            {
                returnState = StateStatus.PrevState;
            }
            else if (GoToNextState)
            {
                // IsLoading brackets the cloud calls so a bound view can show progress while they
                // run.
                IsLoading = true;
                var response = await _cloudDomainManagerService.GetDomain();

                // When fetching the domain fails, a domain is created. The state moves to
                // NextState whatever CreateDomain returns.
                if (!response.Success)
                {
                    await _cloudDomainManagerService.CreateDomain();
                }

                returnState = StateStatus.NextState;
                IsLoading = false;
            }

            return returnState;
        }

        public override List<StateDataKey> GetDataDependencies()
        {
            return new List<StateDataKey>
            {
                StateDataKey.ApplianceModel
            };
        }

        public override void SetStateData(StateDataKey key, object data)
        {
            // ApplianceModel is the only key accepted, matching GetDataDependencies. Any other key
            // throws ArgumentException.
            ApplianceModel = key switch
            {
                StateDataKey.ApplianceModel => data.AsEnum<ApplianceModel>(),
                _ => throw new ArgumentException($"Unexpected data: {key}")
            };

            // A5 and A7 share the remove-panel heading, A9 shows the unplug heading, and I9 is the
            // only model given body instructions. Any other model leaves Heading and Instructions
            // as they were.
            switch (ApplianceModel)
            {
                case ApplianceModel.PureA5
                or ApplianceModel.PureA7:
                    Heading = languageService.GetResourceString(StringKey.ProductSetupAirA7RemovePanel);
                    Instructions = string.Empty;
                    break;

                case ApplianceModel.PureA9:
                    Heading = languageService.GetResourceString(StringKey.ProductSetupUnplugHeader);
                    Instructions = string.Empty;
                    break;

                case ApplianceModel.PureI9:
                    Heading = languageService.GetResourceString(StringKey.ProductSetupSurfaceStartPairingHeader);
                    Instructions = languageService.GetResourceString(StringKey.ProductSetupSurfaceStartPairingBody);
                    break;
            }

            // The button title is set for every model, including those matched by no case above.
            NextButtonTitle = languageService.GetResourceString(StringKey.NextButton);
        }

        public override void OnActivated()
        {
            // DeviceModel is assigned before the base call, so it already holds the current model
            // when base activation runs.
            DeviceModel = ApplianceModel;
            base.OnActivated();
        }
    }
}
