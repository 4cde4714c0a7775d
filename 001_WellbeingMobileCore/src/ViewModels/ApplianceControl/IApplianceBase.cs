/*
 * Defines the contract for appliance view models and an abstract base that holds an appliance's
 * identity, names and info, raising change notifications when they change. Derived classes supply
 * Init, starting and stopping change monitoring, cleanup, and the InformationWasUpdated hook,
 * which the Information setter calls after it notifies. The interface's default method reads the
 * last onboarding time from secure storage, keyed by the item id.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Mvvm.Api;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
	public interface IApplianceBase : IWellbeingBaseViewModel
	{
		ApplianceID ItemId {get; set;}

		string SerialNumber { get; }

		string PncNumber { get; }

		string ModelName { get; set; }

		ApplianceModel ModelType { get; }

		string ApplianceName { get; set; }

		Type ViewModelInterfaceType { get; }

		DateTime LatestKnownOnboarding { get; set; }

		ApplianceInfo Information { get; set; }

		Task Init();
		Task StartMonitoringChanges(CancellationTokenSource cancellationTokenSource);
		void StopMonitoringChanges();
		void CleanUp();

		/// <summary>
		/// The storage key is built from ItemId's string form, so ItemId must be set before this
		/// runs. ConfigureAwait(true) resumes on the captured context before the property is
		/// assigned.
		/// </summary>
		public async Task RefreshLatestKnownOnboarding() =>
			LatestKnownOnboarding = await Resolver.Resolve<ISecureStorage>().GetObjectAsync<DateTime>($"{ItemId}_LatestKnownOnboarding")
				.ConfigureAwait(true);
	}

	public abstract class ApplianceBase : WellbeingBaseViewModel, IApplianceBase
	{
		public abstract Type ViewModelInterfaceType { get; }
		public abstract Task Init();
		public abstract Task StartMonitoringChanges(CancellationTokenSource cancellationTokenSource);
		public abstract void StopMonitoringChanges();
		public abstract void CleanUp();
		public abstract void InformationWasUpdated();
		
		public ApplianceBase(Navigation.IWellbeingNavigation navigation) : base(navigation)
		{
		}

		private ApplianceID _itemId;

		public ApplianceID ItemId
		{
			get
			{
				return _itemId;
			}
			set
			{
				if (value != _itemId)
				{
					_itemId = value;
					NotifyPropertyChanged (nameof(ItemId));
				}
			}
		}

		/// <summary>
		/// Both numbers are cut from the ID's string form, which must be at least 17 characters
		/// long: the first nine characters are the PNC and the next eight are the serial.
		/// </summary>
		public string SerialNumber => ItemId.IsValid() ? ItemId.ToString().Substring(9, 8) : string.Empty;

		public string PncNumber => ItemId.IsValid() ? ItemId.ToString().Substring(0, 9) : string.Empty;
		private string _modelName;

		public string ModelName
		{
			get
			{
				// Null reads back as "", but the setter compares against the raw field, so setting
				// "" over null still raises a notification.
				return _modelName == null ? "" : _modelName;
			}
			set
			{
				if (value != _modelName)
				{
					_modelName = value;
					NotifyPropertyChanged (nameof(ModelName));
				}
			}
		}

		public ApplianceModel ModelType => Common.Helpers.Helper.GetModelFromName(ModelName);
		
		
		private ApplianceInfo _information;

		public ApplianceInfo Information
		{
			get
			{
				return _information;
			}

			set
			{
				// Comparison is by reference, so a new instance with equal content still notifies
				// and calls InformationWasUpdated, while changes made inside the current instance
				// do not.
				if (!ReferenceEquals(value, _information))
				{
					_information = value;
					NotifyPropertyChanged(nameof(Information));
					InformationWasUpdated();
				}
			}
		}
		
		private string _applianceName;

		public string ApplianceName
		{
			get
			{
				return _applianceName == null ? "" : _applianceName;
			}
			set
			{
				if (value != _applianceName)
				{
					_applianceName = value;
					NotifyPropertyChanged (nameof(ApplianceName));
				}
			}
		}
		
		/// <summary>
		/// Plain auto-property with no change notification, unlike the others.
		/// </summary>
		public DateTime LatestKnownOnboarding { get; set; }
	}
}
