/*
 * Setup state exposing an IsPureA9 flag with a title and instructions, all read-only.
 */
using System.ComponentModel;
using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    [Preserve(AllMembers = true)]
    public interface IConfirmPairingModeState : IStateViewModel, INotifyPropertyChanged
    {
        bool IsPureA9 { get; }
        string Title { get; }
        string Instructions { get; }
    }
}
