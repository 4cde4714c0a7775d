/*
 * Setup state with three read-only strings: a heading, instructions and a start-over button title.
 * It declares no commands or flags of its own.
 */
using System.ComponentModel;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    [Preserve(AllMembers = true)]
    public interface IAskUserToResetRobotState : IStateViewModel, INotifyPropertyChanged
    {
        string Heading { get; }
        string Instructions { get; }
        string StartOverButtonTitle { get; }
    }
}
