/*
 * Registration password step: a validatable password, a server-connection flag, an enabled flag
 * for the async register command, and cancel and previous commands.
 */
using System;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public interface IRegisterUserPasswordViewModel : IWellbeingBaseViewModel, IDisposable
    {
        ValidatableProperty<string> Password { get; }

        bool IsConnectingToServer { get; }

        bool RegisterCommandEnabled { get; }

        RelayCommand CancelCommand { get; }

        RelayCommandAsync RegisterCommand { get; }

        RelayCommand PrevCommand { get; }
    }
}
