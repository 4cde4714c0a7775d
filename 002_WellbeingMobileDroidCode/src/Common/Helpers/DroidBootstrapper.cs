/*
 * Sets up the Android side of the app: the dependency container, and which screen or list row
 * shows each view model. InitIoC starts from the shared core registrations and adds the Android
 * service implementations. It then hands the builder to Bootstrapper.SetupIoC and adds navigation
 * and list adapters. Only then does it build the container and return its resolver. The Bind
 * methods fill the view lookup tables, and BindMvvmListItems reads its mapper from a resolver, so
 * it depends on the container holding IMvvmListViewMapper first.
 */
using WellbeingMobile.Core.IoC;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Droid.Code.Common.Navigation;
using WellbeingMobile.Droid.Code.Common.Services;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.Account;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;
using WellbeingMobile.Core.ViewModels.DevSettings;
using WellbeingMobile.Core.ViewModels.Home;
using WellbeingMobile.Core.ViewModels.Tasks;
using WellbeingMobile.Core.ViewModels.Profile;
using WellbeingMobile.Core.ViewModels.MyAppliances;
using WellbeingMobile.Core.ViewModels.FloorPlanner;
using WellbeingMobile.Core.ViewModels.Settings;
using WellbeingMobile.Core.ViewModels.Feed;
using WellbeingMobile.Core.ViewModels.Feed.Templates;
using WellbeingMobile.Core.ViewModels.FAQ;
using WellbeingMobile.Droid.Code.Common.UI.MvvmList;
using WellbeingMobile.Droid.Code.UI;
using WellbeingMobile.Droid.Code.UI.Account;
using WellbeingMobile.Droid.Code.UI.ApplianceControl;
using WellbeingMobile.Droid.Code.UI.DevSettings;
using WellbeingMobile.Droid.Code.UI.Home;
using WellbeingMobile.Droid.Code.UI.Task;
using WellbeingMobile.Droid.Code.UI.Profile;
using WellbeingMobile.Droid.Code.UI.MyAppliances;
using WellbeingMobile.Droid.Code.UI.ProductSetup;
using WellbeingMobile.Droid.Code.UI.ProductSetup.States;
using WellbeingMobile.Droid.Code.UI.FloorPlanner;
using WellbeingMobile.Droid.Code.UI.Settings;
using WellbeingMobile.Droid.Code.UI.Settings.UnitSettings;
using WellbeingMobile.Droid.Code.UI.Feed;
using WellbeingMobile.Droid.Code.UI.FAQ;
using WellbeingMobile.Droid.Code.UI.FAQ.FaqQA;
using WellbeingMobile.Droid.Code.UI.Push;
using MvvmMobile.Droid;
using WellbeingMobile.Core.ViewModels.Push;

namespace WellbeingMobile.Droid.Code.Common.Helpers
{
    /// <summary>
    /// Static entry points with no state of their own. Each method only forwards registrations to a
    /// builder, to Bootstrapper, or to the resolved list view mapper.
    /// </summary>
    public static class DroidBootstrapper
    {
        /// <summary>
        /// Builds the container in a fixed order and returns b.Resolver. The order is: core
        /// registrations, Android services, Bootstrapper.SetupIoC, navigation and adapters, then
        /// Build. Every registration call comes before Build, so anything added to b after it
        /// returns is not part of the built container.
        /// </summary>
        public static IAutofacResolver InitIoC()
        {
            // The builder already carries the registrations made by Core.Bootstrapper.Init. The
            // calls below add Android implementations for interfaces the core code consumes.
            var b = Core.Bootstrapper.Init();

            // The Android mapper is registered as a singleton. BindMvvmListItems later resolves it
            // and fills it with list item mappings, so those mappings live on this one registered
            // mapper.
            b.RegisterSingleton<IMvvmListViewMapper, MvvmListViewMapper>();
            b.RegisterSingleton<Core.Services.IAnalyticsService, Services.AnalyticsService>();
            b.RegisterSingleton<Core.Services.IPlatformService, Services.PlatformService>();
            b.RegisterSingleton<ILoggerService, Services.LoggerServiceWellbeing>();
            b.RegisterSingleton<IHandlePermissions, Services.HandlePermissions>();
            b.RegisterSingleton<ILanguageService, Services.LanguageService>();
            b.RegisterSingleton<IConnectToWifiNetwork, Services.ConnectToWifiNetwork>();
            b.RegisterSingleton<IAppBootSettingsService, Services.AppBootSettingsService>();
            b.RegisterSingleton<IEnvironmentSettingsService, Services.EnvironmentSettingsService>();

            // Sits between the Android services and the navigation registration. Whatever SetupIoC
            // registers on b is added after the services above and before IWellbeingNavigation and
            // the adapters.
            Bootstrapper.SetupIoC(b);

            b.RegisterSingleton<IWellbeingNavigation, WellbeingNavigation>();
            // The two list adapters use Register, not RegisterSingleton, unlike every other
            // registration in this method.
            b.Register<IMvvmListAdapter, MvvmListAdapter>();
            b.Register<IMvvmListAdapterWithSections, MvvmListAdapterWithSections>();
            // Build runs only after all the Register calls above. b.Resolver is read on the next
            // line, after Build has run.
            b.Build();

            return b.Resolver;
        }

