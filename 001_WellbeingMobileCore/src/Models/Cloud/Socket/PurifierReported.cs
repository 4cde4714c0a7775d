/*
 * Holds the reported purifier state shared by the model-specific classes: air readings, mode, fan
 * speed, display and light settings, and signal. Numeric and string members use Populate with
 * marker defaults, so a partial message leaves the unsent values recognisable as missing. On/off
 * settings are nullable bools, which stay null when their key is absent. Subclasses override
 * HasErrorChanged to say whether their error fields were reported.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel;
using WellbeingMobile.Core.Models.Cloud.Appliances;


namespace WellbeingMobile.Core.Models.Cloud.Socket 
{
	public class PurifierReported : IPurifierReported
	{
		[DefaultValue(PurifierSocketApplianceConstants.MissingStringValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public string FrmVer_NIU { get; set; }

		[DefaultValue(PurifierSocketApplianceConstants.MissingIntValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public int PM1 { get; set; }

		[DefaultValue(PurifierSocketApplianceConstants.MissingIntValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public int PM2_5 { get; set; }

		[DefaultValue(PurifierSocketApplianceConstants.MissingIntValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public int PM10 { get; set; }

		[DefaultValue(PurifierSocketApplianceConstants.MissingIntValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public int TVOC { get; set; }

		[DefaultValue(PurifierSocketApplianceConstants.MissingIntValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public int CO2 { get; set; }

		/// <summary>
		/// Temp is a decimal but uses the same integer marker as the other readings.
		/// </summary>
		[DefaultValue(PurifierSocketApplianceConstants.MissingIntValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public decimal Temp { get; set; }

		[DefaultValue(PurifierSocketApplianceConstants.MissingIntValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public int Humidity { get; set; }

		[DefaultValue(PurifierSocketApplianceConstants.MissingStringValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public string FilterRFID { get; set; }

		/// <summary>
		/// An absent work mode reads as PurifierWorkMode.NotSet rather than null. Null appears only
		/// if the JSON sends an explicit null.
		/// </summary>
		[DefaultValue(PurifierWorkMode.NotSet)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		[JsonConverter(typeof(StringEnumConverter))]
		public PurifierWorkMode? Workmode { get; set; }

		[DefaultValue(PurifierSocketApplianceConstants.MissingIntValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public int Fanspeed { get; set; }

		/// <summary>
		/// These flags have no default attribute, so an absent key leaves them null.
		/// </summary>
		public bool? UILight { get; set; }

		public bool? SafetyLock { get; set; }

		public bool? Ionizer { get; set; }

		public bool? Sleep { get; set; }

		public bool? Scheduler { get; set; }

		[DefaultValue(PurifierSocketApplianceConstants.MissingIntValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public int EnvLightLvl { get; set; }

		public bool? DspIcoPM2_5 { get; set; }

		public bool? DspIcoPM1 { get; set; }

		public bool? DspIcoPM10 { get; set; }

		public bool? DspIcoTVOC { get; set; }

		[DefaultValue(PurifierSocketApplianceConstants.MissingIntValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public int RSSI { get; set; }

		/// <summary>
		/// An absent signal strength reads as WifiStrength.None.
		/// </summary>
		[DefaultValue(WifiStrength.None)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		[JsonConverter(typeof(StringEnumConverter))]
		public WifiStrength? SignalStrength { get; set; }

		/// <summary>
		/// The base state has no error fields, so it always reports false. Subclasses replace this
		/// with their own check.
		/// </summary>
		public virtual bool HasErrorChanged { get => false; }
	}
}
