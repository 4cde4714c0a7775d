namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// Shared parts of the set-up states' friendly names.
    /// </summary>
    public static class L10NConstants
    {
        public const string Onboarding = "Onboarding";
    }
}
