/*
 * Shows the appliance open-source licences from the same "licenses.json" file used by the app
 * licence screen, but from its Appliance section. Each entry is rebuilt with a localised display
 * name before being bound through Licenses. OpenLinkCommand opens a row's link, and
 * ShowAppLicensesCommand navigates to the app licence screen, which chains the two screens
 * together.
 */
using System.Collections.Generic;
using System.Linq;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Legal;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using MvvmMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels.Settings
{
    public class ApplianceOpenSourceLicensesViewModel : WellbeingBaseViewModel, IApplianceOpenSourceLicensesViewModel
    {
        private readonly IPlatformService _platformService;
        private readonly ILanguageService _languageService;
        private List<License> _licenses;

        public ApplianceOpenSourceLicensesViewModel(IWellbeingNavigation navigation, IPlatformService platformService,
            ILanguageService languageService) : base(navigation)
        {
            FriendlyName = "Appliance Open Source Licenses";
            _platformService = platformService;
            _languageService = languageService;
            OpenLinkCommand = new RelayCommand<License>(license => _platformService.OpenUrl(license.Link));
            ShowAppLicensesCommand = new RelayCommand(() => navigation.NavigateTo<IAppOpenSourceLicensesViewModel>());
        }

        public override void OnActivated()
        {
            base.OnActivated();
            // Unlike the app screen, this list keeps the file's order and is not sorted.
            var licenses = _platformService.LoadLocalSettingsFile<Licenses>("licenses.json");
            // New License objects are created, so the loaded data keeps its raw names and only the
            // copies carry translated names; a null file gives an empty list.
            Licenses = licenses == null ? new List<License>()
                : licenses.Appliance.Select(a => new License
                {
                    Name = TranslateItemName(a.Name),
                    Link = a.Link
                }).ToList();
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
        public RelayCommand ShowAppLicensesCommand { get; }

        /// <summary>
        /// Maps the two known raw appliance keys to localised product names. Any other name,
        /// including null, becomes an empty string, so an unknown entry still shows a row with its
        /// link but no title.
        /// </summary>
        private string TranslateItemName(string name)
        {
            if (name == "Robot_Vacuum")
                return _languageService.GetResourceString(StringKey.SelectProductVacCleaner);
            if (name == "Air_Purifier")
                return _languageService.GetResourceString(StringKey.SelectProductAirPurifier);
            return string.Empty;
        }
    }

}
