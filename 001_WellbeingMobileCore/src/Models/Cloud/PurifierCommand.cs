/*
 * Holds the purifier settings a client can send in one command. Every member is nullable, so a
 * command can set only some settings and leave the rest null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.Models.Cloud 
{
	/// <summary>
	/// This class describes the properties you can send when setting device properties.
	/// </summary>
	public class PurifierCommand : IApplianceApiCommand
	{
		/// <summary>
		/// StringEnumConverter writes the work mode as its enum name, not its number.
		/// </summary>
		[JsonConverter(typeof(StringEnumConverter))]
		public PurifierWorkMode? WorkMode { get; set; }

		/// <summary>
		/// The JSON key is "Fanspeed", which differs in case from the property name.
		/// </summary>
		[JsonProperty("Fanspeed")]
		public int? FanSpeed { get; set; }

		public bool? Ionizer { get; set; }

		public bool? SafetyLock { get; set; }

		public bool? Scheduler { get; set; }

		public bool? DspIcoPM2_5 { get; set; }

		public bool? DspIcoPM1 { get; set; }

		public bool? DspIcoPM10 { get; set; }

		public bool? DspIcoTVOC { get; set; }

		public bool? Pong { get; set; }
	}
}
