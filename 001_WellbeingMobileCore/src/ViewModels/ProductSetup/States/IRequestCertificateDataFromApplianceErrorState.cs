namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// Error screen shown when the certificate data could not be read from the appliance.
    /// </summary>
    [Preserve(AllMembers = true)]
    public interface IRequestCertificateDataFromApplianceErrorState : IErrorToUserState
    {
    }
}
