/*
 * Holds the fields common to a task. JsonIgnore keeps the appliance id out of the JSON body.
 */
using Newtonsoft.Json;
using WellbeingMobile.Core.Models.Cloud;

namespace WellbeingMobile.Core.Models.Cloud.Task 
{
	public class BaseTask : ITask
	{
		[JsonIgnore]
		public WellbeingMobile.Core.Models.Common.ApplianceID ApplianceId { get; set; }
		public string Id { get; set; }
		public string Name { get; set; }
		public bool Enabled { get; set; }
	}
}
