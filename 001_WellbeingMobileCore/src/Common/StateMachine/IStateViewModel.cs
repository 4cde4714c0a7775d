/*
 * Joins a state machine step with the view-model contracts. It adds settable flags for moving to
 * the next, alternative next or previous state, for exit, and for enabling commands.
 */
using System.ComponentModel;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.ViewModels;

namespace WellbeingMobile.Core.Common.StateMachine
{
    public interface IStateViewModel : IState, ISubViewModel, IWellbeingBaseViewModel, IBaseViewModel, INotifyPropertyChanged
    {
        bool GoToNextState { get; set; }

        bool GoToAltNextState { get; set; }

        bool GoToPreviousState { get; set; }

        bool ExitSetup { get; set; }

        bool CommandsEnabled { get; set; }
    }
}
