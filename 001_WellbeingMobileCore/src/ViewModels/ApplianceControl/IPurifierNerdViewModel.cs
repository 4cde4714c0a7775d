/*
 * Per-value detail contract for a purifier: one value type with a settable grouping, indoor and
 * outdoor chart entries with a loading flag for each, texts, scales, colours and a settable
 * location view model. LoadIndoorGraphData and LoadOutdoorGraphData are separate async methods,
 * each with its own loading flag, and ViewModelRefreshed is the event the view can listen to.
 */
using System;
using System.Collections.Generic;
using Microcharts;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels.MyAppliances;

namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    public interface IPurifierNerdViewModel : ISubViewModel
    {
        IPurifierBase Appliance { get; }

        bool IsAspen { get; }

        bool LoadingIndoorGraphData { get; }

        bool LoadingOutdoorGraphData { get; }

        List<Entry> IndoorGraphEntries { get; }

        List<Entry> OutdoorGraphEntries { get; }

        PurifierValueType ValueType { get; }

        PurifierValueGrouping ValueGrouping { get; set; }

        StringKey Title { get; }

        StringKey Header { get; }

        StringKey Description { get; }

        bool DisplayScale { get; }

        bool DisplayOutdoorAirSource { get; }

        List<Scale> Scales { get; }

        IColors Colors { get; }

        IMyApplianceLocationViewModel MyApplianceLocationViewModel { get; set; }

        event EventHandler ViewModelRefreshed;

        string TemperatureUnit { get; }

        bool ShowTVOCCalibratingUI { get; }

        System.Threading.Tasks.Task LoadIndoorGraphData();

        System.Threading.Tasks.Task LoadOutdoorGraphData();

        /// <summary>
        /// Returns a list of int scale points derived from the given entries.
        /// </summary>
        List<int> GetChartScales(List<Entry> entries);
    }
}
