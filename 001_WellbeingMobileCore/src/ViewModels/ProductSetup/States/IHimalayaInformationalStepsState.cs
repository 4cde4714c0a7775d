/*
 * Setup state exposing two read-only models: a PurifierModel, brought in through a static using of
 * PurifierBase, and the ApplianceModel.
 */
using System.ComponentModel;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using static WellbeingMobile.Core.ViewModels.ApplianceControl.PurifierBase;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    [Preserve(AllMembers = true)]
    public interface IHimalayaInformationalStepsState : IStateViewModel, INotifyPropertyChanged
    {
        PurifierModel HimalayaModel { get; }
        ApplianceModel ApplianceModel { get; }
    }
}
