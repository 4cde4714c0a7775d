/*
 * Gives a test screen one command that builds a filter-life push message locally and opens the
 * filter-life push message screen with it. The push service plays no part in this. The lifecycle
 * overrides only pass through to the base class.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using MvvmMobile.Core.Common;
using Newtonsoft.Json;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances.Properties;
using WellbeingMobile.Core.Models.Cloud.Appliances.Tasks;
using WellbeingMobile.Core.Models.Push;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.ViewModels.Push;

namespace WellbeingMobile.Core.ViewModels
{
	[ExcludeFromCodeCoverage]

	public class ControlTestingViewModel : WellbeingBaseViewModel, IControlTestingViewModel
	{
		#region Members
		private readonly ICloudTaskService _cloudTaskService;
		private readonly ICloudAuthorizationService _cloudAuthorizationService;
		private readonly ILoggerService _loggerService;
		private readonly IApplianceStateService _applianceStateService;
		#endregion

		#region Constructor
		public ControlTestingViewModel(IWellbeingNavigation navigation, ICloudTaskService cloudTaskService, ICloudAuthorizationService cloudAuthorizationService, ILoggerService loggerService, IApplianceStateService applianceStateService) : base(navigation)
		{
			_cloudTaskService = cloudTaskService;
			_cloudAuthorizationService = cloudAuthorizationService;
			_loggerService = loggerService;
			_applianceStateService = applianceStateService;

			// Received is stamped with the local time of each tap, so every execution wraps a
			// newly built message in a new FilterLifePayload.
			TestCommand = new RelayCommand(() =>
			{
				var payload = new FilterLifePayload()
				{
					Message = new PushMessage()
					{
						Text = "Hepp",
						Title = "Curabitur blandit tempus",
						Body = "Praesent commodo cursus magna, vel scelerisque nisl consectetur et.",

						Type = PushMessageTypes.FilterLife,
						ApplianceID = "950011384934000295087076",
						ApplianceName = "PureA9",
						FilterLife = 50,
						FilterType = 96,

						Received = DateTime.Now
					}
				};

				// With a null navigation service the command does nothing instead of navigating.
				navigation?.NavigateTo<IFilterLifePushMessageViewModel>(payload);

  			});
		}
		#endregion

		#region Overrides
		public override void InitWithPayload(Guid payloadId)
		{
			base.InitWithPayload(payloadId);
		}

		public override void OnLoaded()
		{
			base.OnLoaded();
		}

		/// <summary>
		/// Adds nothing to the base, so the base still runs its force-update check, screen
		/// analytics and batch navigation step on every activation.
		/// </summary>
		public override async void OnActivated()
		{
			base.OnActivated();
		}

		public override void OnPaused()
		{
			base.OnPaused();
		}
		#endregion

		#region Properties
		public RelayCommand TestCommand { get; }
		#endregion
	}
}
