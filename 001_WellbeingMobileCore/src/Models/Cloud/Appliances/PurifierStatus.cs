/*
 * Holds one air purifier's reported state as a Json.NET model: sensor readings, user settings,
 * display-icon flags, firmware, metadata and the nested socket config. JsonProperty lets several
 * C# names differ from their wire keys, and the enum fields are read and written as member names
 * rather than numbers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public class PurifierStatus : IApplianceTwin
    {
        public int PM1 { get; set; }
        public int PM2_5 { get; set; }
        public int PM10 { get; set; }
        public int TVOC { get; set; }
        public int CO2 { get; set; }
        public int ECO2 { get; set; }
        public decimal Temp { get; set; }
        public int Humidity { get; set; }
        public string FilterRFID { get; set; }

        /// <summary>
        /// Nullable, so a missing or null JSON value leaves Workmode null instead of failing or
        /// taking the enum's first member.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public PurifierWorkMode? Workmode { get; set; }

        /// <summary>
        /// Serialization writes this key spelled "Fanspeed", not as the property name.
        /// </summary>
        [JsonProperty("Fanspeed")]
        public int FanSpeed { get; set; }

        public bool UILight { get; set; }
        public bool SafetyLock { get; set; }
        public bool Ionizer { get; set; }
        public bool Sleep { get; set; }
        public bool Scheduler { get; set; }

        [JsonProperty("EnvLightLvl")]
        public int EnvironmentLightLevel { get; set; }

        [JsonProperty("FrmVer_NIU")]
        public string FirmwareVersion { get; set; }

        [JsonProperty("DspIcoPM2_5")]
        public bool DisplayIconPM2_5 { get; set; }

        [JsonProperty("DspIcoPM1")]
        public bool DisplayIconPM1 { get; set; }

        [JsonProperty("DspIcoPM10")]
        public bool DisplayIconPM10 { get; set; }

        [JsonProperty("DspIcoTVOC")]
        public bool DisplayIconTVOC { get; set; }

        [JsonProperty("$metadata")]
        public PurifierMetadata Metadata { get; set; }

        public Socket.PurifierConfig Config { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public WifiStrength? SignalStrength { get; set; }
    }
}
