/*
 * Setup state offering a list of WiFi names, a settable SelectedIndex into that list, a settable
 * ForceListRefresh flag and a read-only purifier flag.
 */
using System.Collections.Generic;
using System.ComponentModel;
using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    [Preserve(AllMembers = true)]
    public interface IAskUserToSelectWiFiFromListState : IStateViewModel, INotifyPropertyChanged
    {
        bool IsPurifier { get; }
        List<string> ApplianceWiFis { get; }
        int SelectedIndex { get; set; }
        bool ForceListRefresh { get; set; }
    }
}
