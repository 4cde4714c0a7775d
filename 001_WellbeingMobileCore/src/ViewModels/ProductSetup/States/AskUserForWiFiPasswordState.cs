/*
 * Asks for the password of a WiFi network whose name comes from earlier steps, as one state of the
 * setup state machine. SetStateData receives the WiFi name and the appliance model, and it clears
 * any password already typed. Execute checks exit, back and password validity in that order.
 * GetStateData passes on both the name and the password. The appliance model is kept only so it
 * can be copied into DeviceModel on activation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using MvvmMobile.Core.Attributes;

using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Common.StateMachine.Base;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
	public class AskUserForWiFiPasswordState : StateBaseViewModel, IAskUserForWiFiPasswordState
	{
		ApplianceModel _applianceModel;

		string _wiFiName;

		IList<StateStatus> _possibleStatuses;

		bool _isLoading;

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

		public override IList<StateStatus> PossibleStatuses
		{
			get { return _possibleStatuses; }
		}

		[ValidatableProperty]
		public ValidatableProperty<string> WiFiPassword { get; set; }

		public string WiFiName
		{
			get => _wiFiName;
			set
			{
				_wiFiName = value;
				NotifyPropertyChanged(nameof(WiFiName));
			}
		}

		public bool GoToNextCommandEnabled
		{
			get { return WiFiPassword.IsValid; }
		}

		public AskUserForWiFiPasswordState() : base(StateOptions.SuppressNoInternetNotification)
		{
			FriendlyName = "Onboarding Ask User For WiFi Password";
			WiFiPassword = new ValidatableProperty<string>(string.Empty, ValidationRuleFactory.StringMandatoryValidationRule);
			// GoToNextCommandEnabled is computed from WiFiPassword.IsValid, so its notification is
			// raised here together with the password's.
			WiFiPassword.ValueChangedListener = () =>
			{
				NotifyPropertyChanged(nameof(WiFiPassword));
				NotifyPropertyChanged(nameof(GoToNextCommandEnabled));
			};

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
			DeviceModel = _applianceModel;
			base.OnActivated();
			// This runs after the base activation. It clears any back request left from an earlier
			// visit, so the next Execute does not return PrevState straight away.
			GoToPreviousState = false;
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

			if (!WiFiPassword.IsValid)
			{
				return Task.FromResult(StateStatus.NoChange);
			}

			// Only reached with a valid password; the flag goes through the property so bound
			// views are notified.
			IsLoading = true;
			return Task.FromResult(StateStatus.NextState);
		}

		public override List<StateDataKey> GetDataDependencies()
		{
			return new List<StateDataKey> { StateDataKey.WiFiName, StateDataKey.ApplianceModel };
		}

		public override void SetStateData(StateDataKey key, Object data)
		{
			// Every call clears the password, so a value typed before new data arrives is dropped.
			// The loading flag is reset on the field, without a notification.
			WiFiPassword.Value = null;
			_isLoading = false;
			switch (key)
			{
				case StateDataKey.WiFiName:
					WiFiName = data.ToString();
					break;
				case StateDataKey.ApplianceModel:
					_applianceModel = data.AsEnum<ApplianceModel>();
					break;
				default:
					throw new ArgumentException($"Unexpected data: {key}");
			}
		}

		public override Dictionary<StateDataKey, object> GetStateData()
		{
			// Both entries are added whether or not the password is valid.
			return new Dictionary<StateDataKey, object>
			{
				{ StateDataKey.WiFiName, WiFiName },
				{ StateDataKey.WiFiPassword, WiFiPassword.Value }
			};
		}
	}
}
