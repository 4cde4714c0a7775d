/*
 * Declares the robot counterpart of the purifier action menu, bound to an IRobotViewModel. Besides
 * one parameterless command per action, it exposes read-only robot language, mute and ShowCherry
 * values.
 */
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.ViewModels.ApplianceControl;

namespace WellbeingMobile.Core.ViewModels.MyAppliances
{
    [Preserve(AllMembers = true)]
    public interface IRobotMeatBallMenuViewModel : ISubViewModel, IWellbeingBaseViewModel
    {
        IRobotViewModel Appliance { get; }
        bool WebShopLinkEnabled { get; }
        string CurrentRobotLanguage { get; }
        bool IsRobotMute { get; }
        bool ShowCherry { get; }
        RelayCommand ShowProductInformationCommand { get; }
        RelayCommand RenameProductCommand { get; }
        RelayCommand ShowUserManualCommand { get; }
        RelayCommand ShowNotificationsCommand { get; }
        RelayCommand RemoveProductCommand { get; }
        RelayCommand WebShopCommand { get; }
        RelayCommand ShowRobotLanguageCommand { get; }
        RelayCommand ShowMapsCommand { get; }
        /// <summary>
        /// This is the only asynchronous command here and the only one that takes an argument, a
        /// bool.
        /// </summary>
        RelayCommandAsync<bool> SetMuteCommand { get; }
        RelayCommand CancelCommand { get; }
    }
}
