/*
 * Password-reset contract: a validatable email, settable connecting and success flags, an enabled
 * flag for the async reset command, and cancel and back commands.
 */
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public interface IResetPasswordViewModel : IWellbeingBaseViewModel
    {
        ValidatableProperty<string> Email { get; }

        bool IsConnectingToServer { get; set; }

        bool ResetPasswordCommandEnabled { get; }

        RelayCommandAsync ResetPasswordCommand { get; }

        RelayCommand CancelCommand { get; }

        RelayCommand BackCommand { get; }

        bool ResetPasswordSuccess { get; set; }
    }
}
