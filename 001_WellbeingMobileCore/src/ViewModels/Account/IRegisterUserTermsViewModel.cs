/*
 * Terms step contract: a settable marketing-consent flag; read-only flags for terms, new user and
 * Brazil; two validatable bool acceptance flags; a StringKey company name; and an agree-button
 * flag, along with legal, privacy, exit, agree and previous commands.
 */
using System;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public interface IRegisterUserTermsViewModel : IWellbeingBaseViewModel, IDisposable
    {
        bool AcceptMarketingFlag { get; set; }

        bool HasTCFlag { get; }

        bool IsNewUser { get; }

        bool IsBrazil { get; }

        ValidatableProperty<bool> AcceptApacTCFlag { get; }

        ValidatableProperty<bool> AcceptApacPrivacyPolicyFlag { get; }

        StringKey LocalCompanyName { get; }

        /// <summary>
        /// Read-only, so the enabled state comes from the implementation and cannot be set by the
        /// view.
        /// </summary>
        bool AgreeButtonEnabled { get; }

        RelayCommand ReadLegalCommand { get; }

        RelayCommandAsync ReadPrivacyCommand { get; }

        RelayCommand ExitCommand { get; }

        RelayCommand AgreeCommand { get; }

        RelayCommand PrevCommand { get; }
    }
}
