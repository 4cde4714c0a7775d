/*
 * Holds app-wide state and settings, mixing plain in-memory properties with values kept in
 * Xamarin.Essentials Preferences, the injected secure storage, and the persistence helper's string
 * and int tables. The constructor registers JSON converters on the helper and then calls Init,
 * which builds the keyed secure-storage stores. Dispose clears credentials and user details and
 * nulls most stores, resetting the guard so Init can rebuild them. The cloud choice flows through
 * CurrentCloud, which raises CurrentCloudChanged on every set. Robot icon outlines are parsed from
 * SVG path data on first use.
 */
using System;
using System.Collections.Generic;
using MvvmMobile.Core.Services;
using Newtonsoft.Json;
using SkiaSharp;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.IoC;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Account;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Domains;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Models.Domain;
using WellbeingMobile.Core.Models.Push;
using PersistanceHelper = WellbeingMobile.Core.Common.Helpers.PersistanceHelper;
using Xamarin.Essentials;

namespace WellbeingMobile.Core.Services
{
    /// <summary>
    /// Class AppDataService.
    /// </summary>
    public class AppDataService : IAppDataService, IDisposable
    {
        /// <summary>
        /// Key for the first-run flag, which is kept in Preferences; the China flag key below is
        /// used with the injected secure storage instead.
        /// </summary>
        private const string IsFirstRunStorageKey = "is_first_run";
        private const string UserIsInChinaStorageKey = "user_is_in_China";
        private const string RobotCleaningSessionsStorageKey = "robot_cleaning_sessions_";

