/*
 * Per-zone progress in a cleaning session, with the same members in the same order as ZoneState.
 */
namespace WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps
{
    public enum CleaningSessionZoneStatus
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
