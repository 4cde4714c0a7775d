/*
 * Exposes a list of assistant command strings, a GoogleHomeCommand and a back command, with no
 * settable members.
 */
using System.Collections.Generic;
using System.ComponentModel;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;

namespace WellbeingMobile.Core.ViewModels.Profile
{
    [Preserve(AllMembers = true)]
    public interface IVoiceAssistantViewModel : ISubViewModel, IWellbeingBaseViewModel, IBaseViewModel, INotifyPropertyChanged
    {
        List<string> GoogleAssistantCommands { get; }
        RelayCommand GoogleHomeCommand { get; }
        RelayCommand BackCommand { get; }
    }
}