        /// <summary>
        /// SVG path data for the robot icons; each string is parsed into an SKPath only when its
        /// matching property at the bottom is first read.
        /// </summary>
        private const string robotIconSvgPath = "M12.0952,2.71L12.9182,2.719L14.1789,2.7449C14.6884,2.7583 15.1948,2.7752 15.6885,2.7961L16.3949,2.8291C18.1032,2.9176 19.3722,3.0498 20.0785,3.247C20.941,3.4918 21.4066,4.3516 21.8811,5.7441L21.9697,6.0081L22.1974,6.6512L22.2921,6.9515C22.3242,7.0606 22.3512,7.1629 22.3732,7.2596L22.4319,7.5203C22.547,8.0894 22.5322,8.5928 22.328,9.5136C21.5293,13.1227 19.5339,16.8378 16.217,19.9132C15.6082,20.4783 15.211,20.7816 14.7803,20.9818C14.2725,21.2179 13.9164,21.2756 12.9395,21.2874L12.0123,21.2912L12.0037,19.7914L11.989,19.791L12.0009,20.5413L11.998,21.207L11.9877,20.5415L11.9831,19.7915L11.9764,19.7916L11.992,21.291L11.0644,21.2874L10.6548,21.2782C9.9745,21.2536 9.6534,21.1816 9.2237,20.9819C8.8885,20.8262 8.5736,20.608 8.1638,20.253L7.7867,19.9134C4.4707,16.838 2.4758,13.1238 1.6754,9.5133C1.4531,8.5071 1.4559,8.0001 1.6065,7.3614L1.6671,7.1102L1.7114,6.9515L1.8061,6.6512L2.182,5.5729C2.2777,5.3038 2.3785,5.0505 2.4907,4.8077C2.8747,3.977 3.299,3.4247 3.9289,3.2462C4.6322,3.0497 5.9007,2.9176 7.6091,2.8291L8.3156,2.7961C8.8093,2.7752 9.3157,2.7583 9.8253,2.7449L10.5908,2.7276C10.9026,2.7215 11.1895,2.7172 11.4453,2.7142L12.0952,2.71ZM11.9185,4.21L10.6198,4.2273C10.1167,4.237 9.612,4.2501 9.1158,4.2668L8.06,4.3089L7.45,4.3401C5.9733,4.4229 4.8685,4.5411 4.3353,4.6901C4.2755,4.7071 4.0603,4.987 3.8523,5.4371C3.7917,5.5683 3.7338,5.7065 3.6778,5.8521L3.5951,6.0759C3.5496,6.2036 3.4499,6.5028 3.4477,6.5089L3.2292,7.1252L3.1522,7.3686L3.1191,7.4865L3.0439,7.8078C2.9687,8.1741 2.9807,8.4684 3.14,9.1892C3.8771,12.5144 5.7257,15.9561 8.807,18.8138C9.3093,19.2801 9.6026,19.5039 9.8558,19.6216L9.9778,19.6724C10.2253,19.7624 10.5196,19.7855 11.3154,19.7894L12.6884,19.7894L13.0467,19.7857C13.688,19.774 13.9035,19.7353 14.1479,19.6216C14.3447,19.5301 14.5658,19.3744 14.8909,19.0902L15.1968,18.8136C18.2789,15.9558 20.1278,12.5135 20.8635,9.1892C21.0231,8.4696 21.0352,8.1753 20.9601,7.8098L20.8844,7.4865L20.8512,7.3686L20.7742,7.1252L20.4032,6.0626C20.1325,5.3157 19.8073,4.7293 19.6721,4.6909C19.1046,4.5325 17.8989,4.4091 16.2897,4.3259L15.6251,4.2947C14.8971,4.2639 14.1391,4.2419 13.3844,4.2273L12.8962,4.2189L11.9185,4.21ZM12.0169,5.4973L12.8138,5.5062C13.0098,5.5096 13.2169,5.5139 13.4317,5.5194L14.4401,5.5522L15.0337,5.5789C16.2714,5.6415 17.1912,5.7364 17.7149,5.8827C18.2384,6.0313 18.566,6.4582 18.8611,7.0968C18.9155,7.2145 18.966,7.335 19.0141,7.4599L19.0848,7.6507L19.3498,8.4091L19.4195,8.6307C19.4428,8.7108 19.4627,8.7864 19.4788,8.8585L19.5287,9.0865C19.606,9.4987 19.5915,9.8788 19.4474,10.5324C18.8784,13.1013 17.4605,15.7415 15.1049,17.9264C14.662,18.3367 14.3681,18.5607 14.0397,18.713C13.6267,18.9047 13.3516,18.9427 12.5479,18.9484L11.4561,18.9484L11.0949,18.9423C10.5561,18.9257 10.3074,18.8725 9.963,18.7125C9.6348,18.56 9.341,18.336 8.8992,17.9262C6.5426,15.7413 5.1243,13.1002 4.5569,10.5326C4.4018,9.8327 4.396,9.4213 4.4975,8.9771L4.5524,8.7478L4.5848,8.6307L4.6545,8.4091L4.9898,7.4602C5.0379,7.3353 5.0884,7.2147 5.1428,7.097C5.4377,6.4583 5.7656,6.0311 6.2924,5.8819C6.7422,5.7562 7.4848,5.6691 8.4807,5.6067L9.0487,5.5751C9.4799,5.5538 9.9308,5.5371 10.3882,5.5246L11.0775,5.5088L12.0169,5.4973ZM14.7918,16.1234L9.2121,16.1233C9.4364,16.3626 9.672,16.5972 9.9192,16.8263C10.2127,17.0986 10.3946,17.2434 10.5365,17.3222L10.635,17.3696C10.7697,17.424 10.9257,17.4424 11.3684,17.4476L12.76,17.4456L12.9882,17.4374C13.1498,17.4281 13.2463,17.412 13.3271,17.385L13.4084,17.3524C13.5215,17.2999 13.6565,17.2054 13.8588,17.0301L14.0851,16.8263C14.3321,16.5972 14.5677,16.3626 14.7918,16.1234ZM14.2358,7.1572L13.9348,8.0942C13.8278,8.4282 13.5448,8.6502 13.2298,8.6502L10.7738,8.6502C10.4588,8.6502 10.1758,8.4282 10.0688,8.0942L9.7678,7.1572C9.7568,7.1209 9.7563,7.082 9.7655,7.0458C9.5469,7.0537 9.3323,7.0629 9.1229,7.0733L8.6411,7.0999C7.7157,7.1566 7.026,7.2344 6.6987,7.3258L6.7077,7.3289C6.7125,7.354 6.6086,7.5006 6.5046,7.7258C6.4643,7.8129 6.4257,7.9054 6.3881,8.0033L6.3323,8.1542L6.0778,8.8825L6.0047,9.1234L5.9588,9.3158C5.91,9.5295 5.9126,9.7172 6.0215,10.2084C6.3484,11.6881 6.9978,13.2036 7.992,14.6225L16.0115,14.6229C17.0054,13.2042 17.6549,11.6888 17.9827,10.2087C18.0839,9.75 18.0945,9.5712 18.053,9.3557L17.9991,9.1211L17.952,8.9609L17.6161,8.0036C17.5784,7.9057 17.5397,7.8132 17.4994,7.726C17.3805,7.4686 17.2615,7.3135 17.3083,7.3265L17.2111,7.3021L16.9684,7.2556C16.5578,7.1883 15.9417,7.1321 15.1836,7.0893L14.3804,7.051L14.2388,7.0458C14.2483,7.082 14.2475,7.1209 14.2358,7.1572Z";
        private const string robotEcoModeIconSvgPath = "M15.14,16.677C13.07,16.581 10.932,15.396 9.013,13.885L13.053,12.315C15.277,13.19 17.465,14.133 19.204,15.063C18.007,16.216 16.681,16.749 15.14,16.677L15.14,16.677ZM4.182,9.084C4.609,9.235 5.1,9.408 5.674,9.61C7.159,10.13 9.024,10.786 10.971,11.515L7.711,12.782C6.313,11.52 5.092,10.174 4.182,9.084L4.182,9.084ZM10.703,7.378L11.811,10.227C9.786,9.464 7.812,8.77 6.17,8.195C5.628,8.005 5.086,7.814 4.584,7.636C6.222,7.421 8.454,7.238 10.703,7.378L10.703,7.378ZM19.606,13.588C17.877,12.682 15.812,11.79 13.704,10.957L12.38,7.549C14.338,7.834 16.195,8.427 17.543,9.547C18.758,10.556 19.435,11.888 19.606,13.588L19.606,13.588ZM23.368,16.18C22.864,15.615 22.09,15.036 21.144,14.455C21.137,11.893 20.257,9.851 18.502,8.393C13.272,4.051 2.174,6.494 1.704,6.6L0.62,6.845L1.253,7.759C1.539,8.171 8.331,17.862 15.07,18.175C15.183,18.18 15.295,18.183 15.407,18.183C17.34,18.183 19.061,17.389 20.54,15.837C21.269,16.297 21.865,16.748 22.248,17.178L23.368,16.18Z";
        private const string robotPowerModeIconSvgPath = "M13.7802,17.5005L15.2498,17.8015C14.7096,20.439 12.4322,22.3828 9.7316,22.4949L9.485,22.5L9.485,21C11.5045,21 13.2422,19.6235 13.7325,17.7078L13.7802,17.5005ZM18.4003,13.8049C19.8803,16.0479 19.6483,19.0255 17.8278,21.0139L17.6466,21.2032L16.586,20.1426C18.0118,18.7167 18.2683,16.5186 17.265,14.8178L17.1483,14.6309L18.4003,13.8049ZM3.8581,16.5859C5.2839,18.0126 7.4818,18.269 9.1825,17.265L9.3693,17.1482L10.1959,18.4C7.9527,19.8811 4.975,19.6491 2.9864,17.8275L2.7971,17.6463L3.8581,16.5859ZM3,9.4858C3,11.5051 4.3763,13.242 6.2922,13.7323L6.4995,13.78L6.1985,15.2496C3.5608,14.7094 1.6172,12.4328 1.5051,9.7324L1.5,9.4858L3,9.4858ZM12.7503,8.841L12.75,11.2493L15.1592,11.2501L15.1592,12.7501L12.75,12.7493L12.7503,15.159L11.2503,15.159L11.25,12.7493L8.8412,12.7501L8.8412,11.2501L11.25,11.2493L11.2503,8.841L12.7503,8.841ZM17.8017,8.7507C20.4394,9.2909 22.383,11.5675 22.4951,14.2679L22.5002,14.5145L21.0002,14.5145C21.0002,12.4952 19.6239,10.7583 17.708,10.268L17.5007,10.2203L17.8017,8.7507ZM6.3536,2.7971L7.4142,3.8577C5.9884,5.2836 5.7319,7.4817 6.7352,9.1825L6.8519,9.3694L5.5999,10.1954C4.1199,7.9524 4.3519,4.9748 6.1724,2.9864L6.3536,2.7971ZM21.0138,6.1728L21.2031,6.354L20.1421,7.4144C18.7163,5.9877 16.5184,5.7313 14.8177,6.7353L14.6309,6.8521L13.8043,5.6003C16.0475,4.1192 19.0252,4.3512 21.0138,6.1728ZM14.5152,1.5003L14.5152,3.0003C12.4957,3.0003 10.758,4.3768 10.2677,6.2925L10.22,6.4998L8.7504,6.1988C9.2906,3.5613 11.568,1.6175 14.2686,1.5054L14.5152,1.5003Z";
        private const string robotSmartModeIconSvgPath = "M18.689,18L12.75,18L12.75,16.8L19.6,16.8C19.33,17.226 19.025,17.626 18.689,18L18.689,18ZM3,12C3,7.291 6.638,3.421 11.25,3.038L11.25,20.962C6.638,20.579 3,16.709 3,12L3,12ZM19.6,7.2L12.75,7.2L12.75,6L18.689,6C19.024,6.374 19.33,6.774 19.6,7.2L19.6,7.2ZM12.75,9.9L12.75,8.7L20.365,8.7C20.518,9.087 20.644,9.488 20.743,9.9L12.75,9.9ZM12.75,14.1L20.743,14.1C20.644,14.512 20.518,14.912 20.365,15.3L12.75,15.3L12.75,14.1ZM12.75,19.5L16.964,19.5C15.736,20.315 14.298,20.833 12.75,20.962L12.75,19.5ZM12.75,3.038C14.298,3.167 15.736,3.685 16.964,4.5L12.75,4.5L12.75,3.038ZM21,12C21,12.203 20.983,12.401 20.97,12.6L12.75,12.6L12.75,11.4L20.97,11.4C20.983,11.599 21,11.797 21,12L21,12ZM12,1.5C6.21,1.5 1.5,6.21 1.5,12C1.5,17.79 6.21,22.5 12,22.5C17.79,22.5 22.5,17.79 22.5,12C22.5,6.21 17.79,1.5 12,1.5L12,1.5Z";
        private const string robotQuietModeIconSvgPath = "M11.163,5.4393C17.5225,6.5403 21.23,9.6303 20.5577,15.2268C21.3074,15.9061 21.9299,16.6072 22.4362,17.3546L22.6003,17.6048L21.3335,18.4082C20.9153,17.7488 20.3812,17.1199 19.7224,16.5041C15.7019,19.8262 11.2095,18.2573 6.7718,13.5209L6.5395,13.27C6.172,12.867 6.2095,12.2505 6.5961,11.8902L6.6914,11.8118L7.376,11.316L4.0463,10.1918L3.9055,9.9948C3.2593,9.0906 2.6768,8.2003 2.1671,7.3614L1.8018,6.7468L1.5289,6.2643L1.0003,5.2861L2.2837,5.1443L2.8348,5.0986C2.9185,5.0924 3.0056,5.0864 3.0958,5.0805C5.6679,4.9129 8.4897,4.9764 11.163,5.4393ZM3.8143,6.5419L3.437,6.563L3.449,6.5825C3.842,7.2294 4.2805,7.9088 4.7593,8.6012L4.988,8.927L8.8135,10.2184C9.5282,10.4607 9.7038,11.3758 9.1687,11.8643L9.073,11.9416L8.045,12.683L8.099,12.7408C11.873,16.672 15.4025,17.9077 18.5478,15.5181C17.1012,14.4147 15.2259,13.3234 12.8692,12.139L11.9855,11.7L12.0876,7.1529C11.806,7.0886 11.5168,7.0289 11.2201,6.9736L10.9072,6.9173C8.5803,6.5145 6.108,6.4296 3.8143,6.5419ZM17.2741,9.5753L17.2028,12.798C17.9048,13.2243 18.5464,13.648 19.1312,14.0756C19.1444,12.2047 18.4995,10.7198 17.2741,9.5753ZM13.578,7.5585L13.506,10.78L13.5435,10.7991C14.3179,11.1881 15.0434,11.5679 15.7219,11.9425L15.7978,8.5084C15.146,8.14 14.4044,7.8244 13.578,7.5585Z";

