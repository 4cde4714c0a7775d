/*
 * Shows the app's open-source licence list, read from the bundled "licenses.json" settings file
 * each time the view model is activated. Rows are sorted by name and bound through the notifying
 * Licenses property, and OpenLinkCommand hands a chosen row's link to the platform service to
 * open.
 */
using System.Collections.Generic;
using System.Linq;
using WellbeingMobile.Core.Models.Legal;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using MvvmMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels.Settings
{
    public class AppOpenSourceLicensesViewModel : WellbeingBaseViewModel, IAppOpenSourceLicensesViewModel
    {
        private readonly IPlatformService _platformService;
        private List<License> _licenses;

        public AppOpenSourceLicensesViewModel(IWellbeingNavigation navigation, IPlatformService platformService) : base(navigation)
        {
            FriendlyName = "App Open Source Licenses";
            _platformService = platformService;
            // The command's parameter is the tapped License row, and only its Link value is passed
            // on to the platform service.
            OpenLinkCommand = new RelayCommand<License>(license => _platformService.OpenUrl(license.Link));
        }

        public override void OnActivated()
        {
            base.OnActivated();
            // The file is reloaded on every activation, so a change to it shows up the next time
            // the screen opens.
            var licenses = _platformService.LoadLocalSettingsFile<Licenses>("licenses.json");
            // A missing or unreadable file (null result) gives an empty list instead of null, so
            // bindings never see null after activation; otherwise the App section is sorted by
            // Name.
            Licenses = licenses == null ? new List<License>()
                : licenses.App.OrderBy(a => a.Name).ToList();
        }

        public List<License> Licenses
        {
            get => _licenses;
            private set
            {
                _licenses = value;
                NotifyPropertyChanged();
            }
        }

        public RelayCommand<License> OpenLinkCommand { get; }
    }
}
