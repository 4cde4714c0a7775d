/*
 * Setup state with read-only Title, Instructions and ButtonTitle and an IsBusy flag. Its text
 * members are plain strings rather than StringKey values.
 */
using System.ComponentModel;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    [Preserve(AllMembers = true)]
    public interface IAskUserToSwitchToInternetState : IStateViewModel, INotifyPropertyChanged
    {
        string Title { get; }
        string Instructions { get; }
        string ButtonTitle { get; }
        bool IsBusy { get; }
    }
}
