/*
 * Presents the start page of product setup, where one of three commands picks an appliance setup
 * flow. The chosen command navigates to the state machine view with that flow's configuration and
 * the stored referer type. InitWithPayload copies the referer type and an optional configuration
 * from the navigation payload. OnActivated then rebuilds the commands, enables the next button,
 * requests the cloud authentication header and, if a configuration was supplied, forwards straight
 * to the state machine view. The back command chooses its target by platform name.
 */
using System;
using Autofac;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Navigation;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.Services.Analytics.Abstractions;

namespace WellbeingMobile.Core.ViewModels.ProductSetup
{
    
    public class StartProductSetupViewModel : WellbeingBaseViewModel, IStartProductSetupViewModel
    {
        #region Properties

        private readonly ICloudAuthorizationService _cloudService;
        private readonly IStateConfigurations _stateConfigurations;
        private readonly IAppDataService _appDataService;
        private readonly IHandlePermissions _handlePermissions;
        private readonly IFeatureToggleService _featureToggleService;
        private readonly IAnalyticsService _analyticsService;

        /// <summary>
        /// Set only from the payload and passed along unchanged in every state machine payload this
        /// page creates.
        /// </summary>
        public Type RefererType { get; private set; }

        /// <summary>
        /// Non-null only after InitWithPayload supplies one; OnActivated clears it after the
        /// forward navigation, so a later activation, such as returning to this page, does not
        /// launch the flow again.
        /// </summary>
        public StateMachineConfiguration Configuration { get; private set; }

        private bool _nextCommandEnabled;
        public bool NextCommandEnabled
        {
            get { return _nextCommandEnabled; }
            // Raises the change notification on every assignment, even when the value is the same.
            set
            {
                _nextCommandEnabled = value;
                NotifyPropertyChanged("NextCommandEnabled");
            }
        }

        public IHandlePermissions HandlePermissions => _handlePermissions;

        /// <summary>
        /// Read through the boot settings on each access, with no change notification of its own.
        /// </summary>
        public Brands Brand => _appDataService.BootSettings.Brand;

        #region Commands

        public RelayCommand SetupAspenCommand { get; private set; }
        public RelayCommand SetupHimalayaCommand { get; private set; }
        public RelayCommand SetupRobotCommand { get; private set; }
        public RelayCommand PrevCommand { get; private set; }

        #endregion Commands

        #endregion Properties

        public StartProductSetupViewModel(IWellbeingNavigation navigation, ICloudAuthorizationService cloudService,
                                              IStateConfigurations stateConfigurations, IHandlePermissions handlePermissions, IAppDataService appDataService, IFeatureToggleService featureToggleService, IAnalyticsService analyticsService) : base(navigation)
        {
            FriendlyName = "Onboarding Start";
            _cloudService = cloudService;
            _stateConfigurations = stateConfigurations;
            _handlePermissions = handlePermissions;
            _appDataService = appDataService;
            _featureToggleService = featureToggleService;
            _analyticsService = analyticsService;
        }

        public override void OnActivated()
        {
            base.OnActivated();

            #region Implement Commands

            // Commands are recreated on every activation, replacing the instances from any earlier
            // activation; each one tracks its own analytics event before navigating.
            SetupAspenCommand = new RelayCommand(() =>
            {
                _analyticsService?.TrackEvent(Event.EngagementOnboardingAspen);
                var payload = new StateMachinePayload
                {
                    Configuration = _stateConfigurations.GetAspenConfiguration(),
                    RefererType = RefererType
                };
                Navigation.NavigateTo<IStateMachineViewModel>(payload);
            });

            SetupHimalayaCommand = new RelayCommand(() =>
            {
                _analyticsService?.TrackEvent(Event.EngagementOnboardingHimalaya);
                var payload = new StateMachinePayload
                {
                    Configuration = _stateConfigurations.GetHimalayaConfiguration(),
                    RefererType = RefererType
                };
                Navigation.NavigateTo<IStateMachineViewModel>(payload);
            });

            SetupRobotCommand = new RelayCommand(() =>
            {
                _analyticsService?.TrackEvent(Event.EngagementOnboardingPureI9);
                var payload = new StateMachinePayload
                {
                    Configuration = _stateConfigurations.GetRobotConfiguration(),
                    RefererType = RefererType
                };
                Navigation.NavigateTo<IStateMachineViewModel>(payload);
            });

            PrevCommand = new RelayCommand(() =>
            {
                // Exact string match: "Android" returns to the bottom navigation view model; any
                // other platform name goes back to the previous page.
                if (_appDataService.PlatformName == "Android")
                {
                    Navigation.NavigateBack<IBottomNavigationViewModel>();
                }
                else
                {
                    Navigation.NavigateBack(null, BackBehaviour.GoToPagePrevious);
                }
            });

            #endregion Implement Commands

            NextCommandEnabled = true;

            _cloudService.GetAuthenticationHeader("OnActivated");

            // A configuration from the payload bypasses the choice buttons; for example, a payload
            // carrying the robot configuration opens that flow as soon as this page activates.
            if (Configuration != null)
            {
                Navigation.NavigateTo<IStateMachineViewModel>(new StateMachinePayload { Configuration = Configuration, RefererType = RefererType }, null, false, false, true);
                Configuration = null;
            }
        }

        public override void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);

            var payload = LoadPayload<IStartProductSetupPayload>(payloadId);
            if (payload != null)
            {
                RefererType = payload.RefererType;
                Configuration = payload.Configuration;
            }
        }

        /// <summary>
        /// Forwards to the base implementation; the NextCommandEnabled setter calls this one.
        /// </summary>
        protected new void NotifyPropertyChanged(string aName)
        {
            base.NotifyPropertyChanged(aName);
        }
    }
}
