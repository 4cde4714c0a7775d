/*
 * View model contract that adds a single test command to the base view model interfaces.
 */
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;

namespace WellbeingMobile.Core.ViewModels
{
    public interface IControlTestingViewModel : IWellbeingBaseViewModel, IBaseViewModel
    {
        RelayCommand TestCommand { get; }
    }
}
