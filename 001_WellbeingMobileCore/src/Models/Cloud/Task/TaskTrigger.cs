/*
 * Defines the trigger shared by tasks: days, time and the properties to apply. It also defines the
 * purifier and robot property types and a list type for task requests and responses.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WellbeingMobile.Core.Models.Cloud;

namespace WellbeingMobile.Core.Models.Cloud.Task 
{
	public class TaskTrigger<T> where T : ITaskProperties
	{
		public List<string> WeekDays { get; set; }

		public string Time { get; set; }

		public T Properties { get; set; }
	}

	public class PurifierTaskProperties : ITaskProperties
	{
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public Appliances.PurifierWorkMode? Workmode { get; set; }

		[JsonProperty("Fanspeed")]
		public int FanSpeed { get; set; }

		public bool? UILight { get; set; }
	}

	public class RvcTaskProperties : ITaskProperties
	{
		/// <summary>
		/// Not serialized; reads and writes the power mode of the first zone. Setting it when Zones
		/// is null or empty replaces Zones with a single new zone. For example, setting 2 on an
		/// empty list gives one zone with PowerMode 2 and no GoZonesId.
		/// </summary>
		[JsonIgnore]
		public int? PowerMode 
		{
			get => Zones?.FirstOrDefault()?.PowerMode;
			set
			{
				RvcTaskPropertiesZones z = Zones?.FirstOrDefault();
				if (z == null)
				{
					Zones = new List<RvcTaskPropertiesZones>() { new RvcTaskPropertiesZones() };
					z = Zones.FirstOrDefault();
				}

				z.PowerMode = value;
			}
		}

		public string PersistentMapId { get; set; }

		public List<RvcTaskPropertiesZones> Zones { get; set; }

		/// <summary>
		/// True only when a map id is set and at least one zone has a GoZonesId. A zone created by
		/// the PowerMode setter has no GoZonesId, so it does not count.
		/// </summary>
		[JsonIgnore]
		public bool HasZones => !string.IsNullOrWhiteSpace(PersistentMapId) && Zones?.Any(z => z.GoZonesId != null) == true;

		public bool IsAdaptive { get; set; }
	}

	public class RvcTaskPropertiesZones
	{
		public string GoZonesId { get; set; }

		public int? PowerMode { get; set; }
	}

	/// <summary>
	/// Here ITask is the type parameter's name, so the list accepts any element type. A null list
	/// given to the constructor yields an empty list.
	/// </summary>
	public class TaskList<ITask> : List<ITask>, IRequestData, IResponseData
	{
		public TaskList()
		{
		}

		public TaskList(List<ITask> tasks)
		{
			if (tasks != null)
			{
				AddRange(tasks);
			}
		}
	}
}
