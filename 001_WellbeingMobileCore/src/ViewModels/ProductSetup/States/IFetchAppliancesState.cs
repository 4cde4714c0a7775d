using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// Reloads the user's appliances at the end of set-up.
    /// </summary>
    [Preserve(AllMembers = true)]
    public interface IFetchAppliancesState : IState
    {
    }
}
