/*
 * Setup state exposing the appliance name as a ValidatableProperty<string>. A placeholder, a
 * next-enabled flag and a purifier flag are read-only; IsLoading is the only member with a setter.
 */
using System.ComponentModel;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    [Preserve(AllMembers = true)]
    public interface IAskUserForApplianceNameState : IStateViewModel, INotifyPropertyChanged
    {
        ValidatableProperty<string> ApplianceName { get; }
        bool GoToNextCommandEnabled { get; }
        string ApplianceNamePlaceholder { get; }
        bool IsPurifier { get; }
        bool IsLoading { get; set; }
    }
}
