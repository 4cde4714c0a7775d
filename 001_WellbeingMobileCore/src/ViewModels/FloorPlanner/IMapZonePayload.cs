/*
 * Bundles a zone's type, category, power mode and name with its interactive map, a power-modes
 * flag, an edit flag and a Done callback. It is disposable.
 */
using MvvmMobile.Core.ViewModel;
using System;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps;

namespace WellbeingMobile.Core.ViewModels.FloorPlanner
{
    public interface IMapZonePayload : IDisposable
    {
        bool HasPowerModes { get; set; }
        InteractiveMap InteractiveMap { get; set; }
        /// <summary>
        /// Type, category and power mode are nullable, so each can stay unset while the other
        /// fields are filled in.
        /// </summary>
        ZoneTypes? Type { get; set; }
        ZoneRoomCategoryTypes? Category { get; set; }
        RobotPowerModes? PowerMode { get; set; }
        string Name { get; set; }
        bool EditMode { get; set; }
        Action Done { get; set; }
    }
}
