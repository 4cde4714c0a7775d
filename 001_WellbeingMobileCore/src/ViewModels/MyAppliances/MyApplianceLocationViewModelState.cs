namespace WellbeingMobile.Core.ViewModels.MyAppliances
{
    /// <summary>
    /// Unknown comes first, so it is the default value of an unset field.
    /// </summary>
    [Preserve(AllMembers = true)]
    public enum MyApplianceLocationViewModelState
    {
        Unknown,
        DeviceLocationUnkown,
        AirMonitoringStationLocationUnkown,
        AirMonitoringStationServiceUnavailable,
        LocationsAreKnown,
        DeviceLocationAndNoStation,
        DeviceLocationAndSingleStation,
        DeviceLocationOrMultipleStations,
        VALID_ADDRESS_KNOWN_DISTANCE,
        VALID_ADDRESS_NO_MONITORING_STATIONS,
        VALID_ADDRESS_UNKNOWN_DISTANCE
    }
}
