/*
 * Purifier mode editor contract with a settable schedule mode, fan speed and air quality light
 * flag. Read-only MinFanSpeed and MaxFanSpeed sit alongside the settable FanSpeed.
 */
using System.ComponentModel;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.ViewModels.Tasks
{
    [Preserve(AllMembers = true)]
    public interface IEditTaskPurifierModeViewModel : ISubViewModel, IWellbeingBaseViewModel, IBaseViewModel, INotifyPropertyChanged
    {
        PurifierScheduleMode ScheduleMode { get; set; }
        int FanSpeed { get; set; }
        int MinFanSpeed { get; }
        int MaxFanSpeed { get; }
        bool ShowAirQualityLight { get; set; }

        /// <summary>
        /// ReturnCommand is synchronous, while CancelCommand is asynchronous.
        /// </summary>
        RelayCommand ReturnCommand { get; }
        RelayCommandAsync CancelCommand { get; }
    }
}