        /// <summary>
        /// Maps view-model interfaces to the classes that display them. Most targets here are
        /// activities, but the settings, account, change-name, verify-password and change-password
        /// view models map to fragments.
        /// </summary>
        public static void BindActivites()
        {
            // BindActivites is the only method in this class that calls Bootstrapper.Init, passing
            // false. The other three Bind methods call AddViewMapping without it.
            Bootstrapper.Init(false);
            Bootstrapper.AddViewMapping<IIsUserInChinaViewModel, IsUserInChinaActivity>();
            Bootstrapper.AddViewMapping<ILandingViewModel, LandingActivity>();
            // The product setup flow's state machine view model opens ProductSetupActivity. The
            // individual setup states are mapped separately in BindProductSetupStates.
            Bootstrapper.AddViewMapping<IStateMachineViewModel, ProductSetupActivity>();
            Bootstrapper.AddViewMapping<ILoginViewModel, LoginActivity>();
            Bootstrapper.AddViewMapping<IResetPasswordViewModel, ResetPasswordActivity>();
            Bootstrapper.AddViewMapping<ISettingsViewModel, SettingsFragment>();
            Bootstrapper.AddViewMapping<IControlTestingViewModel, ControlTestingActivity>();
            Bootstrapper.AddViewMapping<IBottomNavigationViewModel, BottomNavigationActivity>();
            Bootstrapper.AddViewMapping<IRegisterUserLocaleViewModel, RegisterUserLocaleActivity>();
            Bootstrapper.AddViewMapping<IRegisterUserTermsViewModel, RegisterUserTermsActivity>();
            Bootstrapper.AddViewMapping<IRegisterUserTermsUsaViewModel, RegisterUserTermsUsaActivity>();
            Bootstrapper.AddViewMapping<IRegisterUserCookiesBrazilViewModel, RegisterUserCookiesBrazilActivity>();
            Bootstrapper.AddViewMapping<IRegisterUserNameViewModel, RegisterUserNameActivity>();
            Bootstrapper.AddViewMapping<IRegisterUserEmailViewModel, RegisterUserEmailActivity>();
            Bootstrapper.AddViewMapping<IRegisterUserPasswordViewModel, RegisterUserPasswordActivity>();
            Bootstrapper.AddViewMapping<IAccountViewModel, AccountFragment>();
            Bootstrapper.AddViewMapping<IChangeNameViewModel, ChangeNameFragment>();
            Bootstrapper.AddViewMapping<IChangeLocaleViewModel, ChangeLocaleActivity>();
            Bootstrapper.AddViewMapping<IVerifyCurrentPasswordViewModel, VerifyCurrentPasswordFragment>();
            Bootstrapper.AddViewMapping<IChangePasswordViewModel, ChangePasswordFragment>();
            Bootstrapper.AddViewMapping<IFilterLifePushMessageViewModel, FilterLifePushMessageActivity>();
            Bootstrapper.AddViewMapping<IPurifierPMTooHighViewModel, PurifierPMTooHighActivity>();
        }

