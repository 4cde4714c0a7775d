/*
 * Geographic position with accuracy, usable as both request and response data.
 */
using WellbeingMobile.Core.Models.Cloud;

namespace WellbeingMobile.Core.Models.OutdoorAirQuality
{
    public class Location : IResponseData, IRequestData
    {
        public Location()
        {

        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Accuracy { get; set; }
    }
}
