/*
 * Extends the common purifier reported state with the A9's single filter and its error flags. The
 * error flags are nullable bools, so an absent key stays null.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.Models.Cloud.Socket 
{
	public class PureA9Reported : PurifierReported
	{	
		[DefaultValue( PurifierSocketApplianceConstants.MissingIntValue)]
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Populate)]
		public int FilterType { get; set; }

		[DefaultValue( PurifierSocketApplianceConstants.MissingIntValue)]
		[JsonProperty( DefaultValueHandling = DefaultValueHandling.Populate)]
		public int FilterLife { get; set; }


		public bool? ErrPM2_5 { get; set; }

		public bool? ErrTVOC { get; set; }

		public bool? ErrTempHumidifty { get; set; }

		public bool? ErrFanMtr { get; set; }

		public bool? ErrCommSensorDisplayBrd { get; set; }

		public bool? DoorOpen { get; set; }

		public bool? ErrRFID { get; set; }

		/// <summary>
		/// Counts a flag as present whenever it has a value, even false. For example, {"DoorOpen":
		/// false} makes this true, while a message with none of the seven keys gives false.
		/// </summary>
		public override bool HasErrorChanged =>
			ErrPM2_5.HasValue ||
			ErrTVOC.HasValue ||
			ErrTempHumidifty.HasValue ||
			ErrFanMtr.HasValue ||
			ErrCommSensorDisplayBrd.HasValue ||
			DoorOpen.HasValue ||
			ErrRFID.HasValue;
	}

}
