/*
 * Registration locale step: heading and description given as StringKey values, a settable country,
 * validity and logged-in flags, and commands that cancel, open the locale change, or move to the
 * next step; implementations are disposable.
 */
using System;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Account;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public interface IRegisterUserLocaleViewModel : IWellbeingBaseViewModel, IDisposable
    {
        StringKey HeadingKey { get; }

        StringKey DescriptionKey { get; }

        Country SelectedCountry { get; set; }

        bool IsValid { get; }

        bool IsUserLoggedIn { get; }

        RelayCommand CancelCommand { get; }

        RelayCommand NavigateToChangeLocaleCommand { get; }

        RelayCommand NextCommand { get; }
    }
}
