/*
 * Setup state exposing a purifier flag, the appliance SSID, an IHandlePermissions service and a
 * StringKey button title, all read-only.
 */
using System.ComponentModel;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    [Preserve(AllMembers = true)]
    public interface IInformUserConnectingToApplianceState : IStateViewModel, INotifyPropertyChanged
    {
        bool IsPurifier { get; }
        string ApplianceSSID { get; }
        IHandlePermissions HandlePermissions { get; }
        StringKey ButtonTitle { get; }
    }
}
