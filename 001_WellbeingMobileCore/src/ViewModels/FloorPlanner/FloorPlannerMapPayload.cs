/*
 * Navigation payload that adds a persistent interactive map to the inherited appliance id for
 * floor planner screens.
 */
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps;

namespace WellbeingMobile.Core.ViewModels.FloorPlanner
{
    public class FloorPlannerMapPayload : ApplianceIdPayload
    {
        public InteractiveMap PersistentMap { get; set; }
    }
}
