/*
 * Navigation payload carrying the appliance name and its ApplianceModel, the same two values the
 * PM-too-high view model exposes.
 */
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    public interface IPurifierPMTooHighPayload : IPayload
    {
        string ApplianceName { get; set; }
        ApplianceModel Model { get; set; }
    }
}
