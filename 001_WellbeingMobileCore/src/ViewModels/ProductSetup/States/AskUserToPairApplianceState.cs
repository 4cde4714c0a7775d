/*
 * Offers the user another try at pairing the appliance, as a setup step with two forward paths.
 * SetStateData stores the appliance model. OnLoaded copies that model into DeviceModel and
 * resolves the heading, instruction and button texts for it through the language service. Execute
 * maps the exit, back, next and alternative-next requests to a StateStatus.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Common.StateMachine.Base;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
	public class AskUserToPairApplianceState : StateBaseViewModel, IAskUserToPairApplianceState
	{
		IList<StateStatus> possibleStatuses;

		readonly ILanguageService _languageService;

		public ApplianceModel ApplianceModel { get; private set; }

		public string Heading { get; private set; }
		
		public string InstructionStep1 { get; private set; }
		
		public string InstructionStep2 { get; private set; }
		
		public string InstructionStep3 { get; private set; }
		
		public string InstructionGeneral { get; private set; }
		
		public string NextButtonText { get; private set; }

		public string AltNextButtonText { get; private set; }
		
		public override IList<StateStatus> PossibleStatuses
		{
			get { return possibleStatuses; }
		}

		public AskUserToPairApplianceState(ILanguageService languageService) : base(StateOptions.SuppressNoInternetNotification)
		{
			FriendlyName = "Onboarding Ask User To Re-Pair Appliance";
			possibleStatuses = new List<StateStatus>
			{
				StateStatus.NextState,
				StateStatus.AltNextState,
				StateStatus.PrevState,
				StateStatus.Exit
			};
			_languageService = languageService;
		}

		public override Task<StateStatus> Execute()
		{
			if (ExitSetup)
			{
				return Task.FromResult(StateStatus.Exit);
			}

			if (GoToPreviousState)
			{
				return Task.FromResult(StateStatus.PrevState);
			}

			// The flags are checked in the order exit, back, next, alternative next, so if several
			// are set the first one wins. With none set, the step stays put with NoChange.
			if (GoToNextState)
			{
				return Task.FromResult(StateStatus.NextState);
			}
			
			if (GoToAltNextState)
			{
				return Task.FromResult(StateStatus.AltNextState);
			}

			return Task.FromResult(StateStatus.NoChange);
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
					ApplianceModel = data.AsEnum<ApplianceModel>();
					break;
				
				default:
					throw new System.ArgumentException($"Unexpected data: {key}");
			}
		}

		public override void OnLoaded()
		{
			DeviceModel = ApplianceModel;
			// Every model except PureI9 gets the pairing-mode error text with three numbered
			// steps. Yes becomes the next-button text and No the alternative-next text.
			if (DeviceModel != ApplianceModel.PureI9)
			{
				Heading = _languageService.GetResourceString(StringKey.ErrorPairingModeHeader);
				InstructionStep1 = _languageService.GetResourceString(StringKey.ErrorPairingModeBody1);
				InstructionStep2 = _languageService.GetResourceString(StringKey.ErrorPairingModeBody2);
				InstructionStep3 = _languageService.GetResourceString(StringKey.ErrorPairingModeBody3);
				InstructionGeneral = _languageService.GetResourceString(StringKey.ErrorPairingModeBody);
				NextButtonText = _languageService.GetResourceString(StringKey.YesButton);
				AltNextButtonText = _languageService.GetResourceString(StringKey.NoButton);
			}
			else
			{
				// PureI9 gets a start-pairing heading with try-again and connect-manually buttons.
				// InstructionStep1 to 3 are not assigned in this branch and keep their earlier
				// values, which are null on a first load.
				Heading = _languageService.GetResourceString(StringKey.ProductSetupSurfaceStartPairingHeader);
				InstructionGeneral = _languageService.GetResourceString(StringKey.ProductSetupSurfaceStartPairingBody);
				NextButtonText = _languageService.GetResourceString(StringKey.TryAgainButton);
				AltNextButtonText = _languageService.GetResourceString(StringKey.ProductSetupConnectManuallyButton);
			}
			
			// All texts are set before the base load logic runs.
			base.OnLoaded();
		}
	}
}
