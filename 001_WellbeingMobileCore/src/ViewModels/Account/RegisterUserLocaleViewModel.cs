/*
 * Lets the user pick a region during registration or, when already logged in, change it. Each
 * activation picks a starting country from stored app data or the device setting and checks it
 * against the list fetched from the cloud service, with progress shown during the fetch. Next
 * needs a country code; it records that code in the shared registration payload and opens the
 * terms step with a ChangeLocalePayload. For a logged-in user, that payload carries
 * ExecuteUpdateUserCountry as its custom action, which saves the country to account preferences
 * and opens the bottom navigation.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Navigation;
using WellbeingMobile.Core.Extensions;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Account;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public class RegisterUserLocaleViewModel : WellbeingBaseViewModel, IRegisterUserLocaleViewModel
    {
        private readonly IPlatformService _platformService;
        private readonly IAppDataService _appDataService;
        private readonly IRegisterUserPayload _registerUserPayload;
        private readonly ICloudAuthorizationService _cloudAuthorizationService;
        private Country _selectedCountry;

        public RegisterUserLocaleViewModel(
            IWellbeingNavigation navigation,
            IPlatformService platformService,
            IAppDataService appDataService,
            IRegisterUserPayload registerUserPayload, 
            ICloudAuthorizationService cloudAuthorizationService
        ) : base(navigation)
        {
            FriendlyName = "Register User Region";
            _platformService = platformService;
            _appDataService = appDataService;
            _registerUserPayload = registerUserPayload;
            _cloudAuthorizationService = cloudAuthorizationService;

            CancelCommand = new RelayCommand(() => navigation.NavigateBack());
            // IsViewModelValid is the command's can-execute check, and the body checks IsValid
            // again before acting.
            NextCommand = new RelayCommand(o =>
            {
                if (!IsValid)
                    return;
                
                // A user counts as new when no access token is stored, so IsNewUser is the inverse
                // of IsUserLoggedIn.
                ChangeLocalePayload changeLocalePayload = new ChangeLocalePayload(){IsNewUser = !IsUserLoggedIn, SelectedCountryCode = SelectedCountry.Code};
                if(!changeLocalePayload.IsNewUser)
                    changeLocalePayload.CustomAction = ExecuteUpdateUserCountry;

                _registerUserPayload.SelectedCountryCode = SelectedCountry.Code;
                this.Navigation.NavigateTo<IRegisterUserTermsViewModel>(changeLocalePayload);
            }, IsViewModelValid);
            NavigateToChangeLocaleCommand = new RelayCommand(() =>
            {
                // The country may still be unset here, so the code passed on can be null.
                ChangeLocalePayload changeLocalePayload = new ChangeLocalePayload(){IsNewUser = true, SelectedCountryCode = SelectedCountry?.Code};
                this.Navigation.NavigateTo<IChangeLocaleViewModel>(changeLocalePayload);
            });
        }
        /// <summary>
        /// The base activation finishes first; because the method is async void, the country lookup
        /// continues after control returns to the caller.
        /// </summary>
        public override async void OnActivated()
        {
            base.OnActivated();

            await UpdateSelectedCountry();
        }

        public StringKey HeadingKey => StringKey.RegisterYourRegionHeader;
        public StringKey DescriptionKey => StringKey.RegisterShareRegionBody;
        public bool IsValid => IsViewModelValid();
        public bool IsUserLoggedIn => _appDataService.AuthenticationAccessToken != default;

        public Country SelectedCountry
        {
            get => _selectedCountry;
            set
            {
                _selectedCountry = value;
                NotifyPropertyChanged(nameof(SelectedCountry));
                NotifyPropertyChanged(nameof(IsValid));
            }
        }

        public RelayCommand CancelCommand { get; }
        public RelayCommand NextCommand { get; }
        public RelayCommand NavigateToChangeLocaleCommand { get; private set; }

        public void Dispose()
        {
            SelectedCountry = default;
        }

        /// <summary>
        /// The parameter only matches the command's can-execute signature and is ignored.
        /// </summary>
        private bool IsViewModelValid(object o = default)
        {
            return SelectedCountry != default &&
                   !string.IsNullOrWhiteSpace(SelectedCountry.Code);
        }

        /// <summary>
        /// A stored country code wins over the device setting. A failed fetch shows the failed
        /// state and leaves the selection unchanged. After a successful fetch, a one-country list
        /// selects that country whatever the code, and a blank code or one not in the list,
        /// compared case-insensitively, clears the selection. Otherwise the code is selected as
        /// found: with no stored code, a device code of GB and a list of gb and us, GB is selected.
        /// </summary>
        private async Task UpdateSelectedCountry()
        {
            string code = _appDataService?.UserCountryCode;
            if (string.IsNullOrWhiteSpace(code))
            {
                code = _platformService?.GetDeviceCountrySetting();
            }
            
            ProgressIndication = ViewModelProgressIndication.Show;

            var response = await _cloudAuthorizationService.GetCountries();
            if (!response.Success)
            {
                ProgressIndication = ViewModelProgressIndication.Failed;
                return;
            }

            ProgressIndication = ViewModelProgressIndication.Hide;

            if (response?.Data?.Count == 1)
            {
                SelectedCountry = new Country() { Code = response.Data[0].Code };
                return;
            }

            // If Data is null the Any comparison gives null rather than false, so a non-blank code
            // is kept.
            if (string.IsNullOrWhiteSpace(code) || response?.Data?.Any(c => c.Code?.ToLowerInvariant() == code?.ToLowerInvariant()) == false)
            {
                SelectedCountry = default;
                return;
            }
           
            // Keeps the casing of the stored or device code, not the casing used in the list.
            SelectedCountry = new Country() { Code = code };
        }

        /// <summary>
        /// Runs as the payload's CustomAction, which callers invoke without awaiting it; the bottom
        /// navigation opens only when the preferences update succeeds.
        /// </summary>
        private async void ExecuteUpdateUserCountry()
        {
            if(SelectedCountry is null)
                return;

            ApiResponse<Empty> preferencesResponse =
                await _cloudAuthorizationService.UpdateAccountPreferences(new AccountPreferences()
                    {CountryCode = SelectedCountry.Code}).ConfigureAwait(true);

            if (preferencesResponse.Success)
            {
                this.Navigation.NavigateTo<IBottomNavigationViewModel>(null, null, true);
            }
        }
    }
}
