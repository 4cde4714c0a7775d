using WellbeingMobile.Core.Models.Account;
using WellbeingMobile.Core.Services;
using Xunit;

namespace WellbeingMobile.Tests.Core
{
    // P5: metric cloud values shown in the units the user picked (AppData.MeasurementUnits).
    [Collection(CoreContainerCollection.Name)]
    public class UnitConversionTests
    {
        private static IUnitConversionService WithUnits(DistanceMeasurementUnitType distance, TempMeasurementUnitType temperature, SurfaceMeasurementUnitType surface)
        {
            CoreContainer.Resolve<IAppDataService>().MeasurementUnits = new MeasurementUnits
            {
                DistanceMeasurementUnit = distance,
                TempMeasurementUnit = temperature,
                SurfaceMeasurementUnit = surface,
            };
            return CoreContainer.Resolve<IUnitConversionService>();
        }

        [Fact]
        public void Convert_FollowsTheUnitsTheUserPicked()
        {
            var metric = WithUnits(DistanceMeasurementUnitType.KiloMeter, TempMeasurementUnitType.Celsius, SurfaceMeasurementUnitType.SquareMeter);
            Assert.Equal((16.09344, 21, 12), (metric.ConvertDistance(16.09344), metric.ConvertTemperature(21.0), metric.ConvertSurface(12.4)));

            var imperial = WithUnits(DistanceMeasurementUnitType.Miles, TempMeasurementUnitType.Fahrenheit, SurfaceMeasurementUnitType.SquareFeet);
            Assert.Equal(10.0, imperial.ConvertDistance(16.09344), 6);
            // 21 °C = 69.8 °F; 12.4 m² is rounded to 12 m² first, then 12 * 10.76 = 129.12.
            Assert.Equal((70, 129), (imperial.ConvertTemperature(21.0), imperial.ConvertSurface(12.4)));
        }

        [Theory]
        [InlineData(TempMeasurementUnitType.Celsius, 21.5, 22)]
        [InlineData(TempMeasurementUnitType.Celsius, 21.49, 21)]
        [InlineData(TempMeasurementUnitType.Celsius, -0.5, -1)]
        [InlineData(TempMeasurementUnitType.Fahrenheit, -17.5, 1)] // 0.5 °F
        [InlineData(TempMeasurementUnitType.Fahrenheit, -18.5, -1)] // -1.3 °F
        public void ConvertTemperature_RoundsHalfAwayFromZero(TempMeasurementUnitType unit, double celsius, int expected) =>
            Assert.Equal(expected, WithUnits(DistanceMeasurementUnitType.KiloMeter, unit, SurfaceMeasurementUnitType.SquareMeter).ConvertTemperature(celsius));

        [Theory]
        [InlineData(SurfaceMeasurementUnitType.SquareMeter, 12.5, 13)]
        [InlineData(SurfaceMeasurementUnitType.SquareMeter, 12.49, 12)]
        [InlineData(SurfaceMeasurementUnitType.SquareFeet, 12.5, 140)] // 13 m² = 139.88 ft²
        [InlineData(SurfaceMeasurementUnitType.SquareFeet, 0.4, 0)]
        public void ConvertSurface_RoundsSquareMetresBeforeConverting(SurfaceMeasurementUnitType unit, double squareMetres, int expected) =>
            Assert.Equal(expected, WithUnits(DistanceMeasurementUnitType.KiloMeter, TempMeasurementUnitType.Celsius, unit).ConvertSurface(squareMetres));
    }
}
