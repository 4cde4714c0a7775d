/*
 * Robot clean-zone editor contract. It lists maps, the selected zone clean and whether any zones
 * are selected. It has commands to add, remove or clear zones, plus a return command and an
 * asynchronous cancel.
 */
using System.Collections.Generic;
using System.ComponentModel;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.ViewModels.FloorPlanner;

namespace WellbeingMobile.Core.ViewModels.Tasks
{
    [Preserve(AllMembers = true)]
    public interface IEditTaskRobotCleanViewModel : ISubViewModel, IWellbeingBaseViewModel, IBaseViewModel, INotifyPropertyChanged
    {
        List<MapItem> Maps { get; }
        RobotZoneClean SelectedZoneClean { get; }
        bool CleanZonesSelected { get; }

        RelayCommand<RobotZoneCleanItem> AddCleanZoneCommand { get; }
        RelayCommand<RobotZoneCleanItem> RemoveCleanZoneCommand { get; }
        RelayCommand RemoveAllCleanZoneCommand { get; }

        RelayCommand ReturnCommand { get; }
        RelayCommandAsync CancelCommand { get; }

        /// <summary>
        /// Both methods identify zones by string ID. IsZoneSelected queries one ID, and
        /// UpdateZoneOrders takes the IDs in their intended order.
        /// </summary>
        bool IsZoneSelected(string zoneId);
        void UpdateZoneOrders(List<string> zoneIdsInOrder);
    }
}
