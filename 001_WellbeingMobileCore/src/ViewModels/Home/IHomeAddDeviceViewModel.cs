/*
 * Offers one command for adding an appliance.
 */
using MvvmMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels.Home
{
    public interface IHomeAddDeviceViewModel : IWellbeingBaseViewModel
    {
        RelayCommand AddApplianceCommand { get; }
    }
}
