/*
 * Setup state exposing the ApplianceModel, a heading, instructions and two button labels. Its
 * shape matches IAskUserToPairApplianceState without the numbered steps.
 */
using System.ComponentModel;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    [Preserve(AllMembers = true)]
    public interface IConnectionToApplianceFailedState : IStateViewModel, INotifyPropertyChanged
    {
        ApplianceModel ApplianceModel { get; }
    
        string Heading { get; }
        string Instructions { get; }
        string NextButtonText { get; }
        string AltNextButtonText { get; }
    }
}
