/*
 * Current-password check contract: a validatable password, a read-only correctness flag, an async
 * verify command, and a command that navigates to the password change.
 */
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public interface IVerifyCurrentPasswordViewModel : IWellbeingBaseViewModel, ISubViewModel
    {
        ValidatableProperty<string> CurrentPassword { get; }

        bool IsCorrectPassword { get; }

        RelayCommandAsync VerifyPasswordCommand { get; }

        RelayCommand NavigateToChangePasswordCommand { get; }
    }
}
