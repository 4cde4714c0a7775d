/*
 * Collects and validates a name for the appliance as one step of the setup state machine.
 * SetStateData feeds in the stored name and the appliance model. Execute turns the exit, back and
 * validity checks into a StateStatus. GetStateData passes the name on only once it is valid. The
 * appliance model also drives IsPurifier and is copied into DeviceModel when the state is
 * activated.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using MvvmMobile.Core.Attributes;

using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Common.StateMachine.Base;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
	public class AskUserForApplianceNameState : StateBaseViewModel, IAskUserForApplianceNameState
	{
		readonly ILanguageService _languageService;

		ApplianceModel _applianceModel;

		IList<StateStatus> _possibleStatuses;

		bool _isLoading;

		public string ApplianceNamePlaceholder { get; protected set; }

		[ValidatableProperty]
		public ValidatableProperty<string> ApplianceName { get; }

		/// <summary>
		/// True only for the PureA5, PureA7 and PureA9 models; it is set in the ApplianceModel case
		/// of SetStateData.
		/// </summary>
		public bool IsPurifier { get; private set; }

		public override IList<StateStatus> PossibleStatuses
		{
			get { return _possibleStatuses; }
		}

		public bool GoToNextCommandEnabled
		{
			get { return ApplianceName.IsValid; }
		}

		public bool IsLoading
		{
			get
			{
				return _isLoading;
			}

			set
			{
				_isLoading = value;
				NotifyPropertyChanged(nameof(IsLoading));
			}
		}

		public AskUserForApplianceNameState(ILanguageService languageService) : base (StateOptions.None)
		{
			FriendlyName = "Onboarding Ask For Appliance Name";
			_languageService = languageService;
			
			ApplianceName = new ValidatableProperty<string>(string.Empty, ValidationRuleFactory.StringMandatoryValidationRule, 
			                                               ValidationRuleFactory.StringMaxNameLengthValidationRule);
			// GoToNextCommandEnabled is computed from ApplianceName.IsValid and has no
			// notification of its own, so both names are raised whenever the name changes.
			ApplianceName.ValueChangedListener = () =>
			{
				NotifyPropertyChanged(nameof(ApplianceName));
				NotifyPropertyChanged(nameof(GoToNextCommandEnabled));
			};

			ApplianceNamePlaceholder = _languageService.GetResourceString(StringKey.ApplianceName);

			_possibleStatuses = new List<StateStatus>
			{
				StateStatus.NextState,
				StateStatus.Exit
			};
		}

		public override Task<StateStatus> Execute()
		{
			// Exit is checked before back, and back before validation, so with both flags set the
			// result is Exit. An invalid name yields NoChange and keeps the user on this step.
			if (ExitSetup)
			{
				return Task.FromResult(StateStatus.Exit);
			}
			if (GoToPreviousState)
			{
				return Task.FromResult(StateStatus.PrevState);
			}

			if (ApplianceName.IsValid)
			{
				// Raised through the property so bound views see loading start before the step
				// moves on.
				IsLoading = true;
				return Task.FromResult(StateStatus.NextState);
			}

			return Task.FromResult(StateStatus.NoChange);
		}

		public override List<StateDataKey> GetDataDependencies()
		{
			return new List<StateDataKey> { StateDataKey.ApplianceName, StateDataKey.ApplianceModel };
		}

		public override void SetStateData(StateDataKey key, Object data)
		{
			// Every call clears IsPurifier and the loading flag before it handles its key, and
			// only the ApplianceModel case sets IsPurifier again. The loading flag is written to
			// the field, so no change notification is raised.
			IsPurifier = false;
			_isLoading = false;
			switch (key)
			{
				case StateDataKey.ApplianceName:
					// Null data becomes an empty string rather than null.
					ApplianceName.Value = data?.ToString() ?? "";
					break;
				case StateDataKey.ApplianceModel:
					_applianceModel = data.AsEnum<ApplianceModel>();
						IsPurifier = (_applianceModel == ApplianceModel.PureA5 || _applianceModel == ApplianceModel.PureA7
						              || _applianceModel == ApplianceModel.PureA9);
					break;
				default:
					throw new ArgumentException($"Unexpected data: {key}");
			}
		}

		public override Dictionary<StateDataKey, object> GetStateData()
		{
			var map = new Dictionary<StateDataKey, object>();
			// An invalid name is left out, so in that case the returned map is empty.
			if (ApplianceName.IsValid)
			{
				map[StateDataKey.ApplianceName] = ApplianceName.Value;
			}

			return map;
		}

		public override void OnActivated()
		{
			DeviceModel = _applianceModel;
			base.OnActivated();
		}
	}
}
