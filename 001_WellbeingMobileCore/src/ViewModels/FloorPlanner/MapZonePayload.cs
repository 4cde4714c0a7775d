/*
 * Holds the zone state that the name, mode, change and category panels read and write in turn:
 * zone type, category, power mode, name, edit flag and a Done callback invoked when a step
 * commits. Dispose clears the map, type, category, name, edit flag and callback. It leaves
 * HasPowerModes and PowerMode as they are.
 */
using System;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps;

namespace WellbeingMobile.Core.ViewModels.FloorPlanner
{
    public class MapZonePayload : IMapZonePayload, IDisposable
    {
        public bool HasPowerModes { get; set; }
        public InteractiveMap InteractiveMap { get; set; }
        public ZoneTypes? Type { get; set; }
        public ZoneRoomCategoryTypes? Category { get; set; }
        public RobotPowerModes? PowerMode { get; set; }
        public string Name { get; set; }
        public bool EditMode { get; set; }
        public Action Done { get; set; }

        public void Dispose()
        {
            InteractiveMap = null;
            Type = null;
            Category = null;
            // Name is reset to an empty string, not null, so the name panel treats it as blank and
            // does not pre-fill it.
            Name = string.Empty;
            EditMode = false;
            // Dropping the callback means later Done?.Invoke calls do nothing.
            Done = null;
        }
    }
}
