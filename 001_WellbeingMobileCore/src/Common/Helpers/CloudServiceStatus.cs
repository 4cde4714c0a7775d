/*
 * Result type of GetCloudServiceStatus; Unkown is value zero, the enum default.
 */
namespace WellbeingMobile.Core.Common.Helpers
{
    public enum CloudServiceStatus
    {
        Unkown,
        Available,
        UnavailableWithInternet,
        UnavailableWithNoInternet,
        Degraded
    }
}
