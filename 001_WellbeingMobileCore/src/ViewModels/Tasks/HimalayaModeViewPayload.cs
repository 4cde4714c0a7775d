/*
 * Carries mode settings between the task editor and the mode screen. EditMode and the fan speed
 * limits travel only outward, while the other three values travel both ways.
 */
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.ViewModels.Tasks
{
    public class HimalayaModeViewPayload : IPayload
    {
        public PurifierScheduleMode ScheduleMode { get; set; }
        public int FanSpeed { get; set; }
        public bool ShowAirQualityLight { get; set; }
        public bool EditMode { get; set; }
        public int MinFanSpeed { get; set; }
        public int MaxFanSpeed { get; set; }
    }
}
