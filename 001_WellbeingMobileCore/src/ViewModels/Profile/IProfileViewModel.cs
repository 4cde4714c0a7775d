/*
 * Profile screen contract with six RelayCommands, for profile, voice assistant, settings, web
 * shop, email and FAQ. It also has three read-only flags matching the web shop, email and voice
 * assistant entries.
 */
using System.ComponentModel;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;

namespace WellbeingMobile.Core.ViewModels.Profile
{
    [Preserve(AllMembers = true)]
    public interface IProfileViewModel : ISubViewModel, IWellbeingBaseViewModel, IBaseViewModel, INotifyPropertyChanged
    {
        RelayCommand ProfileCommand { get; }
        RelayCommand VoiceAssistantCommand { get; }
        RelayCommand SettingsCommand { get; }
        RelayCommand WebShopCommand { get; }
        RelayCommand EmailUsCommand { get; }
        RelayCommand FaqCommand { get; }
        bool WebShopLinkEnabled { get; }
        bool EmailUsEnabled { get; }
        bool VoiceAssistantEnabled { get; }
    }
}
