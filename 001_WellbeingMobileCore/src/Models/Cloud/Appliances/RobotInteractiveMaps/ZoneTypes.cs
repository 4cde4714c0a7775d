/*
 * Zone kinds; Clean is zero and Avoid is one.
 */
namespace WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps
{
    public enum ZoneTypes
    {
        Clean,
        Avoid
    }
}
