/*
 * Lists map items, with an async command that receives the map to show.
 */
using MvvmMobile.Core.Common;
using System.Collections.Generic;

namespace WellbeingMobile.Core.ViewModels.FloorPlanner
{
    public interface IMapListViewModel : ISubViewModel
    {
        List<MapItem> Maps { get; }
        RelayCommandAsync<MapItem> ShowMapCommand { get; }
    }
}
