/*
 * Setup state for entering an appliance ID through a ValidatableProperty<string>. Read-only flags
 * report whether the ID is correct and whether the certificate and hash are valid;
 * GoToAltRightState and IsLoading are settable.
 */
using System.ComponentModel;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    [Preserve(AllMembers = true)]
    public interface IGetProductIdState : IStateViewModel, INotifyPropertyChanged
    {
        bool GoToAltRightState { get; set; }
        ValidatableProperty<string> ApplianceIdValidatableProperty { get; }
        bool ApplianceIdCorrect { get; }
        bool IsLoading { get; set; }
        bool IsApplianceCertAndHashValid { get; }
    }
}
