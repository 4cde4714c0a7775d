/*
 * Shared literals: four appliance model code strings, and -1 as the marker for an empty chart
 * value.
 */
namespace WellbeingMobile.Core.Common.Helpers
{
    public static class Constants
    {
        public const string PureA5 = "WELLA5";
        public const string PureA7 = "WELLA7";
        public const string PureA9 = "PUREA9";
        public const string PureI9 = "PUREi9";
        public const int ChartEmptyValue = -1;
    }
}
