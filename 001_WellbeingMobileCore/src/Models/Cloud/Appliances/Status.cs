/*
 * Robot status, read through StatusEnumConverter. The cleaning, spot cleaning, return and
 * return-for-pitstop states each have a Paused counterpart, and NotSet is zero, the default.
 */
using Newtonsoft.Json;

namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    [JsonConverter(typeof(StatusEnumConverter))]
    public enum Status
    {
        NotSet,
        Cleaning,
        PausedCleaning,
        SpotCleaning,
        PausedSpotCleaning,
        Return,
        PausedReturn,
        ReturnForPitstop,
        PausedReturnForPitstop,
        Charging,
        Sleeping,
        Error,
        Pitstop,
        ManualSteering,
        FWUpgrade
    }
}
