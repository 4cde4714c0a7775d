using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// Checks whether the appliance already has a name.
    /// </summary>
    [Preserve(AllMembers = true)]
    public interface ICheckForExistingApplianceNameState : IState
    {
    }
}
