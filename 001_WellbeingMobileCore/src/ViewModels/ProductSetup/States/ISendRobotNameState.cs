using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// Sends the chosen name to the robot.
    /// </summary>
    [Preserve(AllMembers = true)]
    public interface ISendRobotNameState : IState
    {
    }
}
