/*
 * Loads the scheduled tasks of the purifier and robot appliances from the cloud, shows them as a
 * sorted list, and lets the user add, edit or switch all tasks on or off. Each activation calls
 * GetTasks, which fetches per appliance, wraps each task in an ITaskViewModel and keeps the raw
 * cloud models in _purifierTasks and _rvcTasks. SetAllTasksEnabled flips the shown flags at once
 * and starts a background loop that retries the cloud update per appliance. While that loop runs,
 * forcedTasksEnabled makes reloads show the requested state, and the loop clears it once every
 * appliance group has finished. A clean-up event from the shared services empties all lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Task;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.ViewModel;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using MvvmMobile.Core.Mvvm.Api;

namespace WellbeingMobile.Core.ViewModels.Tasks
{
    public class TasksViewModel : WellbeingBaseViewModel, ITasksViewModel
    {
        private readonly IApplianceStateService _applianceStateService;
        private readonly ICloudSchedulingService _cloudSchedulingService;
        private readonly ICloudTaskService _cloudTaskService;
        private readonly ISharedServices _sharedServices;
        private readonly ILoggerService _loggerService;
        private readonly ILanguageService _languageService;

        /// <summary>
        /// Raw cloud task models kept next to Tasks so SetAllTasksEnabled can send them back;
        /// GetTasks rebuilds them on each load, and TryUpdateApplianceTasks changes their Enabled
        /// flags in place.
        /// </summary>
        private List<PurifierTask> _purifierTasks;
        private List<RvcTask> _rvcTasks;
        /// <summary>
        /// Lets a newer SetAllTasksEnabled call stop the background update loop of the previous
        /// one.
        /// </summary>
        private CancellationTokenSource tryUpdateTasksCTS;
        /// <summary>
        /// When set, GetTasks replaces every fetched task's flag with this value, so a reload
        /// during a bulk switch shows the requested state instead of older cloud flags; null means
        /// the cloud values are shown.
        /// </summary>
        private bool? forcedTasksEnabled;

        #region properties

        private List<ITaskViewModel> _tasks;
        public List<ITaskViewModel> Tasks
        {
            get => _tasks;
            private set
            {
                _tasks = value;
                NotifyPropertyChanged(nameof(Tasks));
            }
        }

        private bool _hasAppliances;
        public bool HasAppliances
        {
            get => _hasAppliances;
            private set
            {
                _hasAppliances = value;
                NotifyPropertyChanged(nameof(HasAppliances));
            }
        }

        /// <summary>
        /// Computed on each read from the current appliances; AddTask checks it again before
        /// navigating.
        /// </summary>
        public bool AddTaskCommandEnabled => _applianceStateService.Appliances.Count() > 0;

        /// <summary>
        /// False only while SetAllTasksEnabled runs, and set true again after each load; no change
        /// notification is raised for it.
        /// </summary>
        public bool EditTaskCommandEnabled { get; private set; } = true;

        private bool _tasksEnabled;
        public bool TasksEnabled
        {
            get => _tasksEnabled;
            private set
            {
                _tasksEnabled = value;
                NotifyPropertyChanged(nameof(TasksEnabled));
            }
        }

        #endregion

        #region commands

        public RelayCommand AddTaskCommand { get; }

        public RelayCommand<ITaskViewModel> EditTaskCommand { get; }

        public RelayCommand<bool> SetAllTasksEnabledCommand { get; }

        #endregion

        public TasksViewModel(IWellbeingNavigation navigation,
            IApplianceStateService applianceStateService,
            ICloudSchedulingService cloudSchedulingService,
            ICloudTaskService cloudTaskService,
            ISharedServices sharedServices,
            ILoggerService loggerService,
            ILanguageService languageService)
            : base(navigation)
        {
            FriendlyName = "Tasks";
            _applianceStateService = applianceStateService;
            _cloudSchedulingService = cloudSchedulingService;
            _cloudTaskService = cloudTaskService;
            _sharedServices = sharedServices;
            _loggerService = loggerService;
            _languageService = languageService;
            _tasks = new List<ITaskViewModel>();
            _purifierTasks = new List<PurifierTask>();
            _rvcTasks = new List<RvcTask>();

            AddTaskCommand = new RelayCommand(AddTask);
            EditTaskCommand = new RelayCommand<ITaskViewModel>(EditTask);
            SetAllTasksEnabledCommand = new RelayCommand<bool>(SetAllTasksEnabled);
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            // Removing the handler before adding it keeps a single subscription when the view is
            // loaded more than once.
            _sharedServices.CleanUpRequested -= CleanUpRequested;
            _sharedServices.CleanUpRequested += CleanUpRequested;
        }

        /// <summary>
        /// Each activation refreshes HasAppliances and reloads all tasks with the progress
        /// indicator shown.
        /// </summary>
        public override async void OnActivated()
        {
            base.OnActivated();

            HasAppliances = _applianceStateService.Appliances.Any();
            await GetTasks(true);
        }

        #region Methods

        /// <summary>
        /// Resets the shown and raw task lists to empty; only the Tasks setter raises a change
        /// notification, the later assignments write the fields directly.
        /// </summary>
        public void Dispose()
        {
            Tasks = new List<ITaskViewModel>();
            _tasks = new List<ITaskViewModel>();
            _purifierTasks = new List<PurifierTask>();
            _rvcTasks = new List<RvcTask>();
        }

        private async Task GetTasks(bool useProgressIndication = true)
        {
            if (useProgressIndication)
            {
                ProgressIndication = ViewModelProgressIndication.Show;
            }

            var tasks = new List<ITaskViewModel>();
            // The raw lists are rebuilt from scratch, so they hold exactly the tasks fetched by
            // this call.
            _purifierTasks = new List<PurifierTask>();
            _rvcTasks = new List<RvcTask>();
            bool hasFails = false;

            // ToList takes a snapshot, so changes to the appliance collection during the awaited
            // fetches don't affect this loop.
            foreach (var appliance in _applianceStateService.Appliances.ToList())
            {
                if (appliance.ViewModelInterfaceType == typeof(IPureA5ViewModel) ||
                    appliance.ViewModelInterfaceType == typeof(IPureA7ViewModel) ||
                    appliance.ViewModelInterfaceType == typeof(IPureA9ViewModel))
                {
                    var taskResponse = await _cloudTaskService.GetTasks<PurifierTask>(appliance.ItemId);

                    // A failed fetch is logged and marks the whole load as failed, but the
                    // remaining appliances are still fetched.
                    if (!taskResponse.Success)
                    {
                        _loggerService?.LogError($"Error when fetching Himalaya tasks '{taskResponse.ErrorResponse?.Message}', '{taskResponse.ErrorResponse?.HttpStatusCode}'");
                        hasFails = true;
                        continue;
                    }
                    else if (taskResponse.Data == null)
                    {
                        continue;
                    }

                    foreach (var purTask in taskResponse.Data)
                    {
                        var task = Resolver.Resolve<ITaskViewModel>();
                        // Purifier tasks pass their end time, so their interval shows start and
                        // end.
                        task.Init(appliance, purTask.Id, purTask.Enabled, purTask.Name, purTask.Start.Properties, appliance.ViewModelInterfaceType, purTask.Start.WeekDays, purTask.Start.Time, purTask.End.Time);
                        tasks.Add(task);
                        _purifierTasks.Add(purTask);
                    }
                }

                if (appliance.ViewModelInterfaceType == typeof(IRobotViewModel))
                {
                    var taskResponse = await _cloudTaskService.GetTasks<RvcTask>(appliance.ItemId);

                    if (!taskResponse.Success)
                    {
                        _loggerService?.LogError($"Error when fetching RVC tasks '{taskResponse.ErrorResponse?.Message}', '{taskResponse.ErrorResponse?.HttpStatusCode}'");
                        hasFails = true;
                        continue;
                    }
                    else if (taskResponse.Data == null)
                    {
                        continue;
                    }

                    foreach (var rvcTask in taskResponse.Data)
                    {
                        var task = Resolver.Resolve<ITaskViewModel>();
                        // Robot tasks pass no end time, so only the start time is shown.
                        task.Init(appliance, rvcTask.Id, rvcTask.Enabled, rvcTask.Name, rvcTask.Start.Properties, appliance.ViewModelInterfaceType, rvcTask.Start.WeekDays, rvcTask.Start.Time);
                        tasks.Add(task);
                        _rvcTasks.Add(rvcTask);
                    }
                }
            }

            // While a bulk switch is pending, the fetched flags are overwritten with the requested
            // one before TasksEnabled is computed; an exception here is only traced.
            if (forcedTasksEnabled.HasValue)
            {
                try
                {
                    var setEnabled = forcedTasksEnabled.Value;
                    tasks.ForEach(task => task.IsEnabled = setEnabled);
                }
                catch (Exception ex)
                {
                    _loggerService.LogTrace($"Try set '{nameof(forcedTasksEnabled)}' could not be done: {ex}");
                }
            }

            // True when at least one task is enabled; false when there are none.
            TasksEnabled = tasks.Any(t => t.IsEnabled);

            // Robot tasks come first; within each group named tasks come before unnamed ones, in
            // name order, and unnamed tasks follow the sort index of their first day. An empty
            // Days list yields default(DayOfWeek), which is Sunday.
            Tasks = tasks.OrderByDescending(t => t.ModelType == ApplianceModel.PureI9) //seperate robot tasks
                .ThenByDescending(t => !string.IsNullOrEmpty(t.TaskName)) //always display custom tasks before purifier fan speed tasks
                .ThenBy(t => t.TaskName) //sort custom tasks alphabetically
                .ThenBy(t => !string.IsNullOrEmpty(t.TaskName) || t.Days == null ? 0 : t.Days.FirstOrDefault().GetDayOfWeekSortIndex()) //sort non custom tasks after day
                .ToList();

            if (useProgressIndication)
            {
                // Failed is shown if any single appliance fetch failed, even when the others
                // loaded.
                ProgressIndication = hasFails ? ViewModelProgressIndication.Failed : ViewModelProgressIndication.Hide;
            }

            EditTaskCommandEnabled = true;
        }

        private void AddTask()
        {
            if (!AddTaskCommandEnabled) return;

            //used as the new task name
            var payload = new PrepareAddTaskPayload
            {
                NextTaskName = CreateNewTaskName()
            };

            Navigation?.NavigateTo<IAddTaskViewModel>(payload: payload);
        }

        private string CreateNewTaskName()
        {
            // With no tasks loaded, the name is the predefined resource formatted with 1.
            if (Tasks == null || !Tasks.Any()) return _languageService?.GetResourceString(StringKey.TaskPredefined, "1");

            try
            {
                // Formatting the resource with an empty argument gives the prefix that numbered
                // names start with. A name counts only if the rest after the prefix passes
                // IsNumber, and the highest value wins numerically. With prefix P and names P2 and
                // P10, the new name is formatted with 11.
                var taskGenericName = _languageService?.GetResourceString(StringKey.TaskPredefined, "");
                var numberingTail = Tasks.Where(t => !string.IsNullOrWhiteSpace(t.TaskName) && t.TaskName.Length > taskGenericName.Length && t.TaskName.StartsWith(taskGenericName) && t.TaskName.Substring(taskGenericName.Length, t.TaskName.Length - taskGenericName.Length).IsNumber())
                                         .OrderByDescending(t => t.TaskName.Substring(taskGenericName.Length, t.TaskName.Length - taskGenericName.Length).AsNumberOrDefault())
                                         .FirstOrDefault();

                if (numberingTail != null)
                {
                    return _languageService?.GetResourceString(StringKey.TaskPredefined, numberingTail.TaskName.Substring(taskGenericName.Length, numberingTail.TaskName.Length - taskGenericName.Length).AsNumberOrDefault() + 1);
                }
            }
            catch
            { }

            // Also reached when no name carries a number, or when any exception was swallowed
            // above, such as a null prefix when the language service is missing.
            return _languageService?.GetResourceString(StringKey.TaskPredefined, "1");
        }

        private void EditTask(ITaskViewModel task)
        {
            // Ignored while a bulk switch is being set up.
            if (!EditTaskCommandEnabled) return;

            var payload = new EditTaskPayload
            {
                ApplianceID = task.ApplianceId,
                ModelType = task.ModelType,
                ViewModelInterfaceType = task.ViewModelInterfaceType,
                TaskId = task.TaskId
            };

            // Only the three purifier models and the robot model have an editor; for any other
            // model nothing happens.
            switch (task.ModelType)
            {
                case ApplianceModel.PureA9:
                case ApplianceModel.PureA5:
                case ApplianceModel.PureA7:
                    Navigation?.NavigateTo<IEditTaskPurifierViewModel>(payload: payload);
                    break;
                case ApplianceModel.PureI9:
                    Navigation?.NavigateTo<IEditTaskRobotViewModel>(payload: payload);
                    break;
            }
        }

        private void SetAllTasksEnabled(bool setEnabled)
        {
            // Edits stay blocked only while this method runs; they are allowed again before the
            // background update finishes.
            EditTaskCommandEnabled = false;

            //cancel any other tasks, should be used latest state
            tryUpdateTasksCTS?.Cancel();
            // The field is shared with the background loops; replacing it makes each loop's
            // completion check look only at this call's tasks.
            tasksToUpdate = new List<UpdateTask>();

            // Only raw tasks whose flag differs from the requested value are sent; if none differ,
            // or no tasks are shown, nothing changes and forcedTasksEnabled keeps its value.
            if (_purifierTasks?.Any() == true)
                tasksToUpdate.AddRange(_purifierTasks.Where(x => x != null && x.Enabled != setEnabled).Select(x => new UpdateTask(x, false)));

            if (_rvcTasks?.Any() == true)
                tasksToUpdate.AddRange(_rvcTasks.Where(x => x != null && x.Enabled != setEnabled).Select(x => new UpdateTask(x, false)));

            if (tasksToUpdate?.Any() == true && Tasks?.Any() == true)
            {
                // The backing field is written directly, so no TasksEnabled notification is
                // raised; the Tasks notification below redraws the list.
                _tasksEnabled = setEnabled;

                foreach (var task in Tasks)
                {
                    task.IsEnabled = setEnabled;
                }

                tryUpdateTasksCTS = new CancellationTokenSource();
                var updateToken = tryUpdateTasksCTS.Token;
                // Runs on the thread pool without being awaited. Appliance groups are processed
                // one after another, each with up to 30 tries 500 ms apart, and a group stops
                // early once this token is cancelled.
                Task.Run(async () =>
                {
                    foreach (var applianceTasks in tasksToUpdate.GroupBy(x => x.Task.ApplianceId))
                    {
                        await TryUpdateApplianceTasks(applianceTasks.Key, applianceTasks.ToList(), setEnabled, 30, 500, updateToken).ConfigureAwait(true);
                    }
                });

                // Set after the loop starts; from here on reloads show setEnabled until the loop
                // clears it.
                forcedTasksEnabled = setEnabled;
                NotifyPropertyChanged(nameof(Tasks));
            }

            EditTaskCommandEnabled = true;
        }

        /// <summary>
        /// Pairs a raw task with a flag that is set once its appliance's retry loop has ended,
        /// whether it succeeded, ran out of tries or was cancelled.
        /// </summary>
        class UpdateTask
        {
            public ITask Task { get; set; }
            public bool Updated { get; set; }

            public UpdateTask(ITask task, bool updated)
            {
                Task = task;
                Updated = updated;
            }
        }

        /// <summary>
        /// All tasks of the current bulk switch across appliances; each appliance loop reads it to
        /// tell whether every group has finished.
        /// </summary>
        private List<UpdateTask> tasksToUpdate;
        /// <summary>
        /// Each attempt picks the tasks not yet at the target flag, sets them locally and sends
        /// them in one update. On failure the local flags are reverted and it waits pauseMs before
        /// the next try. On success each task takes the flag returned for its Id. A task missing
        /// from the response is set back to the opposite value, so the next attempt resends it.
        /// </summary>
        private async Task TryUpdateApplianceTasks(ApplianceID applianceId, List<UpdateTask> tasks, bool enabled, int tries, int pauseMs, CancellationToken cancellationToken)
        {
            if (tasks.Any())
            {
                bool keepTrying = true;

                while (keepTrying && tries > 0 && !cancellationToken.IsCancellationRequested)
                {
                    tries--;

                    //update case
                    var tasksToUpdate = new TaskList<ITask>(tasks.Where(x => x.Task.Enabled != enabled).Select(x => x.Task).ToList());
                    tasksToUpdate.ForEach(x => x.Enabled = enabled);

                    var response = await _cloudTaskService.UpdateTasks<ITask, BaseTask>(applianceId, tasksToUpdate).ConfigureAwait(true);

                    if (!response.Success)
                    {
                        tasksToUpdate.ForEach(x => x.Enabled = !enabled);
                        await Task.Delay(pauseMs).ConfigureAwait(true);
                        continue;
                    }

                    // If a successful response carries no data, keepTrying stays true and the next
                    // attempt starts without a pause.
                    if (response.Data != null)
                    {
                        tasks.ForEach(t =>
                        {
                            var updated = response.Data.FirstOrDefault(x => x.Id == t.Task.Id);
                            t.Task.Enabled = updated != null ? updated.Enabled : !enabled;
                        });

                        // The loop ends once all tasks match. With 30 tries and 500 ms, repeated
                        // failures give up after about 15 seconds of pauses plus request time.
                        keepTrying = !tasks.All(x => x.Task.Enabled == enabled);
                    }
                }

                tasks.ForEach(x => x.Updated = true);
            }

            // Example with two appliances: the group that finishes first sees the other not yet
            // Updated and does nothing. The second sees all Updated, waits 5 seconds and clears
            // forcedTasksEnabled so later reloads show cloud values. A cancelled loop skips this,
            // leaving the newer call in charge.
            if (this.tasksToUpdate.All(x => x.Updated) && !cancellationToken.IsCancellationRequested)
            {
                await Task.Delay(5000).ConfigureAwait(true);
                forcedTasksEnabled = null;
            }
        }

        #endregion

        #region CloudLogic

        /// <summary>
        /// Raised by the shared services; empties the task lists.
        /// </summary>
        private void CleanUpRequested(object sender, EventArgs e)
        {
            Dispose();
        }

        #endregion
    }
}
