/*
 * Measurement station with identifier, name, Gps text and distance.
 */
namespace WellbeingMobile.Core.Models.OutdoorAirQuality
{
    public class Station
    {
        public Station()
        {
        }
        public string Id { get; set; }
        public string Name { get; set; }
        public string Gps { get; set; }
        public double Distance { get; set; }
    }
}