        /// <summary>
        /// Public so other code can use the same secure-storage key; HasMigratedHimalayaTasks reads
        /// and writes it.
        /// </summary>
        public const string HasMigratedHimalayaTasksStorageKey = "has_migrated_himalaya_tasks";

        private readonly ISecureStorage _secureStorage;
        private readonly IPersistanceHelper _persistanceHelper;

        /// <summary>
        /// Guards Init so its stores are created once; Dispose sets it back to false so a later
        /// Init call rebuilds them.
        /// </summary>
        private bool hasInited;
        private string _userCountryCode;
        private MeasurementUnits _measurementUnits;
        /// <summary>
        /// Backing store for LastPushMessage, created in Init under the "lastpushmessage_" prefix
        /// and indexed by the property name.
        /// </summary>
        private PersistanceHelper.PersistObject<PushMessage> _lastPushMessage;

        /// <summary>
        /// Used as the cloud only when cloud selection is off; when it is on, the getter overwrites
        /// this field from the persisted "DefaultCloud" int on every read.
        /// </summary>
        private CloudId _currentCloud;
        public event EventHandler<EventArgs> CurrentCloudChanged;

        /// <summary>
        /// Cached parse results for the icon properties; each stays null until its property is
        /// first read.
        /// </summary>
        private SKPath robotIconPath;
        private SKPath robotEcoModePath;
        private SKPath robotPowerModePath;
        private SKPath robotSmartModePath;
        private SKPath robotQuietModePath;


