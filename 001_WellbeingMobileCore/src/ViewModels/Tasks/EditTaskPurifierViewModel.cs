/*
 * Creates or edits a weekly purifier task. The task switches the appliance on in a chosen mode at
 * a start time and powers it off at an end time, on the selected weekdays. InitWithPayload picks
 * add or edit mode by which payload type loads. In edit mode it fetches the task from the cloud
 * and copies it into the bound properties. Each setter also raises notifications for the derived
 * IsDirty, SaveCommandEnabled and ModeValue, which compare the current values with the loaded
 * task. Mode, fan speed and light are edited on a separate screen: ShowModeViewCommand sends them
 * out and RefreshMode reads them back. SaveTask syncs the appliance time zone, then creates or
 * updates the task, and returns to the task list on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Navigation;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Task;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Analytics.Abstractions;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Core.ViewModels.Remote;
using Event = WellbeingMobile.Core.Services.Analytics.Abstractions.Event;

namespace WellbeingMobile.Core.ViewModels.Tasks
{
    public class EditTaskPurifierViewModel : WellbeingBaseViewModel, IEditTaskPurifierViewModel
    {
        private readonly ICloudDomainManagerService _cloudDomainManagerService;
        private readonly ICloudTaskService _cloudTaskService;
        private readonly ILanguageService _languageService;
        private readonly IPlatformService _platformService;
        private readonly ILoggerService _loggerService;
        private readonly IAnalyticsService _analyticsService;
        private readonly IApplianceStateService _applianceStateService;

        private ApplianceID _applianceId;
        private string _taskId;
        /// <summary>
        /// Holds the task as loaded from the cloud. IsDirty compares against it, and UpdateTask
        /// changes it in place before sending it.
        /// </summary>
        private PurifierTask _task;
        private IPurifierBase _appliance;

        private bool _editMode;
        private bool _isSaving;
        private bool _isDeleting;
        private bool _isEnabled;

        private ValidatableProperty<string> _name;
        private PurifierScheduleMode _scheduleMode = PurifierScheduleMode.Smart;
        private bool _showAirQualityLight;
        private int _fanSpeed;
        private DateTime _startTime;
        private DateTime _endTime;

        public EditTaskPurifierViewModel(IWellbeingNavigation navigation,
            ICloudDomainManagerService cloudDomainManagerService,
            ICloudTaskService cloudTaskService,
            ILanguageService languageService,
            IPlatformService platformService,
            ILoggerService loggerService,
            IAnalyticsService analyticsService,
            IApplianceStateService applianceStateService)
            : base(navigation)
        {
            FriendlyName = "Add Purifier Task";
            _cloudDomainManagerService = cloudDomainManagerService;
            _cloudTaskService = cloudTaskService;
            _languageService = languageService;
            _platformService = platformService;
            _loggerService = loggerService;
            _analyticsService = analyticsService;
            _applianceStateService = applianceStateService;

            // Days is changed in place by AddDay, RemoveDay and ParseLoadedTaskData. Because the
            // list itself is never replaced, those methods raise the notifications themselves.
            Days = new List<DayOfWeek>();
            // An empty or too long name makes Name.IsValid false, which keeps SaveCommandEnabled
            // false.
            Name = new ValidatableProperty<string>(string.Empty, ValidationRuleFactory.StringMandatoryValidationRule, ValidationRuleFactory.StringMaxNameLengthValidationRule);
            // Typing changes only Name.Value and never reassigns the Name property. This listener
            // is therefore what re-evaluates IsDirty and SaveCommandEnabled while the user types.
            Name.ValueChangedListener = () =>
            {
                NotifyPropertyChanged(nameof(Name));
                NotifyPropertyChanged(nameof(IsDirty));
                NotifyPropertyChanged(nameof(SaveCommandEnabled));
            };

            SaveCommand = new RelayCommandAsync(SaveTask);
            DeleteCommand = new RelayCommand(DeleteTask);
            // The discard confirmation appears only when an existing task has unsaved changes. The
            // "No" button has no action, so it just closes the dialog. "Yes" leaves without
            // saving.
            CancelCommand = new RelayCommandAsync(async () =>
            {
                if (IsDirty && EditMode)
                {
                    _platformService.ShowConfirm(
                        StringKey.ExitNoSaveHeader,
                        StringKey.ExitNoSaveBody,
                        new PopupDialogButton { Title = StringKey.NoButton, Type = PopupDialogButtonTypes.Positive },
                        new PopupDialogButton { Title = StringKey.YesButton, Type = PopupDialogButtonTypes.Destructive, Action = async () => await GoBack() });
                    return;
                }

                await GoBack();
            });
            AddDayCommand = new RelayCommand<DayOfWeek>(AddDay);
            RemoveDayCommand = new RelayCommand<DayOfWeek>(RemoveDay);
            // Without a resolved appliance, both fan speed limits are sent as 0. RefreshMode is
            // registered to receive the payload that the mode screen returns.
            ShowModeViewCommand = new RelayCommand(() =>
            {
                var payload = new HimalayaModeViewPayload
                {
                    ScheduleMode = ScheduleMode,
                    FanSpeed = FanSpeed,
                    ShowAirQualityLight = ShowAirQualityLight,
                    EditMode = EditMode,
                    MinFanSpeed = Appliance?.MinFanSpeed ?? 0,
                    MaxFanSpeed = Appliance?.MaxFanSpeed ?? 0,
                };
                Navigation.NavigateTo<IEditTaskPurifierModeViewModel>(payload, RefreshMode);
            });

            // _fanSpeed starts at 0, so a new task starts with fan speed 1. Edit mode later
            // overwrites this from the loaded task.
            if (FanSpeed == 0)
            {
                FanSpeed = 1;
            }
        }

        public IPurifierBase Appliance
        {
            get => _appliance;
            private set
            {
                _appliance = value;
                NotifyPropertyChanged(nameof(Appliance));
            }
        }

        /// <summary>
        /// Always false in add mode or before the task has loaded. This also makes
        /// SaveCommandEnabled skip its change check in those states.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                if (!EditMode || _task == null)
                {
                    return false;
                }

                // Any stored work mode other than Manual counts as Smart. ParseLoadedTaskData maps
                // it the same way.
                var himalayaMode = _task.Start?.Properties?.Workmode == PurifierWorkMode.Manual ? PurifierScheduleMode.Manual : PurifierScheduleMode.Smart;
                var days = DateTimeHelper.ParseDays(_task.Start?.WeekDays);

                var isDirty = IsEnabled != _task?.Enabled ||
                              Name.Value != _task?.Name ||
                              ScheduleMode != himalayaMode ||
                              StartTime != DateTimeHelper.ToDateTimeFromCloudString(_task?.Start?.Time) ||
                              EndTime != DateTimeHelper.ToDateTimeFromCloudString(_task?.End?.Time) ||
                              !DateTimeHelper.AreDaysTheSame(Days, days);

                // Fan speed and light are compared only in Manual mode, because a Smart task is
                // always saved with the light on. For example, a loaded Manual task at speed 3
                // becomes dirty when the speed is changed to 4. In Smart mode, the same change
                // leaves it clean.
                if (ScheduleMode == PurifierScheduleMode.Manual)
                {
                    isDirty = isDirty || (FanSpeed != _task.Start?.Properties?.FanSpeed || ShowAirQualityLight != (_task.Start?.Properties?.UILight ?? false));
                }

                return isDirty;
            }
        }

        public bool EditMode
        {
            get => _editMode;
            set
            {
                _editMode = value;
                NotifyPropertyChanged(nameof(EditMode));
            }
        }

        public bool IsSaving
        {
            get => _isSaving;
            set
            {
                _isSaving = value;
                NotifyPropertyChanged(nameof(IsSaving));
            }
        }

        public bool IsDeleting
        {
            get => _isDeleting;
            set
            {
                _isDeleting = value;
                NotifyPropertyChanged(nameof(IsDeleting));
            }
        }

        /// <summary>
        /// This setter has no equality check, so every assignment notifies. Only UpdateTask writes
        /// this value to the cloud. SaveNewTask always stores Enabled = true.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                _isEnabled = value;
                NotifyPropertyChanged(nameof(IsEnabled));
                NotifyPropertyChanged(nameof(SaveCommandEnabled));
                NotifyPropertyChanged(nameof(IsDirty));
            }
        }

        public ValidatableProperty<string> Name
        {
            get => _name;

            // Name is assigned only in the constructor. Later edits go through Name.Value and its
            // listener.
            private set
            {
                // This is a reference comparison, so assigning the same instance again raises no
                // notifications.
                if (value == _name)
                {
                    return;
                }

                _name = value;
                NotifyPropertyChanged(nameof(Name));
                NotifyPropertyChanged(nameof(SaveCommandEnabled));
                NotifyPropertyChanged(nameof(IsDirty));
            }
        }

        public PurifierScheduleMode ScheduleMode
        {
            get => _scheduleMode;
            set
            {
                if (_scheduleMode == value)
                {
                    return;
                }

                _scheduleMode = value;
                NotifyPropertyChanged(nameof(ScheduleMode));
                NotifyPropertyChanged(nameof(ModeValue));
                NotifyPropertyChanged(nameof(IsDirty));
                NotifyPropertyChanged(nameof(SaveCommandEnabled));
            }
        }

        /// <summary>
        /// Manual mode shows the localized manual label followed by the fan speed, for example
        /// "&lt;manual label&gt; - 3". Smart shows only its label, and any other mode value gives
        /// an empty string. This is why the FanSpeed setter also notifies ModeValue.
        /// </summary>
        public string ModeValue
        {
            get
            {
                switch (ScheduleMode)
                {
                    case PurifierScheduleMode.Manual:
                        return $"{_languageService.GetResourceString(StringKey.RemoteManualMode)} - {FanSpeed}";

                    case PurifierScheduleMode.Smart:
                        return _languageService.GetResourceString(StringKey.RemoteSmartMode);
                }

                return string.Empty;
            }
        }

        public bool ShowAirQualityLight
        {
            get => _showAirQualityLight;
            set
            {
                if (_showAirQualityLight == value)
                {
                    return;
                }

                _showAirQualityLight = value;
                NotifyPropertyChanged(nameof(ShowAirQualityLight));
                NotifyPropertyChanged(nameof(IsDirty));
                NotifyPropertyChanged(nameof(SaveCommandEnabled));
            }
        }

        public int FanSpeed
        {
            get => _fanSpeed;
            set
            {
                if (_fanSpeed == value)
                {
                    return;
                }

                _fanSpeed = value;
                NotifyPropertyChanged(nameof(FanSpeed));
                NotifyPropertyChanged(nameof(ModeValue));
                NotifyPropertyChanged(nameof(IsDirty));
                NotifyPropertyChanged(nameof(SaveCommandEnabled));
            }
        }

        /// <summary>
        /// DateTime.MinValue means the time has not been set. SaveCommandEnabled requires both
        /// times to differ from it.
        /// </summary>
        public DateTime StartTime
        {
            get => _startTime;
            set
            {
                if (value != _startTime)
                {
                    _startTime = value;
                    NotifyPropertyChanged(nameof(StartTime));
                    NotifyPropertyChanged(nameof(StartTimeString));
                    NotifyPropertyChanged(nameof(SaveCommandEnabled));
                    NotifyPropertyChanged(nameof(IsDirty));
                }
            }
        }

        public DateTime EndTime
        {
            get => _endTime;
            set
            {
                if (value != _endTime)
                {
                    _endTime = value;
                    NotifyPropertyChanged(nameof(EndTime));
                    NotifyPropertyChanged(nameof(EndTimeString));
                    NotifyPropertyChanged(nameof(SaveCommandEnabled));
                    NotifyPropertyChanged(nameof(IsDirty));
                }
            }
        }

        public List<DayOfWeek> Days { get; }

        /// <summary>
        /// Requires both times set, at least one weekday and a valid name. In edit mode at least
        /// one change is also needed. For example, an edited task with only a new end time is dirty
        /// and can be saved if the other checks hold.
        /// </summary>
        public bool SaveCommandEnabled
        {
            get
            {
                var result = StartTime != DateTime.MinValue && EndTime != DateTime.MinValue && Days.Any() && Name.IsValid;
                if (EditMode)
                    result &= IsDirty;

                return result;
            }
        }

        /// <summary>
        /// These formatted strings are the values sent to the cloud as the trigger times and the
        /// values recorded in analytics.
        /// </summary>
        public string StartTimeString => DateTimeHelper.ToShortTimeCloudString(StartTime);
        public string EndTimeString => DateTimeHelper.ToShortTimeCloudString(EndTime);

        public RelayCommandAsync SaveCommand { get; private set; }
        public RelayCommand DeleteCommand { get; private set; }
        public RelayCommandAsync CancelCommand { get; }
        public RelayCommand<DayOfWeek> AddDayCommand { get; }
        public RelayCommand<DayOfWeek> RemoveDayCommand { get; }
        public RelayCommand ShowModeViewCommand { get; }

        /// <summary>
        /// The add payload is tried first. If neither payload type loads, nothing is initialised.
        /// DeviceModel falls back to the enum default when no purifier appliance is found.
        /// </summary>
        public override async void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);

            var addPayload = LoadPayload<IAddTaskPayload>(payloadId);
            // Add mode makes no cloud call. The task is enabled and starts with the name carried
            // in the payload.
            if (addPayload != null)
            {
                EditMode = false;
                IsEnabled = true;
                _applianceId = addPayload.ApplianceID;
                Appliance = _applianceStateService.GetPurifierAppliance(addPayload.ViewModelInterfaceType, addPayload.ApplianceID);
                Name.Value = addPayload.Name;
                _taskId = string.Empty;
                DeviceModel = ((IApplianceBase)Appliance)?.ModelType ?? default(ApplianceModel);
                return;
            }

            var editPayload = LoadPayload<IEditTaskPayload>(payloadId);
            if (editPayload != null)
            {
                EditMode = true;
                _applianceId = editPayload.ApplianceID;
                Appliance = _applianceStateService.GetPurifierAppliance(editPayload.ViewModelInterfaceType, editPayload.ApplianceID);
                _taskId = editPayload.TaskId;
                DeviceModel = ((IApplianceBase)Appliance)?.ModelType ?? default(ApplianceModel);

                // If the fetch fails, _task stays null. IsDirty then stays false and DeleteTask
                // does nothing.
                ProgressIndication = ViewModelProgressIndication.Show;
                var response = await _cloudTaskService.GetTask<PurifierTask>(_applianceId, _taskId);
                if (!response.Success)
                {
                    ProgressIndication = ViewModelProgressIndication.Failed;
                    return;
                }

                ProgressIndication = ViewModelProgressIndication.Hide;
                _task = response.Data;
                // _task is assigned before parsing, so the IsDirty notifications raised by each
                // setter during parsing already compare against the loaded task.
                ParseLoadedTaskData();
            }
        }

        /// <summary>
        /// Receives the values returned by the mode screen. The setters skip unchanged values, so
        /// only real changes raise notifications.
        /// </summary>
        private void RefreshMode(Guid payloadId)
        {
            var payload = LoadPayload<HimalayaModeViewPayload>(payloadId);
            if (payload == null)
            {
                return;
            }

            ScheduleMode = payload.ScheduleMode;
            FanSpeed = payload.FanSpeed;
            ShowAirQualityLight = payload.ShowAirQualityLight;
        }

        /// <summary>
        /// Duplicates are ignored, so each weekday appears at most once. SaveCommandEnabled reads
        /// IsDirty itself, so this single notification refreshes the save button.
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
            // Removing a weekday that is not in the list leaves it unchanged.
            Days.Remove(weekday);
            NotifyPropertyChanged(nameof(SaveCommandEnabled));
        }

        /// <summary>
        /// Copies the loaded task into the bound properties. A missing fan speed becomes 1 and a
        /// missing light flag becomes false.
        /// </summary>
        private void ParseLoadedTaskData()
        {
            if (!EditMode || _task == null)
            {
                return;
            }

            // The days are appended to the existing list, which is still empty when this runs once
            // after loading.
            Days.AddRange(DateTimeHelper.ParseDays(_task.Start?.WeekDays));
            NotifyPropertyChanged(nameof(Days));

            IsEnabled = _task.Enabled;
            Name.Value = _task.Name;
            StartTime = DateTimeHelper.ToDateTimeFromCloudString(_task.Start?.Time);
            EndTime = DateTimeHelper.ToDateTimeFromCloudString(_task.End?.Time);

            if (_task.Start?.Properties?.Workmode == PurifierWorkMode.Manual)
            {
                ScheduleMode = PurifierScheduleMode.Manual;
            }
            else
            {
                ScheduleMode = PurifierScheduleMode.Smart;
            }

            FanSpeed = _task.Start?.Properties?.FanSpeed ?? 1;
            ShowAirQualityLight = _task.Start?.Properties?.UILight ?? false;
        }

        /// <summary>
        /// IsSaving blocks a second tap while a save is running. The appliance time zone is synced
        /// before the task is written. If that sync fails, nothing is created or updated and an
        /// error message is shown.
        /// </summary>
        private async Task SaveTask()
        {
            if (!SaveCommandEnabled || IsSaving)
            {
                return;
            }

            IsSaving = true; 
            // ConfigureAwait(true) resumes on the captured context, so the bound properties set
            // afterwards change there.
            var timeZoneHandlingResult = await _cloudDomainManagerService.UpdateApplianceTimeZoneIfNeeded(_applianceId).ConfigureAwait(true);
            if (!timeZoneHandlingResult)
            {
                IsSaving = false;
                ShowErrorMessage();
                return;
            }

            bool saveResult;
            if (EditMode)
            {
                saveResult = await UpdateTask();
            }
            else
            {
                saveResult = await SaveNewTask();
            }

            if (!saveResult)
            {
                IsSaving = false;
                ShowErrorMessage();
                return;
            }

            IsSaving = false;
            await GoBack();
        }

        /// <summary>
        /// The start trigger carries the chosen mode, and the end trigger only powers the appliance
        /// off. Both use the same weekday names from DayOfWeek.ToString, such as "Monday". Smart
        /// maps to the Auto work mode and forces the light on. Manual uses ShowAirQualityLight.
        /// FanSpeed is sent in both modes.
        /// </summary>
        private async Task<bool> SaveNewTask()
        {
            var task = new PurifierTask
            {
                Enabled = true,
                Name = Name.Value,
                Start = new TaskTrigger<PurifierTaskProperties>
                {
                    WeekDays = Days.Select(d => d.ToString()).ToList(),
                    Time = StartTimeString,
                    Properties = new PurifierTaskProperties
                    {
                        Workmode = ScheduleMode == PurifierScheduleMode.Smart ? PurifierWorkMode.Auto : PurifierWorkMode.Manual,
                        FanSpeed = FanSpeed,
                        UILight = ScheduleMode == PurifierScheduleMode.Smart ? true : ShowAirQualityLight,
                    },
                },
                End = new TaskTrigger<PurifierTaskProperties>
                {
                    WeekDays = Days.Select(d => d.ToString()).ToList(),
                    Time = EndTimeString,
                    Properties = new PurifierTaskProperties
                    {
                        Workmode = PurifierWorkMode.PowerOff,
                    },
                },
            };

            var response = await _cloudTaskService.CreateTask(_applianceId, task);
            if (!response.Success)
            {
                // On failure only a trace is logged. SaveTask shows the error message to the user.
                _loggerService.LogTrace($"SaveTask: Failed = {response.ErrorResponse?.Message}");
                return false;
            }

            // The analytics event is recorded only after a successful create. Its Days value joins
            // the weekday names with commas, for example "Monday,Friday".
            _analyticsService?.TrackEvent(Event.TaskCreated, new Dictionary<string, string>
            {
                { "Type", "Purifier" },
                { EventProperty.Device, Helper.GetApplianceFriendlyName(DeviceModel) },
                { "Mode", ScheduleMode.ToString() },
                { "Start Time", StartTimeString },
                { "End Time", EndTimeString },
                { "Days", string.Join(",", Days) },
            });

            return true;
        }

        private async Task<bool> UpdateTask()
        {
            // Changes the loaded task in place; after a failed update the loaded values are put
            // back so IsDirty still compares against them.
            var loadedEnabled = _task.Enabled;
            // _task.Start and _task.End are dereferenced directly, so the loaded task must contain
            // both triggers.
            var loadedName = _task.Name;
            var loadedStartWeekDays = _task.Start.WeekDays;
            var loadedStartTime = _task.Start.Time;
            var loadedEndWeekDays = _task.End.WeekDays;
            var loadedEndTime = _task.End.Time;
            var loadedStartProperties = _task.Start.Properties;
            var loadedEndProperties = _task.End.Properties;

            _task.Enabled = IsEnabled;
            _task.Name = Name.Value;
            // Start and End are given separate list instances built from the same selected days.
            _task.Start.WeekDays = Days.Select(d => d.ToString()).ToList();
            _task.Start.Time = StartTimeString;
            _task.End.WeekDays = Days.Select(d => d.ToString()).ToList();
            _task.End.Time = EndTimeString;

            // Uses the same mode mapping as SaveNewTask: Smart becomes Auto with the light forced
            // on.
            _task.Start.Properties = new  PurifierTaskProperties
            {
                Workmode = ScheduleMode == PurifierScheduleMode.Smart ? PurifierWorkMode.Auto : PurifierWorkMode.Manual,
                FanSpeed = FanSpeed,
                UILight = ScheduleMode == PurifierScheduleMode.Smart ? true : ShowAirQualityLight,
            };
            // The end trigger's properties are replaced by a new object that sets only the
            // power-off work mode.
            _task.End.Properties = new  PurifierTaskProperties
            {
                Workmode = PurifierWorkMode.PowerOff,
            };

            // While this request runs, _task already holds the edited values. IsDirty therefore
            // compares against them until the update succeeds or they are restored.
            var response = await _cloudTaskService.UpdateTask(_applianceId, _task);
            if (!response.Success)
            {
                _task.Enabled = loadedEnabled;
                _task.Name = loadedName;
                _task.Start.WeekDays = loadedStartWeekDays;
                _task.Start.Time = loadedStartTime;
                _task.End.WeekDays = loadedEndWeekDays;
                _task.End.Time = loadedEndTime;
                _task.Start.Properties = loadedStartProperties;
                _task.End.Properties = loadedEndProperties;
                // IsDirty and SaveCommandEnabled read _task, so they are re-raised after the
                // restore to re-enable saving.
                NotifyPropertyChanged(nameof(IsDirty));
                NotifyPropertyChanged(nameof(SaveCommandEnabled));
                _loggerService.LogError($"UpdateTask for appliance '{_applianceId}' failed with message '{response.ErrorResponse.Message}'");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletion needs edit mode and a loaded task. The IsDeleting check blocks a second delete
        /// while one is running.
        /// </summary>
        private void DeleteTask()
        {
            if (!EditMode || IsDeleting || _task == null)
            {
                return;
            }

            // The cloud delete runs only after the user picks "Yes". IsDeleting is set during the
            // call, and the view then returns to the task list.
            _platformService.ShowConfirm(
                StringKey.TasksDeleteTask,
                StringKey.TasksDeleteTaskBody,
                PopupDialogButton.Create(PopupDialogButtonTypes.Positive, StringKey.NoButton),
                PopupDialogButton.Create(PopupDialogButtonTypes.Destructive, StringKey.YesButton, async () =>
                {
                    IsDeleting = true;
                    await _cloudTaskService.DeleteTask(_applianceId, _task.Id);
                    IsDeleting = false;
                    GoBack();
                }));
        }

        /// <summary>
        /// Save, cancel and delete all use this to return to the task list.
        /// </summary>
        private async Task GoBack()
        {
            await Navigation.NavigateBack<ITasksViewModel>();
        }
    }
}
