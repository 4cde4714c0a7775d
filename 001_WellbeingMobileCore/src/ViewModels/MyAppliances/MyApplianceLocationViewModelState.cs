/*
 * Lists location states; Unknown is first and zero-valued, so an unset field holds it by default.
 */
namespace WellbeingMobile.Core.ViewModels.MyAppliances
{
    [Preserve(AllMembers = true)]
    public enum MyApplianceLocationViewModelState
    {
        Unknown,
        DeviceLocationUnkown,
        AirMonitoringStationLocationUnkown,
        AirMonitoringStationServiceUnavailable,
        LocationsAreKnown,
    }
}
