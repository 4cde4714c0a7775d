/*
 * Terms step contract: an async command to read the privacy text, and plain next, previous and
 * exit commands.
 */
using MvvmMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public interface IRegisterUserTermsUsaViewModel : IWellbeingBaseViewModel
    {
        RelayCommandAsync ReadPrivacyCommand { get; }

        RelayCommand NextCommand { get; }

        RelayCommand PrevCommand { get; }

        RelayCommand ExitCommand { get; }
    }
}
