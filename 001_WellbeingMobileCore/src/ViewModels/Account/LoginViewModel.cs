/*
 * Drives the sign-in screen. Two validated fields, email and password, feed LoginCommandEnabled,
 * and LoginCommand sends them to the cloud authorization service. On success, the email and local
 * login time are stored in app data, a success event is tracked and the shared after-login actions
 * run. On failure, a user notification is picked from the error code and the busy flag is cleared.
 * That busy flag also gates the command and is reset on every activation, while the remaining
 * commands go to password reset, go back, or open a dev settings sub view whose close callback
 * clears IsShowingSubView.
 */
using System;
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Extensions;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Analytics.Abstractions;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.ViewModels.DevSettings;
using WellbeingMobile.Core.ViewModels.Localisation;
using Event = WellbeingMobile.Core.Services.Analytics.Abstractions.Event;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public class LoginViewModel : WellbeingBaseViewModel, ILoginViewModel
    {
        private readonly ICloudAuthorizationService _cloudService;
        private readonly ISharedServices _sharedServices;
        private readonly IAppDataService _appDataService;
        private readonly IAnalyticsService _analyticsService;
        /// <summary>
        /// True while a login request is in flight; LoginCommandEnabled reads this field directly,
        /// so it must change through the IsConnectingToServer setter for bindings to hear about it.
        /// </summary>
        private bool _isConnectingToServer;
        private bool _loginSuccess;

        private readonly ValidatableProperty<string> _emailProperty;
        public ValidatableProperty<string> Email => _emailProperty;

        private readonly ValidatableProperty<string> _passwordProperty;

        public ValidatableProperty<string> Password => _passwordProperty;

        public bool IsConnectingToServer
        {
            get => _isConnectingToServer;
            set
            {
                _isConnectingToServer = value;
                NotifyPropertyChanged(nameof(IsConnectingToServer));
                // LoginCommandEnabled is computed from this flag and has no change event of its
                // own, so it is raised here too; without it the button would keep its old enabled
                // state.
                NotifyPropertyChanged(nameof(LoginCommandEnabled));
            }
        }

        public bool LoginSuccess
        {
            get => _loginSuccess;
            set
            {
                _loginSuccess = value;
                NotifyPropertyChanged(nameof(LoginSuccess));
            }
        }

        /// <summary>
        /// Enabled only when both fields pass all their rules and no request is running; for
        /// example, a well-formed email with an empty password fails the mandatory rule and
        /// disables the command.
        /// </summary>
        public bool LoginCommandEnabled => (Email.IsValid &&
                                            Password.IsValid &&
                                            !_isConnectingToServer);

        /// <summary>
        /// Read straight from the environment settings; no change notification is ever raised for
        /// it in this class.
        /// </summary>
        public bool ShowDevMenu => _appDataService.EnvironmentSettings.EnableCloudSelection;

        private bool _isShowingSubview;

        public bool IsShowingSubView
        {
            get => _isShowingSubview;
            set
            {
                _isShowingSubview = value;
                NotifyPropertyChanged(nameof(IsShowingSubView));
            }
        }

        public RelayCommandAsync LoginCommand { get; }
        public RelayCommand ForgotLoginCommand { get; }
        public RelayCommand DevSettingsCommand { get; }
        public RelayCommand CancelCommand { get; }

        public LoginViewModel(
            IWellbeingNavigation aNavigation,
            ICloudAuthorizationService aCloudService,
            IAppDataService anAppDataService,
            ISharedServices sharedServices,
            IAnalyticsService analyticsService
        )
            : base(aNavigation)
        {
            FriendlyName = "Login";

            _cloudService = aCloudService;
            _appDataService = anAppDataService;
            _sharedServices = sharedServices;
            _analyticsService = analyticsService;
            _emailProperty = new ValidatableProperty<string>(
                string.Empty,
                ValidationRuleFactory.StringMandatoryValidationRule,
                ValidationRuleFactory.EmailValidationRule);
            // Re-raises LoginCommandEnabled as well as Email because that property depends on
            // Email.IsValid.
            _emailProperty.ValueChangedListener = delegate
            {
                NotifyPropertyChanged(nameof(Email));
                NotifyPropertyChanged(nameof(LoginCommandEnabled));
            };
            _passwordProperty = new ValidatableProperty<string>(
                string.Empty,
                ValidationRuleFactory.StringMandatoryValidationRule,
                ValidationRuleFactory.PasswordValidationRule);
            _passwordProperty.ValueChangedListener = delegate
            {
                NotifyPropertyChanged(nameof(Password));
                NotifyPropertyChanged(nameof(LoginCommandEnabled));
            };

            LoginCommand = new RelayCommandAsync(ExecuteLogin);

            ForgotLoginCommand = new RelayCommand(() =>
            {
                aNavigation.NavigateTo<IResetPasswordViewModel>();
            });
            DevSettingsCommand = new RelayCommand(() =>
            {
                // No payload is passed; DevMenuClosed is the callback that clears
                // IsShowingSubView, which is set just below.
                aNavigation.NavigateToSubView(typeof(IDevSettingsViewModel), null, DevMenuClosed);
                IsShowingSubView = true;
            });
            CancelCommand = new RelayCommand((() =>
            {
                aNavigation.NavigateBack();
            }));
        }

        public override void OnActivated()
        {
            base.OnActivated();

            // ExecuteLogin leaves the busy flag set after a successful login, so this reset is
            // what enables the button again when the screen comes back into view.
            IsConnectingToServer = false;
        }

        /// <summary>
        /// Called only after a successful cloud login: records the email and the local login time,
        /// tracks the event and then awaits the shared after-login actions, with the busy flag
        /// still set throughout.
        /// </summary>
        private async Task LoginDone()
        {
            LoginSuccess = true;

            _appDataService.UserEmail = Email.Value;
            _appDataService.LoginTimeStamp = DateTime.Now;
            // Analytics is optional here; a null service just skips tracking.
            _analyticsService?.TrackEvent(Event.LoginSuccessful);
            await _sharedServices.PerformAfterLoginActionsAsync();
        }

        /// <summary>
        /// Checks both fields before returning, so each invalid field gets its own notification in
        /// one pass; the busy flag is set and the cloud login called only when both pass.
        /// </summary>
        private async Task ExecuteLogin()
        {
            bool allFieldsAreValid = true;

            if (!Email.IsValid)
            {
                NotifiyPropertyNotValid(Email, StringKey.ErrorTryAnotherEmail);
                allFieldsAreValid = false;
            }

            if (!Password.IsValid)
            {
                NotifiyPropertyNotValid(Password, StringKey.ErrorPasswordReq);

                allFieldsAreValid = false;
            }

            if (allFieldsAreValid)
            {
                IsConnectingToServer = true;

                // The busy flag set just above keeps the button disabled until this call resolves.
                ApiResponse<Empty> response = await _cloudService.Login(_emailProperty.Value, _passwordProperty.Value);

                if (response.Success)
                {
                    await LoginDone();
                }
                else
                {
                    ErrorResponse loginError = response.ErrorResponse;
                    // Error code 1001 gets the no-internet message; any other code gets the
                    // invalid email or password message.
                    switch (loginError.Code)
                    {
                        case 1001:
                            NotifiyUser(NotificationType.Error, StringKey.ErrorNoInternetConnection);
                            break;
                        default:
                            NotifiyUser(NotificationType.Error, StringKey.ErrorInvalidEmailOrPassword);
                            break;
                    }


                    // Cleared only on failure so the user can retry; on success it stays set until
                    // OnActivated.
                    IsConnectingToServer = false;
                }
            }
        }

        private void DevMenuClosed(Guid payloadId)
        {
            IsShowingSubView = false;
        }
    }
}