        /// <summary>
        /// Maps view-model interfaces to fragments, including home, profile, appliance menus and
        /// settings, tasks, appliance detail, floor planner, licences, feed and FAQ screens.
        /// </summary>
        public static void BindFragments()
        {
            Bootstrapper.AddViewMapping<IHomeViewModel, HomeFragment>();
            Bootstrapper.AddViewMapping<IProfileViewModel, ProfileFragment>();
            Bootstrapper.AddViewMapping<IPurifierMeatBallMenuViewModel, PurifierMeatBallMenuFragment>();
            Bootstrapper.AddViewMapping<IRobotMeatBallMenuViewModel, RobotMeatBallMenuFragment>();
            Bootstrapper.AddViewMapping<IMyApplianceRenameProductViewModel, MyApplianceRenameProductFragment>();
            Bootstrapper.AddViewMapping<IMyApplianceLocationViewModel, MyApplianceLocationFragment>();
            Bootstrapper.AddViewMapping<IMyApplianceProductInfoViewModel, MyApplianceProductInfoFragment>();
            Bootstrapper.AddViewMapping<IMyApplianceSelectLanguageViewModel, MyApplianceSelectLanguageFragment>();
            Bootstrapper.AddViewMapping<IMyApplianceNotificationsViewModel, MyApplianceNotificationsFragment>();
            Bootstrapper.AddViewMapping<IMyApplianceFilterInfoViewModel, MyApplianceFilterInfoFragment>();
            Bootstrapper.AddViewMapping<IMapListViewModel, MapListFragment>();
            Bootstrapper.AddViewMapping<IDevSettingsViewModel, DevSettingsFragment>();
            Bootstrapper.AddViewMapping<IVoiceAssistantViewModel, VoiceAssistantFragment>();
            Bootstrapper.AddViewMapping<ITasksViewModel, AllTasksFragment>();
            Bootstrapper.AddViewMapping<IAddTaskViewModel, AddTaskFragment>();
            // Mappings go by type, not by name. The edit-task view models for the purifier and
            // robot open the Save…Fragment classes, while their mode and clean sub-screens open
            // the Edit…Fragment classes.
            Bootstrapper.AddViewMapping<IEditTaskPurifierViewModel, SaveTaskPurifierFragment>();
            Bootstrapper.AddViewMapping<IEditTaskPurifierModeViewModel, EditTaskPurifierModeFragment>();
            Bootstrapper.AddViewMapping<IEditTaskRobotViewModel, SaveTaskRobotFragment>();
            Bootstrapper.AddViewMapping<IEditTaskRobotCleanViewModel, EditTaskRobotCleanFragment>();
            Bootstrapper.AddViewMapping<IEditTaskRobotModeViewModel, EditTaskRobotModeFragment>();
            Bootstrapper.AddViewMapping<IPurifierDetailViewModel, PurifierDetailFragment>();
            Bootstrapper.AddViewMapping<IPurifierNerdViewModel, PurifierNerdFragment>();
            Bootstrapper.AddViewMapping<IRobotDetailViewModel, RobotDetailFragment>();
            Bootstrapper.AddViewMapping<IRobotMappingCompletedViewModel, RobotMappingCompletedFragment>();
            Bootstrapper.AddViewMapping<IFloorPlannerMapViewModel, FloorPlannerMapFragment>();
            Bootstrapper.AddViewMapping<IApplianceOpenSourceLicensesViewModel, ApplianceOpenSourceLicensesFragment>();
            Bootstrapper.AddViewMapping<IAppOpenSourceLicensesViewModel, AppOpenSourceLicensesFragment>();
            Bootstrapper.AddViewMapping<IDataPrivacyViewModel, DataPrivacyFragment>();
            Bootstrapper.AddViewMapping<IUnitSettingsViewModel, UnitSettingsFragment>();
            Bootstrapper.AddViewMapping<IFeedViewModel, FeedFragment>();
            // These five feed template interfaces are also given list view holders in
            // BindMvvmListItems. That mapping goes to the list view mapper, not to Bootstrapper,
            // so one interface can appear as a feed row there and open its own fragment here.
            Bootstrapper.AddViewMapping<IFeedTemplatePushRvcDustBinFullViewModel, FeedRobotDustbinFullFragment>();
            Bootstrapper.AddViewMapping<IFeedTemplatePurifierWeeklyInsightViewModel, PurifierWeeklyInsightDetailFragment>();
            Bootstrapper.AddViewMapping<IFeedTemplateRobotWeeklyInsightViewModel, RobotWeeklyInsightDetailFragment>();
            Bootstrapper.AddViewMapping<IFeedTemplatePushPurifierFilterLifeEmptyViewModel, PushPurifierFilterLifeEmptyFragment>();
            Bootstrapper.AddViewMapping<IFeedTemplatePushPurifierFilterLifeLowViewModel, PushPurifierFilterLifeLowFragment>();
            Bootstrapper.AddViewMapping<IFaqSectionsViewModel, FaqSectionsFragment>();
            Bootstrapper.AddViewMapping<IFaqListViewModel, FaqListFragment>();
            Bootstrapper.AddViewMapping<ICloudExplanationViewModel, CloudExplanationFragment>();
        }

