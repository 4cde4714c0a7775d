/*
 * Defines the fixed names the app's analytics use. Event holds the titles of events for a finished
 * task or for use of a feature. EventProperty holds the keys for values attached to those events.
 * Both are static classes of static string fields, so callers read them directly and never create
 * an instance.
 */
namespace WellbeingMobile.Core.Services.Analytics
{
    namespace Abstractions
    {
        /// <summary>
        /// Event titles are grouped by prefix. "Task Completion:" marks a finished flow such as
        /// sign-up, login, onboarding or task creation, and "Engagement:" marks a tap on or a view
        /// of a feature. The fields are static rather than const, so they can't be used as switch
        /// case labels or attribute arguments.
        /// </summary>
        public static class Event
        {
            public static string UserCreated = "Task Completion: New User";
            public static string LoginSuccessful = "Task Completion: Login Successful";
            public static string PurifierOnboarded = "Task Completion: Purifier Onboarded";
            public static string RobotOnboarded = "Task Completion: Robot Onboarded";
            public static string FilterLifePushNotification = "Task Completion: Filter Life Push Notification";
            public static string TaskCreated = "Task Completion: Task Created";
            /// <summary>
            /// This is the only title in the first group without the "Task Completion:" prefix. Its
            /// text describes a refresh by the user after the cloud returned an error.
            /// </summary>
            public static string AppliancesRefreshed = "Appliances Refreshed By User Since Cloud Returned Error";

