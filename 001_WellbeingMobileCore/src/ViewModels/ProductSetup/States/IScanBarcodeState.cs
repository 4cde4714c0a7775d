/*
 * Setup state with a heading, instructions, a settable ApplianceIdStr and validity flags. It also
 * declares two methods that callers invoke directly: an async IsCertificateAndHashValid returning
 * Task<bool>, and ResetData.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    [Preserve(AllMembers = true)]
    public interface IScanBarcodeState : IStateViewModel, INotifyPropertyChanged
    {
        string Heading { get; }
        string Instructions { get; }
        string ApplianceIdStr { get; set; }
        IHandlePermissions HandlePermissions { get; }
        bool IsValidID { get; }
        bool GoToAltRightState { get; set; }
        Task<bool> IsCertificateAndHashValid();
        void ResetData();
    }
}
