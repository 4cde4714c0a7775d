/*
 * Lists zone change items, with a cancel command and a command that receives the selected item.
 */
using System.Collections.Generic;
using MvvmMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels.FloorPlanner
{
    public interface IMapZoneChangeViewModel : ISubViewModel
    {
        List<MapZoneChangeItem> Items { get; }

        RelayCommand CancelCommand { get; }
        RelayCommand<MapZoneChangeItem> SelectItemCommand { get; }
    }
}
