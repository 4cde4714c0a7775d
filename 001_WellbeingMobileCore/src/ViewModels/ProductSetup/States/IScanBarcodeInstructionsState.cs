/*
 * Setup state with only a read-only IsHimalaya flag and a settable IsLoading flag.
 */
using System.ComponentModel;
using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    [Preserve(AllMembers = true)]
    public interface IScanBarcodeInstructionsState : IStateViewModel, INotifyPropertyChanged
    {
        bool IsHimalaya { get; }
        bool IsLoading { get; set; }
    }
}
