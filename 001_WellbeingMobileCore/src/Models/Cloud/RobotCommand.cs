/*
 * Models a robot command as a cleaning command, an operational command, a custom plan of map zones
 * or a pong flag. Because of NullValueHandling.Ignore, each of these is written to JSON only when
 * it is set.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using WellbeingMobile.Core.Models.Cloud;

namespace WellbeingMobile.Core.Models.Cloud 
{
	public class CustomPlay
	{
		public CustomPlay()
		{
			// Zones starts as an empty list, so callers can add zones without first checking for
			// null.
			Zones = new List<CustomPlayZone>();
		}

		public string PersistentMapId { get; set; }

		public List<CustomPlayZone> Zones { get; set; }
	}

	public class CustomPlayZone
	{
		public string ZoneId { get; set; }

		public int? PowerMode { get; set; }
	}
	public class RobotCommand : IApplianceApiCommand
	{
		[JsonConverter(typeof(StringEnumConverter))]
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public RobotCommands? CleaningCommand { get; set; }

		[JsonConverter(typeof(StringEnumConverter))]
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public OperationalCommand? OperationalCommand { get; set; }

		[JsonProperty(NullValueHandling=NullValueHandling.Ignore)]
		public CustomPlay CustomPlay { get; set; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public bool? Pong { get; set; }
	}

	public class StringKeyBase
	{

	}
}
