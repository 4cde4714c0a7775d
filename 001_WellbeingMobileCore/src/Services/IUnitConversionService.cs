using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.Services
{
    /// <summary>
    /// Every result follows the user's measurement unit setting; inputs are always metric.
    /// </summary>
    public interface IUnitConversionService
    {
        // returns distance based on user settings
        double ConvertDistance(double kilometers);

        // returns the distance unit based on user settings
        StringKey DistanceUnit { get; }

        // returns the temperature based on user settings
        int ConvertTemperature(double celsius);

        // returns the temperature unit based on user settings
        StringKey TemperatureUnit { get; }

        // returns the surface coverage based on user settings
        int ConvertSurface(double squareMeter);

        // returns the surface unit based on user settings
        StringKey SurfaceUnit { get; }

        // returns the surface2 unit based on user settings
        StringKey SurfaceUnit2 { get; }

    }
}
