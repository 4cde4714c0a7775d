/*
 * Password-change contract: a validatable new password, a plain settable confirmation string, a
 * read-only status flag for each of the two fields, and an async save command.
 */
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public interface IChangePasswordViewModel : IWellbeingBaseViewModel, ISubViewModel
    {
        ValidatableProperty<string> NewPassword { get; }

        string NewPasswordConfirmed { get; set; }

        bool IsNewPasswordOkStatus { get; }

        bool IsNewPasswordConfirmedOkStatus { get; }

        RelayCommandAsync SaveChangesCommand { get; }
    }
}
