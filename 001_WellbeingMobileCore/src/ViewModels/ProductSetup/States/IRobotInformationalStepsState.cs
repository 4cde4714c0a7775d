using System.ComponentModel;
using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// Informational steps screen for the robot.
    /// </summary>
    [Preserve(AllMembers = true)]
    public interface IRobotInformationalStepsState : IStateViewModel, INotifyPropertyChanged
    {
    }
}
