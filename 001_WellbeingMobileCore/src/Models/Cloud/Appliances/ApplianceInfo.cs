/*
 * Response data that describes an appliance by brand, device, model, variant, colour and market.
 * All six are plain strings.
 */
namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
	public class ApplianceInfo
		: IResponseData
	{

		public string Brand { get; set; }
		public string Device { get; set; }
		public string Model { get; set; }
		public string Variant { get; set; }
		public string Colour { get; set; }
		public string Market { get; set; }
		
	}
}
