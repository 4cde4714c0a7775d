/*
 * Defines what a view for editing one robot cleaning task can bind to: flags for edit, save,
 * delete and enabled state, the power mode and zone choices with their display strings, a
 * validatable name, a start time with its display string, and the chosen and disabled weekdays.
 * Commands save, cancel or delete the task, add or remove a day, and open the mode or clean
 * pickers. SaveCommandEnabled tells the view whether saving is allowed now.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.ViewModels.Tasks
{
    public interface IEditTaskRobotViewModel : ISubViewModel, INotifyPropertyChanged
    {
        bool IsDirty { get; }
        bool EditMode { get; set; }
        bool IsSaving { get; set; }
        bool IsDeleting { get; set; }
        bool IsEnabled { get; set; }
        bool HasPowerLevels { get; }
        bool CanUseZoneCleaning { get; }
        WellbeingRobotPowerModes PowerMode { get; }
        string ModeValue { get; }
        RobotZoneClean SelectedZoneClean { get; }
        bool CleanZonesSelected { get; }
        string CleanValue { get; }
        ValidatableProperty<string> Name { get; }
        DateTime StartTime { get; set; }
        string StartTimeString { get; }
        List<DayOfWeek> Days { get; }
        List<DayOfWeek> DisabledDays { get; }

        bool SaveCommandEnabled { get; }
        RelayCommandAsync SaveCommand { get; }
        RelayCommand DeleteCommand { get; }
        RelayCommandAsync CancelCommand { get; }
        /// <summary>
        /// Both day commands take the affected DayOfWeek as their command parameter.
        /// </summary>
        RelayCommand<DayOfWeek> AddDayCommand { get; }
        RelayCommand<DayOfWeek> RemoveDayCommand { get; }
        RelayCommand ShowModeViewCommand { get; }
        RelayCommand ShowCleanViewCommand { get; }
    }
}
