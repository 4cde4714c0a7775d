/*
 * Setup state exposing a read-only purifier flag and appliance SSID, with IsLoading as its only
 * settable member.
 */
using System.ComponentModel;
using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    [Preserve(AllMembers = true)]
    public interface IConnectionToApplianceSuccessfulState : IStateViewModel, INotifyPropertyChanged
    {
        bool IsPurifier { get; }
        string ApplianceSSID { get; }
        bool IsLoading { get; set; }
    }
}
