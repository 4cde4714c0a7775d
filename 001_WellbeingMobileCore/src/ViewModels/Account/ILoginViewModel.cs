/*
 * Login screen contract: validatable email and password inputs, an async login command with its
 * own enabled flag, and plain commands for cancel, forgotten login and developer settings, along
 * with flags for the connecting state and sub-view display.
 */
using System.ComponentModel;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public interface ILoginViewModel : IWellbeingBaseViewModel, INotifyPropertyChanged, ISubViewModel
    {
        ValidatableProperty<string> Email { get; }

        ValidatableProperty<string> Password { get; }

        bool ShowDevMenu { get; }

        bool LoginCommandEnabled { get; }

        RelayCommandAsync LoginCommand { get; }

        RelayCommand CancelCommand { get; }

        RelayCommand ForgotLoginCommand { get; }

        RelayCommand DevSettingsCommand { get; }

        /// <summary>
        /// The only settable member of this contract, since every other member exposes a getter
        /// only.
        /// </summary>
        bool LoginSuccess { get; set; }

        bool IsShowingSubView { get; }

        bool IsConnectingToServer { get; }
    }
}
