/*
 * Converts values held in metric units into the user's chosen units. It reads that choice from
 * IAppDataService.MeasurementUnits on every call, so a changed setting applies at once without
 * rebuilding the service. The unit properties return string keys for labels that match the
 * converted numbers.
 */
using WellbeingMobile.Core.Models;
using Account = WellbeingMobile.Core.Models.Account;
using Xamarin.Essentials;

namespace WellbeingMobile.Core.Services
{
    public class UnitConversionService : IUnitConversionService
    {
        private IAppDataService _appDataService;

        public UnitConversionService(IAppDataService appDataService)
        {
            _appDataService = appDataService;
        }

        /// <summary>
        /// Each unit property returns the metric key only when the setting is metric; any other
        /// value of the setting gets the imperial key.
        /// </summary>
        public StringKey DistanceUnit => _appDataService.MeasurementUnits.DistanceMeasurementUnit == Account.DistanceMeasurementUnitType.KiloMeter ? StringKey.KmValue : StringKey.MiValue;
        public StringKey TemperatureUnit => _appDataService.MeasurementUnits.TempMeasurementUnit == Account.TempMeasurementUnitType.Celsius ? StringKey.AirDimensionCelsius : StringKey.AirDimensionFahrenheit;
        public StringKey SurfaceUnit => _appDataService.MeasurementUnits.SurfaceMeasurementUnit == Account.SurfaceMeasurementUnitType.SquareMeter ? StringKey.SurfaceDimensionM2Unit : StringKey.SurfaceDimensionF2Unit;
        public StringKey SurfaceUnit2 => _appDataService.MeasurementUnits.SurfaceMeasurementUnit == Account.SurfaceMeasurementUnitType.SquareMeter ? StringKey.SurfaceAreaUnitValueMetric : StringKey.SurfaceAreaUnitValueImperial;

        public double ConvertDistance(double kilometers)
        {
            if (_appDataService.MeasurementUnits.DistanceMeasurementUnit == Account.DistanceMeasurementUnitType.KiloMeter)
                return kilometers;

            return UnitConverters.KilometersToMiles(kilometers);
        }

        /// <summary>
        /// Rounding happens after conversion, with halves going away from zero: with Celsius
        /// chosen, 21.5 becomes 22 and -0.5 becomes -1.
        /// </summary>
        public int ConvertTemperature(double celsius)
        {
            var temperature = _appDataService.MeasurementUnits.TempMeasurementUnit == Account.TempMeasurementUnitType.Celsius ? celsius : UnitConverters.CelsiusToFahrenheit(celsius);
            return (int) System.Math.Round(temperature, System.MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// The area is rounded to whole square meters before scaling. For example, 12.4 m² becomes
        /// 12, then 12 × 10.76 = 129.12 square feet, which rounds to 129, so the imperial result
        /// comes from the rounded metric value.
        /// </summary>
        public int ConvertSurface(double squareMeter)
        {
            int number = (int)System.Math.Round(squareMeter, System.MidpointRounding.AwayFromZero);
            double surface = _appDataService.MeasurementUnits.SurfaceMeasurementUnit == Account.SurfaceMeasurementUnitType.SquareMeter ?
                number : number * 10.76;

            return (int)System.Math.Round(surface, System.MidpointRounding.AwayFromZero);
        }
    }
}
