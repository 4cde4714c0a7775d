/*
 * Starts product setup from the home screen's add-device state. Its one command opens the
 * start-product-setup screen, with IBottomNavigationViewModel given as the referer type.
 */
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.FloorPlanner;
using WellbeingMobile.Core.ViewModels.MyAppliances;
using WellbeingMobile.Core.ViewModels.ProductSetup;

namespace WellbeingMobile.Core.ViewModels.Home
{
    public class HomeAddDeviceViewModel : WellbeingBaseViewModel, IHomeAddDeviceViewModel
    {
        public RelayCommand AddApplianceCommand { get; }

        public HomeAddDeviceViewModel(IWellbeingNavigation navigation) : base(navigation)
        {
            AddApplianceCommand = new RelayCommand(() =>
            {
                // The command captures the constructor's navigation parameter directly, so it
                // works without a stored field.
                navigation.NavigateTo<IStartProductSetupViewModel>(new StartProductSetupPayload { RefererType = typeof(IBottomNavigationViewModel) });
            });
        }
    }
}