        /// <summary>
        /// Fixed 700 ms polling interval handed to callers; nothing here changes it.
        /// </summary>
        public int AppliancePollTimeMs => 700;
        public AppStates AppState { get; set; }
        public IAutofacResolver AutofacResolver { get; set; }
        public string PlatformName { get; set; }
        public Dictionary<string, string> UpdatedTranslations { get; set; }
        public string CurrentDomain { get; set; }
        /// <summary>
        /// Returns null for a null, empty or whitespace domain without touching the store;
        /// otherwise looks up the persisted DomainData entry keyed by the domain string.
        /// </summary>
        public DomainData CurrentDomainData => string.IsNullOrWhiteSpace(CurrentDomain) ? null : DomainData[CurrentDomain];
        public ExpiringToken AuthenticationAccessToken { get; set; }
        public IAppBootSettings BootSettings { get; set; }
        public IEnvironmentSettings EnvironmentSettings { get; set; }
        public DateTime LoginTimeStamp { get; set; }
        public string CurrentDeviceLanguage { get; set; }

        public string UserCountryCode
        {
            get { return _userCountryCode; }
            // Stored upper-cased with the invariant culture, so the result does not depend on the
            // device locale's casing rules, e.g. "se" becomes "SE"; null stays null through the ?.
            // operator.
            set { _userCountryCode = value?.ToUpperInvariant(); }
        }

