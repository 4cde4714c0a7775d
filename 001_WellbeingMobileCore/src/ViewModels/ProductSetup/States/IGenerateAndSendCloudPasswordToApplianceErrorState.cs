namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// Error screen shown when the cloud password could not be sent to the appliance.
    /// </summary>
    [Preserve(AllMembers = true)]
    public interface IGenerateAndSendCloudPasswordToApplianceErrorState : IErrorToUserState
    {
    }
}
