/*
 * Zone kinds in a session: clean, avoid, invalid or unknown.
 */
namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public enum CleaningSessionZoneType
    {
        Unknown,
        CleanZone,
        AvoidZone,
        InvalidZone
    }
}
