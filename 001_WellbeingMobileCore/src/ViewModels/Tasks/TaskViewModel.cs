/*
 * Holds what the task list shows for one scheduled appliance task. Init must run first. It copies
 * the task's identifiers, name, flag and properties, and turns day names and cloud time strings
 * into Days and TimeInterval. It then picks the appliance information and ModelType by the
 * view-model interface type passed in. The task list sorts and routes edits on these values.
 */
using MvvmMobile.Core.ViewModel;
using System;
using System.Collections.Generic;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Task;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.ViewModel;
using WellbeingMobile.Core.ViewModels.ApplianceControl;

namespace WellbeingMobile.Core.ViewModels.Tasks
{
    public class TaskViewModel : WellbeingBaseViewModel, ITaskViewModel
    {
        public TaskViewModel(IWellbeingNavigation navigation) : base(navigation)
        {

        }

        public ApplianceID ApplianceId { get; set; }
        public string TaskId { get; set; }
        public ApplianceInfo ApplianceInformation { get; private set; }
        public ApplianceModel ModelType { get; set; }
        public Type ViewModelInterfaceType { get; set; }
        public bool IsEnabled { get; set; }

        public string TaskName { get; set; }
        public string ApplianceName { get; set; }
        public List<DayOfWeek> Days { get; set; }
        public string TimeInterval { get; set; }

        public ITaskProperties TaskProperties { get; set; }

        public void Init(IApplianceBase appliance, string taskId, bool isEnabled, string taskName, ITaskProperties taskProperties, Type modelType, List<string> days, string startTimeString, string endTimeString = "")
        {
            IsEnabled = isEnabled;
            ApplianceId = appliance.ItemId;
            TaskId = taskId;
            TaskName = taskName;
            ApplianceName = appliance.ApplianceName;
            TaskProperties = taskProperties;
            Days = new List<DayOfWeek>();

            // Strings that don't parse as a DayOfWeek are dropped silently, so Days can be shorter
            // than the input or empty.
            foreach (var day in days)
            {
                if (Enum.TryParse(day, out DayOfWeek dayOfWeek))
                {
                    Days.Add(dayOfWeek);
                }
            }

            // ToShortTimeString follows the current culture; with an end time the result reads
            // like "08:00 - 17:30", without one just "08:00".
            TimeInterval = DateTimeHelper.ToDateTimeFromCloudString(startTimeString).ToShortTimeString();

            if (!string.IsNullOrWhiteSpace(endTimeString))
            {
                TimeInterval = $"{TimeInterval} - {DateTimeHelper.ToDateTimeFromCloudString(endTimeString).ToShortTimeString()}";
            }

            ViewModelInterfaceType = modelType;

            // Only the three purifier types and the robot type set ApplianceInformation and
            // ModelType; for any other type both keep their defaults. The purifier cast throws
            // InvalidCastException if the appliance does not implement IPurifierBase.
            if (modelType == typeof(IPureA5ViewModel) || modelType == typeof(IPureA7ViewModel) || modelType == typeof(IPureA9ViewModel))
            {
                var purifier = (IPurifierBase)appliance;
                ApplianceInformation = purifier.Information;
                ModelType = appliance.ModelType;
            }
            else if (modelType == typeof(IRobotViewModel))
            {
                var robot = (IRobotViewModel)appliance;
                ApplianceInformation = robot.Information;
                // ModelType is fixed to PureI9 here, which the task list uses to place robot tasks
                // first and to open the robot editor.
                ModelType = ApplianceModel.PureI9;
            }
        }
    }
}
