using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// Reads the list of Wi-Fi networks again, on the user's request.
    /// </summary>
    [Preserve(AllMembers = true)]
    public interface IRequestRefreshNetworkListFromApplianceState : IState
    {
    }
}
