/*
 * One purifier reading as a view model: settable type, title and value, derived text, colour,
 * status and unit, and a link back to its parent IPurifierBase through SetParentViewModel.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microcharts;
using SkiaSharp;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    public interface IPurifierValueViewModel : IWellbeingBaseViewModel
    {
        PurifierValueType ValueType { get; set; }

        StringKey Title { get; set; }

        StringKey Description { get; }

        int Value { get; set; }

        string ValueText { get; }

        string Color { get; }

        string Status { get; }

        StringKey Unit { get; }

        void SetParentViewModel(IPurifierBase aParentViewModel);

        /// <summary>
        /// With no arguments, loads hourly grouping with pastIndex 7.
        /// </summary>
        Task<List<Entry>> LoadHistoricalValues(PurifierValueGrouping grouping = PurifierValueGrouping.Hour, int pastIndex = 7);

        string SetChartValueLabel(double value, bool shouldConvertUnit);

        SKColor SetChartValueColor(int value);
    }
}
