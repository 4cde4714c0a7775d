/*
 * Decides, each time the start screen is activated, whether the user goes to region selection,
 * straight into the app, or stays to log in or register. Activation clears the auto-login flags,
 * then either opens the region picker or checks cloud availability and the stored authentication.
 * Success records the login and runs the after-login actions. Failure disposes app data and, if a
 * GotoLoginPayload waits in the payload store, consumes it and opens login.
 */
using System;
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Analytics;
using WellbeingMobile.Core.Services.Analytics.Abstractions;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.ViewModels.Account;

namespace WellbeingMobile.Core.ViewModels
{
	public class LandingViewModel : WellbeingBaseViewModel, ILandingViewModel
  {
		#region Members
		private readonly ICloudAuthorizationService _cloudAuthorizationService;
		private readonly ISharedServices _sharedServices;
		private readonly IConnectivityWrapper _connectivity;
		private readonly IAnalyticsService _analyticsService;
		private readonly IAppDataService _appDataService;

        private readonly IPayloads _payloads;
		/// <summary>
		/// Both flags are cleared on every activation and set together only after a completed
		/// check. A view can therefore tell "not checked yet" from "checked and not logged in".
		/// </summary>
		private bool _isAutoLogin;
		private bool _autoLoginChecked;
		#endregion

		#region Constructors
		public LandingViewModel(IConnectivityWrapper connectivity, IWellbeingNavigation navigation, ICloudAuthorizationService cloudAuthorizationService, ISharedServices sharedServices, IAppDataService appDataService, IAnalyticsService analyticsService, IPayloads payloads) : base(navigation)
		{
			FriendlyName = "Landing";
			_cloudAuthorizationService = cloudAuthorizationService;
			_sharedServices = sharedServices;
			_connectivity = connectivity;
			_analyticsService = analyticsService;
			_appDataService = appDataService;
      _payloads = payloads;

			// Read once, so BootSettings and its Links must already be loaded when this view model
			// is built.
			VideoUrl = appDataService.BootSettings.Links.AppStartupVideoUrl;

			GoToLoginCommand = new RelayCommand(() => navigation.NavigateTo<ILoginViewModel>());

			GoToRegisterCommand = new RelayCommand(() => navigation.NavigateTo<IRegisterUserLocaleViewModel>());
		}
		#endregion

		#region Properties
		public bool IsAutoLogin
		{
			get { return _isAutoLogin; }
			set
			{
				_isAutoLogin = value;
				base.NotifyPropertyChanged("IsAutoLogin");
			}
		}

		public bool AutoLoginChecked
		{
			get { return _autoLoginChecked; }
			set
			{
				_autoLoginChecked = value;
				base.NotifyPropertyChanged("AutoLoginChecked");
			}
		}

		public string VideoUrl { get; }

		/// <summary>
		/// Taken from the payload and cleared after the next authentication check, so it affects
		/// one check only.
		/// </summary>
		public bool NavigatedFromCloudSelection { get; private set; }

		#endregion

		#region WellbeingBaseViewModel
		public override void InitWithPayload(Guid payloadId)
		{
			base.InitWithPayload(payloadId);
			var payload = LoadPayload<ILandingPayload>(payloadId);

			// Without a payload the previous value is kept.
			if(payload != null)
			{
				NavigatedFromCloudSelection = payload.IsComingFromCloudSelection;
			}
		}

		public override async void OnActivated()
		{
			base.OnActivated();

			IsAutoLogin = false;
			AutoLoginChecked = false;

			if(_sharedServices.ShouldUserSelectRegion())
			{
				Navigation.NavigateTo<IIsUserInChinaViewModel>();
				// Returning skips the authentication check for this activation, and a later
				// activation runs it.
				return;
			}

			await CheckIfUserIsAuthenticated();
		}
		#endregion

		private async Task CheckIfUserIsAuthenticated()
		{
			var status = await _connectivity.GetCloudServiceStatus();

			// For any other status nothing further happens, AutoLoginChecked stays false and the
			// user stays on this screen.
			if(status == CloudServiceStatus.Available)
			{
				// Arriving from cloud selection skips the stored header check and counts as not
				// authenticated, so the user must log in again.
				var isAuthenticated = NavigatedFromCloudSelection ? Task.FromResult(false) : _cloudAuthorizationService.CheckAuthenticationHeader();

				var isAutoLogin = await isAuthenticated;

				// Cleared before the result is applied, so later activations check the stored
				// authentication again.
				NavigatedFromCloudSelection = false;

				IsAutoLogin = isAutoLogin;
				AutoLoginChecked = true;

				if(IsAutoLogin)
				{
					await StartApp();
					return;
				}

				_appDataService?.Dispose();
				// The payload is removed before login opens, so one request opens login once and
				// later activations do not reopen it.
				if(_payloads.Get<GotoLoginPayload>(GotoLoginPayload.PayloadId) != null)
				{
					_payloads.Remove(GotoLoginPayload.PayloadId);
					GoToLoginCommand.Execute();
				}
			}
		}

		private async Task StartApp()
		{
			_analyticsService?.TrackEvent(Event.LoginSuccessful);

			// Records the local time of this automatic login.
			_appDataService.LoginTimeStamp = DateTime.Now;

			await _sharedServices.PerformAfterLoginActionsAsync();
		}

    #region Commands

    public RelayCommand GoToLoginCommand { get; }
		public RelayCommand GoToRegisterCommand { get; }
    #endregion


    #region View Model Payloads

    /// <summary>
    /// A marker with no data: its presence in the payload store under PayloadId is the signal to
    /// open login.
    /// </summary>
    public class GotoLoginPayload : IPayload
    {
        public static Guid PayloadId = new Guid("113ad9b4-a157-4a48-8998-c0b6fcc63aa2");
    }

    /// <summary>
    /// Built by the region screen and read in InitWithPayload.
    /// </summary>
    public class LandingPayload : ILandingPayload
    {
      public bool IsComingFromCloudSelection { get; set; }
    }

    public interface ILandingPayload : IPayload
    {
      bool IsComingFromCloudSelection { get; set; }
    }
    #endregion
  }
}
