/*
 * Base for the app's screen view models. It adds back-button and progress state with change
 * notifications, an event for user notifications, and shared lifecycle work. Loading and
 * activation run the shared force-update check. Activation then reports the screen to analytics
 * when FriendlyName is set and advances a batch navigation queue kept in the payload store under a
 * fixed id. Each activated screen pops one step and writes the rest back, so a chain of screens
 * opens in turn with only the last one animated.
 */
using MvvmMobile.Core.ViewModel;
using MvvmMobile.Core.Navigation;
using System;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Services.Analytics.Abstractions;
using WellbeingMobile.Core.Services.Analytics;
using System.Collections.Generic;

namespace WellbeingMobile.Core.ViewModels
{
	public class WellbeingBaseViewModel : BaseViewModel, IWellbeingBaseViewModel
	{
		/// <summary>
		/// Raised by the NotifiyUser overloads with this view model as sender, and by
		/// NotifiyPropertyNotValid with the property as sender.
		/// </summary>
		public event NotificationToUserEventHandler NotificationToUser;

		#region Members

		private bool _isBackButtonEnabled;
		private ViewModelProgressIndication _progressIndication;
		#endregion

		#region Properties

		public bool BackButtonEnabled
		{
			get { return _isBackButtonEnabled; }
			set
			{
				_isBackButtonEnabled = value;
				NotifyPropertyChanged("BackButtonEnabled");
			}
		}

		public ViewModelProgressIndication ProgressIndication
		{
			get { return _progressIndication; }
			set
			{
				_progressIndication = value;
				NotifyPropertyChanged("ProgressIndication");
			}
		}

		public string FriendlyName { get; protected set; }

		public string ViewOption { get; protected set; }

		public ApplianceModel DeviceModel { get; protected set; }

		protected IWellbeingNavigation Navigation { get; }
		#endregion

		#region Constructor
		public WellbeingBaseViewModel(IWellbeingNavigation navigation)
		{
			// Defaults are set on the fields, so no change notification fires during construction.
			_isBackButtonEnabled = true;
			_progressIndication = ViewModelProgressIndication.Hide;
			Navigation = navigation;
		}
		#endregion

		#region Methods

		#region Overrides
		public override void OnLoaded()
		{
			base.OnLoaded();
			Resolver.Resolve<ISharedServices>().ShowForceUpdateIfNeeded();
		}

		public override async void OnActivated()
		{
			base.OnActivated();
			await Resolver.Resolve<ISharedServices>().ShowForceUpdateIfNeeded();

			// Screens without a FriendlyName are not tracked, and the device property is always
			// sent, built from DeviceModel.
			if (!string.IsNullOrWhiteSpace(FriendlyName))
			{
				var properties = new Dictionary<string, string>() { { EventProperty.Device, Helper.GetApplianceFriendlyName(DeviceModel) } };

				if (!string.IsNullOrWhiteSpace(ViewOption))
				{
					properties.Add(EventProperty.ViewOption, ViewOption);
				}

				var analytics = Resolver.Resolve<IAnalyticsService>();
				analytics?.TrackScreenActivation(FriendlyName, properties);
			}

			// Runs after analytics, so this screen's activation is recorded before it may move on
			// to the next queued screen.
			await HandleBatchNavigationStep();
		}
		#endregion

		#region IWellbeingBaseViewModel
		public void NotifiyUser(NotificationType aType)
		{
			NotificationToUser?.Invoke(this, new Models.NotificationToUser() { Type = aType });
		}

		public void NotifiyUser(NotificationType aType, StringKey aMessage, params object[] someMessageArgs)
		{
			NotificationToUser?.Invoke(this, new Models.NotificationToUser() { Type = aType, Message = aMessage, ExtraArgs = someMessageArgs });
		}

		public void NotifiyUser(NotificationType aType, StringKey aTitle, StringKey aMessage, params object[] someMessageArgs)
		{
			NotificationToUser?.Invoke(this, new Models.NotificationToUser() { Type = aType, Title = aTitle, Message = aMessage, ExtraArgs = someMessageArgs });
		}

