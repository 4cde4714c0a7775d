/*
 * Same members and order as CleaningSessionZoneStatus, so the numeric values line up.
 */
namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public enum ZoneState
    {
        Unknown,
        GozoneStatusUndefined,
        Idle,
        Approaching,
        Started,
        Finished,
        Aborted,
        Terminated
    }
}