        /// <summary>
        /// Maps the product setup view models to their views. The start view model maps to an
        /// activity, and each setup state interface maps to a fragment. The state interfaces are
        /// mapped one by one, each to its own fragment.
        /// </summary>
        public static void BindProductSetupStates()
        {
            Bootstrapper.AddViewMapping<IStartProductSetupViewModel, StartProductSetupActivity>();
            Bootstrapper.AddViewMapping<IShowPreSetupGoodToKnowState, ShowPreSetupGoodToKnowFragment>();
            Bootstrapper.AddViewMapping<IShowPreSetupInfoState, ShowPreSetupInfoFragment>();
            Bootstrapper.AddViewMapping<IConfirmPairingModeState, ConfirmPairingModeFragment>();
            Bootstrapper.AddViewMapping<IScanBarcodeInstructionsState, ScanBarcodeInstructionsFragment>();
            Bootstrapper.AddViewMapping<IGetProductIdState, GetProductIdFragment>();
            Bootstrapper.AddViewMapping<IScanBarcodeState, ScanBarcodeFragment>();
            Bootstrapper.AddViewMapping<IScanBarcodeCameraDisabledState, ScanBarcodeCameraDisabledFragment>();
            // The error states, this one and those from SendTimeZoneToApplianceErrorState onwards,
            // each have their own fragment. Separate catch-all mappings exist for unknown errors
            // and failed setup.
            Bootstrapper.AddViewMapping<IConnectionToApplianceFailedState, ConnectionToApplianceFailedFragment>();
            Bootstrapper.AddViewMapping<IAskUserToSwitchNetworkState, AskUserToSwitchNetworkFragment>();
            Bootstrapper.AddViewMapping<IAskUserToResetRobotState, AskUserToResetRobotFragment>();
            Bootstrapper.AddViewMapping<IAskUserToPairApplianceState, AskUserToPairApplianceFragment>();
            Bootstrapper.AddViewMapping<IAskUserToSelectWiFiFromListState, AskUserToSelectWiFiFromListFragment>();
            Bootstrapper.AddViewMapping<IAskUserForWiFiPasswordState, AskUserForWiFiPasswordFragment>();
            Bootstrapper.AddViewMapping<IAskUserForApplianceNameState, AskUserForApplianceNameFragment>();
            Bootstrapper.AddViewMapping<IAskUserToCloseSidePanelState, AskUserToClosePanelFragment>();
            Bootstrapper.AddViewMapping<IAskUserToSwitchToInternetState, AskUserToSwitchToInternetFragment>();
            Bootstrapper.AddViewMapping<IConnectionToApplianceSuccessfulState, ConnectionToApplianceSuccessfulFragment>();
            Bootstrapper.AddViewMapping<IInformUserConnectingToApplianceState, InformUserConnectingToApplianceFragment>();
            Bootstrapper.AddViewMapping<IConnectToApplianceState, ConnectToApplianceStateFragment>();
            Bootstrapper.AddViewMapping<IRobotDoneState, RobotDoneFragment>();
            Bootstrapper.AddViewMapping<IHimalayaPlugInState, HimalayaPlugInFragment>();
            Bootstrapper.AddViewMapping<ISendTimeZoneToApplianceErrorState, SendTimeZoneToApplianceErrorFragment>();
            Bootstrapper.AddViewMapping<IRequestCertificateDataFromApplianceErrorState,
                RequestCertificateDataFromApplianceErrorFragment>();
            Bootstrapper.AddViewMapping<IRequestNetworkListFromApplianceErrorState, RequestNetworkListFromApplianceErrorFragment>();
            Bootstrapper.AddViewMapping<ISendWiFiInfoToApplianceErrorState, SendWiFiInfoToApplianceErrorFragment>();
            Bootstrapper.AddViewMapping<IGenerateAndSendCloudPasswordToApplianceErrorState, GenerateAndSendCloudPasswordToApplianceErrorFragment>();
            Bootstrapper.AddViewMapping<IUnknownErrorState, UnknownErrorStateFragment>();
            Bootstrapper.AddViewMapping<ISetupFailedErrorState, SetupFailedErrorFragment>();
            // The two informational-steps fragments are written with full names because their
            // namespaces are not in this file's using list. They sit under
            // ProductSetup.RobotInformationalSteps.States and
            // ProductSetup.States.HimalayaInformationalSteps.
            Bootstrapper.AddViewMapping<IRobotInformationalStepsState,
                Code.UI.ProductSetup.RobotInformationalSteps.States.RobotInformationalStepsFragment>();
            Bootstrapper.AddViewMapping<IHimalayaInformationalStepsState,
                Code.UI.ProductSetup.States.HimalayaInformationalSteps.HimalayaInformationalStepsFragment>();
        }

