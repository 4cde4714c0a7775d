/*
 * Setup state exposing the permissions service, a purifier flag and an OpenSettingsCommand. It is
 * the only state interface here that declares its own RelayCommand.
 */
using System.ComponentModel;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    [Preserve(AllMembers = true)]
    public interface IScanBarcodeCameraDisabledState : IStateViewModel, INotifyPropertyChanged
    {
        IHandlePermissions HandlePermissions { get; }
        bool IsPurifier { get; }
        RelayCommand OpenSettingsCommand { get; }
    }
}