        public bool IsFirstRun
        {
            // Defaults to true when the key has never been written, so a fresh install counts as a
            // first run until something sets it false, as IsUserInChina's setter does.
            get => Preferences.Get(IsFirstRunStorageKey, true);
            set { Preferences.Set(IsFirstRunStorageKey, value); }
        }

        public bool IsUserInChina
        {
            // Blocks on the async read through .Result; a missing value comes back null and reads
            // as false.
            get => _secureStorage.GetBoolAsync(UserIsInChinaStorageKey).Result ?? default;
            set
            {
                // Order of steps: persist the flag, switch CurrentCloud (which raises
                // CurrentCloudChanged), then clear IsFirstRun. The storage write is started
                // without awaiting, so the setter returns before it completes.
                _secureStorage.SetBoolAsync(UserIsInChinaStorageKey, value);
                CurrentCloud = value ? CloudId.ProductionChina : CloudId.Production;
                IsFirstRun = false;
            }
        }

        /// <summary>
        /// Derived from CurrentCloud, so it follows the persisted selection when cloud selection is
        /// enabled.
        /// </summary>
        public bool IsChinaCloud => CurrentCloud == CloudId.ProductionChina;

        public bool HasMigratedHimalayaTasks
        {
            // Same pattern as IsUserInChina: a blocking read where an absent value reads as false,
            // and a write that is not awaited.
            get => _secureStorage.GetBoolAsync(HasMigratedHimalayaTasksStorageKey).Result ?? default;
            set { _secureStorage.SetBoolAsync(HasMigratedHimalayaTasksStorageKey, value); }
        }

