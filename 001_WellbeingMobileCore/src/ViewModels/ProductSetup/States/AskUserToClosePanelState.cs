/*
 * Shows one setup step that asks the user to close a panel or door on the appliance before going
 * on. The appliance model passed to SetStateData picks the title. Execute moves forward unless
 * exit or back has been requested.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Common.StateMachine.Base;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
	public class AskUserToClosePanelState : StateBaseViewModel, IAskUserToCloseSidePanelState
	{
		ApplianceModel _applianceModel;

		IList<StateStatus> _possibleStatuses;

		bool _isLoading;
		public bool IsPureA9 { get; private set; }

		public StringKey Title { get; private set; }

		public StringKey ButtonTitle { get; private set; }


		public bool IsLoading
		{
			get
			{
				return _isLoading;
			}
			private set
			{
				_isLoading = value;
				NotifyPropertyChanged(nameof(IsLoading));
			}
		}

		public override IList<StateStatus> PossibleStatuses => _possibleStatuses;

		public AskUserToClosePanelState() : base (StateOptions.None)
		{
			FriendlyName = "Onboarding Ask User To Close Side Panel";
			// The button title is the same for every model; only Title depends on the model.
			ButtonTitle = StringKey.NextButton;
			GoToPreviousState = false;
			ExitSetup = false;
			_possibleStatuses = new List<StateStatus>
			{
				StateStatus.NextState,
				StateStatus.PrevState,
				StateStatus.Exit
			};
		}

		public override void OnActivated()
		{
			// The model is placed in DeviceModel before the base activation runs.
			DeviceModel = _applianceModel;
			base.OnActivated();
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

			// No input is checked here, so without exit or back the result is always NextState and
			// never NoChange.
			return Task.FromResult(StateStatus.NextState);
		}

		public override List<StateDataKey> GetDataDependencies()
		{
			return new List<StateDataKey> { StateDataKey.ApplianceModel };
		}

		public override void SetStateData(StateDataKey key, Object data)
		{
			switch (key)
			{
				case StateDataKey.ApplianceModel:
					_applianceModel = data.AsEnum<ApplianceModel>();
					// PureA9 gets the close-door header, and every other model, for example
					// PureA7, gets the attach-panel header.
					IsPureA9 = data.AsEnum<ApplianceModel>() == ApplianceModel.PureA9;
					Title = IsPureA9 ? StringKey.ProductSetupAirCloseDoorHeader : StringKey.ProductSetupAirA7AttachPanelHeader;
					break;
				default:
					throw new ArgumentException($"Unexpected data: {key}");
			}
		}
	}
}
