/*
 * Describes the core's object graph in one place. Init creates a single container builder, fills
 * it with interface-to-class registrations grouped by area (helpers, map drawing, app services,
 * cloud clients, screens, product set-up states) and hands it back unbuilt. Whether a line uses
 * RegisterSingleton or Register decides whether everything that resolves that interface shares one
 * object, so moving a line between the two changes which screens share state. Apart from the
 * mapper, nothing is constructed here: the container creates each class later, when something
 * resolves it, and fills its constructor from these same registrations.
 */
using AutoMapper;
using ConfigCat.Client;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.IoC;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.Account;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Core.ViewModels.DevSettings;
using WellbeingMobile.Core.ViewModels.FAQ;
using WellbeingMobile.Core.ViewModels.Feed;
using WellbeingMobile.Core.ViewModels.Feed.Templates;
using WellbeingMobile.Core.ViewModels.FloorPlanner;
using WellbeingMobile.Core.ViewModels.Home;
using WellbeingMobile.Core.ViewModels.MyAppliances;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;
using WellbeingMobile.Core.ViewModels.Profile;
using WellbeingMobile.Core.ViewModels.Push;
using WellbeingMobile.Core.ViewModels.Settings;
using WellbeingMobile.Core.ViewModels.Tasks;

namespace WellbeingMobile.Core
{
    /// <summary>
    /// Registers the shared services, view models and set-up states. The platform adds its own
    /// services (logger, language, platform, analytics, navigation, Wi-Fi, settings) to the returned
    /// builder before it builds it.
    /// </summary>
    public static class Bootstrapper
    {
        /// <summary>
        /// Second half of the settings key; EncryptionHelper decodes it.
        /// </summary>
        public static readonly int[] EKA = new[] { 18, 17, 18, 16, 93, 74, 81, 20, 86, 82, 23, 79, 90, 78, 98, 98 };

