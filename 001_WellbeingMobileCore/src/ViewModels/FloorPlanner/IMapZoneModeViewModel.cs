/*
 * Zone power mode step: title, description, mode items, the selected mode, navigation direction,
 * Save button state and title, edit mode flag, and cancel, back, save and select commands.
 */
using MvvmMobile.Core.Common;
using System.Collections.Generic;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.ViewModels.FloorPlanner
{
    public interface IMapZoneModeViewModel : ISubViewModel
    {
        string Title { get; }
        string Description { get; }
        List<MapZoneModeItem> Items { get; }
        /// <summary>
        /// Nullable, matching the select command's argument, so null can be passed to leave no mode
        /// selected.
        /// </summary>
        RobotPowerModes? SelectedMode { get; }
        Directions EnabledNavigationDirection { get; }
        bool SaveButtonEnabled { get; }
        bool SaveButtonVisible { get; }
        bool IsEditMode { get; }
        string ButtonTitle { get; }

        RelayCommand CancelCommand { get; }
        RelayCommand BackCommand { get; }
        RelayCommand SaveCommand { get; }
        RelayCommand<RobotPowerModes?> SetSelectedModeCommand { get; }
    }
}
