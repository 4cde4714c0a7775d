/*
 * Registration email step: email and confirmation as validatable properties, each with its own
 * error string, a flag for the next button, and cancel, next and previous commands;
 * implementations are disposable.
 */
using System;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public interface IRegisterUserEmailViewModel : IWellbeingBaseViewModel, IDisposable
    {
        ValidatableProperty<string> Email { get; }

        ValidatableProperty<string> EmailConfirm { get; }

        string EmailErrorString { get; }

        string EmailConfirmErrorString { get; }

        bool NextButtonEnabled { get; }

        RelayCommand CancelCommand { get; }

        RelayCommand NextCommand { get; }

        RelayCommand PrevCommand { get; }
    }
}
