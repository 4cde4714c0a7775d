/*
 * Zone name step: a validatable name with helper text, Next button state, navigation direction,
 * button title, and cancel, back and next commands.
 */
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.ViewModels.FloorPlanner
{
    public interface IMapZoneNameViewModel : ISubViewModel
    {
        ValidatableProperty<string> MapName { get; }
        string MapNameHelperText { get; }
        bool NextButtonEnabled { get; }
        Directions EnabledNavigationDirection { get; }
        string ButtonTitle { get; }

        RelayCommand CancelCommand { get; }
        RelayCommand BackCommand { get; }
        RelayCommand NextCommand { get; }
    }
}
