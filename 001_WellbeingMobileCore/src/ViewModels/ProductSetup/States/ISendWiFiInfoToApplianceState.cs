using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// Sends the home Wi-Fi name and password to the appliance.
    /// </summary>
    [Preserve(AllMembers = true)]
    public interface ISendWiFiInfoToApplianceState : IState
    {
    }
}
