/*
 * Defines one entry in the task list. Init receives the appliance, task id, enabled flag, name,
 * task properties, model type, weekday names as strings, and start and end time strings. The end
 * time defaults to an empty string, so a caller may pass only a start time. The settable
 * properties expose the appliance identity, model, view model interface type, a time interval
 * string, and the days as DayOfWeek values rather than strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.ViewModels.ApplianceControl;

namespace WellbeingMobile.Core.ViewModels.Tasks
{
    public interface ITaskViewModel : ISubViewModel, INotifyPropertyChanged
    {
        void Init(IApplianceBase appliance, string taskId, bool isEnabled, string taskName, Models.Cloud.Task.ITaskProperties taskProperties, Type modelType, List<string> days, string startTimeString, string endTimeString = "");

        ApplianceID ApplianceId { get; set; }
        string TaskId { get; set; }
        ApplianceInfo ApplianceInformation { get; }
        ApplianceModel ModelType { get; set; }
        Type ViewModelInterfaceType { get; set; }
        bool IsEnabled { get; set; }

        string TaskName { get; set; }
        string ApplianceName { get; set; }
        Models.Cloud.Task.ITaskProperties TaskProperties { get; set; }
        string TimeInterval { get; set; }
        List<DayOfWeek> Days { get; set; }
    }
}
