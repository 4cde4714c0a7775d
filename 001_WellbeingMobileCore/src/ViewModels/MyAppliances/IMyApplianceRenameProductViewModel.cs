/*
 * Rename product: a validatable name, a server-connection flag and an async save command.
 */
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels.MyAppliances
{
    public interface IMyApplianceRenameProductViewModel : ISubViewModel
    {
        ValidatableProperty<string> ProductName { get; }
        bool IsConnectingToServer { get; }
        RelayCommandAsync SaveCommand { get; }
    }
}
