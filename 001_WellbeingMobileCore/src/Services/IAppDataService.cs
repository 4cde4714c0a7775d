using System;
using System.Collections.Generic;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Domains;
using WellbeingMobile.Core.Models.Cloud.Authorization;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Models.Domain;
using WellbeingMobile.Core.Models.Account;
using WellbeingMobile.Core.Models.Push;
using WellbeingMobile.Core.IoC;
using SkiaSharp;

namespace WellbeingMobile.Core.Services
{
    /// <summary>
    /// Central app state kept for the whole session; it is disposable, so whoever creates it must
    /// dispose it.
    /// </summary>
    public interface IAppDataService : IDisposable
    {
        /// <summary>
        /// Raised when CurrentCloud changes, so dependents can reload cloud specific data.
        /// </summary>
        event EventHandler<EventArgs> CurrentCloudChanged;
        /// <summary>
        /// Interval between appliance polls, in milliseconds.
        /// </summary>
        int AppliancePollTimeMs { get; }
        AppStates AppState { get; set; }
        IAutofacResolver AutofacResolver { get; set; }
        string PlatformName { get; set; }
        Dictionary<string, string> UpdatedTranslations { get; set; }

        /// <summary>
        /// Represents what the applicaiton currently is / can work upon
        /// </summary>
        CloudId CurrentCloud { get; set; }
        string CurrentDomain { get; set; }
        DomainData CurrentDomainData { get; }
        ExpiringToken AuthenticationAccessToken { get; set; }
        IAppBootSettings BootSettings { get; set; }
        IEnvironmentSettings EnvironmentSettings { get; set; }
        DateTime LoginTimeStamp { get; set; }
        string CurrentDeviceLanguage { get; set; }
        string UserCountryCode { get; set; }
        MeasurementUnits MeasurementUnits { get; set; }
        string UserName { get; set; }
        string UserEmail { get; set; }
        string DeviceToken { get; set; }
        string DeviceGuid { get; set; }
        PushMessage LastPushMessage { get; set; }
        TemperatureScale TemperatureScale { get; set; }

        /// <summary>
        /// Persisted collections survive restarts; set values through these helpers, not through
        /// copies.
        /// </summary>
        PersistanceHelper.PersistArray<ApplianceListItem> Appliances { get; }
        PersistanceHelper.PersistObject<DomainData> DomainData { get; }
        PersistanceHelper.PersistObject<LocalAppliancePassword> LocalAppliancePasswords { get; }
        string AuthenticationRefreshToken { get; set; }
        /// <summary>
        /// Last purifier status received, kept so a view can be shown before a fresh status
        /// arrives.
        /// </summary>
        PersistanceHelper.PersistObject<PurifierStatus> LastKnownHimalayaStatus { get; }
        bool IsFirstRun { get; set; }
        bool IsUserInChina { get; set; }
        /// <summary>
        /// Prep for the later switchover to the side China chosen from country address instead of from domain.
        /// </summary>
        bool IsChinaCloud { get; }
        bool HasMigratedHimalayaTasks { get; set; }

        PersistanceHelper.PersistArray<string> AcknowledgedGestureEducationMaps { get; }

        #region Robot icons and resources

        /// <summary>
        /// Robot icon shapes are parsed once and shared; the mode icon paths may be null.
        /// </summary>
        SKPath RobotIconPath { get; }

        /// <summary>
        /// The Icon svg path for the eco mode, power mode, smart mode or quiet mode. Might be null.
        /// </summary>
        SKPath RobotEcoModeIconPath { get; }

        /// <summary>
        /// The Icon svg path for the eco mode, power mode, smart mode or quiet mode. Might be null.
        /// </summary>
        SKPath RobotPowerModeIconPath { get; }

        /// <summary>
        /// The Icon svg path for the eco mode, power mode, smart mode or quiet mode. Might be null.
        /// </summary>
        SKPath RobotSmartModeIconPath { get; }

        /// <summary>
        /// The Icon svg path for the eco mode, power mode, smart mode or quiet mode. Might be null.
        /// </summary>
        SKPath RobotQuietModeIconPath { get; }

        /// <summary>
        /// Alpha from 0 to 255 for the avoid zone fill; 0 makes it fully transparent.
        /// </summary>
        byte RobotAvoidZoneBackgroundAlpha { get; }
        #endregion

        /// <summary>
        /// Must run before the persisted properties and icon paths are read.
        /// </summary>
        void Init();
    }
}
