/*
 * Exposes a title and a command for adding an appliance.
 */
using MvvmMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels.MyAppliances
{
    public interface IMyAppliancesNoAppliancesViewModel : IWellbeingBaseViewModel
    {
        string Title { get; }
        RelayCommand AddApplianceCommand { get; }
    }
}
