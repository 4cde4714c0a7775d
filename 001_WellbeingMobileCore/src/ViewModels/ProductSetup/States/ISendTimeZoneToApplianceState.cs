using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// Sends the time zone to the appliance.
    /// </summary>
    [Preserve(AllMembers = true)]
    public interface ISendTimeZoneToApplianceState : IState
    {
    }
}