        public MeasurementUnits MeasurementUnits
        {
            // When nothing has been set, each read creates a new default MeasurementUnits and does
            // not store it, so edits to that returned instance are not kept.
            get => _measurementUnits ?? new MeasurementUnits();
            set => _measurementUnits = value;
        }

        public string UserName
        {
            // Kept in the helper's string table under "UserName"; nameof ties the key to the
            // property name, so renaming the property changes the key. DeviceToken and DeviceGuid
            // follow the same pattern.
            get { return _persistanceHelper.Strings[nameof(UserName)]; }
            set { _persistanceHelper.Strings[nameof(UserName)] = value; }
        }

        public string UserEmail
        {
            get
            {
                // A null, empty or whitespace stored email is replaced by a fixed fallback
                // address, so callers such as the password check always get a non-empty string.
                return string.IsNullOrWhiteSpace(_persistanceHelper.Strings[nameof(UserEmail)])
                  ? "user@mail.example"
                  : _persistanceHelper.Strings[nameof(UserEmail)];
            }

            set { _persistanceHelper.Strings[nameof(UserEmail)] = value; }
        }

        public string DeviceToken
        {
            get
            {
                return _persistanceHelper.Strings[nameof(DeviceToken)];
            }

            set { _persistanceHelper.Strings[nameof(DeviceToken)] = value; }
        }

        public string DeviceGuid
        {
            get
            {
                return _persistanceHelper.Strings[nameof(DeviceGuid)];
            }

            set { _persistanceHelper.Strings[nameof(DeviceGuid)] = value; }
        }

        public PushMessage LastPushMessage
        {
            // Reads and writes go through the push-message store under the key "LastPushMessage";
            // that store must already exist, which the constructor's call to Init ensures.
            get { return _lastPushMessage[nameof(LastPushMessage)]; }
            set { _lastPushMessage[nameof(LastPushMessage)] = value; }
        }

        /// <summary>
        /// These stores are created in Init and set to null by Dispose, so they are unusable
        /// between Dispose and the next Init.
        /// </summary>
        public PersistanceHelper.PersistArray<ApplianceListItem> Appliances { get; private set; }
        public PersistanceHelper.PersistObject<DomainData> DomainData { get; private set; }
        public PersistanceHelper.PersistObject<LocalAppliancePassword> LocalAppliancePasswords { get; private set; }

        public CloudId CurrentCloud
        {

            get
            {
                // With cloud selection enabled, the persisted int is the source of truth; a
                // missing entry gives 0, which is cast to CloudId.
                if (EnvironmentSettings.EnableCloudSelection)
                {
                    _currentCloud = (CloudId)_persistanceHelper.Ints["DefaultCloud"].GetValueOrDefault();
                }

                // CloudId.Default is swapped for CloudConstants.DefaultCloud, so callers get the
                // configured default cloud instead of the Default marker.
                return _currentCloud == CloudId.Default ? CloudConstants.DefaultCloud : _currentCloud;
            }

            set
            {
                // A set writes to only one place: the persisted int when selection is enabled, the
                // in-memory field otherwise. Both getter and setter need EnvironmentSettings to be
                // assigned before first access.
                if (EnvironmentSettings.EnableCloudSelection)
                {
                    _persistanceHelper.Ints["DefaultCloud"] = (int)value;
                }
                else
                {
                    _currentCloud = value;
                }
                // Raised on every assignment, even when the new value equals the old one.
                CurrentCloudChanged?.Invoke(this, new EventArgs());

            }

        }

        public TemperatureScale TemperatureScale
        {
            get
            {
                // Stored as an int; an unset entry yields 0, which is cast to TemperatureScale.
                return (TemperatureScale)_persistanceHelper.Ints[nameof(TemperatureScale)].GetValueOrDefault();
            }

            set { _persistanceHelper.Ints[nameof(TemperatureScale)] = (int)value; }
        }

