/*
 * Name-editing contract: a validatable user name bound to input, and an async command that saves
 * the changes.
 */
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public interface IChangeNameViewModel : IWellbeingBaseViewModel, ISubViewModel
    {
        ValidatableProperty<string> UserName { get; }

        RelayCommandAsync SaveChangesCommand { get; }
    }
}
