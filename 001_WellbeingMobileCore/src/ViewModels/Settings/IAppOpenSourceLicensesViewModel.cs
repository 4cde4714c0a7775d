/*
 * The using alias pins License to the Models.Legal type, so both members use it without ambiguity.
 * The contract exposes a list of licenses and an OpenLinkCommand that takes the License to open.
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
    public interface IAppOpenSourceLicensesViewModel : ISubViewModel, IWellbeingBaseViewModel, IBaseViewModel, INotifyPropertyChanged
    {
        List<License> Licenses { get; }
        RelayCommand<License> OpenLinkCommand { get; }
    }
}
