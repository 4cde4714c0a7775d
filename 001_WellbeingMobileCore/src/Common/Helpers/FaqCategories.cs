namespace WellbeingMobile.Core.Common.Helpers
{
    /// <summary>
    /// FAQ section identifiers passed to NavigateToFaq.
    /// </summary>
    public static class FaqCategories
    {
        /// <summary>
        /// Wi-Fi connection help; the robot's "Learn more" for an unavailable appliance opens the same section.
        /// </summary>
        public const int WifiConnection = 3;
    }
}
