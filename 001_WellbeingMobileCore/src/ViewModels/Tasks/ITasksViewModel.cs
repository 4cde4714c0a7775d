/*
 * Defines the task list screen: the task entries, whether any appliances exist, flags that enable
 * adding or editing, and commands to add a task, edit a given task, or turn all tasks on or off.
 * It is IDisposable, so its owner must dispose it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;

namespace WellbeingMobile.Core.ViewModels.Tasks
{
    public interface ITasksViewModel : ISubViewModel, INotifyPropertyChanged, IDisposable
    {
        List<ITaskViewModel> Tasks { get; }
        bool HasAppliances { get; }

        bool AddTaskCommandEnabled { get; }
        bool EditTaskCommandEnabled { get; }
        bool TasksEnabled { get; }

        RelayCommand AddTaskCommand { get; }
        RelayCommand<ITaskViewModel> EditTaskCommand { get; }
        RelayCommand<bool> SetAllTasksEnabledCommand { get; }
    }
}
