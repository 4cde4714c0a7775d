/*
 * Backs the home screen shown when no appliance exists. It shows a localized "let's get started"
 * title and offers one command that starts product setup, with IBottomNavigationViewModel given as
 * the referer type.
 */
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.FloorPlanner;
using WellbeingMobile.Core.ViewModels.MyAppliances;
using WellbeingMobile.Core.ViewModels.ProductSetup;

namespace WellbeingMobile.Core.ViewModels.Home
{
    public class HomeNoDeviceViewModel : WellbeingBaseViewModel, IHomeNoDeviceViewModel
    {
        private string _title;
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                // Notifies on every assignment, even when the value is unchanged, so the view
                // refreshes the title each time it is set.
                NotifyPropertyChanged(nameof(Title));
            }
        }

        public RelayCommand AddApplianceCommand { get; }

        public HomeNoDeviceViewModel(IWellbeingNavigation navigation, ILanguageService languageService): base(navigation)
        {
            // The title is looked up once, at construction, so it does not follow a later language
            // change while this instance lives.
            Title = languageService.GetResourceString(StringKey.HomeEmptyStateLetsGetStarted);

            AddApplianceCommand = new RelayCommand(() =>
            {
                // Uses the same navigation target and payload as the add-device view model, so
                // both home states start product setup the same way.
                navigation.NavigateTo<IStartProductSetupViewModel>(new StartProductSetupPayload { RefererType = typeof(IBottomNavigationViewModel) });
            });
        }
    }
}
