/*
 * Capability bit flags; InteractiveMap | EcoMode is 2 + 8 = 10, and None means no capability.
 */
using System;

namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    [Flags]
    public enum RobotCapabilityTypes
    {
        None = 0,
        DisabledAvoidZones = 1,
        InteractiveMap = 2,
        PowerLevels = 4,
        EcoMode = 8,
        MultipleScheduledCleaningsPerDay = 16
    }
}
