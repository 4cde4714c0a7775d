/*
 * Declares the contract for a menu of actions on one purifier. It exposes the bound IPurifierBase
 * appliance, a read-only web shop flag and one command per action. ShowFilterInformationCommand is
 * the only command that takes an argument, the PurifierFilter to show.
 */
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.ViewModels.ApplianceControl;

namespace WellbeingMobile.Core.ViewModels.MyAppliances
{
    [Preserve(AllMembers = true)]
    public interface IPurifierMeatBallMenuViewModel : ISubViewModel, IWellbeingBaseViewModel
    {
        IPurifierBase Appliance { get; }
        /// <summary>
        /// Read-only, since no setter is declared, so only the implementation decides its value.
        /// </summary>
        bool WebShopLinkEnabled { get; }
        RelayCommand<PurifierFilter> ShowFilterInformationCommand { get; }
        RelayCommand ShowProductInformationCommand { get; }
        RelayCommand RenameProductCommand { get; }
        RelayCommand ShowUserManualCommand { get; }
        RelayCommand ShowNotificationsCommand { get; }
        RelayCommand ShowDeviceLocationCommand { get; }
        RelayCommand RemoveProductCommand { get; }
        RelayCommand WebShopCommand { get; }
        RelayCommand CancelCommand { get; }
    }
}
