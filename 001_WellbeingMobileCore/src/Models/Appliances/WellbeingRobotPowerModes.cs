/*
 * NotSet is -1, so default(WellbeingRobotPowerModes), being zero, is Adaptive.
 */
namespace WellbeingMobile.Core.Models.Appliances
{
    public enum WellbeingRobotPowerModes
    {
        NotSet = -1,
        Adaptive = 0,
        Eco = 1,
        Regular = 2,
        Power = 3
    }
}
