/*
 * Robot state as read from JSON: a reported section with battery, status, name, firmware,
 * language, power mode and a weekly schedule, a desired section and a connection state. Fields
 * marked with DefaultValue and DefaultValueHandling.Populate get a marker when missing from the
 * JSON instead of the type default: NotSet for enums, "MissingStringValue" for strings and
 * int.MinValue for schedule hours and minutes. Nullable booleans have no marker and stay null when
 * absent.
 */
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.Models.Cloud.Socket
{
    public class RobotTwin
    {
        public RobotProperties Properties { get; set; }

        /// <summary>
        /// Read from and written as the enum member name; nullable, so a missing value stays null.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public ConnectionState? ConnectionState { get; set; }
    }

    public class RobotProperties
    {
        public RobotDesired Desired { get; set; }

        public RobotReported Reported { get; set; }
    }

    /// <summary>
    /// Declares no members, so no desired values are kept from the JSON.
    /// </summary>
    public class RobotDesired
    {
    }

    public class RobotReported: RobotErrorCommon
    {
        public RobotSchedule Schedule { get; set; }

        /// <summary>
        /// A missing field gives BatteryStatus.NotSet, which tells an unreported value apart from a
        /// reported one.
        /// </summary>
        [DefaultValue(BatteryStatus.NotSet)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public BatteryStatus BatteryStatus { get; set; }

        /// <summary>
        /// A missing field yields the marker string "MissingStringValue", not null, so a null check
        /// does not detect absence; an explicit JSON null still sets null.
        /// </summary>
        [DefaultValue("MissingStringValue")]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        
        public string FirmwareVersion { get; set; }

        [DefaultValue("MissingStringValue")]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public string RobotName { get; set; }

        /// <summary>
        /// A missing field gives Status.NotSet.
        /// </summary>
        [DefaultValue(Status.NotSet)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public Status RobotStatus { get; set; }

        /// <summary>
        /// No default, so a missing value stays null rather than false.
        /// </summary>
        public bool? EcoMode { get; set; }

        [DefaultValue("MissingStringValue")]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public string Language { get; set; }

        public bool? Mute { get; set; }

        /// <summary>
        /// A missing field gives RobotPowerModes.NotSet.
        /// </summary>
        [DefaultValue(RobotPowerModes.NotSet)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public RobotPowerModes PowerMode { get; set; }
    }

    /// <summary>
    /// Weekly schedule with an optional enabled flag and an hour and minute per day. For example,
    /// JSON holding only MondayEnabled true leaves MondayHour and MondayMinute at int.MinValue and
    /// TuesdayEnabled null.
    /// </summary>
    public class RobotSchedule
    {
        public bool? MondayEnabled { get; set; }
        /// <summary>
        /// int.MinValue marks a missing hour; without it an absent hour would read as zero, so a
        /// zero from the JSON can stand for a real midnight.
        /// </summary>
        [DefaultValue(int.MinValue)] [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int MondayHour { get; set; }
        [DefaultValue(int.MinValue)] [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int MondayMinute { get; set; }
        
        public bool? TuesdayEnabled { get; set; }
        [DefaultValue(int.MinValue)] [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int TuesdayHour { get; set; }
        [DefaultValue(int.MinValue)] [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int TuesdayMinute { get; set; }
        
        public bool? WednesdayEnabled { get; set; }
        [DefaultValue(int.MinValue)] [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int WednesdayHour { get; set; }
        [DefaultValue(int.MinValue)] [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int WednesdayMinute { get; set; }
        
        public bool? ThursdayEnabled { get; set; }
        [DefaultValue(int.MinValue)] [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int ThursdayHour { get; set; }
        [DefaultValue(int.MinValue)] [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int ThursdayMinute { get; set; }
        
        public bool? FridayEnabled { get; set; }
        [DefaultValue(int.MinValue)] [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int FridayHour { get; set; }
        [DefaultValue(int.MinValue)] [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int FridayMinute { get; set; }
        
        public bool? SaturdayEnabled { get; set; }
        [DefaultValue(int.MinValue)] [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int SaturdayHour { get; set; }
        [DefaultValue(int.MinValue)] [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int SaturdayMinute { get; set; }

        public bool? SundayEnabled { get; set; }
        [DefaultValue(int.MinValue)] [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int SundayHour { get; set; }

        [DefaultValue(int.MinValue)] [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int SundayMinute { get; set; }
    }
}
