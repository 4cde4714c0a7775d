/*
 * Unit settings contract exposing a list of UnitItem entries and the selected surface, distance
 * and temperature unit types, each read-only. Changes go through an asynchronous
 * UpdateMeasurementsCommand rather than setters.
 */
using System.Collections.Generic;
using System.ComponentModel;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Models.Account;

namespace WellbeingMobile.Core.ViewModels.Settings
{
    [Preserve(AllMembers = true)]
    public interface IUnitSettingsViewModel : ISubViewModel, IWellbeingBaseViewModel, IBaseViewModel, INotifyPropertyChanged
    {
        List<UnitItem> Units { get; }
        SurfaceMeasurementUnitType SelectedSurfaceUnit { get; }
        DistanceMeasurementUnitType SelectedDistanceUnit { get; }
        TempMeasurementUnitType SelectedTemperatureUnit { get; }
        RelayCommandAsync UpdateMeasurementsCommand { get; }
    }
}
