using System;
using System.Linq;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using Xunit;
using static WellbeingMobile.Core.ViewModels.ApplianceControl.PurifierBase;

namespace WellbeingMobile.Tests.Core
{
    // P4: air-quality readings mapped to bands, status texts, legends and axis ticks per market.
    [Collection(CoreContainerCollection.Name)]
    public class ApplianceValueMapperTests
    {
        private static string Colour(string name) =>
            ((Color)typeof(IColors).GetProperty(name).GetValue(CoreContainer.Resolve<IColors>())).ColorString;

        private static StringKey Key(string name) => (StringKey)typeof(StringKey).GetField(name).GetValue(null);

        [Fact]
        public void MapValue_GivesStatusTextsAndColourOfAUsReading()
        {
            var (status, description, colour) = ApplianceValueMapper.MapValue(40, PurifierValueType.PM2_5, PurifierModel.US);

            Assert.Same(StringKey.HomeAirDimensionStatusPoorUS, status);
            Assert.Same(StringKey.AirDimensionStatusDescriptionPoor, description);
            Assert.Equal(Colour(nameof(IColors.HimalayaPmValueOrange)), colour.ColorString);
        }

        [Theory]
        [InlineData(12, PurifierPm25Colors.Green)]
        [InlineData(13, PurifierPm25Colors.Yellow)]
        [InlineData(35, PurifierPm25Colors.Yellow)]
        [InlineData(36, PurifierPm25Colors.Orange)]
        [InlineData(55, PurifierPm25Colors.Orange)]
        [InlineData(56, PurifierPm25Colors.Red)]
        [InlineData(150, PurifierPm25Colors.Red)]
        [InlineData(151, PurifierPm25Colors.Purple)]
        [InlineData(250, PurifierPm25Colors.Purple)]
        [InlineData(251, PurifierPm25Colors.Maroon)]
        public void MapValueToColor_EuPm25BandEdges(int value, PurifierPm25Colors expected) =>
            Assert.Equal(expected, ApplianceValueMapper.MapValueToColor(value, PurifierValueType.PM2_5, PurifierModel.EU));

        [Theory]
        [InlineData(-1, PurifierValueType.PM2_5, PurifierModel.EU, nameof(StringKey.PlaceholderKey), nameof(IColors.Primary))]
        [InlineData(300, PurifierValueType.PM2_5, PurifierModel.EU, nameof(StringKey.AirDimensionStatusVeryBad), nameof(IColors.HimalayaPmValueMaroon))]
        [InlineData(10, PurifierValueType.PM2_5, PurifierModel.KRH, nameof(StringKey.AirDimensionStatusGood), nameof(IColors.HimalayaPmValueBlue))]
        [InlineData(10, PurifierValueType.TVOC, PurifierModel.KRH, nameof(StringKey.AirDimensionStatusVeryGood), nameof(IColors.HimalayaPmValueBlue))]
        [InlineData(5000, PurifierValueType.TVOC, PurifierModel.KRH, nameof(StringKey.AirDimensionStatusVeryPoor), nameof(IColors.HimalayaPmValueRed))]
        [InlineData(5001, PurifierValueType.TVOC, PurifierModel.KRH, nameof(StringKey.AirDimensionStatusBad), nameof(IColors.HimalayaPmValueRed))]
        [InlineData(6000, PurifierValueType.TVOC, PurifierModel.EU, nameof(StringKey.AirDimensionStatusBad), nameof(IColors.HimalayaPmValuePurple))]
        [InlineData(10, PurifierValueType.Temp, PurifierModel.EU, nameof(StringKey.PlaceholderKey), nameof(IColors.HimalayaPmValueGray))]
        [InlineData(10, PurifierValueType.PM2_5, PurifierModel.PureOneGIS, nameof(StringKey.PlaceholderKey), nameof(IColors.HimalayaPmValueGray))]
        public void MapValue_StatusAndColourPerMarketAndValueType(int value, PurifierValueType type, PurifierModel model, string status, string colour)
        {
            var mapped = ApplianceValueMapper.MapValue(value, type, model);

            Assert.Same(Key(status), mapped.Item1);
            Assert.Equal(Colour(colour), mapped.Item3.ColorString);
        }

        [Theory]
        [InlineData(PurifierValueType.PM2_5, PurifierModel.EU)]
        [InlineData(PurifierValueType.PM10, PurifierModel.EU)]
        [InlineData(PurifierValueType.PM2_5, PurifierModel.KRH)]
        [InlineData(PurifierValueType.PM10, PurifierModel.KRH)]
        [InlineData(PurifierValueType.PM1, PurifierModel.US)]
        [InlineData(PurifierValueType.PM10, PurifierModel.US)]
        [InlineData(PurifierValueType.PM2_5, PurifierModel.ANZ)]
        public void GetScales_LegendRangesShowTheColoursTheirReadingsGet(PurifierValueType type, PurifierModel model)
        {
            var scales = ApplianceValueMapper.GetScales(type, model);

            Assert.NotEmpty(scales);
            foreach (var scale in scales)
            {
                // "a-b" is checked at both ends, ">a" at a + 1.
                var ends = scale.Range.StartsWith(">") ? new[] { int.Parse(scale.Range[1..]) + 1 } : scale.Range.Split('-').Select(int.Parse).ToArray();
                foreach (var value in ends)
                {
                    Assert.True(scale.Color == ApplianceValueMapper.MapValue(value, type, model).Item3.ColorString, $"{value} in legend {scale.Range}");
                }
            }
        }

        [Theory]
        [InlineData(425, new[] { 425, 340, 255, 170, 85, 0 })]
        [InlineData(12, new[] { 12, 10, 8, 6, 4, 0 })]
        [InlineData(0, new[] { 0, 0, 0, 0, 0, 0 })]
        public void DivideNumber_GivesSixTicksDownToZero(int top, int[] expected) => Assert.Equal(expected, ApplianceValueMapper.DivideNumber(top));
    }
}
