/*
 * Shows an empty-state screen for a user with no appliances, with a localized title and a command
 * that starts product setup.
 */
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.ProductSetup;

namespace WellbeingMobile.Core.ViewModels.MyAppliances
{
    public class MyAppliancesNoAppliancesViewModel : WellbeingBaseViewModel, IMyAppliancesNoAppliancesViewModel
    {
        private string _title;

        public MyAppliancesNoAppliancesViewModel(IWellbeingNavigation navigation, ILanguageService languageService) : base(navigation)
        {
            Title = languageService.GetResourceString(StringKey.ProfileAppliancesNoAppliancesAdded);

            AddApplianceCommand = new RelayCommand(() =>
            {
                // The payload tells product setup that it was opened from the bottom navigation
                // screen.
                navigation.NavigateTo<IStartProductSetupViewModel>(new StartProductSetupPayload { RefererType = typeof(IBottomNavigationViewModel) });
            });
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; NotifyPropertyChanged(); }
        }
        public RelayCommand AddApplianceCommand { get; }
    }
}
