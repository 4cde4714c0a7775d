/*
 * Robot mode editor contract: a list of RobotModeItem choices, a settable SelectedMode of type
 * WellbeingRobotPowerModes, read-only adaptive cleaning and power level flags, and the ordered
 * zones list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.ViewModels.Tasks
{
    [Preserve(AllMembers = true)]
    public interface IEditTaskRobotModeViewModel : ISubViewModel, IWellbeingBaseViewModel, IBaseViewModel, INotifyPropertyChanged
    {
        List<RobotModeItem> Items { get; }
        /// <summary>
        /// SelectedMode is the only settable member; ReturnCommand is synchronous and CancelCommand
        /// asynchronous.
        /// </summary>
        WellbeingRobotPowerModes SelectedMode { get; set; }
        bool IsAdaptiveCleaningEnabled { get; }
        List<RobotOrderedZone> Zones { get; }
        bool HasPowerLevels { get; }

        RelayCommand ReturnCommand { get; }
        RelayCommandAsync CancelCommand { get; }
    }
}
