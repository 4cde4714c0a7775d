/*
 * Data privacy screen contract with a synchronous DeleteAccountCommand and an asynchronous
 * RelayCommandAsync for the privacy link.
 */
using System.ComponentModel;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;

namespace WellbeingMobile.Core.ViewModels.Settings
{
    [Preserve(AllMembers = true)]
    public interface IDataPrivacyViewModel : ISubViewModel, IWellbeingBaseViewModel, IBaseViewModel, INotifyPropertyChanged
    {
        RelayCommand DeleteAccountCommand { get; }
        RelayCommandAsync DataPrivacyLinkCommand { get; }
    }
}
