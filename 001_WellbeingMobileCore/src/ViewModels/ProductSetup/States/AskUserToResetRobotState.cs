/*
 * Tells the user how to reset the robot and lets them start over, go back or leave setup. OnLoaded
 * fetches the heading, instructions and start-over button title from the language service. Execute
 * turns the user's request flags into a StateStatus.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Common.StateMachine.Base;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
	public class AskUserToResetRobotState : StateBaseViewModel, IAskUserToResetRobotState
	{
		readonly ILanguageService languageService;

		public string Heading { get; private set; }

		public string Instructions { get; private set; }

		public string StartOverButtonTitle { get; private set; }
			
        IList<StateStatus> _possibleStatuses;

		public override IList<StateStatus> PossibleStatuses
		{
			get { return _possibleStatuses; }

		}

		public AskUserToResetRobotState(ILanguageService languageService) : base(StateOptions.SuppressNoInternetNotification)
		{
			FriendlyName = "Onboarding Ask User To Reset Robot";

			this.languageService = languageService;
			_possibleStatuses = new List<StateStatus>
			{
				StateStatus.NextState,
				StateStatus.PrevState,
				StateStatus.Exit
			};
		}

		/// <summary>
		/// Exit is checked before back, and back before next; with no flag set the result is
		/// NoChange.
		/// </summary>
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

			if (GoToNextState)
			{
				return Task.FromResult(StateStatus.NextState);
			}

			return Task.FromResult(StateStatus.NoChange);
		}

		public override void OnLoaded()
		{
			// The texts are fetched again on each load and are in place before the base load logic
			// runs.
			Heading = languageService.GetResourceString(StringKey.RVCOnboardingResetRVCHeader);
			Instructions = languageService.GetResourceString(StringKey.RVCOnboardingResetRVCBody);
			StartOverButtonTitle = languageService.GetResourceString(StringKey.StartOverButton);
			base.OnLoaded();
		}
	}
}
