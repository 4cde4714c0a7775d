namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// Error screen shown when the Wi-Fi network list could not be read from the appliance.
    /// </summary>
    [Preserve(AllMembers = true)]
    public interface IRequestNetworkListFromApplianceErrorState : IErrorToUserState
    {
    }
}
