/*
 * Holds station details and creates an empty Station, so it starts non-null.
 */
namespace WellbeingMobile.Core.Models.OutdoorAirQuality
{
    public class Metadata
    {
        public Metadata()
        {
            Station = new Station();
        }

        public Station Station { get; set; }
    }
}
