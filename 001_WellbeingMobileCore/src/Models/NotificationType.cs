/*
 * Notification kinds, covering severity, invalid input, and internet connected or lost.
 */
namespace WellbeingMobile.Core.Models
{
    public enum NotificationType
    {
        Notification,
        Warning,
        Error,
        InvalidProperty,
        InternetConnected,
        NoInternet,
        ErrorExternal
    }
}
