/*
 * Session message kinds, including an error and its removal.
 */
namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public enum CleaningSessionMessageType
    {
        Unknown,
        Normal,
        Error,
        ErrorRemoved
    }
}
