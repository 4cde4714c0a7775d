/*
 * Exposes the current state as a Type, whether the machine is running, and an async ExecuteState.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using MvvmMobile.Core.ViewModel;

namespace WellbeingMobile.Core.ViewModels.ProductSetup
{
    [Preserve(AllMembers = true)]
    public interface IStateMachineViewModel : IWellbeingBaseViewModel, IBaseViewModel, INotifyPropertyChanged
    {
        Type CurrentState { get; }
        bool IsRunning { get; }
        /// <summary>
        /// Both parameters are optional, defaulting to no listener and to not exiting.
        /// </summary>
        Task ExecuteState(Action aStateChangeListener = null, bool exitStateMachine = false);
        void GetLocationInvoke();
    }
}
