using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// Ends the local connection to the appliance.
    /// </summary>
    [Preserve(AllMembers = true)]
    public interface IDisconnectFromApplianceState : IState
    {
    }
}
