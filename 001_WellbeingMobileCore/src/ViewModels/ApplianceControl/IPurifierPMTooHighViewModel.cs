/*
 * Read-only screen contract: the appliance model and name, header, body and done texts, and a
 * cancel command.
 */
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    public interface IPurifierPMTooHighViewModel : IWellbeingBaseViewModel
    {
        ApplianceModel ApplianceModel { get; }
        string ApplianceName { get; }
        string Header { get; }
        string Body { get; }
        string Done { get; }
        RelayCommand CancelCommand { get; }
    }
}
