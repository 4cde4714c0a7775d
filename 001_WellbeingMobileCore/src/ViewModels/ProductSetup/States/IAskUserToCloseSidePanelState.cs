/*
 * Setup state whose Title and ButtonTitle are StringKey values rather than strings, alongside
 * read-only IsPureA9 and IsLoading flags.
 */
using System.ComponentModel;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    [Preserve(AllMembers = true)]
    public interface IAskUserToCloseSidePanelState : IStateViewModel, INotifyPropertyChanged
    {
        bool IsPureA9 { get; }
        StringKey Title { get; }
        StringKey ButtonTitle { get; }
        bool IsLoading { get; }
    }
}
