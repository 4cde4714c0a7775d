/*
 * Fixed period strings wrapped as OaqPeriod objects. The static properties have private setters
 * and are created once, so every caller shares the same five instances.
 */
namespace WellbeingMobile.Core.Models.OutdoorAirQuality
{
    public class OaqPeriod
    {
        public string Period { get; }
        public OaqPeriod(string period)
        {
            Period = period;
        }
    }
    public static class OaqPeriods
    {
        public static OaqPeriod Now { get; private set; } = new OaqPeriod("now");
        public static OaqPeriod Day { get; private set; } = new OaqPeriod("day");
        public static OaqPeriod Week { get; private set; } = new OaqPeriod("week");
        public static OaqPeriod Month { get; private set; } = new OaqPeriod("month");
        public static OaqPeriod Year { get; private set; } = new OaqPeriod("year");
    }
}