        /// <summary>
        /// Registers, for each list item view-model interface, the view holder type and layout
        /// resource the MVVM list adapters use. It also registers one section header view holder
        /// for the feed.
        /// </summary>
        public static void BindMvvmListItems()
        {
            // Resolved through MvvmMobile's static Api.Resolver, not through the resolver InitIoC
            // returns. The mapper registered there must already be reachable here when this method
            // runs.
            var listViewMapper = MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<IMvvmListViewMapper>();
            listViewMapper.AddViewMapping<IUnknownApplianceViewModel, HomeUnknownViewHolder>(Resource.Layout.item_home_unknown);
            listViewMapper.AddViewMapping<IPureA9ViewModel, HomeHimalayaViewHolder>(Resource.Layout.item_home_pure_a9);
            listViewMapper.AddViewMapping<IPureA5ViewModel, HomePureA5ViewHolder>(Resource.Layout.item_home_pure_a5);
            // The Pure A7 row has its own view holder type but reuses the Pure A5 layout resource.
            listViewMapper.AddViewMapping<IPureA7ViewModel, HomePureA7ViewHolder>(Resource.Layout.item_home_pure_a5);
            listViewMapper.AddViewMapping<IRobotViewModel, HomeRobotViewHolder>(Resource.Layout.item_home_robot);
            listViewMapper.AddViewMapping<IHomeAddDeviceViewModel, HomeAddNewDeviceViewHolder>(Resource.Layout.item_home_add_new_device);
            listViewMapper.AddViewMapping<IHomeNoDeviceViewModel, HomeNoDeviceViewHolder>(Resource.Layout.item_home_no_device);
            listViewMapper.AddViewMapping<IFeedTemplatePurifierWeeklyInsightViewModel, FeedTemplatePurifierWeeklyInsightViewHolder>(Resource.Layout.item_feed_template_purifier_weekly_insight);
            listViewMapper.AddViewMapping<IFeedTemplateRobotWeeklyInsightViewModel, FeedTemplateRobotWeeklyInsightViewHolder>(Resource.Layout.item_feed_template_robot_weekly_insight);
            // The three push templates share the item_feed_template_push_basic_vertical layout.
            // Each still gets its own view holder class, which decides how that template fills the
            // shared layout.
            listViewMapper.AddViewMapping<IFeedTemplatePushRvcDustBinFullViewModel, FeedTemplatePushRvcDustbinFullViewHolder>(Resource.Layout.item_feed_template_push_basic_vertical);
            listViewMapper.AddViewMapping<IFeedTemplatePushPurifierFilterLifeLowViewModel, FeedTemplatePushPurifierFilterLifeLowViewHolder>(Resource.Layout.item_feed_template_push_basic_vertical);
            listViewMapper.AddViewMapping<IFeedTemplatePushPurifierFilterLifeEmptyViewModel, FeedTemplatePushPurifierFilterLifeEmptyViewHolder>(Resource.Layout.item_feed_template_push_basic_vertical);
            // Section headers are mapped by view holder and layout alone, without a view-model
            // type parameter, unlike the item mappings above.
            listViewMapper.AddSectionViewMapping<FeedSectionViewHolder>(Resource.Layout.item_list_section_feed);
        }
    }
}
