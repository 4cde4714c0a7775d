/*
 * Holds the string keys of three beta features as public static fields that are not readonly.
 */
namespace WellbeingMobile.Core.Services
{
    public static class AvailableFeatures
    {
        public static string WellbeingRvcBeta = "wellbeingRvcBeta";
        public static string WellbeingEmailUsBeta = "wellbeingEmailUsBeta";
        public static string WellbeingGoogleHomeBeta = "wellbeingGooglehHomeBeta";
    }
}
