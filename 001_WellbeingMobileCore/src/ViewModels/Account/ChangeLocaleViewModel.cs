/*
 * Lets the user pick a country from the cloud country list and applies it as their location. The
 * payload given at navigation sets the starting country and the path taken. Without a terms
 * requirement the choice is stored only locally. With one, a move within the EU goes straight to a
 * cloud preference update, and any other move first opens the terms screen and continues from its
 * callback. After a successful update the local country code is set and web shop links are
 * refetched. Control then returns through the payload's CustomAction or by navigating back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Account;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public class ChangeLocaleViewModel : WellbeingBaseViewModel, IChangeLocaleViewModel
    {
        private readonly ISharedServices _sharedServices;
        private readonly IPayloads _payloads;
        private readonly IAppDataService _appDataService;
        private readonly ICloudAuthorizationService _cloudAuthorizationService;
        private readonly ILanguageService _languageService;
        private readonly IApplianceStateService _applianceStateService;
        private readonly IWebShopService _webShopService;

        /// <summary>
        /// Set in InitWithPayload; the command and the exit steps dereference it, so they assume a
        /// payload was loaded.
        /// </summary>
        private ChangeLocalePayload _payload;
        /// <summary>
        /// Region of the starting country, or null when that country is not in the list; null never
        /// matches EU in the selection check.
        /// </summary>
        private CountryRegion? _originalCountryRegion;
        private List<Country> _countries;
        public List<Country> Countries
        {
            get => _countries;
            private set
            {
                _countries = value;
                NotifyPropertyChanged(nameof(Countries));
            }
        }

        private Country _selectedCountry;
        public Country SelectedCountry 
        {
            get => _selectedCountry;
            set 
            {
                _selectedCountry = value;
                NotifyPropertyChanged(nameof(SelectedCountry));
            }
        }

        /// <summary>
        /// When the app is already on the China cloud the text explains moving away from it,
        /// otherwise moving to it.
        /// </summary>
        public string ChinaExplanationHeader
        {
            get
            {
                return _appDataService.IsChinaCloud ?
                                    _languageService.GetResourceString(StringKey.AccountManagementChangeLocationFromChinaHeader) :
                                    _languageService.GetResourceString(StringKey.AccountManagementChangeLocationToChinaHeader);
            }
        }

        public string ChinaExplanationBody
        {
            get 
            {
                return _appDataService.IsChinaCloud ?
                                    _languageService.GetResourceString(StringKey.AccountManagementChangeLocationFromChinaBody) :
                                    _languageService.GetResourceString(StringKey.AccountManagementChangeLocationToChinaBody);
            }
        }

        public RelayCommandAsync<string> SelectCountryCommand { get; }

        public ChangeLocaleViewModel(
            IWellbeingNavigation navigation, 
            ISharedServices sharedServices, 
            IPayloads payloads, 
            IAppDataService appDataService,
            ICloudAuthorizationService cloudAuthorizationService,
            IApplianceStateService applianceStateService,
            ILanguageService languageService,
            IWebShopService webShopService) : base(navigation)
        {
            FriendlyName = "Change User Region";

            _sharedServices = sharedServices;
            _payloads = payloads;
            _appDataService = appDataService;
            _cloudAuthorizationService = cloudAuthorizationService;
            _languageService = languageService;
            _applianceStateService = applianceStateService;
            _webShopService = webShopService;                

            // The code must equal a country's Code exactly, case-sensitive unlike the lookup in
            // Load; an unknown code or a list not yet loaded leaves the selection unchanged.
            SelectCountryCommand = new RelayCommandAsync<string>(async (string code) => 
            {
                Country selectedCountry = Countries?.FirstOrDefault(c => c.Code == code);

                if (selectedCountry is null)
                {
                    return;
                }
                
                SelectedCountry = selectedCountry;

                if (_payload.ShouldAgreeToTC)
                {
                    // Example: starting in one EU country and picking another EU country skips the
                    // terms screen; starting outside the EU, or with no known starting country,
                    // always routes through it.
                    if (_originalCountryRegion is CountryRegion.EU && sharedServices.IsCountryEu(selectedCountry.Code))
                    {
                        await PersistChangesAndExit();
                    }
                    else
                    {
                        AgreeToNewTC(selectedCountry.Code);
                    }
                }
                else 
                { 
                    await UpdateUserAndExit();
                }
            });
        }

        /// <summary>
        /// The caller does not wait for the country list; the payload is loaded before Load because
        /// Load reads the starting code from it.
        /// </summary>
        public override async void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);
            _payload = LoadPayload<ChangeLocalePayload>(payloadId);
            
            await Load();
        }

        public void Dispose()
        {
             SelectedCountry = null;
             Countries = null;
        }

        /// <summary>
        /// Shows progress while fetching countries; on failure progress is marked Failed and the
        /// previous list and selection stay unchanged. Null entries are dropped, then the starting
        /// country is found by case-insensitive code, so "de" matches "DE".
        /// </summary>
        private async Task Load()
        {
            ProgressIndication = ViewModelProgressIndication.Show;
            var response = await _cloudAuthorizationService.GetCountries();
            if (!response.Success)
            {
                ProgressIndication = ViewModelProgressIndication.Failed;    
                return;
            }

            Countries = response.Data?.RemoveNulls()?.ToList();
            Country currentCountry = Countries?.FirstOrDefault(c => c?.Code?.ToLowerInvariant() == _payload?.SelectedCountryCode?.ToLowerInvariant());
            if (currentCountry is null)
            {
                _originalCountryRegion = null;
            }
            else 
            {
                _originalCountryRegion = _sharedServices.GetCountryRegion(currentCountry.Code);
            
            }

            SelectedCountry = currentCountry;
            ProgressIndication = ViewModelProgressIndication.Hide;
        }

        /// <summary>
        /// Writes the chosen code into the same payload object handed to the terms screen, so that
        /// screen and the callback see the new code.
        /// </summary>
        private void AgreeToNewTC(string selectedCountryCode)
        {
            _payload.SelectedCountryCode = selectedCountryCode;
            Navigation.NavigateTo<IRegisterUserTermsViewModel>(_payload, AgreeToNewTC_Callback);
        }

        /// <summary>
        /// Reads the payload back by id and removes it from the store in both outcomes; without
        /// agreement the screen goes back and the country is not changed. A missing payload ends
        /// the callback with no navigation.
        /// </summary>
        private async void AgreeToNewTC_Callback(Guid payloadId)
        {
            var payload = _payloads.Get<ChangeLocalePayload>(payloadId);
            if (payload == null) return;

            if (!payload.HasAgreedToTC)
            {
                _payloads.Remove(payloadId);
                Navigation?.NavigateBack();
                return;
            }

            _payloads.Remove(payloadId);

            await PersistChangesAndExit();
        }

        /// <summary>
        /// Sends only the new country code to the cloud; on failure progress shows Failed and the
        /// flow still exits, through CustomAction or back navigation, leaving the local country
        /// unchanged.
        /// </summary>
        private async Task PersistChangesAndExit()
        {
            ProgressIndication = ViewModelProgressIndication.Show;
            var preferencesResponse = await _cloudAuthorizationService.UpdateAccountPreferences(new AccountPreferences
            {
                CountryCode = _selectedCountry.Code
            }).ConfigureAwait(true);

            if (!preferencesResponse.Success)
            {
                ProgressIndication = ViewModelProgressIndication.Failed;
                
                if (_payload?.CustomAction != null)
                {
                    _payload?.CustomAction();
                }
                else
                {
                    Navigation?.NavigateBack();
                }

                return;
            }
            ProgressIndication = ViewModelProgressIndication.Hide;
            await UpdateUserAndExit();
        }
        /// <summary>
        /// Reached after a successful cloud update, or directly when no terms agreement was
        /// required; push notification registration is skipped for new users.
        /// </summary>
        private async Task UpdateUserAndExit()
        {
            _appDataService.UserCountryCode = _selectedCountry.Code;
            await _webShopService.FetchWebShopUrls();

            if (!_payload.IsNewUser)
            {
                _applianceStateService?.RegisterPushNotification();
            }

            if (_payload?.CustomAction != null)
            {
                _payload?.CustomAction();
            }
            else
            {
                Navigation?.NavigateBack();
            }
        }
    }
}
