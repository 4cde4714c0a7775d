/*
 * Runs the last step of sign-up. It collects a password, copies it into the shared registration
 * payload that earlier steps filled, and on Register asks the cloud service to create the account,
 * log in and save preferences (given name, marketing consent, country). If registration succeeds,
 * it records analytics, goes to the landing view, clears the earlier step view models and then
 * clears its own password and the shared payload. An HTTP Conflict offers a sign-in dialog, and
 * any other failure shows a generic alert. IsConnectingToServer keeps RegisterCommandEnabled false
 * while the requests are running.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Mvvm.Api;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Account;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.Services.Analytics.Abstractions;

namespace WellbeingMobile.Core.ViewModels.Account
{
    [SuppressMessage("Microsoft.Naming", "CA1724")]
    public class RegisterUserPasswordViewModel : WellbeingBaseViewModel, IRegisterUserPasswordViewModel
    {
        #region FIELDS

        private readonly ICloudAuthorizationService _cloudAuthorizationService;
        private readonly IAppDataService _appDataService;
        private readonly IWellbeingNavigation _navigationService;
        private readonly IPlatformService _platformService;
        private readonly IRegisterUserPayload _registerUserPayload;
        private readonly IAnalyticsService _analyticsService;
        private bool _isConnectingToServer;

        #endregion

        #region PUBLIC

        #region CONSTRUCTOR

        public RegisterUserPasswordViewModel(
            IWellbeingNavigation navigation,
            ICloudAuthorizationService cloudAuthorizationService,
            IPlatformService platformService,
            IAppDataService appDataService,
            IRegisterUserPayload registerUserPayload,
            IAnalyticsService analyticsService)
            : base(navigation)
        {
            FriendlyName = "Register User Password";

            _appDataService = appDataService;
            _cloudAuthorizationService = cloudAuthorizationService;
            _navigationService = navigation;
            _platformService = platformService;
            _registerUserPayload = registerUserPayload;
            _analyticsService = analyticsService;

            // Starts empty and must pass both the mandatory rule and the password rule.
            // RegisterCommandEnabled reads its IsValid.
            Password = new ValidatableProperty<string>(string.Empty, ValidationRuleFactory.StringMandatoryValidationRule, ValidationRuleFactory.PasswordValidationRule);
            // Each edit raises change for both Password and RegisterCommandEnabled, so a bound
            // button follows validation as the user types.
            Password.ValueChangedListener = () =>
            {
                NotifyPropertyChanged(nameof(Password));
                NotifyPropertyChanged(nameof(RegisterCommandEnabled));
            };

            // Cancel leaves the whole flow for the landing view. PrevCommand below only steps back
            // one page.
            CancelCommand = new RelayCommand(() =>
            {
                navigation?.NavigateBack<ILandingViewModel>();
            });

            PrevCommand = new RelayCommand(() =>
            {
                navigation?.NavigateBack();
            });

            RegisterCommand = new RelayCommandAsync(ExecuteRegistration);
        }

        #endregion

        #region PROPERTIES

        public ValidatableProperty<string> Password { get; }

        public bool IsConnectingToServer
        {
            get => _isConnectingToServer;
            // Besides its own change, the setter raises RegisterCommandEnabled, so the button
            // turns off when a request starts and back on when the flag clears.
            private set
            {
                _isConnectingToServer = value;
                NotifyPropertyChanged(nameof(IsConnectingToServer));
                NotifyPropertyChanged(nameof(RegisterCommandEnabled));
            }
        }

        /// <summary>
        /// For example, with a valid password while a request runs, this is true &amp;&amp; !true,
        /// which gives false.
        /// </summary>
        public bool RegisterCommandEnabled => Password.IsValid && !IsConnectingToServer;

        #endregion

        #region COMMANDS

        public RelayCommand CancelCommand { get; }

        public RelayCommandAsync RegisterCommand { get; }

        public RelayCommand PrevCommand { get; }

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Resets the typed password to empty and releases nothing. It is called after a successful
        /// registration.
        /// </summary>
        public void Dispose()
        {
            if (Password != null)
            {
                Password.Value = string.Empty;
            }
        }

        #endregion

        #endregion

        #region PRIVATE METHODS

        private async Task ExecuteRegistration()
        {
            // The password is copied first because IsValid on the payload checks it together with
            // the name, the email and the confirmation from earlier steps.
            _registerUserPayload.Password.Value = Password.Value;

            // If any field is invalid or the two emails differ, it returns with no message and
            // without setting IsConnectingToServer.
            if(!_registerUserPayload.IsValid())
            {
                return;
            }

            IsConnectingToServer = true;
            var response = await _cloudAuthorizationService.RegisterUser(_registerUserPayload.Email.Value, _registerUserPayload.Password.Value, _registerUserPayload.AcceptedPrivacyPolicyDocumentUrl);

            // Only the registration result chooses the branch. A failed login or a failed
            // preferences update still ends in navigation to the landing view.
            if (response.Success)
            {
                // The email is stored locally once the account exists, before the login is tried.
                _appDataService.UserEmail = _registerUserPayload.Email.Value;
                var loginResponse = await _cloudAuthorizationService.Login(_registerUserPayload.Email.Value, _registerUserPayload.Password.Value);

                if (loginResponse.Success)
                {
                    var preferencesPayload = new AccountPreferences
                    {
                        GivenName = _registerUserPayload.Name.Value,
                        AcceptAdvertisingMail = _registerUserPayload.AcceptMarketingFlag,
                        CountryCode = _registerUserPayload.SelectedCountryCode
                    };

                    // ConfigureAwait(true) resumes on the captured context, so the app data writes
                    // and the navigation below continue there.
                    var preferencesResponse = await _cloudAuthorizationService.UpdateAccountPreferences(preferencesPayload).ConfigureAwait(true);

                    // The name and country are stored locally only when the server accepted the
                    // preferences.
                    if(preferencesResponse.Success)
                    {
                        _appDataService.UserName = _registerUserPayload.Name.Value;
                        _appDataService.UserCountryCode = _registerUserPayload.SelectedCountryCode;
                    }
                }

                _analyticsService?.TrackEvent(Event.UserCreated);
                _navigationService.NavigateTo(typeof(ILandingViewModel), null, null, true);
                // Each earlier step view model is resolved and disposed to clear its input, and ?.
                // skips any that resolve to null. The payload is cleared last, after every read of
                // its values.
                Resolver.Resolve<IRegisterUserTermsViewModel>()?.Dispose();
                Resolver.Resolve<IRegisterUserNameViewModel>()?.Dispose();
                Resolver.Resolve<IRegisterUserEmailViewModel>()?.Dispose();
                Dispose();
                _registerUserPayload.Dispose();
            }
            else
            {
                // A Conflict status means the email already has an account. The dialog offers
                // Cancel or Sign in.
                if(response.ErrorResponse.HttpStatusCode == HttpStatusCode.Conflict)
                {
                    _platformService?.ShowConfirm(
                        StringKey.AccountManagementWelcomeBackHeader,
                        StringKey.AccountManagementWelcomeBackBody,
                        PopupDialogButton.Create(PopupDialogButtonTypes.Negative, StringKey.CancelButton),
                        PopupDialogButton.Create(PopupDialogButtonTypes.Positive, StringKey.SigninButton, () =>
                        {
                            // Sign in stores a GotoLoginPayload under its fixed PayloadId in the
                            // shared payloads and goes back to the landing view, which can read it
                            // there.
                            IPayloads payloads = Resolver.Resolve<IPayloads>();
                            LandingViewModel.GotoLoginPayload payload = new LandingViewModel.GotoLoginPayload();
                            payloads.Add(LandingViewModel.GotoLoginPayload.PayloadId, payload);
                            _navigationService?.NavigateBack<ILandingViewModel>();
                        }));
                }
                else
                {
                    _platformService?.ShowAlert(
                        StringKey.ErrorSomethingWentWrongTitle,
                        StringKey.ErrorSomethingWentWrongBody,
                        StringKey.OkButton);
                }
            }

            // Reached after the success branch and after both failure dialogs, so the button is
            // enabled again.
            IsConnectingToServer = false;
        }

        #endregion
    }
}
