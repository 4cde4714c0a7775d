/*
 * Uses the same License alias and members as the app licenses contract. It adds
 * ShowAppLicensesCommand, which is parameterless, while OpenLinkCommand takes the chosen License.
 */
using System.Collections.Generic;
using System.ComponentModel;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Models.Legal;
using License = WellbeingMobile.Core.Models.Legal.License;

namespace WellbeingMobile.Core.ViewModels.Settings
{
    [Preserve(AllMembers = true)]
    public interface IApplianceOpenSourceLicensesViewModel : ISubViewModel, IWellbeingBaseViewModel, IBaseViewModel, INotifyPropertyChanged
    {
        List<License> Licenses { get; }
        RelayCommand<License> OpenLinkCommand { get; }
        RelayCommand ShowAppLicensesCommand { get; }
    }
}
