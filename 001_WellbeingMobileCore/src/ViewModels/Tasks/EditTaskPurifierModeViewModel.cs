/*
 * Backs the screen that edits a purifier task's schedule mode, fan speed and air-quality light on
 * their own. InitWithPayload copies these values and the fan speed limits from a
 * HimalayaModeViewPayload. ReturnCommand sends the current three values back in a new payload.
 * CancelCommand returns to the task list without sending any values back.
 */
using System;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Navigation;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.Tasks
{
    public class EditTaskPurifierModeViewModel : WellbeingBaseViewModel, IEditTaskPurifierModeViewModel
    {
        private readonly IAppDataService _appDataService;

        private PurifierScheduleMode _scheduleMode;

        private int _fanSpeed;

        private bool _showAirQualityLight;


        public EditTaskPurifierModeViewModel(IWellbeingNavigation navigation, IAppDataService appDataService)
            : base(navigation)
        {
            _appDataService = appDataService;
            // A fresh payload is built from the current property values each time. EditMode,
            // MinFanSpeed and MaxFanSpeed are left unset, so they go back as false and 0.
            ReturnCommand = new RelayCommand(() =>
            {
                NavigateBack(new HimalayaModeViewPayload
                {
                    ScheduleMode = ScheduleMode,
                    FanSpeed = FanSpeed,
                    ShowAirQualityLight = ShowAirQualityLight,
                });
            });

            // No payload is passed here, so none of the values changed on this screen are sent
            // back.
            CancelCommand = new RelayCommandAsync(async () => { await navigation.NavigateBack<ITasksViewModel>(); });
        }

        public RelayCommand ReturnCommand { get; }
        public RelayCommandAsync CancelCommand { get; }

        public PurifierScheduleMode ScheduleMode
        {
            get => _scheduleMode;
            set
            {
                _scheduleMode = value;
                NotifyPropertyChanged(nameof(ScheduleMode));
            }
        }

        public int FanSpeed
        {
            get => _fanSpeed;
            set
            {
                _fanSpeed = value;
                NotifyPropertyChanged(nameof(FanSpeed));
            }
        }

        /// <summary>
        /// The limits come only from the incoming payload and are exposed for binding. The FanSpeed
        /// setter does not check them.
        /// </summary>
        public int MinFanSpeed { get; private set; }
        public int MaxFanSpeed { get; private set; }

        public bool ShowAirQualityLight
        {
            get => _showAirQualityLight;
            set
            {
                _showAirQualityLight = value;
                NotifyPropertyChanged(nameof(ShowAirQualityLight));
            }
        }

        /// <summary>
        /// If no payload can be loaded, every property keeps its default value.
        /// </summary>
        public override void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);

            var payload = LoadPayload<HimalayaModeViewPayload>(payloadId);
            if (payload == null)
            {
                return;
            }

            // These setters have no equality check, so each assignment raises its change
            // notification.
            ScheduleMode = payload.ScheduleMode;
            FanSpeed = payload.FanSpeed;
            ShowAirQualityLight = payload.ShowAirQualityLight;
            MinFanSpeed = payload.MinFanSpeed;
            MaxFanSpeed = payload.MaxFanSpeed;
        }
    }
}
