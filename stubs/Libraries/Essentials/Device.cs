// Stands in for Xamarin.Essentials' UnitConverters, DeviceDisplay and the Permissions class that the app imports.
namespace Xamarin.Essentials
{
    public static class UnitConverters
    {
        public static double CelsiusToFahrenheit(double celsius) => celsius * 9 / 5 + 32;

        public static double KilometersToMiles(double kilometers) => kilometers / 1.609344;
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        /// <summary>
        /// In pixels.
        /// </summary>
        public double Width { get; }

        /// <summary>
        /// In pixels.
        /// </summary>
        public double Height { get; }

        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        /// <summary>
        /// The screen of the phone stand-in.
        /// </summary>
        public static DisplayInfo MainDisplayInfo { get; } = new DisplayInfo(1080, 1920, 2.625);
    }

    /// <summary>
    /// Imported with "using static"; the app takes no member from it.
    /// </summary>
    public static class Permissions
    {
    }
}
