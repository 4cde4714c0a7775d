/*
 * Session change kinds, update or delete; Unknown is zero.
 */
namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public enum CleaningSessionAction
    {
        Unknown,
        Update,
        Delete
    }
}
