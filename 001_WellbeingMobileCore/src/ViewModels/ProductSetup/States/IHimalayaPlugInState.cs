using System.ComponentModel;
using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// Plug-in instruction screen for the purifier.
    /// </summary>
    [Preserve(AllMembers = true)]
    public interface IHimalayaPlugInState : IStateViewModel, INotifyPropertyChanged
    {
    }
}
