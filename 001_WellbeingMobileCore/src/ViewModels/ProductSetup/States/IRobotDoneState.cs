/*
 * Setup state with read-only heading, instructions and button title strings, and IsLoading as its
 * one settable member.
 */
using System.ComponentModel;
using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    [Preserve(AllMembers = true)]
    public interface IRobotDoneState: IStateViewModel, INotifyPropertyChanged
    {
        bool IsLoading { get; set; }
        string Heading { get;}
        string Instructions { get; }
        string ButtonTitle { get; }
    }
}
