/*
 * View model contract for choosing a region. It holds the selected IsUserInChinaViewModel.Region
 * and exposes commands to confirm the country and to open the cloud explanation.
 */
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;

namespace WellbeingMobile.Core.ViewModels
{
    public interface IIsUserInChinaViewModel: IWellbeingBaseViewModel
    {
        IsUserInChinaViewModel.Region SelectedRegion { get; set; }
        RelayCommand ConfirmCountryCommand { get; }
        RelayCommand GoToCloudExplanationCommand { get; }
    }
}
