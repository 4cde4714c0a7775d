using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// Sends the local password to the appliance.
    /// </summary>
    [Preserve(AllMembers = true)]
    public interface ISendLocalAppliancePasswordState : IState
    {
    }
}
