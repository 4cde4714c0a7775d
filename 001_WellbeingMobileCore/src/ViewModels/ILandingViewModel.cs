/*
 * Landing screen contract. It exposes auto-login flags, a video URL, whether navigation came from
 * cloud selection, and commands to go to login or registration.
 */
using MvvmMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels
{
    public interface ILandingViewModel : IWellbeingBaseViewModel
    {
        bool IsAutoLogin { get; }
        bool AutoLoginChecked { get; }

        string VideoUrl { get; }

        bool NavigatedFromCloudSelection { get; }
        RelayCommand GoToLoginCommand { get; }
        RelayCommand GoToRegisterCommand { get; }
    }
}