        public string AuthenticationRefreshToken
        {
            get
            {
                // Persisted under the key "RefreshToken", unlike AuthenticationAccessToken, which
                // lives only in memory.
                return _persistanceHelper.Strings["RefreshToken"];
            }

            set { _persistanceHelper.Strings["RefreshToken"] = value; }
        }

        public PersistanceHelper.PersistObject<PurifierStatus> LastKnownHimalayaStatus { get; private set; }
        public PersistanceHelper.PersistArray<string> AcknowledgedGestureEducationMaps { get; private set; }

        public AppDataService(ISecureStorage secureStorage, IPersistanceHelper persistanceHelper)
        {
            _secureStorage = secureStorage;
            _persistanceHelper = persistanceHelper;

            // The converters are registered on the helper before Init builds the stores.
            _persistanceHelper.SetConverters(new List<JsonConverter>
            {
                new IsoDateTimeInvariantCultureConverter(),
                new ApplianceIDJsonConverter()
            });

            // Called here so the stores exist right after construction; Init can run again after
            // Dispose has reset the guard.
            Init();
        }

        public void Init()
        {
            if (!hasInited)
            {
                hasInited = true;

                // Each store gets its own prefix in secure storage, e.g. appliances under "array_"
                // and the gesture list under "acknowledgedgestureeducationmaps_", which is built
                // from the lowercased property name.
                Appliances = new PersistanceHelper.PersistArray<ApplianceListItem>(_secureStorage, "array_");
                LocalAppliancePasswords = new PersistanceHelper.PersistObject<LocalAppliancePassword>(_secureStorage, "LAP_");
                DomainData = new PersistanceHelper.PersistObject<DomainData>(_secureStorage, "domain_");
                LastKnownHimalayaStatus = new PersistanceHelper.PersistObject<PurifierStatus>(_secureStorage, "himalaya_");
                AcknowledgedGestureEducationMaps = new PersistanceHelper.PersistArray<string>(_secureStorage, $"{nameof(AcknowledgedGestureEducationMaps).ToLower()}_");
                _lastPushMessage = new PersistanceHelper.PersistObject<PushMessage>(_secureStorage, "lastpushmessage_");
            }
        }

        public void Dispose()
        {
            // Resetting the guard lets a later Init recreate the stores that are nulled below.
            hasInited = false;
            // The refresh token, user name and email setters write through to persistence, so
            // these values are cleared in storage as well as in memory; UserCountryCode and
            // AuthenticationAccessToken are in memory only.
            AuthenticationRefreshToken = null;
            AuthenticationAccessToken = null;
            Appliances = null;
            LocalAppliancePasswords = null;
            DomainData = null;
            LastKnownHimalayaStatus = null;
            UserName = null;
            UserEmail = null;
            UserCountryCode = null;
            AcknowledgedGestureEducationMaps = null;
        }

        /// <summary>
        /// Each icon is parsed once and cached, so every read returns the same SKPath instance, and
        /// a caller that changes the path changes it for all callers.
        /// </summary>
        public SKPath RobotIconPath => robotIconPath ?? (robotIconPath = SKPath.ParseSvgPathData(robotIconSvgPath));
        public SKPath RobotEcoModeIconPath => robotEcoModePath ?? (robotEcoModePath = SKPath.ParseSvgPathData(robotEcoModeIconSvgPath));
        public SKPath RobotPowerModeIconPath => robotPowerModePath ?? (robotPowerModePath = SKPath.ParseSvgPathData(robotPowerModeIconSvgPath));
        public SKPath RobotSmartModeIconPath => robotSmartModePath ?? (robotSmartModePath = SKPath.ParseSvgPathData(robotSmartModeIconSvgPath));
        public SKPath RobotQuietModeIconPath => robotQuietModePath ?? (robotQuietModePath = SKPath.ParseSvgPathData(robotQuietModeIconSvgPath));

        /// <summary>
        /// Picks one of two alpha bytes by brand; when BootSettings is null, the ?. comparison is
        /// false and the second value is used.
        /// </summary>
        public byte RobotAvoidZoneBackgroundAlpha => BootSettings?.Brand == Brands.Sytavio ? (byte)0x0c : (byte)0x26;
    }
}
