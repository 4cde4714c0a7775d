/*
 * Models a robot task that has only a start trigger, which carries robot properties. The appliance
 * id is not serialized.
 */
using Newtonsoft.Json;
using System.Threading.Tasks;
using WellbeingMobile.Core.Models.Cloud;

namespace WellbeingMobile.Core.Models.Cloud.Task 
{
	public class RvcTask : ITask
	{
		[JsonIgnore]
		public WellbeingMobile.Core.Models.Common.ApplianceID ApplianceId { get; set; }
		public string Id { get; set; }
		public string Name { get; set; }
		public bool Enabled { get; set; }

		public TaskTrigger<RvcTaskProperties> Start { get; set; }
	}
}
