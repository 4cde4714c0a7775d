using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// Registers the new appliance in the cloud.
    /// </summary>
    [Preserve(AllMembers = true)]
    public interface IAppRegistersApplianceInCloudState : IState
    {
    }
}
