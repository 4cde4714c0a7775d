/*
 * Shows the signed-in user's account screen: name, email, country name and advertising-mail
 * consent. It also holds commands that open the change-name, verify-password and change-locale
 * screens, delete the account or log out. Every activation re-reads name, email and country from
 * the local app data service. The first activation also builds the commands and fetches account
 * preferences from the cloud, writing the cloud given name back into local app data. Consent
 * changes and account deletion go through the cloud authorization service, and they change local
 * state only when the cloud call succeeds.
 */
using System;
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Account;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public class AccountViewModel : WellbeingBaseViewModel, IAccountViewModel
    {
        private readonly IAppDataService _appDataService;
        private readonly ICloudAuthorizationService _cloudAuthorizationService;
        private readonly IPlatformService _platformService;
        private readonly ICloudDomainManagerService _cloudDomainManagerService;
        private readonly ISharedServices _sharedServices;
        private readonly ILanguageService _languageService;

        /// <summary>
        /// Set true only at the end of Initialize, so later activations skip the cloud fetch and
        /// keep the commands already built.
        /// </summary>
        private bool isInitialized;

        public bool IsInitialized
        {
            get { return isInitialized; }

            private set
            {
                if (isInitialized == value) return;

                isInitialized = value;
                NotifyPropertyChanged(nameof(IsInitialized));
            }
        }

        private string userName;

        public string UserName
        {
            get => userName;
            private set
            {
                if (userName == value) return;

                userName = value;
                NotifyPropertyChanged(nameof(UserName));
            }
        }

        private string _countryName;
        public string CountryName
        {
            get => _countryName;
            private set
            {
                if (_countryName == value) return;

                _countryName = value;
                NotifyPropertyChanged(nameof(CountryName));
            }
        }

        private string userEmail;
        public string UserEmail
        {
            get => userEmail;
            private set
            {
                if (userEmail == value) return;

                userEmail = value;
                NotifyPropertyChanged(nameof(UserEmail));
            }
        }

        private bool acceptAdvertisingMail;

        public bool AcceptAdvertisingMail
        {
            get { return acceptAdvertisingMail; }
            // No equality check here, so assigning the current value still raises PropertyChanged;
            // UpdateAdvertisingMailConsent relies on this to push the stored value back to the
            // view.
            set
            {
                acceptAdvertisingMail = value;
                NotifyPropertyChanged(nameof(AcceptAdvertisingMail));
            }
        }

        public RelayCommand NavigateToChangeNameCommand { get; private set; }
        public RelayCommand NavigateToVerifyCurrentPasswordCommand { get; private set; }
        public RelayCommand NavigateToChangeLocaleCommand { get; private set; }
        public RelayCommand DeleteAccountCommand { get; private set; }
        public RelayCommand LogOutCommand { get; private set; }
        public RelayCommandAsync<bool> UpdateAdvertisingMailConsentCommand { get; private set; }

        public AccountViewModel(IWellbeingNavigation aNavigation,
            IAppDataService appDataService,
            ICloudAuthorizationService cloudAuthorizationService,
            IPlatformService platformService,
            ICloudDomainManagerService cloudDomainManagerService,
            ISharedServices sharedServices,
            ILanguageService languageService) : base(aNavigation)
        {
            FriendlyName = "Account Menu";
            _appDataService = appDataService;
            _cloudAuthorizationService = cloudAuthorizationService;
            _platformService = platformService;
            _cloudDomainManagerService = cloudDomainManagerService;
            _sharedServices = sharedServices;
            _languageService = languageService;
        }

        /// <summary>
        /// The displayed values are refreshed from local data before any await, so they appear
        /// while the first cloud fetch is still running.
        /// </summary>
        public override async void OnActivated()
        {
            base.OnActivated();

            UserName = _appDataService.UserName;
            UserEmail = _appDataService.UserEmail;
            CountryName = GetCurrentCountryName();

            if (!IsInitialized)
            {
                // ConfigureAwait(true) resumes on the captured context, so the property setters
                // that raise change notifications run there.
                await Initialize().ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Commands are created before the preferences request, so they exist even when that
        /// request fails; name and email are re-read afterwards so a cloud given name replaces the
        /// one shown at activation.
        /// </summary>
        private async Task Initialize()
        {
            IsInitialized = false;

            NavigateToChangeNameCommand = new RelayCommand(() => Navigation.NavigateTo<IChangeNameViewModel>());

            NavigateToVerifyCurrentPasswordCommand =
                new RelayCommand(() => Navigation.NavigateTo<IVerifyCurrentPasswordViewModel>());

            // Opens the change-locale screen as an existing user who must agree to terms, starting
            // from the stored country code.
            NavigateToChangeLocaleCommand = new RelayCommand(() =>
            {
                ChangeLocalePayload payload = new ChangeLocalePayload
                {
                    IsNewUser = false,
                    ShouldAgreeToTC = true,
                    SelectedCountryCode = _appDataService.UserCountryCode
                };

                Navigation.NavigateTo<IChangeLocaleViewModel>(payload);
            });

            DeleteAccountCommand = new RelayCommand(DeleteAccount);

            LogOutCommand = new RelayCommand(() => _sharedServices.LogOutUser());

            UpdateAdvertisingMailConsentCommand = new RelayCommandAsync<bool>(UpdateAdvertisingMailConsent);

            var accountPreferences = await _cloudAuthorizationService.GetAccountPreferences().ConfigureAwait(true);
            // Only a successful response carrying a given name updates the local name and the
            // consent flag; otherwise the consent keeps its previous value, which is false on
            // first load.
            if (accountPreferences.Success && accountPreferences?.Data?.GivenName != null)
            {
                _appDataService.UserName = accountPreferences.Data.GivenName;
                // A null consent value from the cloud becomes false.
                AcceptAdvertisingMail = accountPreferences.Data.AcceptAdvertisingMail.GetValueOrDefault();
            }

            UserName = _appDataService.UserName;
            UserEmail = _appDataService.UserEmail;

            IsInitialized = true;
        }

        /// <summary>
        /// obj is the value requested by the view; when it equals the current flag nothing is sent,
        /// otherwise only the consent field is sent to the cloud.
        /// </summary>
        private async Task UpdateAdvertisingMailConsent(bool obj)
        {
            if (AcceptAdvertisingMail != obj) 
            {
                var res = await _cloudAuthorizationService.UpdateAccountPreferences(new AccountPreferences
                    {
                        AcceptAdvertisingMail = obj
                    }).ConfigureAwait(true);
                if (res.Success) 
                {
                    AcceptAdvertisingMail = obj;
                }
                else
                {
                    // Reassigns the unchanged field through the setter just to raise
                    // PropertyChanged, so a bound toggle that already moved returns to the stored
                    // value.
                    AcceptAdvertisingMail = acceptAdvertisingMail;
                }
            }
        }

        /// <summary>
        /// The Cancel button has no action; only the destructive button deletes, first the cloud
        /// domain, then the user by the stored email, and logs out only if the user deletion
        /// succeeds.
        /// </summary>
        private void DeleteAccount() 
        {
             _platformService.ShowConfirm(StringKey.DeleteAccountWarningTitle, StringKey.DeleteAccountWarningBody, 
                PopupDialogButton.Create(PopupDialogButtonTypes.Positive, StringKey.CancelButton, null),
                PopupDialogButton.Create(PopupDialogButtonTypes.Destructive, StringKey.DeleteAccountButton, async () => {

                    await _cloudDomainManagerService.DeleteDomain().ConfigureAwait(true);

                    var deleteUserResponse = await _cloudAuthorizationService.DeleteUser(_appDataService.UserEmail).ConfigureAwait(true);
                    if (deleteUserResponse.Success)
                    {
                        _sharedServices.LogOutUser();
                    }
                })
            );                
        }

        /// <summary>
        /// Builds a resource key from the stored country code and looks up its localized name, e.g.
        /// code "se" gives key "CountryName_SE"; a null, empty or whitespace code returns an empty
        /// string without a lookup.
        /// </summary>
        private string GetCurrentCountryName() 
        {
            if (string.IsNullOrWhiteSpace(_appDataService?.UserCountryCode))
            {
                return string.Empty;
            }

            var countryNameStr = $"CountryName_{_appDataService.UserCountryCode.ToUpperInvariant()}";

            return _languageService?.GetResourceString(StringKey.Parse(countryNameStr));
        }
    }
}
