/*
 * Shared OaqType instances; only PM2.5 is defined, created once and shared.
 */
namespace WellbeingMobile.Core.Models.OutdoorAirQuality
{
    public class OaqType
    {
        public string Type { get; }
        public OaqType(string type)
        {
            Type = type;
        }
    }
    public static class OaqTypes
    {
        public static OaqType PM25 { get; private set; } = new OaqType("PM2.5");
    }
}
