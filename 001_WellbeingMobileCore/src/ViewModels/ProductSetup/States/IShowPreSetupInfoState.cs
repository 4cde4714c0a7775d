/*
 * Setup state exposing the ApplianceModel, heading, instructions and next-button title as
 * read-only, with IsLoading the only settable member.
 */
using System.ComponentModel;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    [Preserve(AllMembers = true)]
    public interface IShowPreSetupInfoState : IStateViewModel, INotifyPropertyChanged
    {
        ApplianceModel ApplianceModel { get; }
        bool IsLoading { get; set; }
        string Heading { get; }
        string Instructions { get; }
        string NextButtonTitle { get; }
    }
}
