/*
 * Setup state exposing a read-only WiFi name and a settable ValidatableProperty<string> password,
 * whose property object itself can be replaced. It also has a next-enabled flag and a settable
 * IsLoading.
 */
using System.ComponentModel;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    [Preserve(AllMembers = true)]
    public interface IAskUserForWiFiPasswordState : IStateViewModel, INotifyPropertyChanged
    {
        string WiFiName { get; }
        ValidatableProperty<string> WiFiPassword { get; set; }
        bool GoToNextCommandEnabled { get; }
        bool IsLoading { get; set; }
    }
}
