/*
 * Models a purifier task that has both a start and an end trigger. Each trigger carries the days,
 * the time and the purifier properties to apply. The appliance id is not serialized.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Threading.Tasks;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.Models.Cloud.Task 
{
	public class PurifierTask : ITask
	{
		[JsonIgnore]
		public WellbeingMobile.Core.Models.Common.ApplianceID ApplianceId { get; set; }
		public string Id { get; set; }
		public string Name { get; set; }
		public bool Enabled { get; set; }
		public TaskTrigger<PurifierTaskProperties> Start { get; set; }
		public TaskTrigger<PurifierTaskProperties> End { get; set; }

	}
}