            public static string EngagementWebShop = "Engagement: Webshop";
            public static string EngagementOutdoorAirQuality = "Engagement: Outdoor Air Quality";
            /// <summary>
            /// The air-quality readings have one engagement title each: the particulate sizes,
            /// TVOC, eCO2, humidity and temperature.
            /// </summary>
            public static string EngagementPM25 = "Engagement: PM2.5";
            public static string EngagementPM1 = "Engagement: PM1";
            public static string EngagementPM10 = "Engagement: PM10";
            public static string EngagementTVOC = "Engagement: TVOC";
            public static string EngagementECO2 = "Engagement: eCO2";
            public static string EngagementHumidity = "Engagement: Humidity";
            public static string EngagementTemperature = "Engagement: Temperature";
            public static string EngagementIonizer = "Engagement: Ionizer";
            public static string EngagementChildlock = "Engagement: Childlock";
            public static string EngagementSmartMode = "Engagement: Smart Mode";
            public static string EngagementManualMode = "Engagement: Manual Mode";
            /// <summary>
            /// The "RVC" titles cover the robot cleaner's run commands (start, resume, pause,
            /// cancel), its remote clean choices, power and eco modes, history, maps, and clean or
            /// avoid zones.
            /// </summary>
            public static string EngagementRvcStart = "Engagement: RVC Start";
            public static string EngagementRvcResume = "Engagement: RVC Resume";
            public static string EngagementRvcPause = "Engagement: RVC Pause";
            public static string EngagementRvcCancel = "Engagement: RVC Cancel";
            public static string EngagementRvcRemoteSelectCleanEverywhere = "Engagement: RVC Remote Clean Everywhere";
            public static string EngagementRvcRemoteSelectCleanZones = "Engagement: RVC Remote Clean Zones";
            public static string EngagementRvcPowerModePower = "Engagement: RVC Power mode set to power ";
            public static string EngagementRvcPowerModeSmart = "Engagement: RVC Power mode set to smart";
            public static string EngagementRvcPowerModeSilent = "Engagement: RVC Power mode set to silent";
            public static string EngagementRvcEcoModeOn = "Engagement: RVC Eco mode turned on";
            public static string EngagementRvcEcoModeOff = "Engagement: RVC Eco mode turned off";
            public static string EngagementRvcHistory = "Engagement: RVC History";
            public static string EngagementRvcHistoryMap = "Engagement: RVC History map";
            public static string EngagementRvcSaveMap = "Engagement: RVC Save Map";
            public static string EngagementRvcRenameMap = "Engagement: RVC Rename Map";
            public static string EngagementRvcDeleteMap = "Engagement: RVC Delete Map";
            public static string EngagementRvcKeepLearning = "Engagement: RVC Keep Learning";
            public static string EngagementRvcCloseInterstitial = "Engagement: RVC Close Interstitial";
            public static string EngagementRvcAddCleanZone = "Engagement: RVC Add Clean Zone";
            public static string EngagementRvcAddCleanZoneCategory = "Engagement: RVC Add Clean Zone Category";
            public static string EngagementRvcAddCleanZoneSave = "Engagement: RVC Add Clean Zone Save";
            public static string EngagementRvcAddAvoidZone = "Engagement: RVC Add Avoid Zone";
            public static string EngagementRvcAddAvoidZoneSave = "Engagement: RVC Add Avoid Zone Save";
            public static string EngagementRvcDeleteZone = "Engagement: RVC Delete Zone";
            public static string EngagementRvcClickCleanZone = "Engagement: RVC Click Clean Zone";
            public static string EngagementRvcClickAvoidZone = "Engagement: RVC Click Avoid Zone";
            /// <summary>
            /// Onboarding titles come in pairs for each appliance family: one for starting
            /// onboarding and one for the appliance connecting to the cloud.
            /// </summary>
            public static string EngagementOnboardingAspen = "Engagement: Onboarding Aspen";
            public static string EngagementOnboardingHimalaya = "Engagement: Onboarding Himalaya";
            /// <summary>
            /// The PureI9 fields send the text "Pure-RVC", not their field name.
            /// </summary>
            public static string EngagementOnboardingPureI9 = "Engagement: Onboarding Pure-RVC";
            public static string EngagementOnboardingPureI9ConnectedToCloud = "Engagement: Pure-RVC connected to the cloud";
            public static string EngagementOnboardingHimalayaConnectedToCloud = "Engagement: Himalaya connected to the cloud";
            public static string EngagementOnboardingAspenConnectedToCloud = "Engagement: Aspen connected to the cloud";
            public static string EngagementFeedAirWeeklyInsightReport = "Engagement: Air Weekly Insight Report";
            public static string EngagementFeedRobotWeeklyInsightReport = "Engagement: Robot Weekly Insight Report";
            public static string EngagementFeedRvcDustbinFull = "Engagement: Feed - Dustbin full";
            /// <summary>
            /// The 0 and 5 in these titles match the Filter_0 and Filter_5 feed URLs that
            /// WebShopService returns for FilterEmpty and FilterLow.
            /// </summary>
            public static string EngagementFeedPurifierFilterLifeEmpty = "Engagement: Feed - Filter Life 0";
            public static string EngagementFeedPurifierFilterLifeLow = "Engagement: Feed - Filter Life 5";
            public static string EngagementEmailUs = "Engagement: Email us";
            public static string EngagementTimeline = "Engagement: Time line";
            public static string EngagementLiveView = "Engagement: Live view";
            public static string EngagementPower = "Engagement: Power";
            public static string EngagementOAQ = "Engagement: OAQ";
            /// <summary>
            /// The Nerd View entries differ only in the time span chosen: hours, days or months.
            /// </summary>
            public static string EngagementNerdViewHours = "Engagement: Nerd View - Hours";
            public static string EngagementNerdViewDays = "Engagement: Nerd View - Days";
            public static string EngagementNerdViewMonths = "Engagement: Nerd View - Months";
        }

        /// <summary>
        /// These keys name values attached to an event. They use underscores instead of the spaced
        /// titles of Event, so they read as field names rather than titles.
        /// </summary>
        public static class EventProperty
        {
            /// <summary>
            /// These keys identify the device, its locale and the screen an event came from.
            /// </summary>
            public static string Device = "Device";
            public static string DeviceId = "Device_Id";
            public static string DeviceLocale = "Device_Locale";
            public static string ScreenName = "Screen_Name";

            /// <summary>
            /// These keys record timing: a log time, the operation being timed and its length in
            /// milliseconds. FilterType sits in the same group.
            /// </summary>
            public static string LogTime = "Log_Time";
            public static string DurationOperation = "Duration_Operation";
            public static string DurationInMilliseconds = "Duration_In_Milliseconds";
            public static string FilterType = "Filter_Type";

            /// <summary>
            /// These keys record the view option chosen and the power value.
            /// </summary>
            public static string ViewOption = "View_Option";
            public static string Power = "Power";
        }
    }
}
