/*
 * Setup state exposing a Loaded flag, a heading, instructions and three button titles.
 * OpenWifiSettings is the only settable member, a bool separate from its button title.
 */
using System.ComponentModel;
using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    [Preserve(AllMembers = true)]
    public interface IAskUserToSwitchNetworkState : IStateViewModel, INotifyPropertyChanged
    {
        bool Loaded { get; }
        string Heading { get; }
        string Instructions { get; }
        string OpenWifiSettingsButtonTitle { get; }
        string TryAgainButtonTitle { get; }
        string WiFiIsNotShownButtonTitle { get; }
        bool OpenWifiSettings { get; set; }
    }
}
