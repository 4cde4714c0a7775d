/*
 * Purifier task editor contract. It exposes a schedule mode, fan speed, a validated name, start
 * and end times with their string forms, days of the week, and several state flags. Save and
 * cancel are asynchronous commands; the delete, day and mode commands are synchronous.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.ViewModels.ApplianceControl;

namespace WellbeingMobile.Core.ViewModels.Tasks
{
    [Preserve(AllMembers = true)]
    public interface IEditTaskPurifierViewModel : ISubViewModel, IWellbeingBaseViewModel, IBaseViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// IsDirty and SaveCommandEnabled are read-only here; EditMode, IsSaving, IsDeleting and
        /// IsEnabled are settable by callers.
        /// </summary>
        bool IsDirty { get; }
        bool EditMode { get; set; }
        bool IsSaving { get; set; }
        bool IsDeleting { get; set; }
        bool IsEnabled { get; set; }
        
        IPurifierBase Appliance { get; }

        PurifierScheduleMode ScheduleMode { get; set; }
        string ModeValue { get; }
        int FanSpeed { get; set; }
        ValidatableProperty<string> Name { get; }
        DateTime StartTime { get; set; }
        string StartTimeString { get; }
        DateTime EndTime { get; set; }
        string EndTimeString { get; }
        List<DayOfWeek> Days { get; }
        bool SaveCommandEnabled { get; }

        RelayCommandAsync SaveCommand { get; }
        RelayCommand DeleteCommand { get; }
        RelayCommandAsync CancelCommand { get; }
        /// <summary>
        /// AddDayCommand and RemoveDayCommand take a DayOfWeek argument. Days has no setter, though
        /// the List it returns is itself mutable.
        /// </summary>
        RelayCommand<DayOfWeek> AddDayCommand { get; }
        RelayCommand<DayOfWeek> RemoveDayCommand { get; }
        RelayCommand ShowModeViewCommand { get; }
    }
}
