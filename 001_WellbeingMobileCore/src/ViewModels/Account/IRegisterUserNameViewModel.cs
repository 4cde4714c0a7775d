/*
 * Registration name step: a validatable name, standalone and next-button flags, and cancel, next
 * and previous commands; implementations are disposable.
 */
using System;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public interface IRegisterUserNameViewModel : IWellbeingBaseViewModel, IDisposable
    {
        ValidatableProperty<string> Name { get; }

        bool IsStandalone { get; }

        bool NextButtonEnabled { get; }

        /// <summary>
        /// Takes an untyped object argument, as does NavigateCommand below.
        /// </summary>
        RelayCommandAsync<object> UpdateNameAsyncCommand { get; }

        RelayCommand<object> NavigateCommand { get; }

        RelayCommand CancelCommand { get; }

        RelayCommand NextCommand { get; }

        RelayCommand PrevCommand { get; }
    }
}
