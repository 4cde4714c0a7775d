/*
 * Detail screen contract for one purifier: exposes the IPurifierBase appliance, colours, the app
 * data service and display texts, commands that open the info, mode, option and per-value views,
 * and helpers that derive chart scales from Microcharts entries.
 */
using System.Collections.Generic;
using Microcharts;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    public interface IPurifierDetailViewModel : ISubViewModel
    {
        IPurifierBase Appliance { get; }

        IColors Colors { get; }

        IAppDataService AppDataService { get; }

        StringKey TemperatureUnit { get; }

        string FilterLifeText { get; }

        string TVOCChartTitle { get; }

        string TVOCChartValue { get; }

        string TVOCChartStatus { get; }

        string FanSpeedText { get; }

        RelayCommand ShowApplianceInfoCommand { get; }

        RelayCommand CancelCommand { get; }

        /// <summary>
        /// Takes a float reading together with its value type and returns an int maximum for that
        /// value's chart scale.
        /// </summary>
        int GetMaxScaleValue(float value, PurifierValueType valueType);

        /// <summary>
        /// Returns one int maximum for a whole set of bar-chart entries, without a value type.
        /// </summary>
        int GetMaxScaleForBarCharts(List<Entry> entries);

        RelayCommand ShowModeControlCommand { get; }

        RelayCommand ShowOptionControlCommand { get; }

        /// <summary>
        /// The tuple picks the value to open and whether opening it is tracked as an engagement.
        /// </summary>
        RelayCommand<(PurifierValueType valueType, bool trackEngagement)> ShowNerdViewCommand { get; }

        int GetValue(PurifierValueType himalayaValueType);

        /// <summary>
        /// Inspects chart entries and returns a flag; GetScalesForLineCharts below returns both the
        /// minimum and the maximum as a named tuple.
        /// </summary>
        bool HasLastHourChanged(List<Entry> entries);

        (int MinScale, int MaxScale) GetScalesForLineCharts(PurifierValueType valueType, List<Entry> entries);
    }
}
