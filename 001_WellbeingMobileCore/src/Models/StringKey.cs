/*
 * Maps named static members to text key strings and picks a brand variant where a key differs by
 * brand. Each instance holds either one plain key or two brand keys. ToString returns the plain
 * key, and GetSoldenixKey and GetLannerelKey return the brand keys. Each accessor returns
 * string.Empty for the other kind of entry. The constructor is private, so instances come only
 * from the static catalogue below or from Parse, which wraps any string as a plain key. The
 * catalogue fields are built once during type initialisation, in the order they are written, and
 * are shared read-only after that.
 */
using System.Diagnostics.CodeAnalysis;

using WellbeingMobile.Core.Models.Cloud;

namespace WellbeingMobile.Core.Models
{
    /// <summary>
    /// ExcludeFromCodeCoverage tells coverage tools to skip this class. The branching in ToString
    /// and in the two brand accessors is therefore left out of coverage figures, even when tests
    /// exercise it. If you change those conditions, check them by direct tests rather than by the
    /// coverage report.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class StringKey : StringKeyBase
    {
        /// <summary>
        /// Holds either a single key, or two brand keys in a fixed order: index 0 is the SOLDENIX
        /// key and index 1 is the LANNEREL key. The accessors below depend on that order, so a new
        /// brand-specific entry must list its keys in the same order.
        /// </summary>
        private readonly string[] _value;

        /// <summary>
        /// Private, so the flag and the strings are fixed together at creation and cannot be
        /// changed from outside. Every call in this class passes the strings in expanded params
        /// form. The compiler therefore builds a fresh array at each call site, and no caller keeps
        /// a reference that could change _value later. Passing no strings at all would give an
        /// empty array, and each accessor checks Length before it indexes.
        /// </summary>
        private StringKey(bool isBrandSpecific, params string[] values)
        {
            // The array is stored as given, with no copy and no null check. Parse(null) still
            // produces a one-element array whose only element is null. ToString then returns null
            // rather than string.Empty, because Length is 1 and index 0 is read.
            this._value = values;
            // The flag alone decides which accessor answers. The number of strings passed does not
            // set it. A call such as new StringKey(false, "A", "B") would still behave as a plain
            // key: ToString would give "A", and "B" could not be reached through any accessor.
            this.IsBrandSpecific = isBrandSpecific;
        }

        /// <summary>
        /// The setter is private and is only assigned in the constructor. The value is therefore
        /// fixed for the life of the instance, and callers can test it to choose between ToString
        /// and the brand accessors.
        /// </summary>
        public bool IsBrandSpecific { get; private set; }

        /// <summary>
        /// Returns index 0 only for plain keys. A brand-specific key gives string.Empty here, so
        /// interpolating one into a string yields nothing instead of one brand's text. For example,
        /// AppName.ToString() gives "AppName", while DeviceA9MultiBranded.ToString() gives "". An
        /// empty array also gives "", because the Length check runs before the index.
        /// </summary>
        public override string ToString() => !this.IsBrandSpecific && this._value.Length > 0 ? this._value[0] : string.Empty;

        /// <summary>
        /// Returns the first stored key, but only for brand-specific entries. A plain key gives
        /// string.Empty even though its index 0 holds a value. For example, BrandMultiBranded gives
        /// "Brand_SOLDENIX" here, while AppName gives string.Empty.
        /// </summary>
        public string GetSoldenixKey() => this.IsBrandSpecific && this._value.Length > 0 ? this._value[0] : string.Empty;

        /// <summary>
        /// Returns the second stored key, and needs a length of at least 2. A brand-specific key
        /// declared with only one string gives string.Empty here instead of an index error. For
        /// example, BrandMultiBranded gives "Brand_LANNEREL".
        /// </summary>
        public string GetLannerelKey() => this.IsBrandSpecific && this._value.Length > 1 ? this._value[1] : string.Empty;

        /// <summary>
        /// Wraps any string as a plain key with no validation and no lookup in the catalogue. Each
        /// call creates a new instance, so Parse("AppName") is a different object from the AppName
        /// field, even though ToString gives "AppName" for both. Parse cannot create a
        /// brand-specific key: it always passes false.
        /// </summary>
        public static StringKey Parse(string key) => new StringKey(false, key);
        /// <summary>
        /// The catalogue starts here. Each field is a plain key unless it is created with true. For
        /// plain keys, ToString gives the exact string in the call and the brand accessors give "".
        /// Field names drop the underscores of their strings: AccessCameraBody stores
        /// "AccessCamera_Body". When you search resources for a field's text, search for the stored
        /// string, not the field name.
        /// </summary>
        public static readonly StringKey AccessCameraBody = new StringKey(false, "AccessCamera_Body");
        public static readonly StringKey AccessCameraHeader = new StringKey(false, "AccessCamera_Header");
        /// <summary>
        /// Four keys share the "AccessLocationAir_" prefix. Only the Body and Header entries follow
        /// the _Body/_Header suffix pattern. NoService and NotAvailable are separate keys of their
        /// own, so each one is a distinct string with its own entry.
        /// </summary>
        public static readonly StringKey AccessLocationAirBody = new StringKey(false, "AccessLocationAir_Body");
        public static readonly StringKey AccessLocationAirHeader = new StringKey(false, "AccessLocationAir_Header");
        public static readonly StringKey AccessLocationAirNoService = new StringKey(false, "AccessLocationAir_NoService");
        public static readonly StringKey AccessLocationAirNotAvailable = new StringKey(false, "AccessLocationAir_NotAvailable");
        /// <summary>
        /// There is a Header entry for "AccessLocation_" but no matching Body entry, unlike the
        /// camera pair above. Parse("AccessLocation_Body") would create a plain key whose string
        /// matches no field in this class.
        /// </summary>
        public static readonly StringKey AccessLocationHeader = new StringKey(false, "AccessLocation_Header");
        /// <summary>
        /// The "_Ios" suffix is only part of the stored string. This class holds no platform
        /// switch. ToString gives "AccessNetwork_Body_Ios" on whatever device reads it, and the
        /// brand accessors give "" because the key is plain.
        /// </summary>
        public static readonly StringKey AccessNetworkBodyIos = new StringKey(false, "AccessNetwork_Body_Ios");
        public static readonly StringKey AccessPhotoHeader = new StringKey(false, "AccessPhoto_Header");
        /// <summary>
        /// The China keys come in four plain entries: header and body, for moving from and to. Each
        /// direction is a separate string, for example
        /// "AccountManagement_ChangeLocationToChina_Body". Nothing here derives one direction from
        /// the other, so adding a third region would need new fields written out in the same way.
        /// </summary>
        public static readonly StringKey AccountManagementChangeLocationFromChinaBody = new StringKey(false, "AccountManagement_ChangeLocationFromChina_Body");
        public static readonly StringKey AccountManagementChangeLocationFromChinaHeader = new StringKey(false, "AccountManagement_ChangeLocationFromChina_Header");
        public static readonly StringKey AccountManagementChangeLocationToChinaBody = new StringKey(false, "AccountManagement_ChangeLocationToChina_Body");
        public static readonly StringKey AccountManagementChangeLocationToChinaHeader = new StringKey(false, "AccountManagement_ChangeLocationToChina_Header");
        /// <summary>
        /// Three entries share "AccountManagement_ChangePassword". The bare one has no suffix, and
        /// the other two add "_Saved" and "_Warning". A prefix test for
        /// "AccountManagement_ChangePassword" would match all three strings, so callers must
        /// compare whole strings to tell them apart.
        /// </summary>
        public static readonly StringKey AccountManagementChangePassword = new StringKey(false, "AccountManagement_ChangePassword");
        public static readonly StringKey AccountManagementChangePasswordSaved = new StringKey(false, "AccountManagement_ChangePassword_Saved");
        public static readonly StringKey AccountManagementChangePasswordWarning = new StringKey(false, "AccountManagement_ChangePassword_Warning");
        /// <summary>
        /// The placeholder keys end in "_Placeholder" and sit next to the body and header keys for
        /// the same field. Each is its own entry. For example,
        /// AccountManagementNewPasswordPlaceholder stores
        /// "AccountManagement_NewPassword_Placeholder", and ToString returns exactly that string.
        /// </summary>
        public static readonly StringKey AccountManagementConfirmEmailPlaceholder = new StringKey(false, "AccountManagement_ConfirmEmail_Placeholder");
        public static readonly StringKey AccountManagementConfirmNewPasswordPlaceholder = new StringKey(false, "AccountManagement_ConfirmNewPassword_Placeholder");
        public static readonly StringKey AccountManagementCountry = new StringKey(false, "AccountManagement_Country");
        public static readonly StringKey AccountManagementEditName = new StringKey(false, "AccountManagement_EditName");
        public static readonly StringKey AccountManagementEmail = new StringKey(false, "AccountManagement_Email");
        public static readonly StringKey AccountManagementEmailPlaceholder = new StringKey(false, "AccountManagement_Email_Placeholder");
        /// <summary>
        /// The "_Instruction" suffix appears only on this key within the AccountManagement group.
        /// Its field name keeps the same word order as the string, with underscores removed:
        /// "AccountManagement_EnterName_Instruction".
        /// </summary>
        public static readonly StringKey AccountManagementEnterNameInstruction = new StringKey(false, "AccountManagement_EnterName_Instruction");
        public static readonly StringKey AccountManagementEnterNewPasswordBody = new StringKey(false, "AccountManagement_EnterNewPassword_Body");
        /// <summary>
        /// Five entries in a row start with "AccountManagement_Name", from the bare key to
        /// "_Error", "_Header" and "_Placeholder". Their field names differ only in the suffix
        /// word, so choosing the wrong one compiles without any warning.
        /// </summary>
        public static readonly StringKey AccountManagementName = new StringKey(false, "AccountManagement_Name");
        public static readonly StringKey AccountManagementNameError = new StringKey(false, "AccountManagement_Name_Error");
        public static readonly StringKey AccountManagementNameHeader = new StringKey(false, "AccountManagement_Name_Header");
        public static readonly StringKey AccountManagementNamePlaceholder = new StringKey(false, "AccountManagement_Name_Placeholder");
        public static readonly StringKey AccountManagementNewPasswordPlaceholder = new StringKey(false, "AccountManagement_NewPassword_Placeholder");
        public static readonly StringKey AccountManagementPasswordResetBody = new StringKey(false, "AccountManagement_PasswordReset_Body");
        /// <summary>
        /// These keys end the AccountManagement block. Like the rest of that block, each is plain,
        /// so GetSoldenixKey and GetLannerelKey give "" for all of them. Only ToString returns
        /// their strings, such as "AccountManagement_WelcomeBack_Header".
        /// </summary>
        public static readonly StringKey AccountManagementProfile = new StringKey(false, "AccountManagement_Profile");
        public static readonly StringKey AccountManagementSettingsHeader = new StringKey(false, "AccountManagement_Settings_Header");
        public static readonly StringKey AccountManagementWelcomeBackBody = new StringKey(false, "AccountManagement_WelcomeBack_Body");
        public static readonly StringKey AccountManagementWelcomeBackHeader = new StringKey(false, "AccountManagement_WelcomeBack_Header");
        public static readonly StringKey AccountManagementYourCurrentPasswordBody = new StringKey(false, "AccountManagement_YourCurrentPassword_Body");
        public static readonly StringKey AccountManagementYourCurrentPasswordPlaceholder = new StringKey(false, "AccountManagement_YourCurrentPassword_Placeholder");
        /// <summary>
        /// "Account_Title" uses a single underscore and a "_Title" suffix rather than "_Header".
        /// The field name AccountTitle just joins the two parts.
        /// </summary>
        public static readonly StringKey AccountTitle = new StringKey(false, "Account_Title");
        /// <summary>
        /// Button keys put "_Button" last, as in "AddAppliance_Button". Other entries further down,
        /// from ButtonContactUs onward, put "Button_" first, so the position of the word in the
        /// field name follows the position in the stored string.
        /// </summary>
        public static readonly StringKey AddApplianceButton = new StringKey(false, "AddAppliance_Button");
        /// <summary>
        /// The AddTask block holds one entry per mode for the description and the header: Manual,
        /// Monitoring and Off. Each pair is written as two fields, for example
        /// "AddTask_ManualMode_Desc" and "AddTask_ManualMode_Header". Adding a mode means adding
        /// both fields.
        /// </summary>
        public static readonly StringKey AddTaskBody = new StringKey(false, "AddTask_Body");
        public static readonly StringKey AddTaskEndAt = new StringKey(false, "AddTask_EndAt");
        public static readonly StringKey AddTaskManualModeDesc = new StringKey(false, "AddTask_ManualMode_Desc");
        public static readonly StringKey AddTaskManualModeHeader = new StringKey(false, "AddTask_ManualMode_Header");
        public static readonly StringKey AddTaskMonitoringModeDesc = new StringKey(false, "AddTask_MonitoringMode_Desc");
        public static readonly StringKey AddTaskMonitoringModeHeader = new StringKey(false, "AddTask_MonitoringMode_Header");
        public static readonly StringKey AddTaskOffModeDesc = new StringKey(false, "AddTask_OffMode_Desc");
        public static readonly StringKey AddTaskOffModeHeader = new StringKey(false, "AddTask_OffMode_Header");
        /// <summary>
        /// AddTaskRunEvery stores "AddTask_RunEvery", with no underscore between Run and Every. The
        /// next field, AddTaskRunEveryWeek, stores "AddTask_Run_EveryWeek", with one. The two field
        /// names look like a base and an extension, but the strings do not share the prefix
        /// "AddTask_RunEvery". A test for that prefix matches only this key.
        /// </summary>
        public static readonly StringKey AddTaskRunEvery = new StringKey(false, "AddTask_RunEvery");
        public static readonly StringKey AddTaskRunEveryWeek = new StringKey(false, "AddTask_Run_EveryWeek");
        /// <summary>
        /// The "AddTask_Run_" strings are Header, OneTime and the EveryWeek key above. They share
        /// the prefix "AddTask_Run_", which differs from "AddTask_RunEvery" by the underscore.
        /// </summary>
        public static readonly StringKey AddTaskRunHeader = new StringKey(false, "AddTask_Run_Header");
        public static readonly StringKey AddTaskRunOneTime = new StringKey(false, "AddTask_Run_OneTime");
        public static readonly StringKey AddTaskSelectMode = new StringKey(false, "AddTask_SelectMode");
        /// <summary>
        /// Three start and end keys sit near each other: "AddTask_StartAt", "AddTask_StartTime"
        /// and, on an earlier line, "AddTask_EndAt". Each is its own string. No key here is made by
        /// joining parts at run time.
        /// </summary>
        public static readonly StringKey AddTaskStartAt = new StringKey(false, "AddTask_StartAt");
        public static readonly StringKey AddTaskStartTime = new StringKey(false, "AddTask_StartTime");
        public static readonly StringKey AddTaskTitle = new StringKey(false, "AddTask_Title");
        /// <summary>
        /// "Add_Title" and "AddTask_Title" are different strings. AddTitle and AddTaskTitle differ
        /// by one word in the field name and map to separate entries.
        /// </summary>
        public static readonly StringKey AddTitle = new StringKey(false, "Add_Title");
        /// <summary>
        /// The AirDimension block follows. All of its entries are plain and share the prefix
        /// "AirDimension_". Field names remove that underscore and any later ones, so
        /// AirDimensionAirAverage stores "AirDimension_AirAverage".
        /// </summary>
        public static readonly StringKey AirDimensionAir = new StringKey(false, "AirDimension_Air");
        public static readonly StringKey AirDimensionAirAverage = new StringKey(false, "AirDimension_AirAverage");
        public static readonly StringKey AirDimensionApplianceOff = new StringKey(false, "AirDimension_ApplianceOff");
        public static readonly StringKey AirDimensionApplianceOn = new StringKey(false, "AirDimension_ApplianceOn");
        public static readonly StringKey AirDimensionCarbonDioxide = new StringKey(false, "AirDimension_CarbonDioxide");
        /// <summary>
        /// The Celsius and Fahrenheit entries here are separate from the Profile_Units and
        /// Temperature_Value keys further down. Each stores its own string, for example
        /// "AirDimension_Celsius". Using one of them does not select or affect the others.
        /// </summary>
        public static readonly StringKey AirDimensionCelsius = new StringKey(false, "AirDimension_Celsius");
        public static readonly StringKey AirDimensionColors = new StringKey(false, "AirDimension_Colors");
        public static readonly StringKey AirDimensionDays = new StringKey(false, "AirDimension_Days");
        /// <summary>
        /// The stored strings use a lowercase "e", as in "AirDimension_eCO2_Body". The field names
        /// start that part with a capital, as in AirDimensionECO2Body. If you build this key from
        /// the field name, it will differ in case from the stored string.
        /// </summary>
        public static readonly StringKey AirDimensionECO2Body = new StringKey(false, "AirDimension_eCO2_Body");
        public static readonly StringKey AirDimensionECO2Header = new StringKey(false, "AirDimension_eCO2_Header");
        public static readonly StringKey AirDimensionFahrenheit = new StringKey(false, "AirDimension_Fahrenheit");
        /// <summary>
        /// Three filter keys share "AirDimension_Filter": Filter, FilterLife and FilterRemaining.
        /// The entry "AirDimension_ParticleFilterLife", a few lines below, is a separate string
        /// that does not start with "AirDimension_Filter".
        /// </summary>
        public static readonly StringKey AirDimensionFilter = new StringKey(false, "AirDimension_Filter");
        public static readonly StringKey AirDimensionFilterLife = new StringKey(false, "AirDimension_FilterLife");
        public static readonly StringKey AirDimensionFilterRemaining = new StringKey(false, "AirDimension_FilterRemaining");
        /// <summary>
        /// The "_US" suffix marks a separate key, not a variant chosen by this class. ToString of
        /// AirDimensionHazardousUS gives "AirDimension_Hazardous_US", and no field without the
        /// suffix is linked to it here.
        /// </summary>
        public static readonly StringKey AirDimensionHazardousUS = new StringKey(false, "AirDimension_Hazardous_US");
        public static readonly StringKey AirDimensionHours = new StringKey(false, "AirDimension_Hours");
        public static readonly StringKey AirDimensionHumidity = new StringKey(false, "AirDimension_Humidity");
        public static readonly StringKey AirDimensionHumidityBody = new StringKey(false, "AirDimension_Humidity_Body");
        public static readonly StringKey AirDimensionHumidityHeader = new StringKey(false, "AirDimension_Humidity_Header");
        /// <summary>
        /// "AirDimension_Hum_unit" ends in a lowercase "unit", while "AirDimension_PM_unit" on a
        /// later line follows the same pattern. Both field names capitalise it
        /// (AirDimensionHumUnit, AirDimensionPMUnit), so the field names do not show the case of
        /// the stored strings.
        /// </summary>
        public static readonly StringKey AirDimensionHumUnit = new StringKey(false, "AirDimension_Hum_unit");
        public static readonly StringKey AirDimensionIndoorTemp = new StringKey(false, "AirDimension_IndoorTemp");
        public static readonly StringKey AirDimensionLastHours = new StringKey(false, "AirDimension_LastHours");
        public static readonly StringKey AirDimensionLatest = new StringKey(false, "AirDimension_Latest");
        /// <summary>
        /// The fan speed keys come in two forms, manual and smart:
        /// "AirDimension_ManualMode_FanSpeed" and, further down, "AirDimension_SmartMode_FanSpeed".
        /// They are not next to each other, because the entries are listed by their string, not
        /// grouped by meaning.
        /// </summary>
        public static readonly StringKey AirDimensionManualModeFanSpeed = new StringKey(false, "AirDimension_ManualMode_FanSpeed");
        public static readonly StringKey AirDimensionMonths = new StringKey(false, "AirDimension_Months");
        public static readonly StringKey AirDimensionNow = new StringKey(false, "AirDimension_Now");
        public static readonly StringKey AirDimensionOutdoor = new StringKey(false, "AirDimension_Outdoor");
        public static readonly StringKey AirDimensionParticleFilterLife = new StringKey(false, "AirDimension_ParticleFilterLife");
        /// <summary>
        /// In the particle keys, the field names drop the underscore inside "PM2_5".
        /// AirDimensionPM25Description stores "AirDimension_PM2_5_Description", while the PM10 and
        /// PM1 entries have no inner underscore. A key built as "AirDimension_PM25_Description"
        /// would match no field.
        /// </summary>
        public static readonly StringKey AirDimensionPM10Description = new StringKey(false, "AirDimension_PM10_Description");
        public static readonly StringKey AirDimensionPM10Header = new StringKey(false, "AirDimension_PM10_Header");
        public static readonly StringKey AirDimensionPM1Description = new StringKey(false, "AirDimension_PM1_Description");
        public static readonly StringKey AirDimensionPM1Header = new StringKey(false, "AirDimension_PM1_Header");
        public static readonly StringKey AirDimensionPM25Description = new StringKey(false, "AirDimension_PM2_5_Description");
        public static readonly StringKey AirDimensionPM25Header = new StringKey(false, "AirDimension_PM2_5_Header");
        public static readonly StringKey AirDimensionPMHighBody = new StringKey(false, "AirDimension_PMHigh_Body");
        public static readonly StringKey AirDimensionPMHighHeader = new StringKey(false, "AirDimension_PMHigh_Header");
        /// <summary>
        /// Case differs between units. "AirDimension_PPB" is uppercase and "AirDimension_ppm" is
        /// lowercase, while the field names are AirDimensionPPB and AirDimensionPpm. Each field
        /// returns exactly its own casing from ToString.
        /// </summary>
        public static readonly StringKey AirDimensionPMUnit = new StringKey(false, "AirDimension_PM_unit");
        public static readonly StringKey AirDimensionPPB = new StringKey(false, "AirDimension_PPB");
        public static readonly StringKey AirDimensionPpm = new StringKey(false, "AirDimension_ppm");
        public static readonly StringKey AirDimensionRemote = new StringKey(false, "AirDimension_Remote");
        public static readonly StringKey AirDimensionScale = new StringKey(false, "AirDimension_Scale");
        public static readonly StringKey AirDimensionSmartModeFanSpeed = new StringKey(false, "AirDimension_SmartMode_FanSpeed");
        public static readonly StringKey AirDimensionSource = new StringKey(false, "AirDimension_Source");
        public static readonly StringKey AirDimensionStation = new StringKey(false, "AirDimension_Station");
        /// <summary>
        /// Seven description keys follow, one per status level: VeryGood, Good, Average, Poor,
        /// VeryPoor, Bad and VeryBad. They are listed alphabetically by string, not from best to
        /// worst, so their order here is not a ranking.
        /// </summary>
        public static readonly StringKey AirDimensionStatusDescriptionAverage = new StringKey(false, "AirDimension_StatusDescription_Average");
        public static readonly StringKey AirDimensionStatusDescriptionBad = new StringKey(false, "AirDimension_StatusDescription_Bad");
        public static readonly StringKey AirDimensionStatusDescriptionGood = new StringKey(false, "AirDimension_StatusDescription_Good");
        public static readonly StringKey AirDimensionStatusDescriptionPoor = new StringKey(false, "AirDimension_StatusDescription_Poor");
        public static readonly StringKey AirDimensionStatusDescriptionVeryBad = new StringKey(false, "AirDimension_StatusDescription_VeryBad");
        public static readonly StringKey AirDimensionStatusDescriptionVeryGood = new StringKey(false, "AirDimension_StatusDescription_VeryGood");
        public static readonly StringKey AirDimensionStatusDescriptionVeryPoor = new StringKey(false, "AirDimension_StatusDescription_VeryPoor");
        /// <summary>
        /// The status keys cover the same seven levels as the descriptions above, plus five "_US"
        /// entries: Good, Moderate, Poor, Unhealthy and VeryUnhealthy. "AirDimension_Hazardous_US",
        /// earlier in the block, does not have the "Status_" part. So a key built as
        /// "AirDimension_Status_" + level + "_US" finds no entry for Hazardous.
        /// </summary>
        public static readonly StringKey AirDimensionStatusAverage = new StringKey(false, "AirDimension_Status_Average");
        public static readonly StringKey AirDimensionStatusBad = new StringKey(false, "AirDimension_Status_Bad");
        public static readonly StringKey AirDimensionStatusGood = new StringKey(false, "AirDimension_Status_Good");
        public static readonly StringKey AirDimensionStatusGoodUS = new StringKey(false, "AirDimension_Status_Good_US");
        public static readonly StringKey AirDimensionStatusModerateUS = new StringKey(false, "AirDimension_Status_Moderate_US");
        public static readonly StringKey AirDimensionStatusPoor = new StringKey(false, "AirDimension_Status_Poor");
        public static readonly StringKey AirDimensionStatusPoorUS = new StringKey(false, "AirDimension_Status_Poor_US");
        public static readonly StringKey AirDimensionStatusUnhealthyUS = new StringKey(false, "AirDimension_Status_Unhealthy_US");
        public static readonly StringKey AirDimensionStatusVeryBad = new StringKey(false, "AirDimension_Status_VeryBad");
        public static readonly StringKey AirDimensionStatusVeryGood = new StringKey(false, "AirDimension_Status_VeryGood");
        public static readonly StringKey AirDimensionStatusVeryPoor = new StringKey(false, "AirDimension_Status_VeryPoor");
        public static readonly StringKey AirDimensionStatusVeryUnhealthyUS = new StringKey(false, "AirDimension_Status_VeryUnhealthy_US");
        /// <summary>
        /// Temperature has a Body and Header pair here. Humidity has a similar pair a few lines
        /// above, and TVOC has one a few lines below. Each pair is written as two fields with the
        /// same stem, for example "AirDimension_Temperature_Body" and
        /// "AirDimension_Temperature_Header".
        /// </summary>
        public static readonly StringKey AirDimensionTemperatureBody = new StringKey(false, "AirDimension_Temperature_Body");
        public static readonly StringKey AirDimensionTemperatureHeader = new StringKey(false, "AirDimension_Temperature_Header");
        public static readonly StringKey AirDimensionToday = new StringKey(false, "AirDimension_Today");
        /// <summary>
        /// Five TVOC keys share "AirDimension_TVOC_". Body and NoNote_Body are separate strings, so
        /// a prefix test on "AirDimension_TVOC_" + "Body" does not match the NoNote one. Callers
        /// need to choose between them explicitly.
        /// </summary>
        public static readonly StringKey AirDimensionTVOCBody = new StringKey(false, "AirDimension_TVOC_Body");
        public static readonly StringKey AirDimensionTVOCDescription = new StringKey(false, "AirDimension_TVOC_Description");
        public static readonly StringKey AirDimensionTVOCHeader = new StringKey(false, "AirDimension_TVOC_Header");
        public static readonly StringKey AirDimensionTVOCNoNoteBody = new StringKey(false, "AirDimension_TVOC_NoNote_Body");
        public static readonly StringKey AirDimensionTVOCScale = new StringKey(false, "AirDimension_TVOC_Scale");
        /// <summary>
        /// These keys close the AirDimension block. Like the rest of it, they are plain:
        /// GetLannerelKey gives "" for each, and ToString gives for example
        /// "AirDimension_Unavailable_Header".
        /// </summary>
        public static readonly StringKey AirDimensionUnavailableBody = new StringKey(false, "AirDimension_Unavailable_Body");
        public static readonly StringKey AirDimensionUnavailableHeader = new StringKey(false, "AirDimension_Unavailable_Header");
        /// <summary>
        /// Three permission button keys: "AllowOnce_Button", "AllowWhileUsing_Button" and
        /// "Allow_Button". They are ordered by string, and "AllowOnce" sorts before "Allow_" here.
        /// "DontAllow_Button" and "Deny_Button" appear further down under D.
        /// </summary>
        public static readonly StringKey AllowOnceButton = new StringKey(false, "AllowOnce_Button");
        public static readonly StringKey AllowWhileUsingButton = new StringKey(false, "AllowWhileUsing_Button");
        public static readonly StringKey AllowButton = new StringKey(false, "Allow_Button");
        public static readonly StringKey ApplianceInformationTitle = new StringKey(false, "ApplianceInformation_Title");
        /// <summary>
        /// "Appliance_Name" and "ApplianceInformation_Title" on the line above are unrelated
        /// strings. The field names ApplianceName and ApplianceInformationTitle only share the
        /// leading word.
        /// </summary>
        public static readonly StringKey ApplianceName = new StringKey(false, "Appliance_Name");
        public static readonly StringKey AppLicencesMenu = new StringKey(false, "AppLicences_Menu");
        /// <summary>
        /// Here the field name and the stored string are identical. For example, ToString gives
        /// "AppName", and GetSoldenixKey gives "" because the key is plain. It is not a
        /// brand-specific entry, although brand-specific ones such as BrandMultiBranded do exist.
        /// </summary>
        public static readonly StringKey AppName = new StringKey(false, "AppName");
        /// <summary>
        /// Both field names end in "Temp", but the stored strings differ in case. One gives
        /// "AppStore_Description_temp" and the other gives "AppStore_Subtitle_Temp". Any code that
        /// matches these by suffix has to allow for both casings.
        /// </summary>
        public static readonly StringKey AppStoreDescriptionTemp = new StringKey(false, "AppStore_Description_temp");
        public static readonly StringKey AppStoreSubtitleTemp = new StringKey(false, "AppStore_Subtitle_Temp");
        public static readonly StringKey AppVersion = new StringKey(false, "AppVersion");
        /// <summary>
        /// Lowercase endings are kept as written: "AspenStatus_FWUpgrade_body" and
        /// "Aspen_disclaimer". The field names capitalise them, so the fields cannot be used to
        /// recover the exact casing.
        /// </summary>
        public static readonly StringKey AspenStatusFWUpgradeBody = new StringKey(false, "AspenStatus_FWUpgrade_body");
        public static readonly StringKey AspenDisclaimer = new StringKey(false, "Aspen_disclaimer");
        /// <summary>
        /// Two Body and Header pairs with no shared prefix: "AutomateCleaning_" and
        /// "AutomateHome_". Each of the four strings is returned unchanged by ToString.
        /// </summary>
        public static readonly StringKey AutomateCleaningBody = new StringKey(false, "AutomateCleaning_Body");
        public static readonly StringKey AutomateCleaningHeader = new StringKey(false, "AutomateCleaning_Header");
        public static readonly StringKey AutomateHomeBody = new StringKey(false, "AutomateHome_Body");
        public static readonly StringKey AutomateHomeHeader = new StringKey(false, "AutomateHome_Header");
        public static readonly StringKey BackButton = new StringKey(false, "Back_Button");
        /// <summary>
        /// Six battery life levels, from "BatteryLife_CriticalLow" to "BatteryLife_Full", listed
        /// alphabetically rather than by level. The separate BatteryStatus keys that follow are not
        /// linked to these levels in this class.
        /// </summary>
        public static readonly StringKey BatteryLifeCriticalLow = new StringKey(false, "BatteryLife_CriticalLow");
        public static readonly StringKey BatteryLifeEmpty = new StringKey(false, "BatteryLife_Empty");
        public static readonly StringKey BatteryLifeFull = new StringKey(false, "BatteryLife_Full");
        public static readonly StringKey BatteryLifeHigh = new StringKey(false, "BatteryLife_High");
        public static readonly StringKey BatteryLifeLow = new StringKey(false, "BatteryLife_Low");
        public static readonly StringKey BatteryLifeMedium = new StringKey(false, "BatteryLife_Medium");
        /// <summary>
        /// Three status values share the "BatteryStatus_" prefix with a title key.
        /// "BatteryStatus_Full" and "BatteryLife_Full" are separate strings with separate fields.
        /// </summary>
        public static readonly StringKey BatteryStatusCharging = new StringKey(false, "BatteryStatus_Charging");
        public static readonly StringKey BatteryStatusFull = new StringKey(false, "BatteryStatus_Full");
        public static readonly StringKey BatteryStatusNotInCharger = new StringKey(false, "BatteryStatus_NotInCharger");
        public static readonly StringKey BatteryStatusTitle = new StringKey(false, "BatteryStatus_Title");
        /// <summary>
        /// The first brand-specific entry. Its two strings follow the order required by _value:
        /// SOLDENIX first, then LANNEREL. Swapping them would show each brand the other brand's
        /// text.
        /// </summary>
        public static readonly StringKey BrandMultiBranded = new StringKey(true, "Brand_SOLDENIX", "Brand_LANNEREL");
        /// <summary>
        /// These keys put the word first ("Button_ContactUs"), unlike the "X_Button" pattern used
        /// elsewhere. So ButtonContactUs and, for example, ContinueButton follow opposite orders in
        /// both the field name and the string.
        /// </summary>
        public static readonly StringKey ButtonContactUs = new StringKey(false, "Button_ContactUs");
        public static readonly StringKey ButtonEditMap = new StringKey(false, "Button_EditMap");
        public static readonly StringKey ButtonEditMaps = new StringKey(false, "Button_EditMaps");
        public static readonly StringKey ButtonGoogleHome = new StringKey(false, "Button_Google_Home");
        public static readonly StringKey ButtonWebshop = new StringKey(false, "Button_Webshop");
        /// <summary>
        /// "button_wifi_not_shown" is lowercase with underscores between words, while the field
        /// name is PascalCase. ToString returns the lowercase string unchanged.
        /// </summary>
        public static readonly StringKey ButtonWifiNotShown = new StringKey(false, "button_wifi_not_shown");
        public static readonly StringKey CalibratingTVOCBody = new StringKey(false, "Calibrating_TVOC_Body");
        /// <summary>
        /// "Cancel" and "Cancel_Button" are two separate keys, as are "Undo" and the other
        /// single-word keys further down. Cancel.ToString() gives "Cancel", and
        /// CancelButton.ToString() gives "Cancel_Button".
        /// </summary>
        public static readonly StringKey Cancel = new StringKey(false, "Cancel");
        public static readonly StringKey CancelButton = new StringKey(false, "Cancel_Button");
        /// <summary>
        /// "Category_name" has a lowercase "name", unlike "Appliance_Name" and "Zone_Name". Each
        /// field returns its own casing.
        /// </summary>
        public static readonly StringKey CategoryName = new StringKey(false, "Category_name");
        /// <summary>
        /// Each filter model, A7 and A9, has an unnumbered Body and Body1 to Body3. The numbers
        /// come straight after "Body" with no separator. For example, "Change_Filter_A7_" + "Body"
        /// + 2 gives "Change_Filter_A7_Body2", the string of ChangeFilterA7Body2.
        /// </summary>
        public static readonly StringKey ChangeFilterA7Body = new StringKey(false, "Change_Filter_A7_Body");
        public static readonly StringKey ChangeFilterA7Body1 = new StringKey(false, "Change_Filter_A7_Body1");
        public static readonly StringKey ChangeFilterA7Body2 = new StringKey(false, "Change_Filter_A7_Body2");
        public static readonly StringKey ChangeFilterA7Body3 = new StringKey(false, "Change_Filter_A7_Body3");
        public static readonly StringKey ChangeFilterA9Body = new StringKey(false, "Change_Filter_A9_Body");
        public static readonly StringKey ChangeFilterA9Body1 = new StringKey(false, "Change_Filter_A9_Body1");
        public static readonly StringKey ChangeFilterA9Body2 = new StringKey(false, "Change_Filter_A9_Body2");
        public static readonly StringKey ChangeFilterA9Body3 = new StringKey(false, "Change_Filter_A9_Body3");
        /// <summary>
        /// "Change_Filter_Header" has no model part, so one header key serves both sets of A7 and
        /// A9 bodies above.
        /// </summary>
        public static readonly StringKey ChangeFilterHeader = new StringKey(false, "Change_Filter_Header");
        public static readonly StringKey CleanNowButton = new StringKey(false, "CleanNow_Button");
        /// <summary>
        /// "CO2" and "CO2_Value" are separate plain keys. The "_Value" pattern appears again for
        /// humidity, the PM keys, PPB and percentage.
        /// </summary>
        public static readonly StringKey CO2 = new StringKey(false, "CO2");
        public static readonly StringKey CO2Value = new StringKey(false, "CO2_Value");
        /// <summary>
        /// "ConfirmRegion_MoreInfo_" has a Body and Header pair.
        /// "Register_ConfirmRegion_MoreInfo_Button", further down, starts with "Register_", so it
        /// does not share this prefix.
        /// </summary>
        public static readonly StringKey ConfirmRegionMoreInfoBody = new StringKey(false, "ConfirmRegion_MoreInfo_Body");
        public static readonly StringKey ConfirmRegionMoreInfoHeader = new StringKey(false, "ConfirmRegion_MoreInfo_Header");
        public static readonly StringKey ConfirmButton = new StringKey(false, "Confirm_Button");
        /// <summary>
        /// A Body and Header pair for "ConnectingCloud_". Both are plain, and GetLannerelKey gives
        /// "" for each.
        /// </summary>
        public static readonly StringKey ConnectingCloudBody = new StringKey(false, "ConnectingCloud_Body");
        public static readonly StringKey ConnectingCloudHeader = new StringKey(false, "ConnectingCloud_Header");
        public static readonly StringKey ConnectButton = new StringKey(false, "Connect_Button");
        public static readonly StringKey ContinueButton = new StringKey(false, "Continue_Button");
        /// <summary>
        /// The cookie policy pair and the copy button key are separate entries. "CouldTakeAWhile"
        /// has no underscore, so its field name and string are identical.
        /// </summary>
        public static readonly StringKey CookiePolicyBody = new StringKey(false, "CookiePolicy_Body");
        public static readonly StringKey CookiePolicyHeader = new StringKey(false, "CookiePolicy_Header");
        public static readonly StringKey CopyInfoButton = new StringKey(false, "CopyInfo_Button");
        public static readonly StringKey CouldTakeAWhile = new StringKey(false, "CouldTakeAWhile");
        /// <summary>
        /// 62 country keys run from here, each "CountryName_" followed by two uppercase letters.
        /// Case matters: Parse("CountryName_" + "de") gives "CountryName_de", which is not the
        /// "CountryName_DE" stored by CountryNameDE. Not every two-letter code has a field, so a
        /// built key can also match no entry.
        /// </summary>
        public static readonly StringKey CountryNameAE = new StringKey(false, "CountryName_AE");
        public static readonly StringKey CountryNameAT = new StringKey(false, "CountryName_AT");
        public static readonly StringKey CountryNameAU = new StringKey(false, "CountryName_AU");
        public static readonly StringKey CountryNameBE = new StringKey(false, "CountryName_BE");
        public static readonly StringKey CountryNameBG = new StringKey(false, "CountryName_BG");
        public static readonly StringKey CountryNameBH = new StringKey(false, "CountryName_BH");
        public static readonly StringKey CountryNameBO = new StringKey(false, "CountryName_BO");
        public static readonly StringKey CountryNameBR = new StringKey(false, "CountryName_BR");
        public static readonly StringKey CountryNameCA = new StringKey(false, "CountryName_CA");
        public static readonly StringKey CountryNameCH = new StringKey(false, "CountryName_CH");
        public static readonly StringKey CountryNameCL = new StringKey(false, "CountryName_CL");
        public static readonly StringKey CountryNameCN = new StringKey(false, "CountryName_CN");
        public static readonly StringKey CountryNameCO = new StringKey(false, "CountryName_CO");
        public static readonly StringKey CountryNameCZ = new StringKey(false, "CountryName_CZ");
        public static readonly StringKey CountryNameDE = new StringKey(false, "CountryName_DE");
        public static readonly StringKey CountryNameDK = new StringKey(false, "CountryName_DK");
        public static readonly StringKey CountryNameEC = new StringKey(false, "CountryName_EC");
        public static readonly StringKey CountryNameEE = new StringKey(false, "CountryName_EE");
        public static readonly StringKey CountryNameES = new StringKey(false, "CountryName_ES");
        public static readonly StringKey CountryNameFI = new StringKey(false, "CountryName_FI");
        public static readonly StringKey CountryNameFR = new StringKey(false, "CountryName_FR");
        /// <summary>
        /// The field names keep the suffix exactly as it appears in the string. CountryNameGB
        /// stores "CountryName_GB", so for this block the field name is the string with the
        /// underscore removed.
        /// </summary>
        public static readonly StringKey CountryNameGB = new StringKey(false, "CountryName_GB");
        public static readonly StringKey CountryNameGR = new StringKey(false, "CountryName_GR");
        public static readonly StringKey CountryNameHK = new StringKey(false, "CountryName_HK");
        public static readonly StringKey CountryNameHR = new StringKey(false, "CountryName_HR");
        public static readonly StringKey CountryNameHU = new StringKey(false, "CountryName_HU");
        public static readonly StringKey CountryNameID = new StringKey(false, "CountryName_ID");
        public static readonly StringKey CountryNameIE = new StringKey(false, "CountryName_IE");
        public static readonly StringKey CountryNameIS = new StringKey(false, "CountryName_IS");
        public static readonly StringKey CountryNameIT = new StringKey(false, "CountryName_IT");
        public static readonly StringKey CountryNameJO = new StringKey(false, "CountryName_JO");
        public static readonly StringKey CountryNameJP = new StringKey(false, "CountryName_JP");
        public static readonly StringKey CountryNameKR = new StringKey(false, "CountryName_KR");
        public static readonly StringKey CountryNameKW = new StringKey(false, "CountryName_KW");
        public static readonly StringKey CountryNameLT = new StringKey(false, "CountryName_LT");
        public static readonly StringKey CountryNameLU = new StringKey(false, "CountryName_LU");
        public static readonly StringKey CountryNameLV = new StringKey(false, "CountryName_LV");
        public static readonly StringKey CountryNameMA = new StringKey(false, "CountryName_MA");
        public static readonly StringKey CountryNameMY = new StringKey(false, "CountryName_MY");
        public static readonly StringKey CountryNameNL = new StringKey(false, "CountryName_NL");
        public static readonly StringKey CountryNameNO = new StringKey(false, "CountryName_NO");
        public static readonly StringKey CountryNameNZ = new StringKey(false, "CountryName_NZ");
        public static readonly StringKey CountryNamePE = new StringKey(false, "CountryName_PE");
        public static readonly StringKey CountryNamePH = new StringKey(false, "CountryName_PH");
        public static readonly StringKey CountryNamePL = new StringKey(false, "CountryName_PL");
        public static readonly StringKey CountryNamePT = new StringKey(false, "CountryName_PT");
        public static readonly StringKey CountryNamePY = new StringKey(false, "CountryName_PY");
        public static readonly StringKey CountryNameRO = new StringKey(false, "CountryName_RO");
        public static readonly StringKey CountryNameRS = new StringKey(false, "CountryName_RS");
        public static readonly StringKey CountryNameRU = new StringKey(false, "CountryName_RU");
        public static readonly StringKey CountryNameSA = new StringKey(false, "CountryName_SA");
        public static readonly StringKey CountryNameSE = new StringKey(false, "CountryName_SE");
        public static readonly StringKey CountryNameSG = new StringKey(false, "CountryName_SG");
        public static readonly StringKey CountryNameSI = new StringKey(false, "CountryName_SI");
        public static readonly StringKey CountryNameSK = new StringKey(false, "CountryName_SK");
        public static readonly StringKey CountryNameTH = new StringKey(false, "CountryName_TH");
        public static readonly StringKey CountryNameTR = new StringKey(false, "CountryName_TR");
        public static readonly StringKey CountryNameTW = new StringKey(false, "CountryName_TW");
        public static readonly StringKey CountryNameUA = new StringKey(false, "CountryName_UA");
        public static readonly StringKey CountryNameUS = new StringKey(false, "CountryName_US");
        public static readonly StringKey CountryNameUY = new StringKey(false, "CountryName_UY");
        public static readonly StringKey CountryNameVN = new StringKey(false, "CountryName_VN");
        /// <summary>
        /// Account and location deletion keys. "DeleteAccountWarning_Title" uses "_Title", while
        /// "DeleteLocation_Header" uses "_Header". The two warning flows name their top line
        /// differently.
        /// </summary>
        public static readonly StringKey DeleteAccountWarningBody = new StringKey(false, "DeleteAccountWarning_Body");
        public static readonly StringKey DeleteAccountWarningTitle = new StringKey(false, "DeleteAccountWarning_Title");
        public static readonly StringKey DeleteAccountButton = new StringKey(false, "DeleteAccount_Button");
        public static readonly StringKey DeleteLocationBody = new StringKey(false, "DeleteLocation_Body");
        public static readonly StringKey DeleteLocationButton = new StringKey(false, "DeleteLocation_Button");
        public static readonly StringKey DeleteLocationHeader = new StringKey(false, "DeleteLocation_Header");
        /// <summary>
        /// "DeleteMap_Button" and "Delete_Button" are separate keys. "Maps_DeleteMap_Body" and
        /// "Maps_DeleteMap_Header", further down, use the "Maps_" prefix and are not linked to this
        /// button key.
        /// </summary>
        public static readonly StringKey DeleteMapButton = new StringKey(false, "DeleteMap_Button");
        public static readonly StringKey DeleteButton = new StringKey(false, "Delete_Button");
        public static readonly StringKey DenyButton = new StringKey(false, "Deny_Button");
        /// <summary>
        /// "DeviceInformation" on its own is a key, and four more add a suffix, such as
        /// "DeviceInformation_VOCFilter_Header". A prefix test on "DeviceInformation" matches all
        /// five strings.
        /// </summary>
        public static readonly StringKey DeviceInformation = new StringKey(false, "DeviceInformation");
        public static readonly StringKey DeviceInformationMultiLayerFilterHeader = new StringKey(false, "DeviceInformation_MultiLayerFilter_Header");
        public static readonly StringKey DeviceInformationNoFilter = new StringKey(false, "DeviceInformation_NoFilter");
        public static readonly StringKey DeviceInformationParticleFilterHeader = new StringKey(false, "DeviceInformation_ParticleFilter_Header");
        public static readonly StringKey DeviceInformationVOCFilterHeader = new StringKey(false, "DeviceInformation_VOCFilter_Header");
        /// <summary>
        /// Brand-specific, with SOLDENIX first. For example, ToString gives "", GetSoldenixKey
        /// gives "Device_A9_SOLDENIX", and GetLannerelKey gives "Device_A9_LANNEREL". This entry
        /// and the other five device entries with "MultiBranded" in their field names are created
        /// with true and two strings.
        /// </summary>
        public static readonly StringKey DeviceA9MultiBranded = new StringKey(true, "Device_A9_SOLDENIX", "Device_A9_LANNEREL");
        /// <summary>
        /// The string uses a lowercase "i" ("Device_i92_SOLDENIX"), while the field name has a
        /// capital I. A prefix test on "Device_i9" matches both this entry and
        /// DeviceI9MultiBranded, because "Device_i92" begins with "Device_i9".
        /// </summary>
        public static readonly StringKey DeviceI92MultiBranded = new StringKey(true, "Device_i92_SOLDENIX", "Device_i92_LANNEREL");
        /// <summary>
        /// "Device_i9_SOLDENIX" and "Device_i9_LANNEREL" differ from the i92 strings at the tenth
        /// character, which is "_" here and "2" there. Only a comparison that reaches past
        /// "Device_i9" tells the two entries apart.
        /// </summary>
        public static readonly StringKey DeviceI9MultiBranded = new StringKey(true, "Device_i9_SOLDENIX", "Device_i9_LANNEREL");
        /// <summary>
        /// PureA and Purei differ by one letter and its case in both the field name and the
        /// strings, for example "Device_PureA_LANNEREL" and "Device_Purei_LANNEREL". GetLannerelKey
        /// on each returns its own string.
        /// </summary>
        public static readonly StringKey DevicePureAMultiBranded = new StringKey(true, "Device_PureA_SOLDENIX", "Device_PureA_LANNEREL");
        public static readonly StringKey DevicePureiMultiBranded = new StringKey(true, "Device_Purei_SOLDENIX", "Device_Purei_LANNEREL");
        /// <summary>
        /// A plain key placed among brand-specific ones. ToString gives "Device_Rename", and
        /// GetSoldenixKey and GetLannerelKey give "". Code that calls the brand accessors on every
        /// "Device_" entry would get nothing from this one.
        /// </summary>
        public static readonly StringKey DeviceRename = new StringKey(false, "Device_Rename");
        /// <summary>
        /// The last brand-specific device entry. It keeps the same order: GetSoldenixKey gives
        /// "Device_WellA_SOLDENIX" and GetLannerelKey gives "Device_WellA_LANNEREL".
        /// </summary>
        public static readonly StringKey DeviceWellAMultiBranded = new StringKey(true, "Device_WellA_SOLDENIX", "Device_WellA_LANNEREL");
        public static readonly StringKey DismissButton = new StringKey(false, "Dismiss_Button");
        /// <summary>
        /// Each distance unit has a long form and a "_Short" form, such as "DistanceUnit_Kilometer"
        /// and "DistanceUnit_Kilometer_Short". The short string extends the long one, so a prefix
        /// test on the long key matches both.
        /// </summary>
        public static readonly StringKey DistanceUnitKilometer = new StringKey(false, "DistanceUnit_Kilometer");
        public static readonly StringKey DistanceUnitKilometerShort = new StringKey(false, "DistanceUnit_Kilometer_Short");
        public static readonly StringKey DistanceUnitMiles = new StringKey(false, "DistanceUnit_Miles");
        public static readonly StringKey DistanceUnitMilesShort = new StringKey(false, "DistanceUnit_Miles_Short");
        /// <summary>
        /// "Done_Button", "DoNotShow_Button" and "DontAllow_Button" are plain keys in the
        /// "X_Button" pattern. DoNotShow and Dont are spelled differently, and each field keeps its
        /// own spelling.
        /// </summary>
        public static readonly StringKey DoneButton = new StringKey(false, "Done_Button");
        public static readonly StringKey DoNotShowButton = new StringKey(false, "DoNotShow_Button");
        public static readonly StringKey DontAllowButton = new StringKey(false, "DontAllow_Button");
        /// <summary>
        /// Stored as "eCO2" with a lowercase e, while the field is ECO2. The "AirDimension_eCO2_"
        /// keys above use the same lowercase form.
        /// </summary>
        public static readonly StringKey ECO2 = new StringKey(false, "eCO2");
        public static readonly StringKey EditTaskTitle = new StringKey(false, "EditTask_Title");
        /// <summary>
        /// Camera enabling keys, one body and one button. They are separate from the
        /// "AccessCamera_" pair near the top, and nothing in this class links the two groups.
        /// </summary>
        public static readonly StringKey EnableCameraBody = new StringKey(false, "EnableCamera_Body");
        public static readonly StringKey EnableCameraButton = new StringKey(false, "EnableCamera_Button");
        public static readonly StringKey EnableWiFiHint = new StringKey(false, "EnableWiFi_Hint");
        /// <summary>
        /// The Error_Appliance block mostly pairs a Body and a Header for each condition. Some
        /// bodies have no header with the same stem. BatteryProblem has only
        /// "Error_Appliance_BatteryProblem_Body", and its header key is
        /// "Error_BatteryProblem_Header", further down, without "Appliance_". PowerProblem has a
        /// body only.
        /// </summary>
        public static readonly StringKey ErrorApplianceAuthProblemBody = new StringKey(false, "Error_Appliance_AuthProblem_Body");
        public static readonly StringKey ErrorApplianceAuthProblemHeader = new StringKey(false, "Error_Appliance_AuthProblem_Header");
        public static readonly StringKey ErrorApplianceBatteriesAreMissingBody = new StringKey(false, "Error_Appliance_BatteriesAreMissing_Body");
        public static readonly StringKey ErrorApplianceBatteriesAreMissingHeader = new StringKey(false, "Error_Appliance_BatteriesAreMissing_Header");
        public static readonly StringKey ErrorApplianceBatteryProblemBody = new StringKey(false, "Error_Appliance_BatteryProblem_Body");
        public static readonly StringKey ErrorApplianceChargerProblemBody = new StringKey(false, "Error_Appliance_ChargerProblem_Body");
        public static readonly StringKey ErrorApplianceChargerProblemHeader = new StringKey(false, "Error_Appliance_ChargerProblem_Header");
        public static readonly StringKey ErrorApplianceCommunicationWithFilterBody = new StringKey(false, "Error_Appliance_CommunicationWithFilter_Body");
        public static readonly StringKey ErrorApplianceCommunicationWithFilterHeader = new StringKey(false, "Error_Appliance_CommunicationWithFilter_Header");
        public static readonly StringKey ErrorApplianceFanNotWorkingBody = new StringKey(false, "Error_Appliance_FanNotWorking_Body");
        public static readonly StringKey ErrorApplianceFanNotWorkingHeader = new StringKey(false, "Error_Appliance_FanNotWorking_Header");
        public static readonly StringKey ErrorApplianceInternalFailureBody = new StringKey(false, "Error_Appliance_InternalFailure_Body");
        public static readonly StringKey ErrorApplianceInternalFailureHeader = new StringKey(false, "Error_Appliance_InternalFailure_Header");
        public static readonly StringKey ErrorApplianceNotChargingBody = new StringKey(false, "Error_Appliance_NotCharging_Body");
        public static readonly StringKey ErrorApplianceNotChargingHeader = new StringKey(false, "Error_Appliance_NotCharging_Header");
        public static readonly StringKey ErrorApplianceOverheatingBody = new StringKey(false, "Error_Appliance_Overheating_Body");
        public static readonly StringKey ErrorApplianceOverheatingHeader = new StringKey(false, "Error_Appliance_Overheating_Header");
        public static readonly StringKey ErrorAppliancePMsensorBody = new StringKey(false, "Error_Appliance_PMsensor_Body");
        public static readonly StringKey ErrorAppliancePMsensorHeader = new StringKey(false, "Error_Appliance_PMsensor_Header");
        public static readonly StringKey ErrorAppliancePowerProblemBody = new StringKey(false, "Error_Appliance_PowerProblem_Body");
        /// <summary>
        /// Production data, temperature and humidity, and the sensor errors each have Body and
        /// Header entries. The field names drop every underscore, as in
        /// ErrorApplianceTempAndHumHeader for "Error_Appliance_TempAndHum_Header".
        /// </summary>
        public static readonly StringKey ErrorApplianceProductionDataBody = new StringKey(false, "Error_Appliance_ProductionData_Body");
        public static readonly StringKey ErrorApplianceProductionDataHeader = new StringKey(false, "Error_Appliance_ProductionData_Header");
        public static readonly StringKey ErrorApplianceTempAndHumBody = new StringKey(false, "Error_Appliance_TempAndHum_Body");
        public static readonly StringKey ErrorApplianceTempAndHumHeader = new StringKey(false, "Error_Appliance_TempAndHum_Header");
        public static readonly StringKey ErrorApplianceTVOCsensorBody = new StringKey(false, "Error_Appliance_TVOCsensor_Body");
        public static readonly StringKey ErrorApplianceTVOCsensorHeader = new StringKey(false, "Error_Appliance_TVOCsensor_Header");
        public static readonly StringKey ErrorApplianceUnknownFilterBody = new StringKey(false, "Error_Appliance_UnknownFilter_Body");
        public static readonly StringKey ErrorApplianceUnknownFilterHeader = new StringKey(false, "Error_Appliance_UnknownFilter_Header");
        /// <summary>
        /// "Error_Appliance_UnknownFilter_" and "Error_Appliance_Unknown_" are different stems. A
        /// prefix test on "Error_Appliance_Unknown" matches both pairs, so callers must compare
        /// whole strings.
        /// </summary>
        public static readonly StringKey ErrorApplianceUnknownBody = new StringKey(false, "Error_Appliance_Unknown_Body");
        public static readonly StringKey ErrorApplianceUnknownHeader = new StringKey(false, "Error_Appliance_Unknown_Header");
        public static readonly StringKey ErrorApplianceUpgradeFailedBody = new StringKey(false, "Error_Appliance_UpgradeFailed_Body");
        public static readonly StringKey ErrorApplianceUpgradeFailedHeader = new StringKey(false, "Error_Appliance_UpgradeFailed_Header");
        /// <summary>
        /// Two Aspen filter pairs. Here the field names drop the underscores inside
        /// "FilterTag_Missing" as well: ErrorAspenFilterTagMissingBody stores
        /// "Error_Aspen_FilterTag_Missing_Body".
        /// </summary>
        public static readonly StringKey ErrorAspenFilterTagMissingBody = new StringKey(false, "Error_Aspen_FilterTag_Missing_Body");
        public static readonly StringKey ErrorAspenFilterTagMissingHeader = new StringKey(false, "Error_Aspen_FilterTag_Missing_Header");
        public static readonly StringKey ErrorAspenFilterInvalidBody = new StringKey(false, "Error_Aspen_Filter_Invalid_Body");
        public static readonly StringKey ErrorAspenFilterInvalidHeader = new StringKey(false, "Error_Aspen_Filter_Invalid_Header");
        public static readonly StringKey ErrorBatteryProblemHeader = new StringKey(false, "Error_BatteryProblem_Header");
        /// <summary>
        /// "Error_Connecting_Body" and "Error_Connecting_Password_Body" share a prefix but are
        /// separate keys. Only the plain Body has a matching header here.
        /// </summary>
        public static readonly StringKey ErrorConnectingBody = new StringKey(false, "Error_Connecting_Body");
        public static readonly StringKey ErrorConnectingHeader = new StringKey(false, "Error_Connecting_Header");
        public static readonly StringKey ErrorConnectingPasswordBody = new StringKey(false, "Error_Connecting_Password_Body");
        public static readonly StringKey ErrorConnectionTimeoutBody = new StringKey(false, "Error_ConnectionTimeout_Body");
        public static readonly StringKey ErrorConnectionTimeoutHeader = new StringKey(false, "Error_ConnectionTimeout_Header");
        /// <summary>
        /// The connection failure keys are split by product word: "Error_CouldNotConnect_Air_Body"
        /// and "Error_CouldNotConnect_Surface_Body" share the one header
        /// "Error_CouldNotConnect_Header". The network variant adds "ToNetwork" and has a body
        /// only.
        /// </summary>
        public static readonly StringKey ErrorConnectManuallyWifiBody = new StringKey(false, "Error_ConnectManuallyWifi_Body");
        public static readonly StringKey ErrorConnectManuallyBody = new StringKey(false, "Error_ConnectManually_Body");
        public static readonly StringKey ErrorCouldNotConnectToNetworkAirBody = new StringKey(false, "Error_CouldNotConnectToNetwork_Air_Body");
        public static readonly StringKey ErrorCouldNotConnectAirBody = new StringKey(false, "Error_CouldNotConnect_Air_Body");
        public static readonly StringKey ErrorCouldNotConnectHeader = new StringKey(false, "Error_CouldNotConnect_Header");
        public static readonly StringKey ErrorCouldNotConnectSurfaceBody = new StringKey(false, "Error_CouldNotConnect_Surface_Body");
        public static readonly StringKey ErrorDustbinOutBody = new StringKey(false, "Error_DustbinOut_Body");
        public static readonly StringKey ErrorDustbinOutHeader = new StringKey(false, "Error_DustbinOut_Header");
        /// <summary>
        /// Single-string error messages with no Body or Header suffix, such as
        /// "Error_EmailNotRegistered" and "Error_EmptyName". ToString returns each unchanged.
        /// </summary>
        public static readonly StringKey ErrorEmailNotRegistered = new StringKey(false, "Error_EmailNotRegistered");
        public static readonly StringKey ErrorEmptyName = new StringKey(false, "Error_EmptyName");
        public static readonly StringKey ErrorInternalFailureRestartBody = new StringKey(false, "Error_InternalFailureRestart_Body");
        public static readonly StringKey ErrorInvalidEmailOrPassword = new StringKey(false, "Error_InvalidEmailOrPassword");
        public static readonly StringKey ErrorLaserProblemBody = new StringKey(false, "Error_LaserProblem_Body");
        public static readonly StringKey ErrorLaserProblemHeader = new StringKey(false, "Error_LaserProblem_Header");
        public static readonly StringKey ErrorLostInternetConnection = new StringKey(false, "Error_LostInternetConnection");
        public static readonly StringKey ErrorNoInternetConnection = new StringKey(false, "Error_NoInternetConnection");
        /// <summary>
        /// Offline and onboarding keys. "Error_NoNetwork_Body" and "Error_NoInternetConnection" are
        /// unrelated strings, although their field names are similar.
        /// </summary>
        public static readonly StringKey ErrorNoNetworkBody = new StringKey(false, "Error_NoNetwork_Body");
        public static readonly StringKey ErrorNoNetworkHeader = new StringKey(false, "Error_NoNetwork_Header");
        public static readonly StringKey ErrorOnboardingInterruptedBody = new StringKey(false, "Error_OnboardingInterrupted_Body");
        public static readonly StringKey ErrorOnboardingInterruptedHeader = new StringKey(false, "Error_OnboardingInterrupted_Header");
        /// <summary>
        /// "Error_Other_" keys. CleaningNotComplete has a Body and Header pair, while Offline has a
        /// body only.
        /// </summary>
        public static readonly StringKey ErrorOtherCleaningNotCompleteBody = new StringKey(false, "Error_Other_CleaningNotComplete_Body");
        public static readonly StringKey ErrorOtherCleaningNotCompleteHeader = new StringKey(false, "Error_Other_CleaningNotComplete_Header");
        public static readonly StringKey ErrorOtherOfflineBody = new StringKey(false, "Error_Other_Offline_Body");
        /// <summary>
        /// "Error_PairingMode_Body" followed by Body1 to Body3, with the digit appended directly,
        /// the same as the ChangeFilter bodies. The header "Error_PairingMode_Header" comes after
        /// them.
        /// </summary>
        public static readonly StringKey ErrorPairingModeBody = new StringKey(false, "Error_PairingMode_Body");
        public static readonly StringKey ErrorPairingModeBody1 = new StringKey(false, "Error_PairingMode_Body1");
        public static readonly StringKey ErrorPairingModeBody2 = new StringKey(false, "Error_PairingMode_Body2");
        public static readonly StringKey ErrorPairingModeBody3 = new StringKey(false, "Error_PairingMode_Body3");
        public static readonly StringKey ErrorPairingModeHeader = new StringKey(false, "Error_PairingMode_Header");
        /// <summary>
        /// Keys with no Body or Header part, such as "Error_PasswordReq" and "Error_PMHigh_Body".
        /// "Error_PMHigh_Body" is separate from "AirDimension_PMHigh_Body" in the AirDimension
        /// block.
        /// </summary>
        public static readonly StringKey ErrorPasswordReq = new StringKey(false, "Error_PasswordReq");
        public static readonly StringKey ErrorPMHighBody = new StringKey(false, "Error_PMHigh_Body");
        public static readonly StringKey ErrorRobotLostBody = new StringKey(false, "Error_RobotLost_Body");
        public static readonly StringKey ErrorRobotLostHeader = new StringKey(false, "Error_RobotLost_Header");
        public static readonly StringKey ErrorServiceNeededBody = new StringKey(false, "Error_ServiceNeeded_Body");
        public static readonly StringKey ErrorServiceNeededHeader = new StringKey(false, "Error_ServiceNeeded_Header");
        public static readonly StringKey ErrorSetUpFailedBody = new StringKey(false, "Error_SetUpFailed_Body");
        public static readonly StringKey ErrorSetUpFailedHeader = new StringKey(false, "Error_SetUpFailed_Header");
        public static readonly StringKey ErrorSomethingWentWrongBody = new StringKey(false, "Error_SomethingWentWrong_Body");
        public static readonly StringKey ErrorSomethingWentWrongTitle = new StringKey(false, "Error_SomethingWentWrong_Title");
        /// <summary>
        /// Nine "Error_TaskOngoing_" conditions follow, each with a Body and a Header, from
        /// 3DVisionSystem to Slipping. The field names join the parts, so
        /// ErrorTaskOngoing3DVisionSystemBody stores "Error_TaskOngoing_3DVisionSystem_Body".
        /// </summary>
        public static readonly StringKey ErrorTaskOngoing3DVisionSystemBody = new StringKey(false, "Error_TaskOngoing_3DVisionSystem_Body");
        public static readonly StringKey ErrorTaskOngoing3DVisionSystemHeader = new StringKey(false, "Error_TaskOngoing_3DVisionSystem_Header");
        public static readonly StringKey ErrorTaskOngoingBrushRollBody = new StringKey(false, "Error_TaskOngoing_BrushRoll_Body");
        public static readonly StringKey ErrorTaskOngoingBrushRollHeader = new StringKey(false, "Error_TaskOngoing_BrushRoll_Header");
        public static readonly StringKey ErrorTaskOngoingChargingNeededBody = new StringKey(false, "Error_TaskOngoing_ChargingNeeded_Body");
        public static readonly StringKey ErrorTaskOngoingChargingNeededHeader = new StringKey(false, "Error_TaskOngoing_ChargingNeeded_Header");
        public static readonly StringKey ErrorTaskOngoingDoorIsOpenBody = new StringKey(false, "Error_TaskOngoing_DoorIsOpen_Body");
        public static readonly StringKey ErrorTaskOngoingDoorIsOpenHeader = new StringKey(false, "Error_TaskOngoing_DoorIsOpen_Header");
        public static readonly StringKey ErrorTaskOngoingLeftWheelBody = new StringKey(false, "Error_TaskOngoing_LeftWheel_Body");
        public static readonly StringKey ErrorTaskOngoingLeftWheelHeader = new StringKey(false, "Error_TaskOngoing_LeftWheel_Header");
        public static readonly StringKey ErrorTaskOngoingRightWheelBody = new StringKey(false, "Error_TaskOngoing_RightWheel_Body");
        public static readonly StringKey ErrorTaskOngoingRightWheelHeader = new StringKey(false, "Error_TaskOngoing_RightWheel_Header");
        public static readonly StringKey ErrorTaskOngoingRobotStuckBody = new StringKey(false, "Error_TaskOngoing_RobotStuck_Body");
        public static readonly StringKey ErrorTaskOngoingRobotStuckHeader = new StringKey(false, "Error_TaskOngoing_RobotStuck_Header");
        public static readonly StringKey ErrorTaskOngoingSideBrushBody = new StringKey(false, "Error_TaskOngoing_SideBrush_Body");
        public static readonly StringKey ErrorTaskOngoingSideBrushHeader = new StringKey(false, "Error_TaskOngoing_SideBrush_Header");
        public static readonly StringKey ErrorTaskOngoingSlippingBody = new StringKey(false, "Error_TaskOngoing_Slipping_Body");
        public static readonly StringKey ErrorTaskOngoingSlippingHeader = new StringKey(false, "Error_TaskOngoing_Slipping_Header");
        /// <summary>
        /// "Error_TaskUnfinished_RobotStuck_Header" has a header only. Its body is not the
        /// TaskOngoing RobotStuck body above, which is a different string.
        /// </summary>
        public static readonly StringKey ErrorTaskUnfinishedRobotStuckHeader = new StringKey(false, "Error_TaskUnfinished_RobotStuck_Header");
        /// <summary>
        /// Retry and validation messages. "Error_TryAgain_Body" ends in "_Body", while the
        /// neighbouring keys end without a suffix.
        /// </summary>
        public static readonly StringKey ErrorTryAgainBody = new StringKey(false, "Error_TryAgain_Body");
        public static readonly StringKey ErrorTryAnotherEmail = new StringKey(false, "Error_TryAnotherEmail");
        public static readonly StringKey ErrorUnknownTimeZoneBody = new StringKey(false, "Error_UnknownTimeZone_Body");
        public static readonly StringKey ErrorUnknownTimeZoneHeader = new StringKey(false, "Error_UnknownTimeZone_Header");
        public static readonly StringKey ErrorUsernameCannotBeBlank = new StringKey(false, "Error_UsernameCannotBeBlank");
        public static readonly StringKey ErrorWrongPassword = new StringKey(false, "Error_WrongPassword");
        /// <summary>
        /// "ExitNoSave_" has a Body and Header pair, and "Exit_Button" is a separate key. All three
        /// are plain.
        /// </summary>
        public static readonly StringKey ExitNoSaveBody = new StringKey(false, "ExitNoSave_Body");
        public static readonly StringKey ExitNoSaveHeader = new StringKey(false, "ExitNoSave_Header");
        public static readonly StringKey ExitButton = new StringKey(false, "Exit_Button");
        public static readonly StringKey ExpertTipHeader = new StringKey(false, "ExpertTip_Header");
        /// <summary>
        /// FAQ keys. The two PureA9 entries form a question and answer pair that share
        /// "FAQ_PureA9_SmartModeFanSpeed_". "FAQ_Air_OutdoorAirData_Question" has no answer key
        /// with the same stem.
        /// </summary>
        public static readonly StringKey FAQAirOutdoorAirDataQuestion = new StringKey(false, "FAQ_Air_OutdoorAirData_Question");
        public static readonly StringKey FAQFeedbackToast = new StringKey(false, "FAQ_Feedback_Toast");
        public static readonly StringKey FAQHelpfulAnswerBody = new StringKey(false, "FAQ_HelpfulAnswer_Body");
        public static readonly StringKey FAQPureA9SmartModeFanSpeedAnswer = new StringKey(false, "FAQ_PureA9_SmartModeFanSpeed_Answer");
        public static readonly StringKey FAQPureA9SmartModeFanSpeedQuestion = new StringKey(false, "FAQ_PureA9_SmartModeFanSpeed_Question");
        /// <summary>
        /// The Feed block starts here, with every entry plain. Some keys have no suffix
        /// ("Feed_AirCleaned"), and others carry Body, Header or Extended parts. ToString returns
        /// each one as written.
        /// </summary>
        public static readonly StringKey FeedAirCleaned = new StringKey(false, "Feed_AirCleaned");
        public static readonly StringKey FeedAirPurifierOnline = new StringKey(false, "Feed_AirPurifierOnline");
        public static readonly StringKey FeedAirQualitySensorExtendedBody = new StringKey(false, "Feed_AirQualitySensor_Extended_Body");
        public static readonly StringKey FeedAirQualitySensorExtendedHeader = new StringKey(false, "Feed_AirQualitySensor_Extended_Header");
        public static readonly StringKey FeedAreaCleaned = new StringKey(false, "Feed_AreaCleaned");
        /// <summary>
        /// Roll brush keys. "Feed_CheckRollBrush_Extended_Header" sits between the plain Body and
        /// Header, and it has no "Extended_Body" key with the same stem.
        /// </summary>
        public static readonly StringKey FeedCheckRollBrushBody = new StringKey(false, "Feed_CheckRollBrush_Body");
        public static readonly StringKey FeedCheckRollBrushExtendedHeader = new StringKey(false, "Feed_CheckRollBrush_Extended_Header");
        public static readonly StringKey FeedCheckRollBrushHeader = new StringKey(false, "Feed_CheckRollBrush_Header");
        public static readonly StringKey FeedCigarettes = new StringKey(false, "Feed_Cigarettes");
        public static readonly StringKey FeedCleanAirQualitySensorBody = new StringKey(false, "Feed_CleanAirQualitySensor_Body");
        public static readonly StringKey FeedCleanAirQualitySensorHeader = new StringKey(false, "Feed_CleanAirQualitySensor_Header");
        /// <summary>
        /// The filter keys for the robot vacuum cleaner ("RVC") come as a Body and Header pair,
        /// with Extended Body and Header entries and three numbered steps. Steps use "_Step" and
        /// then the digit, as in "Feed_CleanFilterRVC_Extended_Step2".
        /// </summary>
        public static readonly StringKey FeedCleanFilterRVCBody = new StringKey(false, "Feed_CleanFilterRVC_Body");
        public static readonly StringKey FeedCleanFilterRVCExtendedBody = new StringKey(false, "Feed_CleanFilterRVC_Extended_Body");
        public static readonly StringKey FeedCleanFilterRVCExtendedHeader = new StringKey(false, "Feed_CleanFilterRVC_Extended_Header");
        public static readonly StringKey FeedCleanFilterRVCExtendedStep1 = new StringKey(false, "Feed_CleanFilterRVC_Extended_Step1");
        public static readonly StringKey FeedCleanFilterRVCExtendedStep2 = new StringKey(false, "Feed_CleanFilterRVC_Extended_Step2");
        public static readonly StringKey FeedCleanFilterRVCExtendedStep3 = new StringKey(false, "Feed_CleanFilterRVC_Extended_Step3");
        public static readonly StringKey FeedCleanFilterRVCHeader = new StringKey(false, "Feed_CleanFilterRVC_Header");
        public static readonly StringKey FeedCleaningSessions = new StringKey(false, "Feed_CleaningSessions");
        /// <summary>
        /// Brush extended keys append the digit directly ("Feed_CleanRollBrush_Extended1") and add
        /// an "_Intro" entry. This differs from the "_Step1" form used by the filter steps above.
        /// </summary>
        public static readonly StringKey FeedCleanRollBrushExtended1 = new StringKey(false, "Feed_CleanRollBrush_Extended1");
        public static readonly StringKey FeedCleanRollBrushExtended2 = new StringKey(false, "Feed_CleanRollBrush_Extended2");
        public static readonly StringKey FeedCleanRollBrushExtended3 = new StringKey(false, "Feed_CleanRollBrush_Extended3");
        public static readonly StringKey FeedCleanRollBrushExtendedIntro = new StringKey(false, "Feed_CleanRollBrush_Extended_Intro");
        public static readonly StringKey FeedCleanSideBrushExtended1 = new StringKey(false, "Feed_CleanSideBrush_Extended1");
        public static readonly StringKey FeedCleanSideBrushExtended2 = new StringKey(false, "Feed_CleanSideBrush_Extended2");
        public static readonly StringKey FeedCleanSideBrushExtended3 = new StringKey(false, "Feed_CleanSideBrush_Extended3");
        public static readonly StringKey FeedCleanSideBrushExtendedIntro = new StringKey(false, "Feed_CleanSideBrush_Extended_Intro");
        /// <summary>
        /// "Feed_CleanSideBrush_Header" has no Body key with the same stem. The side brush entries
        /// above are the numbered Extended keys and their Intro.
        /// </summary>
        public static readonly StringKey FeedCleanSideBrushHeader = new StringKey(false, "Feed_CleanSideBrush_Header");
        /// <summary>
        /// "Feed_DustbinFull_" has a Body and Header pair, while "Feed_EmptyDustbin" is a single
        /// key with three "_Step" entries.
        /// </summary>
        public static readonly StringKey FeedDustbinFullBody = new StringKey(false, "Feed_DustbinFull_Body");
        public static readonly StringKey FeedDustbinFullHeader = new StringKey(false, "Feed_DustbinFull_Header");
        public static readonly StringKey FeedEmptyDustbin = new StringKey(false, "Feed_EmptyDustbin");
        public static readonly StringKey FeedEmptyDustbinStep1 = new StringKey(false, "Feed_EmptyDustbin_Step1");
        public static readonly StringKey FeedEmptyDustbinStep2 = new StringKey(false, "Feed_EmptyDustbin_Step2");
        public static readonly StringKey FeedEmptyDustbinStep3 = new StringKey(false, "Feed_EmptyDustbin_Step3");
        /// <summary>
        /// Empty state and miscellaneous feed keys, each plain, such as "Feed_EmptyState_Header"
        /// and "Feed_HotAirBalloon".
        /// </summary>
        public static readonly StringKey FeedEmptyStateBody = new StringKey(false, "Feed_EmptyState_Body");
        public static readonly StringKey FeedEmptyStateHeader = new StringKey(false, "Feed_EmptyState_Header");
        public static readonly StringKey FeedHotAirBalloon = new StringKey(false, "Feed_HotAirBalloon");
        public static readonly StringKey FeedLowFilter = new StringKey(false, "Feed_LowFilter");
        /// <summary>
        /// "Feed_Older_Header" and "Feed_Recent_Header" are listed apart because the entries are
        /// ordered by string, with "Feed_ParticlesRemoved" between them.
        /// </summary>
        public static readonly StringKey FeedOlderHeader = new StringKey(false, "Feed_Older_Header");
        public static readonly StringKey FeedParticlesRemoved = new StringKey(false, "Feed_ParticlesRemoved");
        public static readonly StringKey FeedRecentHeader = new StringKey(false, "Feed_Recent_Header");
        public static readonly StringKey FeedReplaceFilterBody = new StringKey(false, "Feed_ReplaceFilter_Body");
        public static readonly StringKey FeedReplacementBrushBody = new StringKey(false, "Feed_ReplacementBrush_Body");
        public static readonly StringKey FeedReplacementFilterBody = new StringKey(false, "Feed_ReplacementFilter_Body");
        public static readonly StringKey FeedRobotOnline = new StringKey(false, "Feed_RobotOnline");
        /// <summary>
        /// The two status keys use "Feed_Status_" and the third uses "Feed_Staus_", exactly as in
        /// its field name. Parse("Feed_Status_JustNow") gives a string that matches no field here.
        /// </summary>
        public static readonly StringKey FeedStatusDays = new StringKey(false, "Feed_Status_Days");
        public static readonly StringKey FeedStatusHours = new StringKey(false, "Feed_Status_Hours");
        public static readonly StringKey FeedStausJustNow = new StringKey(false, "Feed_Staus_JustNow");
        /// <summary>
        /// Weekly insight is a Body and Header pair, and "Feed_TimesCharged" is a single key.
        /// </summary>
        public static readonly StringKey FeedTimesCharged = new StringKey(false, "Feed_TimesCharged");
        public static readonly StringKey FeedWeeklyInsightBody = new StringKey(false, "Feed_WeeklyInsight_Body");
        public static readonly StringKey FeedWeeklyInsightHeader = new StringKey(false, "Feed_WeeklyInsight_Header");
        /// <summary>
        /// "FilterLife" has no prefix and is separate from "AirDimension_FilterLife".
        /// "FilterType_Washable" is the only "FilterType_" key.
        /// </summary>
        public static readonly StringKey FilterLife = new StringKey(false, "FilterLife");
        public static readonly StringKey FilterNotificationHint = new StringKey(false, "FilterNotification_Hint");
        public static readonly StringKey FilterTypeWashable = new StringKey(false, "FilterType_Washable");
        /// <summary>
        /// Three "FinalStepAir_" keys: a header and two bodies, What and Why. There is no plain
        /// body key with that stem.
        /// </summary>
        public static readonly StringKey FinalStepAirHeader = new StringKey(false, "FinalStepAir_Header");
        public static readonly StringKey FinalStepAirWhatBody = new StringKey(false, "FinalStepAir_What_Body");
        public static readonly StringKey FinalStepAirWhyBody = new StringKey(false, "FinalStepAir_Why_Body");
        /// <summary>
        /// "ForcedUpgrade_OutOfDate" is a single plain key. "general_calibrating_header" is all
        /// lowercase, while its field is GeneralCalibratingHeader.
        /// </summary>
        public static readonly StringKey ForcedUpgradeOutOfDate = new StringKey(false, "ForcedUpgrade_OutOfDate");
        public static readonly StringKey GeneralCalibratingHeader = new StringKey(false, "general_calibrating_header");
        /// <summary>
        /// Three greeting keys that end in "_Name", such as "GoodMorning_Name". "Hi_Name", further
        /// down, follows the same suffix.
        /// </summary>
        public static readonly StringKey GoodAfternoonName = new StringKey(false, "GoodAfternoon_Name");
        public static readonly StringKey GoodEveningName = new StringKey(false, "GoodEvening_Name");
        public static readonly StringKey GoodMorningName = new StringKey(false, "GoodMorning_Name");
        /// <summary>
        /// Eight "GoogleAssistant_Command_" keys. The purifier ones split into PurifierOff and
        /// PurifierOn with no underscore, and Purifier_FanSpeed and Purifier_SmartMode with one, so
        /// a prefix test on "GoogleAssistant_Command_Purifier_" matches only the last two.
        /// </summary>
        public static readonly StringKey GoogleAssistantCommandPauseVacuum = new StringKey(false, "GoogleAssistant_Command_PauseVacuum");
        public static readonly StringKey GoogleAssistantCommandPurifierOff = new StringKey(false, "GoogleAssistant_Command_PurifierOff");
        public static readonly StringKey GoogleAssistantCommandPurifierOn = new StringKey(false, "GoogleAssistant_Command_PurifierOn");
        public static readonly StringKey GoogleAssistantCommandPurifierFanSpeed = new StringKey(false, "GoogleAssistant_Command_Purifier_FanSpeed");
        public static readonly StringKey GoogleAssistantCommandPurifierSmartMode = new StringKey(false, "GoogleAssistant_Command_Purifier_SmartMode");
        public static readonly StringKey GoogleAssistantCommandSendHome = new StringKey(false, "GoogleAssistant_Command_SendHome");
        public static readonly StringKey GoogleAssistantCommandStartVacuum = new StringKey(false, "GoogleAssistant_Command_StartVacuum");
        public static readonly StringKey GoogleAssistantCommandStopVacuum = new StringKey(false, "GoogleAssistant_Command_StopVacuum");
        /// <summary>
        /// Descriptive GoogleAssistant keys: Description, the Examples Body and Header pair, Header
        /// and OkGoogle_Header.
        /// </summary>
        public static readonly StringKey GoogleAssistantDescription = new StringKey(false, "GoogleAssistant_Description");
        public static readonly StringKey GoogleAssistantExamplesBody = new StringKey(false, "GoogleAssistant_Examples_Body");
        public static readonly StringKey GoogleAssistantExamplesHeader = new StringKey(false, "GoogleAssistant_Examples_Header");
        public static readonly StringKey GoogleAssistantHeader = new StringKey(false, "GoogleAssistant_Header");
        public static readonly StringKey GoogleAssistantOkGoogleHeader = new StringKey(false, "GoogleAssistant_OkGoogle_Header");
        /// <summary>
        /// "GotoSettings_Button" uses a lowercase "to", while "GoToSettings_Hint" and
        /// "GoToSettings_LocationService" use "To". The field names mirror this, GotoSettingsButton
        /// against GoToSettingsHint.
        /// </summary>
        public static readonly StringKey GotItButton = new StringKey(false, "GotIt_Button");
        public static readonly StringKey GotoSettingsButton = new StringKey(false, "GotoSettings_Button");
        public static readonly StringKey GoToSettingsHint = new StringKey(false, "GoToSettings_Hint");
        public static readonly StringKey GoToSettingsLocationService = new StringKey(false, "GoToSettings_LocationService");
        /// <summary>
        /// "Home_AirDimension_Status_Poor_US" is the only Home key that repeats an AirDimension
        /// stem, and it is a separate string from "AirDimension_Status_Poor_US".
        /// </summary>
        public static readonly StringKey HiName = new StringKey(false, "Hi_Name");
        public static readonly StringKey HomeAirDimensionStatusPoorUS = new StringKey(false, "Home_AirDimension_Status_Poor_US");
        /// <summary>
        /// Home screen keys. "Home_Air_DeviceOff_" has a Body and Header pair,
        /// "Home_EmptyState_LetsGetStarted" has a "_Body" extension, and four single keys follow.
        /// </summary>
        public static readonly StringKey HomeAirDeviceOffBody = new StringKey(false, "Home_Air_DeviceOff_Body");
        public static readonly StringKey HomeAirDeviceOffHeader = new StringKey(false, "Home_Air_DeviceOff_Header");
        public static readonly StringKey HomeEmptyStateLetsGetStarted = new StringKey(false, "Home_EmptyState_LetsGetStarted");
        public static readonly StringKey HomeEmptyStateLetsGetStartedBody = new StringKey(false, "Home_EmptyState_LetsGetStarted_Body");
        public static readonly StringKey HomeFeed = new StringKey(false, "Home_Feed");
        public static readonly StringKey HomeHome = new StringKey(false, "Home_Home");
        public static readonly StringKey HomeMapCreatedLabel = new StringKey(false, "Home_MapCreated_Label");
        public static readonly StringKey HomeTasks = new StringKey(false, "Home_Tasks");
        /// <summary>
        /// "Humidity" and "Humidity_Value" are plain and separate from the AirDimension humidity
        /// keys.
        /// </summary>
        public static readonly StringKey Humidity = new StringKey(false, "Humidity");
        public static readonly StringKey HumidityValue = new StringKey(false, "Humidity_Value");
        /// <summary>
        /// "IAgree_Button" and "Indoor_Title" are single keys. "Outdoor_Title" appears further down
        /// under O.
        /// </summary>
        public static readonly StringKey IAgreeButton = new StringKey(false, "IAgree_Button");
        public static readonly StringKey IndoorTitle = new StringKey(false, "Indoor_Title");
        /// <summary>
        /// InfoLearn has a Body, a "BodyStep2" key joined with no underscore, and a Header. There
        /// is no "BodyStep1" entry.
        /// </summary>
        public static readonly StringKey InfoLearnBody = new StringKey(false, "InfoLearn_Body");
        public static readonly StringKey InfoLearnBodyStep2 = new StringKey(false, "InfoLearn_BodyStep2");
        public static readonly StringKey InfoLearnHeader = new StringKey(false, "InfoLearn_Header");
        /// <summary>
        /// Interstitial keys come in Body and Header pairs. Low filter and replace filter each add
        /// a "NoWebshop" body, but no NoWebshop header, so both body variants share one header.
        /// </summary>
        public static readonly StringKey InterstitialCompareAirBody = new StringKey(false, "Interstitial_CompareAir_Body");
        public static readonly StringKey InterstitialCompareAirHeader = new StringKey(false, "Interstitial_CompareAir_Header");
        public static readonly StringKey InterstitialFarFromHomeBody = new StringKey(false, "Interstitial_FarFromHome_Body");
        public static readonly StringKey InterstitialFarFromHomeHeader = new StringKey(false, "Interstitial_FarFromHome_Header");
        public static readonly StringKey InterstitialLowFilterNoWebshopBody = new StringKey(false, "Interstitial_LowFilterNoWebshop_Body");
        public static readonly StringKey InterstitialLowFilterBody = new StringKey(false, "Interstitial_LowFilter_Body");
        public static readonly StringKey InterstitialLowFilterHeader = new StringKey(false, "Interstitial_LowFilter_Header");
        public static readonly StringKey InterstitialMaintainPurifierBody = new StringKey(false, "Interstitial_MaintainPurifier_Body");
        public static readonly StringKey InterstitialMaintainPurifierHeader = new StringKey(false, "Interstitial_MaintainPurifier_Header");
        public static readonly StringKey InterstitialNewMapBody = new StringKey(false, "Interstitial_NewMap_Body");
        public static readonly StringKey InterstitialNewMapHeader = new StringKey(false, "Interstitial_NewMap_Header");
        public static readonly StringKey InterstitialReplaceFilterNoWebshopBody = new StringKey(false, "Interstitial_ReplaceFilterNoWebshop_Body");
        public static readonly StringKey InterstitialReplaceFilterBody = new StringKey(false, "Interstitial_ReplaceFilter_Body");
        public static readonly StringKey InterstitialReplaceFilterHeader = new StringKey(false, "Interstitial_ReplaceFilter_Header");
        public static readonly StringKey InterstitialWhyUnavailableBody = new StringKey(false, "Interstitial_WhyUnavailable_Body");
        public static readonly StringKey InterstitialWhyUnavailableHeader = new StringKey(false, "Interstitial_WhyUnavailable_Header");
        /// <summary>
        /// Two button keys, "KeepLearning_Button" and "Keep_Button". "km_Value" starts in
        /// lowercase, while its field is KmValue.
        /// </summary>
        public static readonly StringKey KeepLearningButton = new StringKey(false, "KeepLearning_Button");
        public static readonly StringKey KeepButton = new StringKey(false, "Keep_Button");
        public static readonly StringKey KmValue = new StringKey(false, "km_Value");
        /// <summary>
        /// Twelve "LanguageName_" keys with three-letter lowercase suffixes. The field names
        /// capitalise the first letter: LanguageNameDeu stores "LanguageName_deu", so a key built
        /// from the field name would differ in case.
        /// </summary>
        public static readonly StringKey LanguageNameCes = new StringKey(false, "LanguageName_ces");
        public static readonly StringKey LanguageNameDeu = new StringKey(false, "LanguageName_deu");
        public static readonly StringKey LanguageNameEng = new StringKey(false, "LanguageName_eng");
        public static readonly StringKey LanguageNameFra = new StringKey(false, "LanguageName_fra");
        public static readonly StringKey LanguageNameIta = new StringKey(false, "LanguageName_ita");
        public static readonly StringKey LanguageNameJpn = new StringKey(false, "LanguageName_jpn");
        public static readonly StringKey LanguageNameKor = new StringKey(false, "LanguageName_kor");
        public static readonly StringKey LanguageNamePol = new StringKey(false, "LanguageName_pol");
        public static readonly StringKey LanguageNameRus = new StringKey(false, "LanguageName_rus");
        public static readonly StringKey LanguageNameSpa = new StringKey(false, "LanguageName_spa");
        public static readonly StringKey LanguageNameZhs = new StringKey(false, "LanguageName_zhs");
        public static readonly StringKey LanguageNameZht = new StringKey(false, "LanguageName_zht");
        /// <summary>
        /// Button and title keys that follow the "X_Button" and "X_Title" patterns.
        /// </summary>
        public static readonly StringKey LanguageTitle = new StringKey(false, "Language_Title");
        public static readonly StringKey LearnMoreButton = new StringKey(false, "LearnMore_Button");
        public static readonly StringKey LetsGoButton = new StringKey(false, "LetsGo_Button");
        /// <summary>
        /// "LocationAir_NoStation_Body" is a single body key with no header entry.
        /// </summary>
        public static readonly StringKey LocationAirNoStationBody = new StringKey(false, "LocationAir_NoStation_Body");
        /// <summary>
        /// The Login block. Most keys carry Body, Header, Placeholder or Warning suffixes. Reset
        /// password has two stems, "Login_ResetPasswordLink_" and "Login_ResetPassword_", and a
        /// prefix test on "Login_ResetPassword" matches both.
        /// </summary>
        public static readonly StringKey LoginCreateAccountLink = new StringKey(false, "Login_CreateAccount_Link");
        public static readonly StringKey LoginEmailDoNotMatchWarning = new StringKey(false, "Login_EmailDoNotMatch_Warning");
        public static readonly StringKey LoginEmailPlaceholder = new StringKey(false, "Login_Email_Placeholder");
        public static readonly StringKey LoginForgotPasswordBody = new StringKey(false, "Login_ForgotPassword_Body");
        public static readonly StringKey LoginInvalidEmailWarning = new StringKey(false, "Login_InvalidEmail_Warning");
        public static readonly StringKey LoginPasswordHeader = new StringKey(false, "Login_Password_Header");
        public static readonly StringKey LoginPasswordPlaceholder = new StringKey(false, "Login_Password_Placeholder");
        public static readonly StringKey LoginResetPasswordLinkBody = new StringKey(false, "Login_ResetPasswordLink_Body");
        public static readonly StringKey LoginResetPasswordLinkHeader = new StringKey(false, "Login_ResetPasswordLink_Header");
        public static readonly StringKey LoginResetPasswordBody = new StringKey(false, "Login_ResetPassword_Body");
        /// <summary>
        /// "Login_ResetPassword_Button1" ends in a digit, and there is no "Button" key without it.
        /// </summary>
        public static readonly StringKey LoginResetPasswordButton1 = new StringKey(false, "Login_ResetPassword_Button1");
        public static readonly StringKey LoginResetPasswordHeader = new StringKey(false, "Login_ResetPassword_Header");
        public static readonly StringKey LoginSigninHeader = new StringKey(false, "Login_Signin_Header");
        /// <summary>
        /// The Maps block. Most entries are Body and Header pairs, such as "Maps_DeleteZone_".
        /// "Maps_AvoidZone_Header" and "Maps_CleanZone_Header" stand alone, and CleanZone's body is
        /// "Maps_CleanZone_Default_Body".
        /// </summary>
        public static readonly StringKey MapsAddZonesBody = new StringKey(false, "Maps_AddZones_Body");
        public static readonly StringKey MapsAvoidZoneHeader = new StringKey(false, "Maps_AvoidZone_Header");
        public static readonly StringKey MapsCleanableAreaBody = new StringKey(false, "Maps_CleanableArea_Body");
        public static readonly StringKey MapsCleanableAreaHeader = new StringKey(false, "Maps_CleanableArea_Header");
        public static readonly StringKey MapsCleanZoneDefaultBody = new StringKey(false, "Maps_CleanZone_Default_Body");
        public static readonly StringKey MapsCleanZoneHeader = new StringKey(false, "Maps_CleanZone_Header");
        public static readonly StringKey MapsDeleteMapBody = new StringKey(false, "Maps_DeleteMap_Body");
        public static readonly StringKey MapsDeleteMapHeader = new StringKey(false, "Maps_DeleteMap_Header");
        public static readonly StringKey MapsDeleteZoneBody = new StringKey(false, "Maps_DeleteZone_Body");
        public static readonly StringKey MapsDeleteZoneHeader = new StringKey(false, "Maps_DeleteZone_Header");
        public static readonly StringKey MapsNameMapHeader = new StringKey(false, "Maps_NameMap_Header");
        public static readonly StringKey MapsNameZoneHeader = new StringKey(false, "Maps_NameZone_Header");
        public static readonly StringKey MapsNoMapsBody = new StringKey(false, "Maps_NoMaps_Body");
        public static readonly StringKey MapsNoMapsHeader = new StringKey(false, "Maps_NoMaps_Header");
        /// <summary>
        /// "Maps_Predefined_1" to "_3" use an underscore before the digit, while "Map_Predefined",
        /// two lines down, is singular and has no digit. Parse("Maps_Predefined_" + 2) gives
        /// "Maps_Predefined_2", which matches MapsPredefined2.
        /// </summary>
        public static readonly StringKey MapsPredefined1 = new StringKey(false, "Maps_Predefined_1");
        public static readonly StringKey MapsPredefined2 = new StringKey(false, "Maps_Predefined_2");
        public static readonly StringKey MapsPredefined3 = new StringKey(false, "Maps_Predefined_3");
        public static readonly StringKey MapsRoomTypeHeader = new StringKey(false, "Maps_RoomType_Header");
        public static readonly StringKey MapsZoneBody = new StringKey(false, "Maps_Zone_Body");
        public static readonly StringKey MapPredefined = new StringKey(false, "Map_Predefined");
        /// <summary>
        /// The MenuItem block, with one key per menu entry. The strings keep their casing in full,
        /// as in "MenuItem_IPAddress" and "MenuItem_MCUFirmwareVersion".
        /// </summary>
        public static readonly StringKey MenuItemApp = new StringKey(false, "MenuItem_App");
        public static readonly StringKey MenuItemDeviceLocation = new StringKey(false, "MenuItem_DeviceLocation");
        public static readonly StringKey MenuItemFAQ = new StringKey(false, "MenuItem_FAQ");
        /// <summary>
        /// The stored string is "MenuItem_FilerType", and the field name uses the same spelling.
        /// </summary>
        public static readonly StringKey MenuItemFilerType = new StringKey(false, "MenuItem_FilerType");
        public static readonly StringKey MenuItemFirmwareVersion = new StringKey(false, "MenuItem_FirmwareVersion");
        public static readonly StringKey MenuItemGoodToKnow = new StringKey(false, "MenuItem_GoodToKnow");
        public static readonly StringKey MenuItemIPAddress = new StringKey(false, "MenuItem_IPAddress");
        public static readonly StringKey MenuItemLastUpdate = new StringKey(false, "MenuItem_LastUpdate");
        public static readonly StringKey MenuItemMaintenance = new StringKey(false, "MenuItem_Maintenance");
        public static readonly StringKey MenuItemMaps = new StringKey(false, "MenuItem_Maps");
        public static readonly StringKey MenuItemMCUFirmwareVersion = new StringKey(false, "MenuItem_MCUFirmwareVersion");
        public static readonly StringKey MenuItemNIUFirmwareVersion = new StringKey(false, "MenuItem_NIUFirmwareVersion");
        public static readonly StringKey MenuItemNotifications = new StringKey(false, "MenuItem_Notifications");
        public static readonly StringKey MenuItemPNC = new StringKey(false, "MenuItem_PNC");
        public static readonly StringKey MenuItemPushNotifications = new StringKey(false, "MenuItem_PushNotifications");
        public static readonly StringKey MenuItemSerialNumber = new StringKey(false, "MenuItem_SerialNumber");
        public static readonly StringKey MenuItemSupport = new StringKey(false, "MenuItem_Support");
        public static readonly StringKey MenuItemTroubleshooting = new StringKey(false, "MenuItem_Troubleshooting");
        public static readonly StringKey MenuItemUnitID = new StringKey(false, "MenuItem_UnitID");
        public static readonly StringKey MenuItemUserGuide = new StringKey(false, "MenuItem_UserGuide");
        public static readonly StringKey MenuItemWebshop = new StringKey(false, "MenuItem_Webshop");
        /// <summary>
        /// "mi_Value" starts in lowercase, like "km_Value" earlier. Its field is MiValue.
        /// </summary>
        public static readonly StringKey MiValue = new StringKey(false, "mi_Value");
        /// <summary>
        /// Twelve month keys with two-digit suffixes from "01" to "12". A key built from a month
        /// number has to be zero-padded: Parse("MonthNominative_" + 3) gives "MonthNominative_3",
        /// which matches no field, while "03" matches MonthNominative03.
        /// </summary>
        public static readonly StringKey MonthNominative01 = new StringKey(false, "MonthNominative_01");
        public static readonly StringKey MonthNominative02 = new StringKey(false, "MonthNominative_02");
        public static readonly StringKey MonthNominative03 = new StringKey(false, "MonthNominative_03");
        public static readonly StringKey MonthNominative04 = new StringKey(false, "MonthNominative_04");
        public static readonly StringKey MonthNominative05 = new StringKey(false, "MonthNominative_05");
        public static readonly StringKey MonthNominative06 = new StringKey(false, "MonthNominative_06");
        public static readonly StringKey MonthNominative07 = new StringKey(false, "MonthNominative_07");
        public static readonly StringKey MonthNominative08 = new StringKey(false, "MonthNominative_08");
        public static readonly StringKey MonthNominative09 = new StringKey(false, "MonthNominative_09");
        public static readonly StringKey MonthNominative10 = new StringKey(false, "MonthNominative_10");
        public static readonly StringKey MonthNominative11 = new StringKey(false, "MonthNominative_11");
        public static readonly StringKey MonthNominative12 = new StringKey(false, "MonthNominative_12");
        /// <summary>
        /// The short month keys use the same "01" to "12" padding as the nominative set above.
        /// MonthShort12 stores "MonthShort_12".
        /// </summary>
        public static readonly StringKey MonthShort01 = new StringKey(false, "MonthShort_01");
        public static readonly StringKey MonthShort02 = new StringKey(false, "MonthShort_02");
        public static readonly StringKey MonthShort03 = new StringKey(false, "MonthShort_03");
        public static readonly StringKey MonthShort04 = new StringKey(false, "MonthShort_04");
        public static readonly StringKey MonthShort05 = new StringKey(false, "MonthShort_05");
        public static readonly StringKey MonthShort06 = new StringKey(false, "MonthShort_06");
        public static readonly StringKey MonthShort07 = new StringKey(false, "MonthShort_07");
        public static readonly StringKey MonthShort08 = new StringKey(false, "MonthShort_08");
        public static readonly StringKey MonthShort09 = new StringKey(false, "MonthShort_09");
        public static readonly StringKey MonthShort10 = new StringKey(false, "MonthShort_10");
        public static readonly StringKey MonthShort11 = new StringKey(false, "MonthShort_11");
        public static readonly StringKey MonthShort12 = new StringKey(false, "MonthShort_12");
        /// <summary>
        /// Single button keys, such as "New_Button", "Next_Button" and "No_Button", with
        /// "Notification_EmailTaken" between them in string order.
        /// </summary>
        public static readonly StringKey NewButton = new StringKey(false, "New_Button");
        public static readonly StringKey NextButton = new StringKey(false, "Next_Button");
        public static readonly StringKey NotificationEmailTaken = new StringKey(false, "Notification_EmailTaken");
        public static readonly StringKey NoButton = new StringKey(false, "No_Button");
        /// <summary>
        /// "Offline_Offline" repeats the word. Its field OfflineOffline does the same, so ToString
        /// gives "Offline_Offline".
        /// </summary>
        public static readonly StringKey OfflineOffline = new StringKey(false, "Offline_Offline");
        public static readonly StringKey OkButton = new StringKey(false, "Ok_Button");
        public static readonly StringKey OpenAppButton = new StringKey(false, "OpenApp_Button");
        public static readonly StringKey OutdoorTitle = new StringKey(false, "Outdoor_Title");
        /// <summary>
        /// Particle filter keys by filter name. Most have a Description Body and Header, with a
        /// "360" body variant next to the plain one. Fresh has only
        /// "ParticleFilter_Fresh360_Description_Body", with no plain Fresh body or header here.
        /// </summary>
        public static readonly StringKey ParticleFilterBreathe360DescriptionBody = new StringKey(false, "ParticleFilter_Breathe360_Description_Body");
        public static readonly StringKey ParticleFilterBreatheDescriptionBody = new StringKey(false, "ParticleFilter_Breathe_Description_Body");
        public static readonly StringKey ParticleFilterBreatheDescriptionHeader = new StringKey(false, "ParticleFilter_Breathe_Description_Header");
        public static readonly StringKey ParticleFilterBreeze360DescriptionBody = new StringKey(false, "ParticleFilter_Breeze360_Description_Body");
        public static readonly StringKey ParticleFilterBreezeDescriptionBody = new StringKey(false, "ParticleFilter_Breeze_Description_Body");
        public static readonly StringKey ParticleFilterBreezeDescriptionHeader = new StringKey(false, "ParticleFilter_Breeze_Description_Header");
        public static readonly StringKey ParticleFilterCare360DescriptionBody = new StringKey(false, "ParticleFilter_Care360_Description_Body");
        public static readonly StringKey ParticleFilterCareDescriptionBody = new StringKey(false, "ParticleFilter_Care_Description_Body");
        public static readonly StringKey ParticleFilterCareDescriptionHeader = new StringKey(false, "ParticleFilter_Care_Description_Header");
        public static readonly StringKey ParticleFilterClean360DescriptionBody = new StringKey(false, "ParticleFilter_Clean360_Description_Body");
        public static readonly StringKey ParticleFilterCleanDescriptionBody = new StringKey(false, "ParticleFilter_Clean_Description_Body");
        public static readonly StringKey ParticleFilterCleanDescriptionHeader = new StringKey(false, "ParticleFilter_Clean_Description_Header");
        public static readonly StringKey ParticleFilterFresh360DescriptionBody = new StringKey(false, "ParticleFilter_Fresh360_Description_Body");
        /// <summary>
        /// "Percentage_Value" follows the "_Value" pattern. "PlaceholderKey" is identical as a
        /// field name and as a string.
        /// </summary>
        public static readonly StringKey PercentageValue = new StringKey(false, "Percentage_Value");
        public static readonly StringKey PlaceholderKey = new StringKey(false, "PlaceholderKey");
        /// <summary>
        /// "PlaceZone_Button" is a single button key.
        /// </summary>
        public static readonly StringKey PlaceZoneButton = new StringKey(false, "PlaceZone_Button");
        /// <summary>
        /// Particle keys, each with and without "_Value". PM25 stores "PM2_5" and PM25Value stores
        /// "PM2_5_Value", so the field names hide the underscore inside the number.
        /// </summary>
        public static readonly StringKey PM1 = new StringKey(false, "PM1");
        public static readonly StringKey PM10 = new StringKey(false, "PM10");
        public static readonly StringKey PM10Value = new StringKey(false, "PM10_Value");
        public static readonly StringKey PM1Value = new StringKey(false, "PM1_Value");
        public static readonly StringKey PM25 = new StringKey(false, "PM2_5");
        public static readonly StringKey PM25Value = new StringKey(false, "PM2_5_Value");
        /// <summary>
        /// "pm_clarifier_temporary" is lowercase with underscores between words. Its field is
        /// PmClarifierTemporary.
        /// </summary>
        public static readonly StringKey PmClarifierTemporary = new StringKey(false, "pm_clarifier_temporary");
        /// <summary>
        /// These two entries start with "PoductSetup_" in both the field name and the string.
        /// Parse("ProductSetup_Surface_PlaceInBase_Body") gives a string that matches neither of
        /// them.
        /// </summary>
        public static readonly StringKey PoductSetupSurfacePlaceInBaseBody = new StringKey(false, "PoductSetup_Surface_PlaceInBase_Body");
        public static readonly StringKey PoductSetupSurfacePlaceInBaseHeader = new StringKey(false, "PoductSetup_Surface_PlaceInBase_Header");
        /// <summary>
        /// "PPB_Value" is separate from "AirDimension_PPB".
        /// </summary>
        public static readonly StringKey PPBValue = new StringKey(false, "PPB_Value");
        /// <summary>
        /// The PrivacyAndTerms block. California has a Body and Header pair, and the checkbox keys
        /// come in several forms: AgreePrivacy with an "_Info" extension, AgreeTerms, a plain
        /// Checkbox, "CheckboxInfo" with no underscore, and "_BR".
        /// </summary>
        public static readonly StringKey PrivacyAndTermsCaliforniaBody = new StringKey(false, "PrivacyAndTermsCalifornia_Body");
        public static readonly StringKey PrivacyAndTermsCaliforniaHeader = new StringKey(false, "PrivacyAndTermsCalifornia_Header");
        public static readonly StringKey PrivacyAndTermsAgreePrivacyCheckbox = new StringKey(false, "PrivacyAndTerms_AgreePrivacy_Checkbox");
        public static readonly StringKey PrivacyAndTermsAgreePrivacyCheckboxInfo = new StringKey(false, "PrivacyAndTerms_AgreePrivacy_Checkbox_Info");
        public static readonly StringKey PrivacyAndTermsAgreeTermsCheckbox = new StringKey(false, "PrivacyAndTerms_AgreeTerms_Checkbox");
        public static readonly StringKey PrivacyAndTermsBody = new StringKey(false, "PrivacyAndTerms_Body");
        /// <summary>
        /// Body placeholders are numbered "1" and "2" with the digit joined, plus a "_US" variant.
        /// Parse("PrivacyAndTerms_Body_Placeholder" + 3) would match no field.
        /// </summary>
        public static readonly StringKey PrivacyAndTermsBodyPlaceholder1 = new StringKey(false, "PrivacyAndTerms_Body_Placeholder1");
        public static readonly StringKey PrivacyAndTermsBodyPlaceholder2 = new StringKey(false, "PrivacyAndTerms_Body_Placeholder2");
        public static readonly StringKey PrivacyAndTermsBodyPlaceholderUS = new StringKey(false, "PrivacyAndTerms_Body_Placeholder_US");
        public static readonly StringKey PrivacyAndTermsCheckbox = new StringKey(false, "PrivacyAndTerms_Checkbox");
        public static readonly StringKey PrivacyAndTermsCheckboxInfo = new StringKey(false, "PrivacyAndTerms_CheckboxInfo");
        public static readonly StringKey PrivacyAndTermsCheckboxBR = new StringKey(false, "PrivacyAndTerms_Checkbox_BR");
        /// <summary>
        /// Two single keys before the per-country company entries:
        /// "PrivacyAndTerms_ContinueUsingApp" and "PrivacyAndTerms_EU_Body".
        /// </summary>
        public static readonly StringKey PrivacyAndTermsContinueUsingApp = new StringKey(false, "PrivacyAndTerms_ContinueUsingApp");
        public static readonly StringKey PrivacyAndTermsEUBody = new StringKey(false, "PrivacyAndTerms_EU_Body");
        /// <summary>
        /// 26 "PrivacyAndTerms_LocalCorp_" keys with two-letter uppercase suffixes. Each suffix
        /// also appears among the CountryName keys, but many country suffixes, such as DE and FR,
        /// have no LocalCorp field. Building "PrivacyAndTerms_LocalCorp_" + "DE" therefore matches
        /// no field.
        /// </summary>
        public static readonly StringKey PrivacyAndTermsLocalCorpAE = new StringKey(false, "PrivacyAndTerms_LocalCorp_AE");
        public static readonly StringKey PrivacyAndTermsLocalCorpAU = new StringKey(false, "PrivacyAndTerms_LocalCorp_AU");
        public static readonly StringKey PrivacyAndTermsLocalCorpBH = new StringKey(false, "PrivacyAndTerms_LocalCorp_BH");
        public static readonly StringKey PrivacyAndTermsLocalCorpCL = new StringKey(false, "PrivacyAndTerms_LocalCorp_CL");
        public static readonly StringKey PrivacyAndTermsLocalCorpCN = new StringKey(false, "PrivacyAndTerms_LocalCorp_CN");
        public static readonly StringKey PrivacyAndTermsLocalCorpCO = new StringKey(false, "PrivacyAndTerms_LocalCorp_CO");
        public static readonly StringKey PrivacyAndTermsLocalCorpEC = new StringKey(false, "PrivacyAndTerms_LocalCorp_EC");
        public static readonly StringKey PrivacyAndTermsLocalCorpHK = new StringKey(false, "PrivacyAndTerms_LocalCorp_HK");
        public static readonly StringKey PrivacyAndTermsLocalCorpID = new StringKey(false, "PrivacyAndTerms_LocalCorp_ID");
        public static readonly StringKey PrivacyAndTermsLocalCorpJO = new StringKey(false, "PrivacyAndTerms_LocalCorp_JO");
        public static readonly StringKey PrivacyAndTermsLocalCorpJP = new StringKey(false, "PrivacyAndTerms_LocalCorp_JP");
        public static readonly StringKey PrivacyAndTermsLocalCorpKR = new StringKey(false, "PrivacyAndTerms_LocalCorp_KR");
        public static readonly StringKey PrivacyAndTermsLocalCorpKW = new StringKey(false, "PrivacyAndTerms_LocalCorp_KW");
        public static readonly StringKey PrivacyAndTermsLocalCorpMY = new StringKey(false, "PrivacyAndTerms_LocalCorp_MY");
        public static readonly StringKey PrivacyAndTermsLocalCorpNZ = new StringKey(false, "PrivacyAndTerms_LocalCorp_NZ");
        public static readonly StringKey PrivacyAndTermsLocalCorpPE = new StringKey(false, "PrivacyAndTerms_LocalCorp_PE");
        public static readonly StringKey PrivacyAndTermsLocalCorpPH = new StringKey(false, "PrivacyAndTerms_LocalCorp_PH");
        public static readonly StringKey PrivacyAndTermsLocalCorpRU = new StringKey(false, "PrivacyAndTerms_LocalCorp_RU");
        public static readonly StringKey PrivacyAndTermsLocalCorpSA = new StringKey(false, "PrivacyAndTerms_LocalCorp_SA");
        public static readonly StringKey PrivacyAndTermsLocalCorpSG = new StringKey(false, "PrivacyAndTerms_LocalCorp_SG");
        public static readonly StringKey PrivacyAndTermsLocalCorpTH = new StringKey(false, "PrivacyAndTerms_LocalCorp_TH");
        public static readonly StringKey PrivacyAndTermsLocalCorpTR = new StringKey(false, "PrivacyAndTerms_LocalCorp_TR");
        public static readonly StringKey PrivacyAndTermsLocalCorpTW = new StringKey(false, "PrivacyAndTerms_LocalCorp_TW");
        public static readonly StringKey PrivacyAndTermsLocalCorpUA = new StringKey(false, "PrivacyAndTerms_LocalCorp_UA");
        public static readonly StringKey PrivacyAndTermsLocalCorpUS = new StringKey(false, "PrivacyAndTerms_LocalCorp_US");
        public static readonly StringKey PrivacyAndTermsLocalCorpVN = new StringKey(false, "PrivacyAndTerms_LocalCorp_VN");
        public static readonly StringKey PrivacyAndTermsTitle = new StringKey(false, "PrivacyAndTerms_Title");
        /// <summary>
        /// The PrivacyPolicy block. Body and Header pairs cover appliance usage data, data for two
        /// models and no sharing. ProcessData has a body only, and there are separate Header and
        /// Title keys.
        /// </summary>
        public static readonly StringKey PrivacyPolicyApplianceUsageDataBody = new StringKey(false, "PrivacyPolicy_ApplianceUsageData_Body");
        public static readonly StringKey PrivacyPolicyApplianceUsageDataHeader = new StringKey(false, "PrivacyPolicy_ApplianceUsageData_Header");
        public static readonly StringKey PrivacyPolicyDataGeneratedByPureA9Body = new StringKey(false, "PrivacyPolicy_DataGeneratedByPureA9_Body");
        public static readonly StringKey PrivacyPolicyDataGeneratedByPureA9Header = new StringKey(false, "PrivacyPolicy_DataGeneratedByPureA9_Header");
        public static readonly StringKey PrivacyPolicyDataGeneratedByPureI9Body = new StringKey(false, "PrivacyPolicy_DataGeneratedByPureI9_Body");
        public static readonly StringKey PrivacyPolicyDataGeneratedByPureI9Header = new StringKey(false, "PrivacyPolicy_DataGeneratedByPureI9_Header");
        public static readonly StringKey PrivacyPolicyHeader = new StringKey(false, "PrivacyPolicy_Header");
        public static readonly StringKey PrivacyPolicyNoSharingBody = new StringKey(false, "PrivacyPolicy_NoSharing_Body");
        public static readonly StringKey PrivacyPolicyNoSharingHeader = new StringKey(false, "PrivacyPolicy_NoSharing_Header");
        public static readonly StringKey PrivacyPolicyProcessDataBody = new StringKey(false, "PrivacyPolicy_ProcessData_Body");
        public static readonly StringKey PrivacyPolicyTitle = new StringKey(false, "PrivacyPolicy_Title");
        /// <summary>
        /// "ProductIDNumber_Hint" is a single key. The setup keys with the "ProductSetup_" prefix
        /// start on the next line.
        /// </summary>
        public static readonly StringKey ProductIDNumberHint = new StringKey(false, "ProductIDNumber_Hint");
        /// <summary>
        /// Air setup keys. The A7-specific entries add "A7_" after "ProductSetup_Air_", so
        /// "ProductSetup_Air_A7_ScanBarcode_Body" and "ProductSetup_Air_ScanBarcode_Body" are
        /// separate strings that share the prefix "ProductSetup_Air_".
        /// </summary>
        public static readonly StringKey ProductSetupAirA7AttachPanelHeader = new StringKey(false, "ProductSetup_Air_A7_AttachPanel_Header");
        public static readonly StringKey ProductSetupAirA7RemovePanel = new StringKey(false, "ProductSetup_Air_A7_RemovePanel");
        public static readonly StringKey ProductSetupAirA7ScanBarcodeBody = new StringKey(false, "ProductSetup_Air_A7_ScanBarcode_Body");
        public static readonly StringKey ProductSetupAirCloseDoorBody = new StringKey(false, "ProductSetup_Air_CloseDoor_Body");
        public static readonly StringKey ProductSetupAirCloseDoorHeader = new StringKey(false, "ProductSetup_Air_CloseDoor_Header");
        public static readonly StringKey ProductSetupAirConnectionFailedBody = new StringKey(false, "ProductSetup_Air_ConnectionFailed_Body");
        public static readonly StringKey ProductSetupAirConnectionFailedHeader = new StringKey(false, "ProductSetup_Air_ConnectionFailed_Header");
        public static readonly StringKey ProductSetupAirConnectHeader = new StringKey(false, "ProductSetup_Air_Connect_Header");
        public static readonly StringKey ProductSetupAirGiveNameBody = new StringKey(false, "ProductSetup_Air_GiveName_Body");
        public static readonly StringKey ProductSetupAirGiveNameHeader = new StringKey(false, "ProductSetup_Air_GiveName_Header");
        public static readonly StringKey ProductSetupAirOpenDoor = new StringKey(false, "ProductSetup_Air_OpenDoor");
        /// <summary>
        /// Pairing keys come as three pairs: PairFail, PairSuccess and Pair. A prefix test on
        /// "ProductSetup_Air_Pair" matches all six strings.
        /// </summary>
        public static readonly StringKey ProductSetupAirPairFailBody = new StringKey(false, "ProductSetup_Air_PairFail_Body");
        public static readonly StringKey ProductSetupAirPairFailHeader = new StringKey(false, "ProductSetup_Air_PairFail_Header");
        public static readonly StringKey ProductSetupAirPairSuccessBody = new StringKey(false, "ProductSetup_Air_PairSuccess_Body");
        public static readonly StringKey ProductSetupAirPairSuccessHeader = new StringKey(false, "ProductSetup_Air_PairSuccess_Header");
        public static readonly StringKey ProductSetupAirPairBody = new StringKey(false, "ProductSetup_Air_Pair_Body");
        public static readonly StringKey ProductSetupAirPairHeader = new StringKey(false, "ProductSetup_Air_Pair_Header");
        public static readonly StringKey ProductSetupAirPlugHeader = new StringKey(false, "ProductSetup_Air_Plug_Header");
        public static readonly StringKey ProductSetupAirPressAndHoldBody = new StringKey(false, "ProductSetup_Air_PressAndHold_Body");
        public static readonly StringKey ProductSetupAirPressAndHoldHeader = new StringKey(false, "ProductSetup_Air_PressAndHold_Header");
        /// <summary>
        /// Scan barcode has Body, Header and Hint for Air. The Surface entries further down add
        /// "Body_rev1" and "Hint_Body", so the two product words do not have matching sets of keys.
        /// </summary>
        public static readonly StringKey ProductSetupAirScanBarcodeBody = new StringKey(false, "ProductSetup_Air_ScanBarcode_Body");
        public static readonly StringKey ProductSetupAirScanBarcodeHeader = new StringKey(false, "ProductSetup_Air_ScanBarcode_Header");
        public static readonly StringKey ProductSetupAirScanBarcodeHint = new StringKey(false, "ProductSetup_Air_ScanBarcode_Hint");
        /// <summary>
        /// Setup keys with no product word, starting with ClosePanel. The connect keys use "WiFI"
        /// in "ProductSetup_ConnectToHomeWiFI_", while "ProductSetup_FetchingWiFi" and
        /// "ProductSetup_WiFiPassword" use "WiFi".
        /// </summary>
        public static readonly StringKey ProductSetupClosePanelBody = new StringKey(false, "ProductSetup_ClosePanel_Body");
        public static readonly StringKey ProductSetupClosePanelHeader = new StringKey(false, "ProductSetup_ClosePanel_Header");
        public static readonly StringKey ProductSetupConnectManuallyButton = new StringKey(false, "ProductSetup_ConnectManually_Button");
        public static readonly StringKey ProductSetupConnectToHomeWiFIBody = new StringKey(false, "ProductSetup_ConnectToHomeWiFI_Body");
        public static readonly StringKey ProductSetupConnectToHomeWiFIHeader = new StringKey(false, "ProductSetup_ConnectToHomeWiFI_Header");
        public static readonly StringKey ProductSetupConnectBody = new StringKey(false, "ProductSetup_Connect_Body");
        public static readonly StringKey ProductSetupEnterIDManuallyButton = new StringKey(false, "ProductSetup_EnterIDManually_Button");
        public static readonly StringKey ProductSetupEnterPasswordBody = new StringKey(false, "ProductSetup_EnterPassword_Body");
        public static readonly StringKey ProductSetupEnterPasswordHeader = new StringKey(false, "ProductSetup_EnterPassword_Header");
        public static readonly StringKey ProductSetupEnterProductIDPlaceholder = new StringKey(false, "ProductSetup_EnterProductID_Placeholder");
        public static readonly StringKey ProductSetupFetchingWiFi = new StringKey(false, "ProductSetup_FetchingWiFi");
        public static readonly StringKey ProductSetupNameBody = new StringKey(false, "ProductSetup_Name_Body");
        /// <summary>
        /// Permission info keys. There is one shared header, "ProductSetup_PermissionInfo_Header",
        /// and a body for each of camera, local network, location and WiFi password.
        /// </summary>
        public static readonly StringKey ProductSetupPermissionInfoCameraBody = new StringKey(false, "ProductSetup_PermissionInfo_Camera_Body");
        public static readonly StringKey ProductSetupPermissionInfoHeader = new StringKey(false, "ProductSetup_PermissionInfo_Header");
        public static readonly StringKey ProductSetupPermissionInfoLocalNetworkBody = new StringKey(false, "ProductSetup_PermissionInfo_LocalNetwork_Body");
        public static readonly StringKey ProductSetupPermissionInfoLocationBody = new StringKey(false, "ProductSetup_PermissionInfo_Location_Body");
        public static readonly StringKey ProductSetupPermissionInfoWiFiPasswordBody = new StringKey(false, "ProductSetup_PermissionInfo_WiFiPassword_Body");
        /// <summary>
        /// Product ID scan keys. "ProductSetup_ScanBarcode_ProductIDNotValid" extends
        /// "ProductSetup_ScanBarcode_ProductID", so a prefix test on the shorter key matches both.
        /// </summary>
        public static readonly StringKey ProductSetupScanBarcodeProductID = new StringKey(false, "ProductSetup_ScanBarcode_ProductID");
        public static readonly StringKey ProductSetupScanBarcodeProductIDNotValid = new StringKey(false, "ProductSetup_ScanBarcode_ProductIDNotValid");
        public static readonly StringKey ProductSetupScanButton = new StringKey(false, "ProductSetup_Scan_Button");
        public static readonly StringKey ProductSetupSelectHeader = new StringKey(false, "ProductSetup_Select_Header");
        /// <summary>
        /// The Surface setup block. Most keys are Body and Header pairs, such as
        /// "ProductSetup_Surface_Done_". The field names keep the spelling of their strings, as in
        /// ProductSetupSurfaceConnectionSuccessfullBody.
        /// </summary>
        public static readonly StringKey ProductSetupSurfaceConnectionSuccessfullBody = new StringKey(false, "ProductSetup_Surface_ConnectionSuccessfull_Body");
        public static readonly StringKey ProductSetupSurfaceConnectionSuccessfullHeader = new StringKey(false, "ProductSetup_Surface_ConnectionSuccessfull_Header");
        public static readonly StringKey ProductSetupSurfaceConnectHeader = new StringKey(false, "ProductSetup_Surface_Connect_Header");
        public static readonly StringKey ProductSetupSurfaceDoneBody = new StringKey(false, "ProductSetup_Surface_Done_Body");
        public static readonly StringKey ProductSetupSurfaceDoneHeader = new StringKey(false, "ProductSetup_Surface_Done_Header");
        public static readonly StringKey ProductSetupSurfaceGiveNameBody = new StringKey(false, "ProductSetup_Surface_GiveName_Body");
        public static readonly StringKey ProductSetupSurfaceGiveNameHeader = new StringKey(false, "ProductSetup_Surface_GiveName_Header");
        public static readonly StringKey ProductSetupSurfaceInfoReadyCleanBody = new StringKey(false, "ProductSetup_Surface_InfoReadyClean_Body");
        public static readonly StringKey ProductSetupSurfaceInfoReadyCleanHeader = new StringKey(false, "ProductSetup_Surface_InfoReadyClean_Header");
        public static readonly StringKey ProductSetupSurfaceInfoTipsBody = new StringKey(false, "ProductSetup_Surface_InfoTips_Body");
        public static readonly StringKey ProductSetupSurfaceInfoTipsHeader = new StringKey(false, "ProductSetup_Surface_InfoTips_Header");
        public static readonly StringKey ProductSetupSurfacePairBody = new StringKey(false, "ProductSetup_Surface_Pair_Body");
        public static readonly StringKey ProductSetupSurfacePairHeader = new StringKey(false, "ProductSetup_Surface_Pair_Header");
        public static readonly StringKey ProductSetupSurfaceScanBarcodeBody = new StringKey(false, "ProductSetup_Surface_ScanBarcode_Body");
        /// <summary>
        /// "_rev1" is lowercase in the string ("ProductSetup_Surface_ScanBarcode_Body_rev1"), while
        /// the field name ends in "Rev1". The entry is separate from the plain Body key above it.
        /// </summary>
        public static readonly StringKey ProductSetupSurfaceScanBarcodeBodyRev1 = new StringKey(false, "ProductSetup_Surface_ScanBarcode_Body_rev1");
        public static readonly StringKey ProductSetupSurfaceScanBarcodeHeader = new StringKey(false, "ProductSetup_Surface_ScanBarcode_Header");
        public static readonly StringKey ProductSetupSurfaceScanBarcodeHint = new StringKey(false, "ProductSetup_Surface_ScanBarcode_Hint");
        public static readonly StringKey ProductSetupSurfaceScanBarcodeHintBody = new StringKey(false, "ProductSetup_Surface_ScanBarcode_Hint_Body");
        public static readonly StringKey ProductSetupSurfaceStartPairingBody = new StringKey(false, "ProductSetup_Surface_StartPairing_Body");
        public static readonly StringKey ProductSetupSurfaceStartPairingHeader = new StringKey(false, "ProductSetup_Surface_StartPairing_Header");
        /// <summary>
        /// Switch appliance, trying to connect and flashlight keys. The flashlight buttons come as
        /// "TurnOff" and "TurnOn", each ending in "_Button".
        /// </summary>
        public static readonly StringKey ProductSetupSwitchApplianceBody = new StringKey(false, "ProductSetup_SwitchAppliance_Body");
        public static readonly StringKey ProductSetupSwitchApplianceHeader = new StringKey(false, "ProductSetup_SwitchAppliance_Header");
        public static readonly StringKey ProductSetupTryingConnectBody = new StringKey(false, "ProductSetup_TryingConnect_Body");
        public static readonly StringKey ProductSetupTryingConnectHeader = new StringKey(false, "ProductSetup_TryingConnect_Header");
        public static readonly StringKey ProductSetupTurnOffFlashlightButton = new StringKey(false, "ProductSetup_TurnOffFlashlight_Button");
        public static readonly StringKey ProductSetupTurnOnFlashlightButton = new StringKey(false, "ProductSetup_TurnOnFlashlight_Button");
        /// <summary>
        /// "ProductSetup_Unplug_" has a Body and Header pair, and "ProductSetup_WiFiPassword" is a
        /// single key.
        /// </summary>
        public static readonly StringKey ProductSetupUnplugBody = new StringKey(false, "ProductSetup_Unplug_Body");
        public static readonly StringKey ProductSetupUnplugHeader = new StringKey(false, "ProductSetup_Unplug_Header");
        public static readonly StringKey ProductSetupWiFiPassword = new StringKey(false, "ProductSetup_WiFiPassword");
        /// <summary>
        /// The Profile block. "Profile_Appliances_" (plural) and "Profile_Appliance_" (singular)
        /// are different prefixes, so a prefix test on "Profile_Appliance_" does not match
        /// "Profile_Appliances_NoAppliancesAdded".
        /// </summary>
        public static readonly StringKey ProfileAppliancesNoAppliancesAdded = new StringKey(false, "Profile_Appliances_NoAppliancesAdded");
        public static readonly StringKey ProfileApplianceAirHeader = new StringKey(false, "Profile_Appliance_Air_Header");
        public static readonly StringKey ProfileApplianceApplianceInformation = new StringKey(false, "Profile_Appliance_ApplianceInformation");
        public static readonly StringKey ProfileApplianceRemoveAppliance = new StringKey(false, "Profile_Appliance_RemoveAppliance");
        public static readonly StringKey ProfileApplianceRemoved = new StringKey(false, "Profile_Appliance_Removed");
        public static readonly StringKey ProfileApplianceRename = new StringKey(false, "Profile_Appliance_Rename");
        /// <summary>
        /// "Profile_Appliance_Renamed_Toast" extends "Profile_Appliance_Rename" plus "d", so a
        /// prefix test on "Profile_Appliance_Rename" matches both strings.
        /// </summary>
        public static readonly StringKey ProfileApplianceRenamedToast = new StringKey(false, "Profile_Appliance_Renamed_Toast");
        public static readonly StringKey ProfileApplianceResetWiFiPassword = new StringKey(false, "Profile_Appliance_ResetWiFiPassword");
        public static readonly StringKey ProfileApplianceRobotLanguage = new StringKey(false, "Profile_Appliance_RobotLanguage");
        public static readonly StringKey ProfileApplianceRoomNotInRoom = new StringKey(false, "Profile_Appliance_Room_NotInRoom");
        public static readonly StringKey ProfileApplianceSurfaceHeader = new StringKey(false, "Profile_Appliance_Surface_Header");
        /// <summary>
        /// The field name and the stored string use the same word, "Profile_SytavioSupport".
        /// ToString returns it unchanged.
        /// </summary>
        public static readonly StringKey ProfileSytavioSupport = new StringKey(false, "Profile_SytavioSupport");
        public static readonly StringKey ProfileEmailUs = new StringKey(false, "Profile_EmailUs");
        public static readonly StringKey ProfileLogOut = new StringKey(false, "Profile_LogOut");
        public static readonly StringKey ProfileNotificationsPushNotifications = new StringKey(false, "Profile_Notifications_PushNotifications");
        public static readonly StringKey ProfileOpenSourceLicences = new StringKey(false, "Profile_OpenSourceLicences");
        public static readonly StringKey ProfilePrivacyPolicy = new StringKey(false, "Profile_PrivacyPolicy");
        public static readonly StringKey ProfilePromotionsAndOffersTitle = new StringKey(false, "Profile_PromotionsAndOffers_Title");
        public static readonly StringKey ProfileSignedOut = new StringKey(false, "Profile_SignedOut");
        /// <summary>
        /// Unit keys. Each unit has a long and a "_Short" form, such as "Profile_Units_Feet" and
        /// "Profile_Units_Feet_Short". The three header keys group them into area, distance and
        /// temperature.
        /// </summary>
        public static readonly StringKey ProfileUnits = new StringKey(false, "Profile_Units");
        public static readonly StringKey ProfileUnitsAreaHeader = new StringKey(false, "Profile_Units_Area_Header");
        public static readonly StringKey ProfileUnitsCelsius = new StringKey(false, "Profile_Units_Celsius");
        public static readonly StringKey ProfileUnitsCelsiusShort = new StringKey(false, "Profile_Units_Celsius_Short");
        public static readonly StringKey ProfileUnitsDistanceHeader = new StringKey(false, "Profile_Units_Distance_Header");
        public static readonly StringKey ProfileUnitsFahrenheit = new StringKey(false, "Profile_Units_Fahrenheit");
        public static readonly StringKey ProfileUnitsFahrenheitShort = new StringKey(false, "Profile_Units_Fahrenheit_Short");
        public static readonly StringKey ProfileUnitsFeet = new StringKey(false, "Profile_Units_Feet");
        public static readonly StringKey ProfileUnitsFeetShort = new StringKey(false, "Profile_Units_Feet_Short");
        public static readonly StringKey ProfileUnitsMeters = new StringKey(false, "Profile_Units_Meters");
        public static readonly StringKey ProfileUnitsMetersShort = new StringKey(false, "Profile_Units_Meters_Short");
        public static readonly StringKey ProfileUnitsTemperatureHeader = new StringKey(false, "Profile_Units_Temperature_Header");
        public static readonly StringKey ProfileYourAccount = new StringKey(false, "Profile_YourAccount");
        public static readonly StringKey ProfileYourAppliances = new StringKey(false, "Profile_YourAppliances");
        /// <summary>
        /// "Progress_DeleteTask" is a single key. "Tasks_DeleteTask", further down, is a separate
        /// string.
        /// </summary>
        public static readonly StringKey ProgressDeleteTask = new StringKey(false, "Progress_DeleteTask");
        /// <summary>
        /// Two push notification status keys and two "Push_CleaningComplete_MapCreated_" keys. The
        /// latter end in a lowercase "_temp", which their field names write as "Temp".
        /// </summary>
        public static readonly StringKey PushNotificationsDisabled = new StringKey(false, "PushNotifications_Disabled");
        public static readonly StringKey PushNotificationsEnabled = new StringKey(false, "PushNotifications_Enabled");
        public static readonly StringKey PushCleaningCompleteMapCreatedBodyTemp = new StringKey(false, "Push_CleaningComplete_MapCreated_Body_temp");
        public static readonly StringKey PushCleaningCompleteMapCreatedHeaderTemp = new StringKey(false, "Push_CleaningComplete_MapCreated_Header_temp");
        /// <summary>
        /// Refresh and region keys. "RegionName_Restofworld" keeps its lowercase "ofworld", while
        /// the field is RegionNameRestofworld.
        /// </summary>
        public static readonly StringKey RefreshListButton = new StringKey(false, "RefreshList_Button");
        public static readonly StringKey RefreshButton = new StringKey(false, "Refresh_Button");
        public static readonly StringKey RegionNameChina = new StringKey(false, "RegionName_China");
        public static readonly StringKey RegionNameRestofworld = new StringKey(false, "RegionName_Restofworld");
        public static readonly StringKey RegionTitle = new StringKey(false, "Region_Title");
        /// <summary>
        /// The Register block. ConfirmRegion has Body, Header and a "_MoreInfo_Button", and
        /// ShareRegion has a Body and Header pair. "Register_YourRegion_Header" has no body key.
        /// </summary>
        public static readonly StringKey RegisterAccountCreatedAndReady = new StringKey(false, "Register_AccountCreatedAndReady");
        public static readonly StringKey RegisterConfirmRegionBody = new StringKey(false, "Register_ConfirmRegion_Body");
        public static readonly StringKey RegisterConfirmRegionHeader = new StringKey(false, "Register_ConfirmRegion_Header");
        public static readonly StringKey RegisterConfirmRegionMoreInfoButton = new StringKey(false, "Register_ConfirmRegion_MoreInfo_Button");
        public static readonly StringKey RegisterShareRegionBody = new StringKey(false, "Register_ShareRegion_Body");
        public static readonly StringKey RegisterShareRegionHeader = new StringKey(false, "Register_ShareRegion_Header");
        public static readonly StringKey RegisterYourRegionHeader = new StringKey(false, "Register_YourRegion_Header");
        /// <summary>
        /// Five release note keys, each ending in "_Temp" with a capital T, such as
        /// "ReleaseNote_NewFeatures_Temp".
        /// </summary>
        public static readonly StringKey ReleaseNoteAppStabilityBugsTemp = new StringKey(false, "ReleaseNote_AppStabilityBugs_Temp");
        public static readonly StringKey ReleaseNoteGeneralWorkingHardTemp = new StringKey(false, "ReleaseNote_GeneralWorkingHard_Temp");
        public static readonly StringKey ReleaseNoteNewFeaturesTemp = new StringKey(false, "ReleaseNote_NewFeatures_Temp");
        public static readonly StringKey ReleaseNoteNewLanguagesTemp = new StringKey(false, "ReleaseNote_NewLanguages_Temp");
        public static readonly StringKey ReleaseNoteOldVersionNoSupportTemp = new StringKey(false, "ReleaseNote_OldVersionNoSupport_Temp");
        /// <summary>
        /// Reminder keys. CleanTheSensor and WashTheFilter are Body and Header pairs, and
        /// SparklingSurfaces has a header only.
        /// </summary>
        public static readonly StringKey ReminderApplianceCleanTheSensorBody = new StringKey(false, "Reminder_Appliance_CleanTheSensor_Body");
        public static readonly StringKey ReminderApplianceCleanTheSensorHeader = new StringKey(false, "Reminder_Appliance_CleanTheSensor_Header");
        public static readonly StringKey ReminderApplianceSparklingSurfacesHeader = new StringKey(false, "Reminder_Appliance_SparklingSurfaces_Header");
        public static readonly StringKey ReminderApplianceWashTheFilterBody = new StringKey(false, "Reminder_Appliance_WashTheFilter_Body");
        public static readonly StringKey ReminderApplianceWashTheFilterHeader = new StringKey(false, "Reminder_Appliance_WashTheFilter_Header");
        /// <summary>
        /// The Remote block starts here, with every entry plain. Single keys such as
        /// "Remote_ChildLock" sit next to their "_Description" extensions. A prefix test on
        /// "Remote_ChildLock" matches both strings.
        /// </summary>
        public static readonly StringKey RemoteAirQualityLight = new StringKey(false, "Remote_AirQualityLight");
        public static readonly StringKey RemoteChildLock = new StringKey(false, "Remote_ChildLock");
        public static readonly StringKey RemoteChildLockDescription = new StringKey(false, "Remote_ChildLock_Description");
        /// <summary>
        /// Cleaning mode keys. The bare "Remote_CleaningModes" is a prefix of every mode string
        /// below it, so only a whole-string comparison picks one mode.
        /// </summary>
        public static readonly StringKey RemoteCleaningModes = new StringKey(false, "Remote_CleaningModes");
        public static readonly StringKey RemoteCleaningModesAdaptive = new StringKey(false, "Remote_CleaningModes_Adaptive");
        public static readonly StringKey RemoteCleaningModesAdaptiveDescription = new StringKey(false, "Remote_CleaningModes_Adaptive_Description");
        /// <summary>
        /// Adaptive has four extensions: Description, NoZones, Unavailable and
        /// "Unavailable_Description". "Remote_CleaningModes_Adaptive_Unavailable" is itself a
        /// prefix of the last one.
        /// </summary>
        public static readonly StringKey RemoteCleaningModesAdaptiveNoZones = new StringKey(false, "Remote_CleaningModes_Adaptive_NoZones");
        public static readonly StringKey RemoteCleaningModesAdaptiveUnavailable = new StringKey(false, "Remote_CleaningModes_Adaptive_Unavailable");
        public static readonly StringKey RemoteCleaningModesAdaptiveUnavailableDescription = new StringKey(false, "Remote_CleaningModes_Adaptive_Unavailable_Description");
        public static readonly StringKey RemoteCleaningModesMultiple = new StringKey(false, "Remote_CleaningModes_Multiple");
        public static readonly StringKey RemoteCleaningModesPower = new StringKey(false, "Remote_CleaningModes_Power");
        public static readonly StringKey RemoteCleaningModesPowerDescription = new StringKey(false, "Remote_CleaningModes_Power_Description");
        public static readonly StringKey RemoteCleaningModesRegular = new StringKey(false, "Remote_CleaningModes_Regular");
        public static readonly StringKey RemoteCleaningModesRegularDescription = new StringKey(false, "Remote_CleaningModes_Regular_Description");
        /// <summary>
        /// "Remote_CleaningModes_Silent" is a prefix of both "Remote_CleaningModes_SilentEco" and
        /// "Remote_CleaningModes_Silent_Description". SilentEco is listed between them because the
        /// entries are ordered by string.
        /// </summary>
        public static readonly StringKey RemoteCleaningModesSilent = new StringKey(false, "Remote_CleaningModes_Silent");
        public static readonly StringKey RemoteCleaningModesSilentEco = new StringKey(false, "Remote_CleaningModes_SilentEco");
        public static readonly StringKey RemoteCleaningModesSilentDescription = new StringKey(false, "Remote_CleaningModes_Silent_Description");
        /// <summary>
        /// "Remote_Clean_" keys cover everywhere and zones, each with descriptions. The zones
        /// entries add "Unavailable_Description", and "Remote_Clean_NoZones_Description" stands
        /// alone.
        /// </summary>
        public static readonly StringKey RemoteCleanEverywhere = new StringKey(false, "Remote_Clean_Everywhere");
        public static readonly StringKey RemoteCleanEverywhereDescription = new StringKey(false, "Remote_Clean_Everywhere_Description");
        public static readonly StringKey RemoteCleanNoZonesDescription = new StringKey(false, "Remote_Clean_NoZones_Description");
        public static readonly StringKey RemoteCleanTitle = new StringKey(false, "Remote_Clean_Title");
        public static readonly StringKey RemoteCleanZones = new StringKey(false, "Remote_Clean_Zones");
        public static readonly StringKey RemoteCleanZonesDescription = new StringKey(false, "Remote_Clean_Zones_Description");
        public static readonly StringKey RemoteCleanZonesUnavailableDescription = new StringKey(false, "Remote_Clean_Zones_Unavailable_Description");
        /// <summary>
        /// "Remote_FanSpeed" and "Remote_FanSpeed_NoPlaceholder" are separate strings. The second
        /// extends the first.
        /// </summary>
        public static readonly StringKey RemoteFanSpeed = new StringKey(false, "Remote_FanSpeed");
        public static readonly StringKey RemoteFanSpeedNoPlaceholder = new StringKey(false, "Remote_FanSpeed_NoPlaceholder");
        /// <summary>
        /// Titles and single actions: FloorMap, GoHome, History. The ionizer keys that follow
        /// include "Remote_Ionizer_AlwaysOn_Body" and a description.
        /// </summary>
        public static readonly StringKey RemoteFloorMapTitle = new StringKey(false, "Remote_FloorMap_Title");
        public static readonly StringKey RemoteGoHome = new StringKey(false, "Remote_GoHome");
        public static readonly StringKey RemoteHistoryTitle = new StringKey(false, "Remote_History_Title");
        public static readonly StringKey RemoteIonizer = new StringKey(false, "Remote_Ionizer");
        public static readonly StringKey RemoteIonizerAlwaysOnBody = new StringKey(false, "Remote_Ionizer_AlwaysOn_Body");
        public static readonly StringKey RemoteIonizerDescription = new StringKey(false, "Remote_Ionizer_Description");
        /// <summary>
        /// Lock, mode and mute keys. "Remote_MuteRobot_Description" extends "Remote_MuteRobot".
        /// </summary>
        public static readonly StringKey RemoteLock = new StringKey(false, "Remote_Lock");
        public static readonly StringKey RemoteManualMode = new StringKey(false, "Remote_ManualMode");
        public static readonly StringKey RemoteModeTitle = new StringKey(false, "Remote_Mode_Title");
        public static readonly StringKey RemoteMonitoringMode = new StringKey(false, "Remote_MonitoringMode");
        public static readonly StringKey RemoteMuteRobot = new StringKey(false, "Remote_MuteRobot");
        public static readonly StringKey RemoteMuteRobotDescription = new StringKey(false, "Remote_MuteRobot_Description");
        public static readonly StringKey RemoteOptions = new StringKey(false, "Remote_Options");
        /// <summary>
        /// Pause and resume keys, followed by the room category header.
        /// </summary>
        public static readonly StringKey RemotePause = new StringKey(false, "Remote_Pause");
        public static readonly StringKey RemoteResume = new StringKey(false, "Remote_Resume");
        public static readonly StringKey RemoteRoomCategoryHeader = new StringKey(false, "Remote_RoomCategory_Header");
        /// <summary>
        /// Eleven "Remote_RoomList_" keys, listed alphabetically from Bathroom to TVRoom. "Other"
        /// sits between "Office" and "Storage", so the list order here is string order, not display
        /// order.
        /// </summary>
        public static readonly StringKey RemoteRoomListBathroom = new StringKey(false, "Remote_RoomList_Bathroom");
        public static readonly StringKey RemoteRoomListBedroom = new StringKey(false, "Remote_RoomList_Bedroom");
        public static readonly StringKey RemoteRoomListChildrenRoom = new StringKey(false, "Remote_RoomList_ChildrenRoom");
        public static readonly StringKey RemoteRoomListDiningRoom = new StringKey(false, "Remote_RoomList_DiningRoom");
        public static readonly StringKey RemoteRoomListHall = new StringKey(false, "Remote_RoomList_Hall");
        public static readonly StringKey RemoteRoomListKitchen = new StringKey(false, "Remote_RoomList_Kitchen");
        public static readonly StringKey RemoteRoomListLivingRoom = new StringKey(false, "Remote_RoomList_LivingRoom");
        public static readonly StringKey RemoteRoomListOffice = new StringKey(false, "Remote_RoomList_Office");
        public static readonly StringKey RemoteRoomListOther = new StringKey(false, "Remote_RoomList_Other");
        public static readonly StringKey RemoteRoomListStorage = new StringKey(false, "Remote_RoomList_Storage");
        public static readonly StringKey RemoteRoomListTVRoom = new StringKey(false, "Remote_RoomList_TVRoom");
        /// <summary>
        /// Smart mode, start, stop, the timeline title, turn off and on, and the under development
        /// key. Each is a single plain key.
        /// </summary>
        public static readonly StringKey RemoteSmartMode = new StringKey(false, "Remote_SmartMode");
        public static readonly StringKey RemoteSmartModeDescription = new StringKey(false, "Remote_SmartMode_Description");
        public static readonly StringKey RemoteStart = new StringKey(false, "Remote_Start");
        public static readonly StringKey RemoteStop = new StringKey(false, "Remote_Stop");
        public static readonly StringKey RemoteTimelineTitle = new StringKey(false, "Remote_Timeline_Title");
        public static readonly StringKey RemoteTurnOff = new StringKey(false, "Remote_TurnOff");
        public static readonly StringKey RemoteTurnOn = new StringKey(false, "Remote_TurnOn");
        public static readonly StringKey RemoteUnderDevelopment = new StringKey(false, "Remote_UnderDevelopment");
        /// <summary>
        /// Remove appliance warning keys use "_Title", as in "RemoveApplianceWarning_Title".
        /// "Remove_Button" and "RenameMap_Button" are single buttons.
        /// </summary>
        public static readonly StringKey RemoveApplianceWarningBody = new StringKey(false, "RemoveApplianceWarning_Body");
        public static readonly StringKey RemoveApplianceWarningTitle = new StringKey(false, "RemoveApplianceWarning_Title");
        public static readonly StringKey RemoveButton = new StringKey(false, "Remove_Button");
        public static readonly StringKey RenameMapButton = new StringKey(false, "RenameMap_Button");
        public static readonly StringKey ReplaceButton = new StringKey(false, "Replace_Button");
        /// <summary>
        /// "Room_" keys: AddRoom, SelectRoom and Size.
        /// </summary>
        public static readonly StringKey RoomAddRoom = new StringKey(false, "Room_AddRoom");
        public static readonly StringKey RoomSelectRoom = new StringKey(false, "Room_SelectRoom");
        public static readonly StringKey RoomSize = new StringKey(false, "Room_Size");
        /// <summary>
        /// The RVCStatus block. Several keys extend others, for example "RVCStatus_Cleaning",
        /// "RVCStatus_CleaningFinished" and "RVCStatus_CleaningStarted". A prefix test on
        /// "RVCStatus_Cleaning" matches all three.
        /// </summary>
        public static readonly StringKey RVCStatusCharging = new StringKey(false, "RVCStatus_Charging");
        public static readonly StringKey RVCStatusCleaning = new StringKey(false, "RVCStatus_Cleaning");
        public static readonly StringKey RVCStatusCleaningFinished = new StringKey(false, "RVCStatus_CleaningFinished");
        public static readonly StringKey RVCStatusCleaningStarted = new StringKey(false, "RVCStatus_CleaningStarted");
        public static readonly StringKey RVCStatusFullCleaning = new StringKey(false, "RVCStatus_FullCleaning");
        /// <summary>
        /// "RVCStatus_FWUpgrade_" has Body and Title, unlike "AspenStatus_FWUpgrade_body", which
        /// has a lowercase body and no title.
        /// </summary>
        public static readonly StringKey RVCStatusFWUpgradeBody = new StringKey(false, "RVCStatus_FWUpgrade_Body");
        public static readonly StringKey RVCStatusFWUpgradeTitle = new StringKey(false, "RVCStatus_FWUpgrade_Title");
        /// <summary>
        /// Just cleaned has three forms: the bare key, "_Today" and "_Yesterday". Last cleaned has
        /// the bare key and "_Days". Each form is its own field.
        /// </summary>
        public static readonly StringKey RVCStatusJustCleaned = new StringKey(false, "RVCStatus_JustCleaned");
        public static readonly StringKey RVCStatusJustCleanedToday = new StringKey(false, "RVCStatus_JustCleaned_Today");
        public static readonly StringKey RVCStatusJustCleanedYesterday = new StringKey(false, "RVCStatus_JustCleaned_Yesterday");
        public static readonly StringKey RVCStatusLastCleaned = new StringKey(false, "RVCStatus_LastCleaned");
        public static readonly StringKey RVCStatusLastCleanedDays = new StringKey(false, "RVCStatus_LastCleaned_Days");
        public static readonly StringKey RVCStatusNotCleaningInfo = new StringKey(false, "RVCStatus_NotCleaningInfo");
        /// <summary>
        /// "RVCStatus_Paused" is a prefix of "RVCStatus_PausedCharging". The sleeping, spot
        /// cleaning, stop and unavailable keys follow, with "_Message" and "_Body" extensions.
        /// </summary>
        public static readonly StringKey RVCStatusPaused = new StringKey(false, "RVCStatus_Paused");
        public static readonly StringKey RVCStatusPausedCharging = new StringKey(false, "RVCStatus_PausedCharging");
        public static readonly StringKey RVCStatusPitstop = new StringKey(false, "RVCStatus_Pitstop");
        public static readonly StringKey RVCStatusRecentlyCleaned = new StringKey(false, "RVCStatus_RecentlyCleaned");
        public static readonly StringKey RVCStatusRecentlyCleanedDay = new StringKey(false, "RVCStatus_RecentlyCleaned_Day");
        public static readonly StringKey RVCStatusResumeShortly = new StringKey(false, "RVCStatus_ResumeShortly");
        public static readonly StringKey RVCStatusReturn = new StringKey(false, "RVCStatus_Return");
        public static readonly StringKey RVCStatusSleeping = new StringKey(false, "RVCStatus_Sleeping");
        public static readonly StringKey RVCStatusSleepingMessage = new StringKey(false, "RVCStatus_Sleeping_Message");
        public static readonly StringKey RVCStatusSpotCleaning = new StringKey(false, "RVCStatus_SpotCleaning");
        public static readonly StringKey RVCStatusStop = new StringKey(false, "RVCStatus_Stop");
        public static readonly StringKey RVCStatusUnavailable = new StringKey(false, "RVCStatus_Unavailable");
        public static readonly StringKey RVCStatusUnavailableBody = new StringKey(false, "RVCStatus_Unavailable_Body");
        /// <summary>
        /// "RVC_" keys with "_Header" suffixes. The field names keep "RVC" in capitals, as in
        /// RVCAreaHeader.
        /// </summary>
        public static readonly StringKey RVCAreaHeader = new StringKey(false, "RVC_Area_Header");
        public static readonly StringKey RVCChargedHeader = new StringKey(false, "RVC_Charged_Header");
        public static readonly StringKey RVCCleanEverywhereBody = new StringKey(false, "RVC_CleanEverywhere_Body");
        public static readonly StringKey RVCCleanEverywhereHeader = new StringKey(false, "RVC_CleanEverywhere_Header");
        public static readonly StringKey RVCCleaningTimeHeader = new StringKey(false, "RVC_CleaningTime_Header");
        /// <summary>
        /// These strings are lowercase ("rvc_cleaning_lifetime_body"), while the fields use "Rvc".
        /// The same casing applies to "rvc_unnamed_map_header" a few lines below.
        /// </summary>
        public static readonly StringKey RvcCleaningLifetimeBody = new StringKey(false, "rvc_cleaning_lifetime_body");
        public static readonly StringKey RvcCleaningLifetimeHeader = new StringKey(false, "rvc_cleaning_lifetime_header");
        public static readonly StringKey RVCFinishHeader = new StringKey(false, "RVC_Finish_Header");
        public static readonly StringKey RVCNotInChargerHeader = new StringKey(false, "RVC_NotInCharger_Header");
        /// <summary>
        /// Onboarding keys for the robot. ResetRVC has a Body and Header pair, and ConnectManually
        /// and FlipError have bodies only.
        /// </summary>
        public static readonly StringKey RVCOnboardingConnectManuallyBody = new StringKey(false, "RVC_Onboarding_ConnectManually_Body");
        public static readonly StringKey RVCOnboardingFlipErrorBody = new StringKey(false, "RVC_Onboarding_FlipError_Body");
        public static readonly StringKey RVCOnboardingResetRVCBody = new StringKey(false, "RVC_Onboarding_ResetRVC_Body");
        public static readonly StringKey RVCOnboardingResetRVCHeader = new StringKey(false, "RVC_Onboarding_ResetRVC_Header");
        /// <summary>
        /// Spot cleaning has separate "_Imperial_Body" and "_Metric_Body" keys. This class does not
        /// choose between them.
        /// </summary>
        public static readonly StringKey RVCSpotCleaningImperialBody = new StringKey(false, "RVC_SpotCleaning_Imperial_Body");
        public static readonly StringKey RVCSpotCleaningMetricBody = new StringKey(false, "RVC_SpotCleaning_Metric_Body");
        public static readonly StringKey RVCStartHeader = new StringKey(false, "RVC_Start_Header");
        public static readonly StringKey RVCTimeHeader = new StringKey(false, "RVC_Time_Header");
        public static readonly StringKey RVCTimeHistoryHeader = new StringKey(false, "RVC_Time_History_Header");
        public static readonly StringKey RvcUnnamedMapHeader = new StringKey(false, "rvc_unnamed_map_header");
        /// <summary>
        /// Save keys: "SaveChanges_Button", "SaveMap_Button" and "Save_Button". They are listed by
        /// string, so "SaveChanges" and "SaveMap" come before "Save_".
        /// </summary>
        public static readonly StringKey SaveChangesButton = new StringKey(false, "SaveChanges_Button");
        public static readonly StringKey SaveMapButton = new StringKey(false, "SaveMap_Button");
        public static readonly StringKey SaveButton = new StringKey(false, "Save_Button");
        /// <summary>
        /// Search, product selection and settings keys, each a single plain key.
        /// </summary>
        public static readonly StringKey SearchPlaceholder = new StringKey(false, "Search_Placeholder");
        public static readonly StringKey SelectProductAirPurifier = new StringKey(false, "SelectProduct_AirPurifier");
        public static readonly StringKey SelectProductVacCleaner = new StringKey(false, "SelectProduct_VacCleaner");
        public static readonly StringKey SelectRegionTitle = new StringKey(false, "SelectRegion_Title");
        public static readonly StringKey SettingsHeader = new StringKey(false, "Settings_Header");
        /// <summary>
        /// Share and sign-in buttons. "ShareRegion_Button" is separate from the
        /// "Register_ShareRegion_" pair.
        /// </summary>
        public static readonly StringKey ShareLocationButton = new StringKey(false, "ShareLocation_Button");
        public static readonly StringKey ShareRegionButton = new StringKey(false, "ShareRegion_Button");
        public static readonly StringKey SigninButton = new StringKey(false, "Signin_Button");
        public static readonly StringKey SkipButton = new StringKey(false, "Skip_Button");
        /// <summary>
        /// "Snackbar_CommentFailed" keeps mixed case, while "snackbar_maps_zoom_and_rotate_body" is
        /// all lowercase.
        /// </summary>
        public static readonly StringKey SnackbarCommentFailed = new StringKey(false, "Snackbar_CommentFailed");
        public static readonly StringKey SnackbarMapsZoomAndRotateBody = new StringKey(false, "snackbar_maps_zoom_and_rotate_body");
        /// <summary>
        /// Start, stay connected, stay and submit keys. "StartOver_Button" sorts before
        /// "Start_Button" in string order.
        /// </summary>
        public static readonly StringKey StartOverButton = new StringKey(false, "StartOver_Button");
        public static readonly StringKey StartButton = new StringKey(false, "Start_Button");
        public static readonly StringKey StayConnectedBody = new StringKey(false, "StayConnected_Body");
        public static readonly StringKey StayConnectedHeader = new StringKey(false, "StayConnected_Header");
        public static readonly StringKey StayButton = new StringKey(false, "Stay_Button");
        public static readonly StringKey SubmitButton = new StringKey(false, "Submit_Button");
        /// <summary>
        /// Area unit keys differ in case: "SurfaceDimension_f2_Unit" and
        /// "SurfaceDimension_m2_unit". The field names write both as "F2Unit" and "M2Unit".
        /// </summary>
        public static readonly StringKey SurfaceDimensionF2Unit = new StringKey(false, "SurfaceDimension_f2_Unit");
        public static readonly StringKey SurfaceDimensionM2Unit = new StringKey(false, "SurfaceDimension_m2_unit");
        /// <summary>
        /// "SurfaceDimension_NoMaps_" is a Body and Header pair. It is separate from
        /// "Maps_NoMaps_Body" and "Maps_NoMaps_Header" in the Maps block.
        /// </summary>
        public static readonly StringKey SurfaceDimensionNoMapsBody = new StringKey(false, "SurfaceDimension_NoMaps_Body");
        public static readonly StringKey SurfaceDimensionNoMapsHeader = new StringKey(false, "SurfaceDimension_NoMaps_Header");
        public static readonly StringKey SurfaceDimensionSurface = new StringKey(false, "SurfaceDimension_Surface");
        /// <summary>
        /// "Surface_" statistics keys. "Surface_AreaCleaned" is a prefix of
        /// "Surface_AreaCleanedThisWeek". The area unit values come in "_Imperial" and "_Metric"
        /// forms.
        /// </summary>
        public static readonly StringKey SurfaceAreaCleaned = new StringKey(false, "Surface_AreaCleaned");
        public static readonly StringKey SurfaceAreaCleanedThisWeek = new StringKey(false, "Surface_AreaCleanedThisWeek");
        public static readonly StringKey SurfaceAreaUnitValueImperial = new StringKey(false, "Surface_AreaUnit_Value_Imperial");
        public static readonly StringKey SurfaceAreaUnitValueMetric = new StringKey(false, "Surface_AreaUnit_Value_Metric");
        public static readonly StringKey SurfaceDuration = new StringKey(false, "Surface_Duration");
        public static readonly StringKey SurfaceLastCleaningSession = new StringKey(false, "Surface_LastCleaningSession");
        public static readonly StringKey SurfaceNumberOfCleaningSessions = new StringKey(false, "Surface_NumberOfCleaningSessions");
        public static readonly StringKey SurfaceTotalAreaCleaned = new StringKey(false, "Surface_TotalAreaCleaned");
        /// <summary>
        /// "TaskOverlapping_" has a Body and Header pair. The "Tasks_" keys that follow use the
        /// plural.
        /// </summary>
        public static readonly StringKey TaskOverlappingBody = new StringKey(false, "TaskOverlapping_Body");
        public static readonly StringKey TaskOverlappingHeader = new StringKey(false, "TaskOverlapping_Header");
        public static readonly StringKey TasksActive = new StringKey(false, "Tasks_Active");
        public static readonly StringKey TasksAutoCleanBody = new StringKey(false, "Tasks_AutoClean_Body");
        public static readonly StringKey TasksAutoCleanHeader = new StringKey(false, "Tasks_AutoClean_Header");
        /// <summary>
        /// "Tasks_Delete", "Tasks_DeleteTask" and "Tasks_DeleteTask_Body" each extend the one
        /// before, so a prefix test on "Tasks_Delete" matches all three.
        /// </summary>
        public static readonly StringKey TasksDays = new StringKey(false, "Tasks_Days");
        public static readonly StringKey TasksDelete = new StringKey(false, "Tasks_Delete");
        public static readonly StringKey TasksDeleteTask = new StringKey(false, "Tasks_DeleteTask");
        public static readonly StringKey TasksDeleteTaskBody = new StringKey(false, "Tasks_DeleteTask_Body");
        /// <summary>
        /// "Tasks_Inactive" pairs with "Tasks_Active" above. The no-devices keys come as a Body and
        /// Header pair.
        /// </summary>
        public static readonly StringKey TasksInactive = new StringKey(false, "Tasks_Inactive");
        public static readonly StringKey TasksManualModeDescription = new StringKey(false, "Tasks_ManualMode_Description");
        public static readonly StringKey TasksNoDevicesBody = new StringKey(false, "Tasks_NoDevices_Body");
        public static readonly StringKey TasksNoDevicesHeader = new StringKey(false, "Tasks_NoDevices_Header");
        public static readonly StringKey TasksNoOngoingTasks = new StringKey(false, "Tasks_NoOngoingTasks");
        public static readonly StringKey TasksNoScheduledTasks = new StringKey(false, "Tasks_NoScheduledTasks");
        public static readonly StringKey TasksSchedule = new StringKey(false, "Tasks_Schedule");
        public static readonly StringKey TasksSelectAppliance = new StringKey(false, "Tasks_SelectAppliance");
        public static readonly StringKey TasksSelected = new StringKey(false, "Tasks_Selected");
        public static readonly StringKey TasksSkipTask = new StringKey(false, "Tasks_SkipTask");
        /// <summary>
        /// The toast keys end in "_Toast", as in "Tasks_TaskRemoved_Toast". "Tasks_TaskAdded" has
        /// no such suffix.
        /// </summary>
        public static readonly StringKey TasksTaskAdded = new StringKey(false, "Tasks_TaskAdded");
        public static readonly StringKey TasksTaskRemovedToast = new StringKey(false, "Tasks_TaskRemoved_Toast");
        public static readonly StringKey TasksTaskSkippedToast = new StringKey(false, "Tasks_TaskSkipped_Toast");
        public static readonly StringKey TasksTitle = new StringKey(false, "Tasks_Title");
        public static readonly StringKey TasksToday = new StringKey(false, "Tasks_Today");
        public static readonly StringKey TasksTomorrow = new StringKey(false, "Tasks_Tomorrow");
        /// <summary>
        /// "Task_" (singular) keys. "Task_Predefined" is the bare key, and "_1" to "_3" add an
        /// underscore before the digit, the same as "Maps_Predefined_".
        /// </summary>
        public static readonly StringKey TaskNameGeneric = new StringKey(false, "Task_NameGeneric");
        public static readonly StringKey TaskPredefined = new StringKey(false, "Task_Predefined");
        public static readonly StringKey TaskPredefined1 = new StringKey(false, "Task_Predefined_1");
        public static readonly StringKey TaskPredefined2 = new StringKey(false, "Task_Predefined_2");
        public static readonly StringKey TaskPredefined3 = new StringKey(false, "Task_Predefined_3");
        /// <summary>
        /// "Temperature" and two value keys, "Temperature_Value_C" and "Temperature_Value_F". Here
        /// the unit letter is a separate part of the string.
        /// </summary>
        public static readonly StringKey Temperature = new StringKey(false, "Temperature");
        public static readonly StringKey TemperatureValueC = new StringKey(false, "Temperature_Value_C");
        public static readonly StringKey TemperatureValueF = new StringKey(false, "Temperature_Value_F");
        /// <summary>
        /// Timer units: "Timer_Hours" and "Timer_Minutes".
        /// </summary>
        public static readonly StringKey TimerHours = new StringKey(false, "Timer_Hours");
        public static readonly StringKey TimerMinutes = new StringKey(false, "Timer_Minutes");
        /// <summary>
        /// Button keys and "TVOC". The TVOC key is separate from the "AirDimension_TVOC_" keys.
        /// </summary>
        public static readonly StringKey TryAgainButton = new StringKey(false, "TryAgain_Button");
        public static readonly StringKey TurnOnButton = new StringKey(false, "TurnOn_Button");
        public static readonly StringKey TVOC = new StringKey(false, "TVOC");
        /// <summary>
        /// The under development keys are plain up to this point. The next entry, the robot body,
        /// is brand-specific, so "UnderDevelopment_" does not describe a single kind of entry.
        /// </summary>
        public static readonly StringKey UnderDevelopmentBody = new StringKey(false, "UnderDevelopment_Body");
        public static readonly StringKey UnderDevelopmentHeader = new StringKey(false, "UnderDevelopment_Header");
        public static readonly StringKey UnderDevelopmentLiveCleaningBody = new StringKey(false, "UnderDevelopment_LiveCleaning_Body");
        /// <summary>
        /// Brand-specific like the device entries, so it must be read through GetSoldenixKey or
        /// GetLannerelKey. ToString gives string.Empty.
        /// </summary>
        public static readonly StringKey UnderDevelopmentRobotBodyMultiBranded = new StringKey(true, "UnderDevelopment_Robot_Body_SOLDENIX", "UnderDevelopment_Robot_Body_LANNEREL");
        /// <summary>
        /// "Undo" and "UnplugChargingBase" have no underscore, so their field names and strings are
        /// identical.
        /// </summary>
        public static readonly StringKey Undo = new StringKey(false, "Undo");
        public static readonly StringKey UnplugChargingBase = new StringKey(false, "UnplugChargingBase");
        /// <summary>
        /// Update, verify and view map buttons, each in the "X_Button" pattern.
        /// </summary>
        public static readonly StringKey UpdateLocationButton = new StringKey(false, "UpdateLocation_Button");
        public static readonly StringKey UpdateNowButton = new StringKey(false, "UpdateNow_Button");
        public static readonly StringKey UpdateButton = new StringKey(false, "Update_Button");
        public static readonly StringKey VerifyButton = new StringKey(false, "Verify_Button");
        public static readonly StringKey ViewMapButton = new StringKey(false, "ViewMap_Button");
        /// <summary>
        /// "VOCFilter_Fresh_Description_" is a Body and Header pair. It is separate from the
        /// particle filter Fresh360 body above.
        /// </summary>
        public static readonly StringKey VOCFilterFreshDescriptionBody = new StringKey(false, "VOCFilter_Fresh_Description_Body");
        public static readonly StringKey VOCFilterFreshDescriptionHeader = new StringKey(false, "VOCFilter_Fresh_Description_Header");
        /// <summary>
        /// Seven long weekday keys with suffixes "1" to "7" and no zero padding, unlike the month
        /// keys. Parse("Weekday_Long_" + 3) gives "Weekday_Long_3", the string of WeekdayLong3.
        /// </summary>
        public static readonly StringKey WeekdayLong1 = new StringKey(false, "Weekday_Long_1");
        public static readonly StringKey WeekdayLong2 = new StringKey(false, "Weekday_Long_2");
        public static readonly StringKey WeekdayLong3 = new StringKey(false, "Weekday_Long_3");
        public static readonly StringKey WeekdayLong4 = new StringKey(false, "Weekday_Long_4");
        public static readonly StringKey WeekdayLong5 = new StringKey(false, "Weekday_Long_5");
        public static readonly StringKey WeekdayLong6 = new StringKey(false, "Weekday_Long_6");
        public static readonly StringKey WeekdayLong7 = new StringKey(false, "Weekday_Long_7");
        /// <summary>
        /// The short weekday keys use the same unpadded "1" to "7" suffixes as the long ones.
        /// WeekdayShort7 stores "Weekday_Short_7".
        /// </summary>
        public static readonly StringKey WeekdayShort1 = new StringKey(false, "Weekday_Short_1");
        public static readonly StringKey WeekdayShort2 = new StringKey(false, "Weekday_Short_2");
        public static readonly StringKey WeekdayShort3 = new StringKey(false, "Weekday_Short_3");
        public static readonly StringKey WeekdayShort4 = new StringKey(false, "Weekday_Short_4");
        public static readonly StringKey WeekdayShort5 = new StringKey(false, "Weekday_Short_5");
        public static readonly StringKey WeekdayShort6 = new StringKey(false, "Weekday_Short_6");
        public static readonly StringKey WeekdayShort7 = new StringKey(false, "Weekday_Short_7");
        /// <summary>
        /// Closing button and title keys, plus "Zone_Name".
        /// </summary>
        public static readonly StringKey YesButton = new StringKey(false, "Yes_Button");
        public static readonly StringKey YourAppliancesTitle = new StringKey(false, "YourAppliances_Title");
        public static readonly StringKey ZoneName = new StringKey(false, "Zone_Name");
        /// <summary>
        /// The stored string starts with two underscores ("__Language_Flag"), which the field name
        /// drops. A search for "Language_Flag" also finds it, but an exact comparison needs both
        /// leading underscores.
        /// </summary>
        public static readonly StringKey LanguageFlag = new StringKey(false, "__Language_Flag");
        /// <summary>
        /// The last catalogue entry, and a plain key. ToString gives "Language_Timestamp", with no
        /// leading underscores, unlike the entry above.
        /// </summary>
        public static readonly StringKey LanguageTimestamp = new StringKey(false, "Language_Timestamp");
    }
}
