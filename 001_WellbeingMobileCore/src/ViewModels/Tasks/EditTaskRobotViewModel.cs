/*
 * Backs a screen for creating or editing a scheduled robot cleaning task. InitWithPayload chooses
 * between an add payload and an edit payload and reads the appliance's capabilities and map zones.
 * In edit mode it also loads the task from the cloud and copies it into the bindable properties.
 * Name, start time, weekdays and enabled state are edited here, while power mode and zone
 * selection come back from the mode and clean sub-screens through the RefreshMode and RefreshClean
 * callbacks. Saving first updates the appliance time zone, then creates or updates the task and
 * navigates back to the task list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps;
using WellbeingMobile.Core.Models.Cloud.Task;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Analytics.Abstractions;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Core.ViewModels.FloorPlanner;

namespace WellbeingMobile.Core.ViewModels.Tasks
{
    /// <summary>
    /// Holds the editable task state and its change notifications. Every setter that affects
    /// validity also raises SaveCommandEnabled and IsDirty, so bound buttons re-evaluate without
    /// explicit calls.
    /// </summary>
    public class EditTaskRobotViewModel : WellbeingBaseViewModel, IEditTaskRobotViewModel
    {
        private readonly IAnalyticsService _analyticsService;
        private readonly ICloudDomainManagerService _cloudDomainManagerService;
        private readonly ICloudTaskService _cloudTaskService;
        private readonly IPlatformService _platformService;
        private readonly ILoggerService _loggerService;
        private readonly ILanguageService _languageService;
        private readonly IApplianceStateService _applianceStateService;
        /// <summary>
        /// Looks a zone up by id in the zones of all the appliance's maps. Built once as a lambda
        /// that reads _allZones at call time, so it sees the list assigned later in
        /// InitWithPayload. It returns null while _allZones is null or when no zone has that id.
        /// </summary>
        private readonly Func<string, Zone> _allZonesFirstOrDefaultByIdFunc;
        private ApplianceID _applianceId;
        /// <summary>
        /// Set to empty for a new task and to the payload's id when editing. It is only read when
        /// the existing task is fetched.
        /// </summary>
        private string _taskId;
        /// <summary>
        /// The task as loaded from the cloud in edit mode. It stays null in add mode or when
        /// loading failed, which makes IsDirty false and DeleteTask a no-op.
        /// </summary>
        private RvcTask _task;
        private IEnumerable<Zone> _allZones;
        private bool _editMode;
        private bool _isSaving;
        private bool _isDeleting;
        private bool _isEnabled;
        private bool _hasPowerLevels;
        private bool _canUseZoneCleaning;
        /// <summary>
        /// Starts as Adaptive. InitWithPayload overwrites it with the device default or the loaded
        /// task's mode.
        /// </summary>
        private WellbeingRobotPowerModes _powerMode = WellbeingRobotPowerModes.Adaptive;
        private RobotZoneClean _selectedZoneClean;
        private ValidatableProperty<string> _name;
        private DateTime _startTime;

        public EditTaskRobotViewModel(
            IWellbeingNavigation navigation,
            ICloudDomainManagerService cloudDomainManagerService,
            ICloudTaskService cloudTaskService,
            IPlatformService platformService,
            ILoggerService loggerService,
            ILanguageService languageService,
            IApplianceStateService applianceStateService,
            IAnalyticsService analyticsService) : base(navigation)
        {
            FriendlyName = "Add Robot Task";

            _cloudDomainManagerService = cloudDomainManagerService;
            _cloudTaskService = cloudTaskService;
            _analyticsService = analyticsService;
            _loggerService = loggerService;
            _platformService = platformService;
            _languageService = languageService;
            _applianceStateService = applianceStateService;
            Days = new List<DayOfWeek>();
            DisabledDays = new List<DayOfWeek>();
            SelectedZoneClean = new RobotZoneClean();
            // The name must be non-empty and within the maximum name length; Name.IsValid feeds
            // SaveCommandEnabled.
            Name = new ValidatableProperty<string>(string.Empty, ValidationRuleFactory.StringMandatoryValidationRule, ValidationRuleFactory.StringMaxNameLengthValidationRule);
            // The property wrapper raises this listener when its value changes, so typing in the
            // name field refreshes the save button state.
            Name.ValueChangedListener = () =>
            {
                NotifyPropertyChanged(nameof(Name));
                NotifyPropertyChanged(nameof(IsDirty));
                NotifyPropertyChanged(nameof(SaveCommandEnabled));
            };

            SaveCommand = new RelayCommandAsync(SaveTask);
            DeleteCommand = new RelayCommand(DeleteTask);
            // In edit mode with unsaved changes a confirmation is shown. Only the Yes button
            // carries an action, which leaves without saving; No just closes the dialog. In add
            // mode, or when nothing changed, it navigates back at once.
            CancelCommand = new RelayCommandAsync(async () =>
            {
                if (IsDirty && EditMode)
                {
                    _platformService.ShowConfirm(StringKey.ExitNoSaveHeader, StringKey.ExitNoSaveBody, new PopupDialogButton()
                    {
                        Title = StringKey.NoButton,
                        Type = PopupDialogButtonTypes.Positive,
                    }, new PopupDialogButton()
                    {
                        Title = StringKey.YesButton,
                        Type = PopupDialogButtonTypes.Destructive,
                        Action = async () => await GoBack(),
                    });

                    return;
                }

                await GoBack();
            });
            AddDayCommand = new RelayCommand<DayOfWeek>(AddDay);
            RemoveDayCommand = new RelayCommand<DayOfWeek>(RemoveDay);
            // Hands the current mode, the zone selection and whether zones are chosen to the mode
            // screen. When that screen returns, its result payload id is handed to RefreshMode.
            ShowModeViewCommand = new RelayCommand(() =>
            {
                var payload = new RobotModeViewPayload()
                {
                    HasPowerLevels = HasPowerLevels,
                    PowerMode = PowerMode,
                    IsAdaptiveCleaningEnabled = CleanZonesSelected,
                    ApplianceId = _applianceId,
                    CleanSelection = SelectedZoneClean,
                };
                Navigation.NavigateTo<IEditTaskRobotModeViewModel>(payload, RefreshMode);
            });
            // The clean screen edits the zone selection. Its result comes back through
            // RefreshClean.
            ShowCleanViewCommand = new RelayCommand(() =>
            {
                var payload = new RobotCleanViewPayload()
                {
                    ApplianceId = _applianceId,
                    CleanSelection = SelectedZoneClean,
                };
                Navigation.NavigateTo<IEditTaskRobotCleanViewModel>(payload, RefreshClean);
            });

            _allZonesFirstOrDefaultByIdFunc = (zoneId) => _allZones?.FirstOrDefault(z => z?.Id == zoneId);
        }

        /// <summary>
        /// Only meaningful in edit mode with a loaded task; otherwise it reports no changes. It
        /// compares the enabled flag, name, start time, adaptive flag and weekdays with the loaded
        /// task, then the ordered zone ids. If the loaded task has no zone list, or the current
        /// selection has none, the zone comparison counts as a change.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                if (!EditMode || _task == null)
                {
                    return false;
                }

                bool isAdaptive = PowerMode == WellbeingRobotPowerModes.Adaptive;
                var taskDays = DateTimeHelper.ParseDays(_task.Start?.WeekDays);
                var dirty = IsEnabled != _task?.Enabled ||
                            Name.Value != _task?.Name ||
                            StartTime != DateTimeHelper.ToDateTimeFromCloudString(_task?.Start?.Time) ||
                            isAdaptive != _task?.Start?.Properties?.IsAdaptive ||
                            !DateTimeHelper.AreDaysTheSame(Days, taskDays);

                // Zone ids of the loaded task in their stored order, skipping zones without an id.
                // SequenceEqual makes a reordering of the same zones count as a change.
                var taskZones = _task.Start?.Properties?.Zones
                    ?.Where(z => z.GoZonesId != null)
                    ?.Select(z => z.GoZonesId)
                    ?.ToList();
                dirty = dirty || (taskZones != null ? !(SelectedZoneClean?.OrderedZones?.Select(z => z.ZoneId)?.ToList()?.SequenceEqual(taskZones) ?? false) : true);

                // In adaptive mode the power mode lives on each zone. The loaded zones are joined
                // with the selected zones by id and the pairs with equal per-zone modes are
                // counted. For example, loaded A(Quiet) and B(Smart) against selected A(Quiet) and
                // B(Power) give two joined pairs but one match, so 1 differs from 2 and the task
                // is dirty.
                if (isAdaptive)
                {
                    var zoneCount = _task?.Start?.Properties?.Zones
                        ?.Join(
                            SelectedZoneClean?.OrderedZones ?? new List<RobotOrderedZone>(),
                            zone => zone?.GoZonesId,
                            orderedZone => orderedZone?.ZoneId,
                            (zone, orderedZone) => new { Zone = zone, OrderedZone = orderedZone })
                        ?.Where(x => x?.Zone?.PowerMode == x?.OrderedZone?.PowerMode)
                        ?.Count();

                    return dirty
                        || zoneCount != _task?.Start?.Properties?.Zones?.Count
                        || zoneCount != SelectedZoneClean?.OrderedZones?.Count;
                }
                else
                {
                    // Outside adaptive mode only the single task-level power mode is compared,
                    // after the same transformation that saving applies.
                    return dirty
                        || RobotHelper.TransformPowerMode(PowerMode, HasPowerLevels) != _task?.Start?.Properties?.PowerMode;
                }
            }
        }

        public bool EditMode
        {
            get
            {
                return _editMode;
            }

            set
            {
                _editMode = value;
                NotifyPropertyChanged(nameof(EditMode));
            }
        }

        public bool IsSaving
        {
            get
            {
                return _isSaving;
            }

            set
            {
                _isSaving = value;
                NotifyPropertyChanged(nameof(IsSaving));
            }
        }

        public bool IsDeleting
        {
            get
            {
                return _isDeleting;
            }

            set
            {
                _isDeleting = value;
                NotifyPropertyChanged(nameof(IsDeleting));
            }
        }

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }

            set
            {
                _isEnabled = value;
                NotifyPropertyChanged(nameof(IsEnabled));
                NotifyPropertyChanged(nameof(SaveCommandEnabled));
                NotifyPropertyChanged(nameof(IsDirty));
            }
        }

        public bool HasPowerLevels
        {
            get
            {
                return _hasPowerLevels;
            }

            private set
            {
                _hasPowerLevels = value;
                NotifyPropertyChanged(nameof(HasPowerLevels));
            }
        }

        public bool CanUseZoneCleaning
        {
            get { return _canUseZoneCleaning; }
            set
            {
                _canUseZoneCleaning = value;
                NotifyPropertyChanged(nameof(CanUseZoneCleaning));
            }
        }

        public WellbeingRobotPowerModes PowerMode
        {
            get => _powerMode;
            set
            {
                // Setting the same mode again returns early, so no notifications fire. The mode
                // change also alters ModeValue's text.
                if (_powerMode == value)
                {
                    return;
                }

                _powerMode = value;
                NotifyPropertyChanged(nameof(PowerMode));
                NotifyPropertyChanged(nameof(ModeValue));
                NotifyPropertyChanged(nameof(SaveCommandEnabled));
                NotifyPropertyChanged(nameof(IsDirty));
            }
        }

        /// <summary>
        /// The label depends on both the mode and whether the appliance reports power levels.
        /// </summary>
        public string ModeValue => _languageService.GetResourceString(RobotHelper.PowerModeText(PowerMode, HasPowerLevels));

        public RobotZoneClean SelectedZoneClean
        {
            get => _selectedZoneClean;
            // Replacing the selection raises all properties derived from it. Changes made inside
            // the same object through AddZone need an explicit NotifyProperties call.
            private set
            {
                _selectedZoneClean = value;
                NotifyProperties();
            }
        }

        private void NotifyProperties()
        {
            NotifyPropertyChanged(nameof(SelectedZoneClean));
            NotifyPropertyChanged(nameof(CleanZonesSelected));
            NotifyPropertyChanged(nameof(CleanValue));
            NotifyPropertyChanged(nameof(SaveCommandEnabled));
            NotifyPropertyChanged(nameof(IsDirty));
        }

        /// <summary>
        /// False when there is no selection object, so callers can treat a null selection as
        /// cleaning everywhere.
        /// </summary>
        public bool CleanZonesSelected => _selectedZoneClean?.HasAnyZones() ?? false;

        public string CleanValue
        {
            get
            {
                return CleanZonesSelected ? _languageService.GetResourceString(StringKey.RemoteCleanZones) : _languageService.GetResourceString(StringKey.RemoteCleanEverywhere);
            }
        }

        public ValidatableProperty<string> Name
        {
            get
            {
                return _name;
            }

            private set
            {
                // Compares by reference: assigning the same wrapper object raises nothing, while
                // value changes are reported through the wrapper's listener.
                if (ReferenceEquals(value, _name))
                {
                    return;
                }

                _name = value;
                NotifyPropertyChanged(nameof(Name));
                NotifyPropertyChanged(nameof(SaveCommandEnabled));
                NotifyPropertyChanged(nameof(IsDirty));
            }
        }

        public DateTime StartTime
        {
            get
            {
                return _startTime;
            }

            set
            {
                // An unchanged time returns early. DateTime.MinValue is treated as unset by
                // SaveCommandEnabled.
                if (value == _startTime)
                {
                    return;
                }

                _startTime = value;
                NotifyPropertyChanged(nameof(StartTime));
                NotifyPropertyChanged(nameof(StartTimeString));
                NotifyPropertyChanged(nameof(SaveCommandEnabled));
                NotifyPropertyChanged(nameof(IsDirty));
            }
        }

        /// <summary>
        /// Days are only added or removed, never reassigned, so views bound to this list see the
        /// same instance throughout.
        /// </summary>
        public List<DayOfWeek> Days { get; }

        /// <summary>
        /// Weekdays already taken by other enabled tasks on robots that allow one scheduled
        /// cleaning per day. Filled by CheckAndDisableDays.
        /// </summary>
        public List<DayOfWeek> DisabledDays { get; }

        public bool SaveCommandEnabled
        {
            get
            {
                // A task needs a start time, at least one weekday and a valid name. When editing
                // it must also differ from the loaded task, so an unchanged task cannot be saved
                // again.
                bool isValidToSave = StartTime != DateTime.MinValue && Days.Any() && Name.IsValid;

                if (EditMode)
                    isValidToSave &= IsDirty;

                return isValidToSave;
            }
        }

        public string StartTimeString => DateTimeHelper.ToShortTimeCloudString(StartTime);

        public RelayCommandAsync SaveCommand { get; private set; }

        public RelayCommand DeleteCommand { get; }

        public RelayCommandAsync CancelCommand { get; }

        public RelayCommand<DayOfWeek> AddDayCommand { get; }

        public RelayCommand<DayOfWeek> RemoveDayCommand { get; }

        public RelayCommand ShowModeViewCommand { get; }

        public RelayCommand ShowCleanViewCommand { get; }

        /// <summary>
        /// The add payload is tried first and the edit payload only if none was found. Because the
        /// method is async void, the screen can already be bound while the edit-mode load is still
        /// running.
        /// </summary>
        public override async void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);

            // Ensure a fresh selection on init
            SelectedZoneClean = new RobotZoneClean();

            IAddTaskPayload addPayload = LoadPayload<IAddTaskPayload>(payloadId);
            if (addPayload != null)
            {
                EditMode = false;
                // New tasks start enabled. SaveNewTask writes Enabled = true regardless of this
                // property.
                IsEnabled = true;
                _applianceId = addPayload.ApplianceID;
                Name.Value = addPayload.Name;
                _taskId = string.Empty;
                var appliance = _applianceStateService.GetAppliance<IRobotViewModel>(_applianceId);
                HasPowerLevels = appliance?.HasPowerLevels ?? false;
                CanUseZoneCleaning = appliance?.Capabilities.HasFlag(RobotCapabilityTypes.InteractiveMap) ?? false;
                // With no appliance found the model falls back to the value 0 cast to the model
                // enum.
                DeviceModel = (ApplianceModel)(appliance?.ModelType ?? 0);
                // The default mode depends on whether the appliance has power levels. It is set
                // before any zones are chosen, so a new task starts with cleaning everywhere.
                PowerMode = RobotHelper.DefaultPowerMode(HasPowerLevels);
                await CheckAndDisableDays(appliance);

                // All zones of all maps are flattened into one list, dropping null maps' zones and
                // null entries. A missing appliance gives an empty list.
                var maps = appliance?.Maps ?? new List<MapItem>();
                _allZones = maps.SelectMany(m => m?.InteractiveMap?.Zones ?? new List<Zone>())?.RemoveNulls() ?? new List<Zone>();
            }
            else
            {
                IEditTaskPayload editPayload = LoadPayload<IEditTaskPayload>(payloadId);
                if (editPayload != null)
                {
                    EditMode = true;
                    _applianceId = editPayload.ApplianceID;
                    _taskId = editPayload.TaskId;
                    var appliance = _applianceStateService.GetAppliance<IRobotViewModel>(_applianceId);
                    HasPowerLevels = appliance?.HasPowerLevels ?? false;
                    CanUseZoneCleaning = appliance?.Capabilities.HasFlag(RobotCapabilityTypes.InteractiveMap) ?? false;
                    DeviceModel = (ApplianceModel)(appliance?.ModelType ?? 0);

                    ProgressIndication = ViewModelProgressIndication.Show;
                    // On failure the progress indicator shows the failed state and _task stays
                    // null, leaving the screen in edit mode with nothing loaded.
                    ApiResponse<RvcTask> response = await _cloudTaskService.GetTask<RvcTask>(_applianceId, _taskId);
                    if (!response.Success)
                    {
                        ProgressIndication = ViewModelProgressIndication.Failed;
                        return;
                    }
                    ProgressIndication = ViewModelProgressIndication.Hide;
                    _task = response.Data;

                    // The zone list must be filled before ParseLoadedTaskData, which looks up zone
                    // names and fallback power modes in it.
                    var maps = appliance?.Maps ?? new List<MapItem>();
                    _allZones = maps.SelectMany(m => m?.InteractiveMap?.Zones ?? new List<Zone>())?.RemoveNulls() ?? new List<Zone>();

                    ParseLoadedTaskData();
                    // Runs after the task's own days are copied into Days, so those days are not
                    // marked as disabled for this task.
                    await CheckAndDisableDays(appliance);
                }
            }
        }

        /// <summary>
        /// Marks as disabled each weekday used by any enabled task of this robot when the robot
        /// cannot run several scheduled cleanings per day. A missing appliance, a capable robot or
        /// a failed request leaves DisabledDays unchanged.
        /// </summary>
        private async Task CheckAndDisableDays(IRobotViewModel appliance)
        {
            if (appliance == null || appliance.Capabilities.HasFlag(RobotCapabilityTypes.MultipleScheduledCleaningsPerDay))
            {
                return;
            }

            var response = await _cloudTaskService.GetTasks<RvcTask>(appliance.ItemId);
            if (!response.Success || response.Data == null)
            {
                return;
            }

            var enabledTasks = response.Data?.Where(t => t?.Enabled ?? false);
            foreach (var task in enabledTasks)
            {
                if (task.Start?.WeekDays == null)
                {
                    continue;
                }

                foreach (var day in task.Start.WeekDays)
                {
                    // Weekday strings that do not parse as a DayOfWeek name are ignored.
                    if (!Enum.TryParse(day, out DayOfWeek dayOfWeek))
                    {
                        continue;
                    }

                    // Days already selected on this task are never disabled, and each day is added
                    // at most once.
                    if (!DisabledDays.Contains(dayOfWeek) && !Days.Contains(dayOfWeek))
                    {
                        DisabledDays.Add(dayOfWeek);
                    }
                }
            }

            NotifyPropertyChanged(nameof(DisabledDays));
        }

        /// <summary>
        /// Adding a day that is already present changes nothing but still refreshes the save button
        /// state.
        /// </summary>
        private void AddDay(DayOfWeek weekday)
        {
            if (!Days.Contains(weekday))
            {
                Days.Add(weekday);
            }

            NotifyPropertyChanged(nameof(SaveCommandEnabled));
        }

        private void RemoveDay(DayOfWeek weekday)
        {
            // Removing a day that is not in the list has no effect.
            Days.Remove(weekday);
            NotifyPropertyChanged(nameof(SaveCommandEnabled));
        }

        /// <summary>
        /// Applies the mode chosen on the mode screen. The current zone selection is replaced only
        /// when the payload carries one, so a null selection keeps the existing zones.
        /// </summary>
        private void RefreshMode(Guid payloadId)
        {
            var payload = LoadPayload<RobotModeViewPayload>(payloadId);
            if (payload == null)
            {
                return;
            }

            PowerMode = payload.PowerMode;
            if(payload.CleanSelection != null)
            {
                SelectedZoneClean = payload.CleanSelection;
            }
        }

        private void RefreshClean(Guid payloadId)
        {
            var payload = LoadPayload<RobotCleanViewPayload>(payloadId);
            if (payload == null)
            {
                return;
            }

            // A missing selection becomes an empty one, which counts as cleaning everywhere.
            SelectedZoneClean = payload.CleanSelection ?? new RobotZoneClean();

            // Selecting zones forces Adaptive mode, since per-zone modes apply then. Going back to
            // cleaning everywhere while in Adaptive switches to the device default; for example,
            // clearing all zones with Adaptive active resets the mode to
            // DefaultPowerMode(HasPowerLevels).
            if (CleanZonesSelected)
            {
                PowerMode = WellbeingRobotPowerModes.Adaptive;
            }

            if (!CleanZonesSelected && PowerMode == WellbeingRobotPowerModes.Adaptive)
            {
                PowerMode = RobotHelper.DefaultPowerMode(HasPowerLevels);
            }
        }

        /// <summary>
        /// Copies the loaded task into the bindable properties. It returns early in add mode or
        /// without a loaded task.
        /// </summary>
        private void ParseLoadedTaskData()
        {
            if (!EditMode || _task == null)
            {
                return;
            }

            IEnumerable<DayOfWeek> parsedTaskDays = DateTimeHelper.ParseDays(_task.Start?.WeekDays);
            if (parsedTaskDays != null && parsedTaskDays.Any())
            {
                Days.AddRange(parsedTaskDays);
                NotifyPropertyChanged(nameof(Days));
            }

            IsEnabled = _task.Enabled;
            Name.Value = _task.Name;
            // The cloud time string is turned into a DateTime for the time picker; StartTimeString
            // turns it back when saving.
            StartTime = DateTimeHelper.ToDateTimeFromCloudString(_task.Start?.Time);

            SelectedZoneClean = new RobotZoneClean()
            {
                MapId = _task.Start?.Properties?.PersistentMapId
            };

            // When the task has no zone list, the lifted comparison with a null count is false and
            // the loop does not run. Index keeps the zone's position in the stored list, so
            // skipped zones without an id still use up an index: [no id, X] gives X an Index of 1.
            for (int i = 0; i < _task.Start?.Properties?.Zones?.Count; ++i)
            {
                var zone = _task.Start?.Properties?.Zones[i];
                if (zone?.GoZonesId == null)
                {
                    continue;
                }

                // The zone name comes from the appliance's maps. The per-zone power mode prefers
                // the task's stored value and falls back to the map zone's own mode.
                var cZone = _allZonesFirstOrDefaultByIdFunc.Invoke(zone?.GoZonesId);
                SelectedZoneClean.AddZone(new RobotOrderedZone()
                {
                    ZoneId = zone.GoZonesId,
                    ZoneName = cZone?.Name,
                    Index = i,
                    PowerMode = zone?.PowerMode ?? cZone?.PowerMode,
                });
            }

            // The task's adaptive flag decides the mode. Otherwise its stored task-level mode is
            // transformed according to the appliance's power-level support.
            if (_task.Start?.Properties?.IsAdaptive == true)
            {
                PowerMode = WellbeingRobotPowerModes.Adaptive;
            }
            else
            {
                PowerMode = RobotHelper.TransformPowerMode(_task.Start?.Properties?.PowerMode, HasPowerLevels);
            }

            // AddZone changed the selection in place without the setter, so the derived properties
            // are raised here explicitly.
            NotifyProperties();
        }

        private async Task SaveTask()
        {
            // Checking IsSaving blocks a second save while one is still running, for example after
            // a double tap.
            if (!SaveCommandEnabled || IsSaving)
            {
                return;
            }

            IsSaving = true;

            // The appliance time zone is handled before the task is written. If that fails, no
            // task is created or updated and an error is shown. ConfigureAwait(true) resumes on
            // the captured context for the following property updates.
            bool timeZoneHandlingResult = await _cloudDomainManagerService.UpdateApplianceTimeZoneIfNeeded(_applianceId).ConfigureAwait(true);

            if (!timeZoneHandlingResult)
            {
                IsSaving = false;
                ShowErrorMessage();
                return;
            }

            bool result;
            if (EditMode)
            {
                result = await UpdateTask();
            }
            else
            {
                result = await SaveNewTask();
            }

            if (!result)
            {
                IsSaving = false;
                ShowErrorMessage();
                return;
            }

            // The saving flag is cleared before navigating back on success, as it is on every
            // failure path.
            IsSaving = false;
            await GoBack();
        }

        /// <summary>
        /// Builds a complete task from the current state and creates it in the cloud. It returns
        /// false after logging the error message when creation fails.
        /// </summary>
        private async Task<bool> SaveNewTask()
        {
            bool hasCleanZonesSelected = CleanZonesSelected;
            var task = new RvcTask()
            {
                Enabled = true,
                Name = Name.Value,
                Start = new TaskTrigger<RvcTaskProperties>()
                {
                    WeekDays = Days.Select(d => d.ToString()).ToList(),
                    Time = StartTimeString,
                    Properties = new RvcTaskProperties()
                    {
                        IsAdaptive = PowerMode == WellbeingRobotPowerModes.Adaptive,
                        PersistentMapId = hasCleanZonesSelected ? SelectedZoneClean.MapId : null,
                        Zones = PowerMode == default(WellbeingRobotPowerModes)
                            ? MapZonesAdaptive()
                            : MapZones()
                    }
                }
            };

            // The task-level power mode is written only when cleaning everywhere. With zones, the
            // modes travel on each zone.
            if (!hasCleanZonesSelected)
            {
                task.Start.Properties.PowerMode = RobotHelper.TransformPowerMode(PowerMode, HasPowerLevels);
            }

            var response = await _cloudTaskService.CreateTask(_applianceId, task);
            if(!response.Success)
            {
                _loggerService.LogTrace($"SaveTask: Failed = { response.ErrorResponse?.Message }");
                return false;
            }

            // The analytics event records the device, time, days, mode and whether zones or the
            // whole home were chosen. The null-conditional call skips tracking when no analytics
            // service was injected.
            _analyticsService?.TrackEvent(Event.TaskCreated, new Dictionary<string, string>()
            {
                { "Type","RVC" },
                { EventProperty.Device, Helper.GetApplianceFriendlyName(DeviceModel) },
                { "Start Time", StartTimeString },
                { "Days", string.Join(",", Days) },
                { "Mode", PowerMode.ToString() },
                { "Clean", hasCleanZonesSelected ? "Zones": "Everywhere"  },
            });
            return true;
        }

        /// <summary>
        /// Reached only through SaveTask, whose SaveCommandEnabled check needs IsDirty in edit
        /// mode, and IsDirty is false without a loaded task, so _task is not null here.
        /// </summary>
        private async Task<bool> UpdateTask()
        {
            bool hasCleanZonesSelected = CleanZonesSelected;
            // Each field that is written below is captured first, so the failure path can put back
            // exactly these eight values.
            var loadedEnabled = _task.Enabled;
            var loadedName = _task.Name;
            var loadedWeekDays = _task.Start.WeekDays;
            var loadedTime = _task.Start.Time;
            var loadedIsAdaptive = _task.Start.Properties.IsAdaptive;
            var loadedPersistentMapId = _task.Start.Properties.PersistentMapId;
            var loadedZones = _task.Start.Properties.Zones;
            var loadedPowerMode = _task.Start.Properties.PowerMode;

            _task.Enabled = IsEnabled;
            _task.Name = Name.Value;
            _task.Start.WeekDays = Days.Select(d => d.ToString()).ToList();
            _task.Start.Time = StartTimeString;
            _task.Start.Properties.IsAdaptive = PowerMode == WellbeingRobotPowerModes.Adaptive;
            _task.Start.Properties.PersistentMapId = hasCleanZonesSelected ? SelectedZoneClean.MapId : null;
            // The same mapping rules as for a new task apply. The loaded task object is changed in
            // place before sending; a failed update puts the loaded values back.
            _task.Start.Properties.Zones = PowerMode == default(WellbeingRobotPowerModes)
                                           ? MapZonesAdaptive()
                                           : MapZones();

            // When zones are selected the task-level power mode is not changed and keeps the value
            // it was loaded with.
            if (!hasCleanZonesSelected)
            {
                _task.Start.Properties.PowerMode = RobotHelper.TransformPowerMode(PowerMode, HasPowerLevels);
            }

            var response = await _cloudTaskService.UpdateTask(_applianceId, _task);
            if (!response.Success)
            {
                _task.Enabled = loadedEnabled;
                _task.Name = loadedName;
                _task.Start.WeekDays = loadedWeekDays;
                _task.Start.Time = loadedTime;
                _task.Start.Properties.IsAdaptive = loadedIsAdaptive;
                _task.Start.Properties.PersistentMapId = loadedPersistentMapId;
                _task.Start.Properties.Zones = loadedZones;
                _task.Start.Properties.PowerMode = loadedPowerMode;
                // The error is logged with the appliance id and the service's message. The caller
                // then shows the generic error message.
                _loggerService.LogError($"UpdateTask for appliance '{_applianceId}' failed with message '{response.ErrorResponse?.Message}'", null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Every selected zone gets the same power mode: the current task-level mode after
        /// transformation. Zone order follows OrderedZones.
        /// </summary>
        private List<RvcTaskPropertiesZones> MapZones()
        {
            return CleanZonesSelected
                ? SelectedZoneClean.OrderedZones.Select(z => new RvcTaskPropertiesZones()
                {
                    GoZonesId = z.ZoneId,
                    PowerMode = RobotHelper.TransformPowerMode(PowerMode, HasPowerLevels),
                }).ToList() : null;
        }

        /// <summary>
        /// Each zone keeps its own power mode, falling back to the matching map zone's mode. The
        /// result can be null when neither has one.
        /// </summary>
        private List<RvcTaskPropertiesZones> MapZonesAdaptive()
        {
            return CleanZonesSelected
                ? SelectedZoneClean.OrderedZones.Select(z =>
                {
                    return new RvcTaskPropertiesZones()
                    {
                        GoZonesId = z?.ZoneId,
                        PowerMode = z?.PowerMode
                            ?? _allZonesFirstOrDefaultByIdFunc.Invoke(z?.ZoneId)
                                ?.PowerMode
                    };
                }).ToList() : null;
        }

        /// <summary>
        /// Deletion exists only in edit mode with a loaded task, and not while a delete is already
        /// running. Nothing happens until the user confirms with the destructive Yes button.
        /// </summary>
        private void DeleteTask()
        {
            if (!EditMode || IsDeleting || _task == null)
            {
                return;
            }

            _platformService.ShowConfirm(StringKey.TasksDeleteTask, StringKey.TasksDeleteTaskBody,
                PopupDialogButton.Create(PopupDialogButtonTypes.Positive, StringKey.NoButton, null),
                PopupDialogButton.Create(PopupDialogButtonTypes.Destructive, StringKey.YesButton,
                    async () =>
                    {
                        // IsDeleting is true for the length of the delete request, which also
                        // blocks a second delete through the guard above.
                        IsDeleting = true;
                        await _cloudTaskService.DeleteTask(_applianceId, _task.Id);
                        IsDeleting = false;
                        GoBack();
                    }));
        }

        /// <summary>
        /// Returns to the task list view model. It is used after saving, deleting and cancelling.
        /// </summary>
        private async Task GoBack() => await Navigation.NavigateBack<ITasksViewModel>();
    }
}
