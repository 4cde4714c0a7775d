/*
 * Extends the common purifier reported state with the A7's firmware, two filter slots and eleven
 * error fields. Every member uses DefaultValueHandling.Populate, so a field missing from the
 * incoming JSON is filled with a marker value instead of being left empty. HasErrorChanged then
 * treats any error field that differs from the marker as present in the message.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.Models.Cloud.Socket 
{
	public class PureA7Reported : PurifierReported
	{
		/// <summary>
		/// If the key is absent, deserializing sets this to MissingStringValue rather than null.
		/// </summary>
		[DefaultValue(PurifierSocketApplianceConstants.MissingStringValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public string VmNo_MCU { get; set; }

		/// <summary>
		/// The _1 and _2 members describe two filter slots. If a number is absent it reads as
		/// Int32.MinValue, so a real zero can be told apart from no report.
		/// </summary>
		[DefaultValue(PurifierSocketApplianceConstants.MissingIntValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public int FilterType_1 { get; set; }

		[DefaultValue(PurifierSocketApplianceConstants.MissingIntValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public int FilterType_2 { get; set; }

		[DefaultValue(PurifierSocketApplianceConstants.MissingIntValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public int FilterLife_1 { get; set; }

		[DefaultValue(PurifierSocketApplianceConstants.MissingIntValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public int FilterLife_2 { get; set; }

		/// <summary>
		/// These NFC error fields come in _1 and _2 pairs, one per filter slot. Each holds
		/// MissingStringValue unless the message carried the key.
		/// </summary>
		[DefaultValue(PurifierSocketApplianceConstants.MissingStringValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public string ErrNfcTagNotPres_1 { get; set; }

		[DefaultValue(PurifierSocketApplianceConstants.MissingStringValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public string ErrNfcTagPresNotValid_1 { get; set; }

		[DefaultValue(PurifierSocketApplianceConstants.MissingStringValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public string ErrNfcTransceiver_1 { get; set; }

		[DefaultValue(PurifierSocketApplianceConstants.MissingStringValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public string ErrNfcTagNotPres_2 { get; set; }

		[DefaultValue(PurifierSocketApplianceConstants.MissingStringValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public string ErrNfcTagPresNotValid_2 { get; set; }

		[DefaultValue(PurifierSocketApplianceConstants.MissingStringValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public string ErrNfcTransceiver_2 { get; set; }

		[DefaultValue(PurifierSocketApplianceConstants.MissingStringValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public string ErrImpellerStuck { get; set; }

		[DefaultValue(PurifierSocketApplianceConstants.MissingStringValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public string ErrGasNotResp { get; set; }

		[DefaultValue(PurifierSocketApplianceConstants.MissingStringValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public string ErrPmNotResp { get; set; }

		[DefaultValue(PurifierSocketApplianceConstants.MissingStringValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public string ErrTempRhNotResp { get; set; }

		[DefaultValue(PurifierSocketApplianceConstants.MissingStringValue)]
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public string ErrCommSensorUIBrd { get; set; }

		/// <summary>
		/// Returns true when any of the eleven error fields holds something other than the marker.
		/// For example, a message containing only ErrImpellerStuck leaves the other ten at the
		/// marker, but that one field makes the result true. A message with no error keys gives
		/// false. An instance built in code rather than deserialized has null strings, and null
		/// differs from the marker, so it returns true. The same happens when the JSON sends an
		/// explicit null.
		/// </summary>
		public override bool HasErrorChanged =>
			ErrNfcTagNotPres_1 != PurifierSocketApplianceConstants.MissingStringValue ||
			ErrNfcTagPresNotValid_1 != PurifierSocketApplianceConstants.MissingStringValue ||
			ErrNfcTransceiver_1 != PurifierSocketApplianceConstants.MissingStringValue ||
			ErrNfcTagNotPres_2 != PurifierSocketApplianceConstants.MissingStringValue ||
			ErrNfcTagPresNotValid_2 != PurifierSocketApplianceConstants.MissingStringValue ||
			ErrNfcTransceiver_2 != PurifierSocketApplianceConstants.MissingStringValue ||
			ErrImpellerStuck != PurifierSocketApplianceConstants.MissingStringValue ||
			ErrGasNotResp != PurifierSocketApplianceConstants.MissingStringValue ||
			ErrPmNotResp != PurifierSocketApplianceConstants.MissingStringValue ||
			ErrTempRhNotResp != PurifierSocketApplianceConstants.MissingStringValue ||
			ErrCommSensorUIBrd != PurifierSocketApplianceConstants.MissingStringValue;
	}
}
