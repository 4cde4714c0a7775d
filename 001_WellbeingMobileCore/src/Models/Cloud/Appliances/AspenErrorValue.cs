/*
 * Text states for an error: active, was active, or not active.
 */
namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public static class AspenErrorValue
    {
        public const string Active = "active";
        public const string WasActive = "was active";
        public const string NotActive = "not active";
    }
}
