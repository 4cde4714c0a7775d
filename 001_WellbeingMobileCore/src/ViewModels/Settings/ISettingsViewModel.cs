/*
 * Settings screen contract with read-only text for measurement units and app version. It has four
 * parameterless commands: units, data privacy, open-source licenses and legal reading.
 */
using System.ComponentModel;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;

namespace WellbeingMobile.Core.ViewModels.Settings
{
    [Preserve(AllMembers = true)]
    public interface ISettingsViewModel : ISubViewModel, IWellbeingBaseViewModel, IBaseViewModel, INotifyPropertyChanged
    {
        string MeasurementUnitsText { get; }
        string AppVersionText { get; }
        RelayCommand MeasurementUnitCommand { get; }
        RelayCommand DataPrivacyCommand { get; }
        RelayCommand OpenSourceLicensesCommand { get; }
        RelayCommand ReadLegalCommand { get; }
    }
}
