using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// Waits until the phone is back on the internet after the set-up network.
    /// </summary>
    [Preserve(AllMembers = true)]
    public interface IAppReconnectsToInternetState : IState
    {
    }
}
