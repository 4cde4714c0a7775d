/*
 * Icon choices for cleaning targets; None is zero, the default value.
 */
namespace WellbeingMobile.Core.Common.Helpers
{
    public enum RobotCleanIconTypes
    {
        None,
        Everywhere,
        Zones,
        Zone1PremiumIcon,
        Zone2ClosedPremiumIcon
    }
}
