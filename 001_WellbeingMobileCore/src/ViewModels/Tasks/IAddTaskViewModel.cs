/*
 * Add-task screen contract: a list of IAddTaskPayload items, an AddTaskCommand that takes one of
 * those payloads, a cancel command and the read-only next task name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;

namespace WellbeingMobile.Core.ViewModels.Tasks
{
    [Preserve(AllMembers = true)]
    public interface IAddTaskViewModel : ISubViewModel, IWellbeingBaseViewModel, IBaseViewModel, INotifyPropertyChanged
    {
        string NextTaskName { get; }
        List<IAddTaskPayload> Items { get; }
        RelayCommand<IAddTaskPayload> AddTaskCommand { get; }
        RelayCommand CancelCommand { get; }
    }
}
