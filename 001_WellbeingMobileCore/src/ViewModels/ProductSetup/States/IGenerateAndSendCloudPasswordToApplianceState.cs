using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// Makes the cloud password and sends it to the appliance.
    /// </summary>
    [Preserve(AllMembers = true)]
    public interface IGenerateAndSendCloudPasswordToApplianceState : IState
    {
    }
}
