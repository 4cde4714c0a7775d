/*
 * Carries the settings sent when updating an appliance: names, robot schedule, time zone, eco
 * mode, language, mute and power mode. Eco mode and mute are nullable, so a request can leave them
 * unset.
 */
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using Newtonsoft.Json;
using WellbeingMobile.Core.Models.Cloud.Socket;

namespace WellbeingMobile.Core.Models.Cloud 
{
	public class UpdateApplianceRequestItem : IRequestData
	{
		public string ApplianceName { get; set; }

		public string RobotName { get; set; }

		public RobotSchedule Schedule { get; set; }

		public string TimeZoneStandardName { get; set; }

		public bool? EcoMode { get; set; }

		public string Language { get; set; }

		public bool? Mute { get; set; }

		public RobotPowerModes PowerMode { get; set; }
	}
}
