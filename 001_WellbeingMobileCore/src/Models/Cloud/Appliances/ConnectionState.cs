/*
 * Connection states; Unknown is zero, so it is the default.
 */
namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public enum ConnectionState
    {
        Unknown,
        Disconnected,
        Connected
    }
}