        /// <summary>
        /// Services, configs and state holders are singletons; view models are created on each
        /// resolve unless several places must share one instance.
        /// </summary>
        public static AutofacContainerBuilder Init()
        {
            // Each call to Init starts from an empty builder, so calling it twice gives two
            // separate registration sets whose singletons are not shared between the containers
            // built from them.
            var b = new AutofacContainerBuilder();

            // Helpers
            b.RegisterSingleton<IAppEvents, AppEvents>();
            // Persistence, web-service and connectivity helpers are singletons, so every service
            // that takes one in its constructor works with the same object.
            b.RegisterSingleton<IPersistanceHelper, PersistanceHelper>();
            b.RegisterSingleton<IWebServiceHelper, WebServiceHelper>();
            b.RegisterSingleton<IConnectivityWrapper, ConnectivityWrapper>();
            // IColors has two candidate classes, SoldenixColors and LannerelColors;
            // ColorsConditionalResolve picks which one a resolve returns, and that rule lives in
            // that class, not here.
            b.RegisterWithConditionalResolve<IColors, SoldenixColors, LannerelColors, ColorsConditionalResolve>();
            // The mapper service is constructed right here, before any container exists, so
            // whatever its constructor sets up runs while Init runs rather than on first use.
            var mapperService = new MapperService();
            // Registered as an existing instance, so every IMapperService resolve returns this one
            // object.
            b.Register<IMapperService>(mapperService);
            // The Mapper property is read once, now, so IMapper and IMapperService consumers share
            // this mapper; if mapperService.Mapper were replaced later, IMapper consumers would
            // keep the old one.
            b.Register<IMapper>(mapperService.Mapper);

            // Maps: a holder and its generator per map, a drawer per drawing surface
            b.Register<IMarchingSquareMapGenerator, MarchingSquareMapGenerator>();
            // Holder, generator and drawer use Register, so each resolve gets a fresh object and
            // two maps or drawing surfaces never share one.
            b.Register<IMarchingSquareMapsHolder, MarchingSquareMapsHolder>();
            b.Register<IMapDrawerService, MapDrawerService>();
            // MapsHandler and the RVC map translation service are singletons, shared by every
            // screen that resolves them, unlike the per-map parts above.
            b.RegisterSingleton<IMapsHandler, MapsHandler>();
            b.RegisterSingleton<IRvcMapDataTranslationService, RvcMapDataTranslationService>();

            // Services
            b.RegisterSingleton<IAppDataService, AppDataService>();
            b.RegisterSingleton<ISecureStorage, SecureStorage>();
            // The appliance, appliance-state and collaboration services are singletons, so all
            // screens in one container read and change the same appliance data.
            b.RegisterSingleton<IApplianceService, ApplianceService>();
            b.RegisterSingleton<IApplianceStateService, ApplianceStateService>();
            b.RegisterSingleton<IApplianceCollaborationService, ApplianceCollaborationService>();
            b.RegisterSingleton<ISharedServices, SharedServices>();
            b.RegisterSingleton<IPushMessageService, PushMessageService>();
            b.RegisterSingleton<IWebShopService, WebShopService>();
            b.RegisterSingleton<IUnitConversionService, UnitConversionService>();
            b.RegisterSingleton<ILocationService, LocationService>();
            // The feature-toggle service and the FeatureToggleLogger bound to ILogger are both
            // singletons.
            b.RegisterSingleton<IFeatureToggleService, FeatureToggleService>();
            b.RegisterSingleton<ILogger, FeatureToggleLogger>();

            // Cloud
            b.RegisterSingleton<ICloudEventsService, CloudEventsService>();
            b.RegisterSingleton<ICloudAuthorizationService, CloudAuthorizationService>();
            b.RegisterSingleton<ICloudConnectivityService, CloudConnectivityService>();
            b.RegisterSingleton<ICloudDeltaInformationService, CloudDeltaInformationService>();
            b.RegisterSingleton<ICloudDomainManagerService, CloudDomainManagerService>();
            b.RegisterSingleton<ICloudFaqService, CloudFaqService>();
            b.RegisterSingleton<ICloudFeedService, CloudFeedService>();
            b.RegisterSingleton<ICloudOutdoorAirQualityService, CloudOutdoorAirQualityService>();
            b.RegisterSingleton<ICloudPushNotificationService, CloudPushNotificationService>();
            b.RegisterSingleton<ICloudRvcService, CloudRvcService>();
            b.RegisterSingleton<ICloudSchedulingService, CloudSchedulingService>();
            b.RegisterSingleton<ICloudSocketEndpointFactory, CloudSocketEndpointFactory>();
            b.RegisterSingleton<ICloudSocketService, CloudSocketService>();
            b.RegisterSingleton<ICloudTaskService, CloudTaskService>();
            b.RegisterSingleton<ICloudTelemetryService, CloudTelemetryService>();
            b.RegisterSingleton<ICloudUpdatesService, CloudUpdatesService>();
            // Filed under Cloud; IAppStorageService maps to AppStorageServiceService, the class
            // name as declared.
            b.RegisterSingleton<IAppStorageService, AppStorageServiceService>();

            // Start, landing and bottom navigation
            b.Register<ILandingViewModel, LandingViewModel>();
            b.Register<IIsUserInChinaViewModel, IsUserInChinaViewModel>();
            b.Register<IBottomNavigationViewModel, BottomNavigationViewModel>();
            // The control-testing and developer-settings view models are registered on every call;
            // nothing in Init limits them to particular builds.
            b.Register<IControlTestingViewModel, ControlTestingViewModel>();
            b.Register<IDevSettingsViewModel, DevSettingsViewModel>();

            // Account; the sign-up screens share one payload and are cleared together when
            // sign-up ends, so they are singletons
            b.RegisterSingleton<IRegisterUserPayload, RegisterUserPayload>();
            b.RegisterSingleton<IRegisterUserTermsViewModel, RegisterUserTermsViewModel>();
            b.RegisterSingleton<IRegisterUserNameViewModel, RegisterUserNameViewModel>();
            b.RegisterSingleton<IRegisterUserEmailViewModel, RegisterUserEmailViewModel>();
            b.RegisterSingleton<IRegisterUserPasswordViewModel, RegisterUserPasswordViewModel>();
            // The locale, USA-terms and Brazil-cookies steps belong to sign-up but use Register,
            // so anything they need to keep has to live in the shared payload rather than in the
            // view model.
            b.Register<IRegisterUserLocaleViewModel, RegisterUserLocaleViewModel>();
            b.Register<IRegisterUserTermsUsaViewModel, RegisterUserTermsUsaViewModel>();
            b.Register<IRegisterUserCookiesBrazilViewModel, RegisterUserCookiesBrazilViewModel>();
            b.Register<ILoginViewModel, LoginViewModel>();
            b.Register<IResetPasswordViewModel, ResetPasswordViewModel>();
            b.Register<IAccountViewModel, AccountViewModel>();
            b.Register<IChangeLocaleViewModel, ChangeLocaleViewModel>();
            b.Register<IChangeNameViewModel, ChangeNameViewModel>();
            b.Register<IChangePasswordViewModel, ChangePasswordViewModel>();
            b.Register<IVerifyCurrentPasswordViewModel, VerifyCurrentPasswordViewModel>();
            b.Register<ICloudExplanationViewModel, CloudExplanationViewModel>();

            // Home
            b.Register<IHomeViewModel, HomeViewModel>();
            b.Register<IHomeAddDeviceViewModel, HomeAddDeviceViewModel>();
            b.Register<IHomeNoDeviceViewModel, HomeNoDeviceViewModel>();

            // Appliances: one view model per appliance
            b.Register<IPureA5ViewModel, PureA5ViewModel>();
            b.Register<IPureA7ViewModel, PureA7ViewModel>();
            b.Register<IPureA9ViewModel, PureA9ViewModel>();
            b.Register<IRobotViewModel, RobotViewModel>();
            // IUnknownApplianceViewModel extends IApplianceBase rather than IPurifierBase, so
            // purifier-only members are not available on it.
            b.Register<IUnknownApplianceViewModel, UnknownApplianceViewModel>();
            b.Register<IPurifierDetailViewModel, PurifierDetailViewModel>();
            b.Register<IPurifierNerdViewModel, PurifierNerdViewModel>();
            b.Register<IPurifierValueViewModel, PurifierValueViewModel>();
            b.Register<IPurifierPMTooHighViewModel, PurifierPMTooHighViewModel>();
            b.Register<IRobotDetailViewModel, RobotDetailViewModel>();
            b.Register<IRobotHistoryDetailViewModel, RobotHistoryDetailViewModel>();
            b.Register<IRobotHistoryNerdViewModel, RobotHistoryNerdViewModel>();

            // Floor planner; the zone panels share one payload while a zone is edited
            b.RegisterSingleton<IMapZonePayload, MapZonePayload>();
            b.Register<IFloorPlannerMapViewModel, FloorPlannerMapViewModel>();
            b.Register<IMapListViewModel, MapListViewModel>();
            b.Register<IMapZoneCategoryViewModel, MapZoneCategoryViewModel>();
            b.Register<IMapZoneChangeViewModel, MapZoneChangeViewModel>();
            b.Register<IMapZoneModeViewModel, MapZoneModeViewModel>();
            b.Register<IMapZoneNameViewModel, MapZoneNameViewModel>();
            b.Register<IRobotMappingCompletedViewModel, RobotMappingCompletedViewModel>();

            // My appliances
            b.Register<IMyApplianceFilterInfoViewModel, MyApplianceFilterInfoViewModel>();
            b.Register<IMyApplianceLocationViewModel, MyApplianceLocationViewModel>();
            b.Register<IMyApplianceNotificationsViewModel, MyApplianceNotificationsViewModel>();
            b.Register<IMyApplianceProductInfoViewModel, MyApplianceProductInfoViewModel>();
            b.Register<IMyApplianceRenameProductViewModel, MyApplianceRenameProductViewModel>();
            b.Register<IMyApplianceSelectLanguageViewModel, MyApplianceSelectLanguageViewModel>();
            b.Register<IMyAppliancesNoAppliancesViewModel, MyAppliancesNoAppliancesViewModel>();
            b.Register<IPurifierMeatBallMenuViewModel, PurifierMeatBallMenuViewModel>();
            b.Register<IRobotMeatBallMenuViewModel, RobotMeatBallMenuViewModel>();

            // Tasks
            b.Register<ITasksViewModel, TasksViewModel>();
            b.Register<ITaskViewModel, TaskViewModel>();
            b.Register<IAddTaskViewModel, AddTaskViewModel>();
            // Purifier and robot task editing use separate view models, each with its own mode
            // screen.
            b.Register<IEditTaskPurifierViewModel, EditTaskPurifierViewModel>();
            b.Register<IEditTaskPurifierModeViewModel, EditTaskPurifierModeViewModel>();
            b.Register<IEditTaskRobotViewModel, EditTaskRobotViewModel>();
            b.Register<IEditTaskRobotCleanViewModel, EditTaskRobotCleanViewModel>();
            b.Register<IEditTaskRobotModeViewModel, EditTaskRobotModeViewModel>();

            // Feed, FAQ, profile, push and settings
            b.Register<IFeedViewModel, FeedViewModel>();
            // There is one template view model per feed item kind; the polymorphic feed items
            // themselves are read by FeedItemDataConverter in CloudConstants.JsonConverters.
            b.Register<IFeedTemplatePurifierWeeklyInsightViewModel, FeedTemplatePurifierWeeklyInsightViewModel>();
            b.Register<IFeedTemplatePushPurifierFilterLifeEmptyViewModel, FeedTemplatePushPurifierFilterLifeEmptyViewModel>();
            b.Register<IFeedTemplatePushPurifierFilterLifeLowViewModel, FeedTemplatePushPurifierFilterLifeLowViewModel>();
            b.Register<IFeedTemplatePushRvcDustBinFullViewModel, FeedTemplatePushRvcDustBinFullViewModel>();
            b.Register<IFeedTemplateRobotWeeklyInsightViewModel, FeedTemplateRobotWeeklyInsightViewModel>();
            b.Register<IFaqSectionsViewModel, FaqSectionsViewModel>();
            b.Register<IFaqListViewModel, FaqListViewModel>();
            b.Register<IProfileViewModel, ProfileViewModel>();
            b.Register<IVoiceAssistantViewModel, VoiceAssistantViewModel>();
            b.Register<IFilterLifePushMessageViewModel, FilterLifePushMessageViewModel>();
            b.Register<ISettingsViewModel, SettingsViewModel>();
            b.Register<IUnitSettingsViewModel, UnitSettingsViewModel>();
            b.Register<IDataPrivacyViewModel, DataPrivacyViewModel>();
            b.Register<IAppOpenSourceLicensesViewModel, AppOpenSourceLicensesViewModel>();
            b.Register<IApplianceOpenSourceLicensesViewModel, ApplianceOpenSourceLicensesViewModel>();

            // Product set-up: the state machine and its states are singletons, because the machine,
            // its screens and the state views all resolve the same instances while a set-up runs
            b.Register<IStartProductSetupViewModel, StartProductSetupViewModel>();
            // The state configurations are a singleton, like the machine that reads them.
            b.RegisterSingleton<IStateConfigurations, StateConfigurations>();
            b.RegisterSingleton<IStateMachineViewModel, StateMachineViewModel>();
            b.RegisterSingleton<IShowPreSetupGoodToKnowState, ShowPreSetupGoodToKnowState>();
            b.RegisterSingleton<IShowPreSetupInfoState, ShowPreSetupInfoState>();
            b.RegisterSingleton<IScanBarcodeInstructionsState, ScanBarcodeInstructionsState>();
            b.RegisterSingleton<IScanBarcodeState, ScanBarcodeState>();
            b.RegisterSingleton<IScanBarcodeCameraDisabledState, ScanBarcodeCameraDisabledState>();
            b.RegisterSingleton<IGetProductIdState, GetProductIdState>();
            b.RegisterSingleton<ICheckForExistingApplianceNameState, CheckForExistingApplianceNameState>();
            // IAskUserToCloseSidePanelState maps to AskUserToClosePanelState; the names differ and
            // the mapping is exactly as written.
            b.RegisterSingleton<IAskUserToCloseSidePanelState, AskUserToClosePanelState>();
            b.RegisterSingleton<IHimalayaPlugInState, HimalayaPlugInState>();
            b.RegisterSingleton<IConfirmPairingModeState, ConfirmPairingModeState>();
            b.RegisterSingleton<IInformUserConnectingToApplianceState, InformUserConnectingToApplianceState>();
            b.RegisterSingleton<IConnectToApplianceState, ConnectToApplianceState>();
            b.RegisterSingleton<IConnectionToApplianceFailedState, ConnectionToApplianceFailedState>();
            b.RegisterSingleton<IConnectionToApplianceSuccessfulState, ConnectionToApplianceSuccessfulState>();
            b.RegisterSingleton<IAskUserToPairApplianceState, AskUserToPairApplianceState>();
            b.RegisterSingleton<IAskUserToSwitchNetworkState, AskUserToSwitchNetworkState>();
            b.RegisterSingleton<IAskUserToResetRobotState, AskUserToResetRobotState>();
            b.RegisterSingleton<ISendLocalAppliancePasswordState, SendLocalAppliancePasswordState>();
            b.RegisterSingleton<ISendTimeZoneToApplianceState, SendTimeZoneToApplianceState>();
            b.RegisterSingleton<IRequestCertificateDataFromApplianceState, RequestCertificateDataFromApplianceState>();
            // One RequestNetworkListFromApplianceState instance serves both
            // IRequestNetworkListFromApplianceState and
            // IRequestRefreshNetworkListFromApplianceState, so a refresh works on the same object
            // and data as the first request; this is the only registration in Init that gives two
            // interfaces one instance.
            b.RegisterSingleton<RequestNetworkListFromApplianceState>(new[] { typeof(IRequestNetworkListFromApplianceState), typeof(IRequestRefreshNetworkListFromApplianceState) });
            b.RegisterSingleton<IAskUserToSelectWiFiFromListState, AskUserToSelectWiFiFromListState>();
            b.RegisterSingleton<IAskUserForWiFiPasswordState, AskUserForWiFiPasswordState>();
            b.RegisterSingleton<ISendWiFiInfoToApplianceState, SendWiFiInfoToApplianceState>();
            b.RegisterSingleton<IGenerateAndSendCloudPasswordToApplianceState, GenerateAndSendCloudPasswordToApplianceState>();
            b.RegisterSingleton<IAskUserForApplianceNameState, AskUserForApplianceNameState>();
            b.RegisterSingleton<ISendRobotNameState, SendRobotNameState>();
            b.RegisterSingleton<IDisconnectFromApplianceState, DisconnectFromApplianceState>();
            b.RegisterSingleton<IAppReconnectsToInternetState, AppReconnectsToInternetState>();
            b.RegisterSingleton<IAskUserToSwitchToInternetState, AskUserToSwitchToInternetState>();
            b.RegisterSingleton<IAppRegistersApplianceInCloudState, AppRegistersApplianceInCloudState>();
            b.RegisterSingleton<IFetchAppliancesState, FetchAppliancesState>();
            b.RegisterSingleton<IRobotDoneState, RobotDoneState>();
            b.RegisterSingleton<IHimalayaInformationalStepsState, HimalayaInformationalStepsState>();
            b.RegisterSingleton<IRobotInformationalStepsState, RobotInformationalStepsState>();
            // Error states are singletons too, so each error kind's instance is reused every time
            // the machine enters it.
            b.RegisterSingleton<ISetupFailedErrorState, SetupFailedErrorState>();
            b.RegisterSingleton<IUnknownErrorState, UnknownErrorState>();
            b.RegisterSingleton<ISendTimeZoneToApplianceErrorState, SendTimeZoneToApplianceErrorState>();
            b.RegisterSingleton<IRequestCertificateDataFromApplianceErrorState, RequestCertificateDataFromApplianceErrorState>();
            b.RegisterSingleton<IRequestNetworkListFromApplianceErrorState, RequestNetworkListFromApplianceErrorState>();
            b.RegisterSingleton<ISendWiFiInfoToApplianceErrorState, SendWiFiInfoToApplianceErrorState>();
            b.RegisterSingleton<IGenerateAndSendCloudPasswordToApplianceErrorState, GenerateAndSendCloudPasswordToApplianceErrorState>();

            // At this point only MapperService has been created; every other entry is a type
            // mapping that becomes an object after the platform adds its services and builds the
            // container.
            return b;
        }
    }
}
