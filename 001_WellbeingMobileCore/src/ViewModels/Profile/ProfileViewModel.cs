/*
 * Backs the profile menu, whose commands open the account, settings, FAQ and voice assistant
 * pages. Other commands open the web shop through the shared services or the platform email app
 * with a feedback message. The commands are built once in the constructor. Each activation resets
 * the email and voice assistant flags to false, then asks the feature toggle service about their
 * features and lets the callbacks set them. The email body is assembled from the platform, app
 * data and appliance state services when the email command runs.
 */
using System;
using MvvmMobile.Core.Common;
using Autofac;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models.Cloud.Account;
using WellbeingMobile.Core.Models.Cloud.Authorization;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Analytics.Abstractions;
using WellbeingMobile.Core.ViewModels.Account;
using WellbeingMobile.Core.ViewModels.FAQ;
using WellbeingMobile.Core.ViewModels.Settings;
using WellbeingMobile.Core.Models.Common;
using System.Linq;

namespace WellbeingMobile.Core.ViewModels.Profile
{
    public class ProfileViewModel : WellbeingBaseViewModel, IProfileViewModel
    {
        #region Properties

        private readonly ISharedServices _sharedServices;
        private readonly IApplianceStateService _applianceStateService;
        private readonly IPlatformService _platformService;
        private readonly IAnalyticsService _analyticsService;
        private readonly IFeatureToggleService _featureToggleService;
        private readonly IAppDataService _appDataService;
        private bool _emailUsEnabled;

        /// <summary>
        /// Evaluated on each access, and true only when the shared services exist, their web shop
        /// command exists and its CanExecute for the profile URL type returns true; any null in the
        /// chain does not equal true and gives false.
        /// </summary>
        public bool WebShopLinkEnabled => _sharedServices?.WebShopCommand?.CanExecute(new WebShopService.WebShopParameter() { UrlType = WebShopUrlType.Profile }) == true;

        #region EmailUsEnabled

        /// <summary>
        /// Starts false on each activation and is then set by the WellbeingGoogleHomeBeta feature
        /// toggle callback.
        /// </summary>
        private bool _voiceAssistantEnabled;
        public bool VoiceAssistantEnabled
        {
            get => _voiceAssistantEnabled;
            set
            {
                _voiceAssistantEnabled = value;
                NotifyPropertyChanged(nameof(VoiceAssistantEnabled));
            }
        }
        
        public bool EmailUsEnabled
        {
            get => _emailUsEnabled;
            set
            {
                _emailUsEnabled = value;
                NotifyPropertyChanged(nameof(EmailUsEnabled));
            }
        }

        #endregion

        #region Commands

        public RelayCommand ProfileCommand { get; }
        public RelayCommand SettingsCommand { get; }
        public RelayCommand WebShopCommand { get; }
        public RelayCommand EmailUsCommand { get; }
        public RelayCommand FaqCommand { get; }
        public RelayCommand VoiceAssistantCommand { get; }

        #endregion Commands

        #endregion

        public ProfileViewModel(IWellbeingNavigation navigation, ISharedServices sharedServices, IApplianceStateService applianceStateService, IPlatformService platformService, IAppDataService appDataService,
            IAnalyticsService analyticsService, IFeatureToggleService featureToggleService)
            : base(navigation)
        {
            FriendlyName = "Profile Menu";
            _sharedServices = sharedServices;
            _applianceStateService = applianceStateService;
            _platformService = platformService;
            _appDataService = appDataService;
            _analyticsService = analyticsService;
            _featureToggleService = featureToggleService;

            #region Implement Commands

            // The lambdas use the navigation constructor parameter directly rather than a stored
            // field.
            ProfileCommand = new RelayCommand(() =>
            {
                navigation.NavigateTo<IAccountViewModel>();
            });

            SettingsCommand = new RelayCommand(() =>
            {
                navigation.NavigateTo<ISettingsViewModel>();
            });

            WebShopCommand = new RelayCommand(() =>
            {
                _sharedServices?.WebShopCommand?.Execute(new WebShopService.WebShopParameter() { UrlType = WebShopUrlType.Profile});
            });

            // Tracks the analytics event first, then builds the body via SetEmailBody and passes
            // it with a fixed recipient and subject to the platform email app.
            EmailUsCommand = new RelayCommand(() =>
            {
                _analyticsService.TrackEvent(Event.EngagementEmailUs);
                var body = SetEmailBody();
                _platformService?.OpenEmailApp("feedback@support.example", "Wellbeing app feedback", body);
            });

            FaqCommand = new RelayCommand(() =>
            {
                navigation?.NavigateTo<IFaqSectionsViewModel>();
            });

            VoiceAssistantCommand = new RelayCommand(() =>
            {
                navigation?.NavigateTo<IVoiceAssistantViewModel>();
            });

            #endregion Implement Commands
        }

        public override void OnActivated()
        {
            base.OnActivated();

            // Reset before the toggle queries, so the email and voice assistant entries count as
            // disabled until a callback reports, rather than keeping values from a previous
            // activation.
            EmailUsEnabled = false;
            VoiceAssistantEnabled = false;
            _featureToggleService.IsFeatureEnabled(AvailableFeatures.WellbeingEmailUsBeta, active =>
            {
                EmailUsEnabled = active;
            });
            _featureToggleService.IsFeatureEnabled(AvailableFeatures.WellbeingGoogleHomeBeta, active =>
            {
                VoiceAssistantEnabled = active;
            });
        }

        /// <summary>
        /// Builds the email body: three blank lines first, then a note and one line each for app
        /// version, OS name, OS version, locale and product IDs.
        /// </summary>
        private string SetEmailBody()
        {
            var version = _platformService.GetAppVersion();
            var os = _appDataService.PlatformName;
            var osVersion = _platformService.GetOSVersion();
            var locale = _platformService.GetLocale();
            var applianceIDs = _applianceStateService.GetApplianceIDs()?.ToList()?.Select(a => a.ToString());
            // Appliance IDs are turned into strings and joined with semicolons, so two appliances
            // A and B give "Product ID: A;B"; an empty sequence leaves the line ending after the
            // colon.
            var productIds = string.Join(";", applianceIDs);
            var body = $"\n\n\n" +
                $"Note: Please include a screenshot of your Product Information found under Device Information.\n" +
                $"App version: {version}\n" +
                $"OS: {os}\n" +
                $"OS Version: {osVersion}\n" +
                $"Locale: {locale}\n" +
                $"Product ID: {productIds}";
            return body;
        }
    }
}
