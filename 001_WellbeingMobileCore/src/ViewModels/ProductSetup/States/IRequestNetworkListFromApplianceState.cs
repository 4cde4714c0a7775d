using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// Reads the list of Wi-Fi networks the appliance sees.
    /// </summary>
    [Preserve(AllMembers = true)]
    public interface IRequestNetworkListFromApplianceState : IState
    {
    }
}
