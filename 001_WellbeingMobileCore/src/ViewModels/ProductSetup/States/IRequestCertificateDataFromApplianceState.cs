using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// Reads the certificate data from the appliance.
    /// </summary>
    [Preserve(AllMembers = true)]
    public interface IRequestCertificateDataFromApplianceState : IState
    {
    }
}
