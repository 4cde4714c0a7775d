/*
 * Setup state exposing the ApplianceModel and read-only text: a heading, three numbered
 * instruction steps, general instructions, and two button labels, NextButtonText and
 * AltNextButtonText.
 */
using System.ComponentModel;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    [Preserve(AllMembers = true)]
    public interface IAskUserToPairApplianceState : IStateViewModel, INotifyPropertyChanged
    {
        ApplianceModel ApplianceModel { get; }
        string Heading { get; }
        string InstructionStep1 { get; }
        string InstructionStep2 { get; }
        string InstructionStep3 { get; }
        string InstructionGeneral { get; }
        string NextButtonText { get; }
        string AltNextButtonText { get; }
    }
}