		public void NotifiyUser(NotificationType aType, UserAction anAction, StringKey aMessage, params object[] someMessageArgs)
		{
			NotificationToUser?.Invoke(this, new Models.NotificationToUser() { Type = aType, Message = aMessage, ExtraArgs = someMessageArgs, UserAction = anAction });
		}

		public void NotifiyUser(NotificationType aType, UserAction anAction, StringKey aTitle, StringKey aMessage, params object[] someMessageArgs)
		{
			NotificationToUser?.Invoke(this, new Models.NotificationToUser() { Type = aType, Title = aTitle, Message = aMessage, ExtraArgs = someMessageArgs, UserAction = anAction });
		}

		public void NotifiyPropertyNotValid<T>(ValidatableProperty<T> aProperty, StringKey aMessage, params object[] someMessageArgs) where T : IEquatable<T>
		{
			// Using the property as sender lets a handler tell which input failed validation.
			NotificationToUser?.Invoke(aProperty, new Models.NotificationToUser() { Type = NotificationType.InvalidProperty, Message = aMessage, ExtraArgs = someMessageArgs });
		}
		#endregion
		#endregion


		#region Protected Methods

		protected void StartNavigationQueue(BatchNavigationPayload payload)
		{
			// Starting is delegated to WellbeingNavigationBase, and HandleBatchNavigationStep
			// below pops the steps.
			WellbeingNavigationBase.StartNavigationQueue(payload);
		}

		protected virtual void ShowErrorMessage()
		{
			Resolver.Resolve<IPlatformService>().ShowAlert(StringKey.ErrorSomethingWentWrongTitle, StringKey.ErrorSomethingWentWrongBody, StringKey.OkButton);
		}

		/// <summary>
		/// Returning null keeps the queued step's own payload, while an override returns a
		/// replacement derived from it.
		/// </summary>
		protected virtual async Task<IPayload> GetBatchNavigationStepPayload(IPayload payload)
		{
			await Task.Delay(1);

			return null;
		}

		#endregion

		#region Private Methods

		private async Task HandleBatchNavigationStep()
		{
			var payloads = Resolver.Resolve<IPayloads>();
			// Without a payload store there is no queue to read.
			if (payloads == null)
			{
				return;
			}

			var id = new Guid("062c056a-94d1-4276-98d5-ca4a4e252cbe");
			var steps = LoadPayload<BatchNavigationPayload>(id);
			// The entry is removed before it is checked, so a missing or empty queue leaves
			// nothing stored under this id.
			payloads.Remove(id);

			if (steps?.NavigationQueue == null || steps.NavigationQueue.Count == 0)
			{
				return;
			}

			// Only the final step animates. With three queued steps, the first two screens open
			// without animation and the third with it.
			var shouldAnimate = steps.NavigationQueue.Count == 1;
			var nextStep = steps.NavigationQueue.Dequeue();
			var payload = await GetBatchNavigationStepPayload(nextStep.Payload);
			if(payload != null)
			{
				nextStep.Payload = payload;
			}

			// The shortened queue goes back under the same id, so the screen opened next continues
			// the chain. After the last step, an empty queue is stored and removed on the
			// following activation.
			payloads.Add(id, steps);
			Navigation?.NavigateTo(nextStep.WellbeingBaseViewModelType, nextStep.Payload, null, false, shouldAnimate);
		}

		#endregion
	}

	/// <summary>
	/// One batch navigation step: the view model type to open and the payload to give it.
	/// </summary>
	public class NavigationQueueItem
	{
		public Type WellbeingBaseViewModelType { get; set; }
		public IPayload Payload { get; set; }
	}

	public class BatchNavigationPayload : IBatchNavigationPayload
	{
		public Queue<NavigationQueueItem> NavigationQueue { get; set; }
	}
}
