/*
 * Declares the account screen's contract: read-only profile values (name, email, country and
 * advertising-mail consent) for binding, plus commands that open the edit screens, log out, delete
 * the account, or update the consent with a bool argument.
 */
using MvvmMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public interface IAccountViewModel : IWellbeingBaseViewModel, ISubViewModel
    {
        bool IsInitialized { get; }

        string UserName { get; }

        string UserEmail { get; }

        string CountryName { get; }

        bool AcceptAdvertisingMail { get; }

        RelayCommand NavigateToChangeNameCommand { get; }

        RelayCommand NavigateToVerifyCurrentPasswordCommand { get; }

        RelayCommand NavigateToChangeLocaleCommand { get; }

        RelayCommand LogOutCommand { get; }

        RelayCommand DeleteAccountCommand { get; }

        RelayCommandAsync<bool> UpdateAdvertisingMailConsentCommand { get; }
    }
}
