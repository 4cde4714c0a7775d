/*
 * Carries the robot's appliance id plus the persistent map's id, optional name and entry point
 * into the mapping-completed screen.
 */
using WellbeingMobile.Core.Models.Appliances;

namespace WellbeingMobile.Core.ViewModels.FloorPlanner
{
    public class RobotMappingCompletedPayload : ApplianceIdPayload
    {
        public string PersistentMapId { get; set; }

        public string PersistentMapName { get; set; }

        public RobotMappingCompleteEntryPointTypes EntryPoint { get; set; }
    }
}
