/*
 * Cookie step contract: an async command to read the cookie policy, and plain next, previous and
 * exit commands.
 */
using MvvmMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public interface IRegisterUserCookiesBrazilViewModel : IWellbeingBaseViewModel
    {
        RelayCommandAsync ReadCookiePolicyCommand { get; }

        RelayCommand NextCommand { get; }

        RelayCommand PrevCommand { get; }

        RelayCommand ExitCommand { get; }
    }
}
