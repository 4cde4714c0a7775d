namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// Error screen shown when the Wi-Fi name and password could not be sent to the appliance.
    /// </summary>
    [Preserve(AllMembers = true)]
    public interface ISendWiFiInfoToApplianceErrorState : IErrorToUserState
    {
    }
}
