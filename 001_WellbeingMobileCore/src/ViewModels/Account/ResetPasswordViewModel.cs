/*
 * Requests a password reset by email. The user types an address, and the command validates it and
 * sends it with the device locale to the cloud reset call. Success sets ResetPasswordSuccess for
 * the view. Failure shows an email-not-registered error. IsConnectingToServer disables the command
 * during the request and is cleared again on each activation.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;

namespace WellbeingMobile.Core.ViewModels.Account
{
    [SuppressMessage("Microsoft.Usage", "CA1801")]
    [SuppressMessage("Microsoft.Naming", "CA1724", Justification = "api defined")]
    public class ResetPasswordViewModel : WellbeingBaseViewModel, IResetPasswordViewModel
    {
        #region FIELDS

        private readonly ICloudAuthorizationService _cloudService;
        private readonly IPlatformService _platformService;

        private bool _isConnectingToServer;
        private bool _resetPasswordSuccess;

        private readonly ValidatableProperty<string> _emailProperty;

        #endregion

        #region PUBLIC PROPERTIES

        public ValidatableProperty<string> Email => _emailProperty;

        public bool IsConnectingToServer
        {
            get => _isConnectingToServer;
            set
            {
                _isConnectingToServer = value;
                NotifyPropertyChanged(nameof(IsConnectingToServer));
                NotifyPropertyChanged(nameof(ResetPasswordCommandEnabled));
            }
        }

        /// <summary>
        /// Set only by Done and by the failure path of ExecuteResetPassword. Activation leaves it
        /// as it is.
        /// </summary>
        public bool ResetPasswordSuccess
        {
            get => _resetPasswordSuccess;
            set
            {
                _resetPasswordSuccess = value;
                NotifyPropertyChanged(nameof(ResetPasswordSuccess));
            }
        }

        /// <summary>
        /// Checks only that the email is not blank, not that it is valid. For example, "abc"
        /// enables the button, and then ExecuteResetPassword rejects it with ErrorTryAnotherEmail.
        /// </summary>
        public bool ResetPasswordCommandEnabled => !string.IsNullOrWhiteSpace(_emailProperty.Value) && !_isConnectingToServer;

        #endregion

        #region COMMANDS

        public RelayCommandAsync ResetPasswordCommand { get; }

        public RelayCommand CancelCommand { get; }

        public RelayCommand BackCommand { get; }

        #endregion

        #region CONSTRUCTOR

        public ResetPasswordViewModel(IWellbeingNavigation navigation, ICloudAuthorizationService cloudService, IPlatformService platformService) : base(navigation)
        {
            _cloudService = cloudService;
            _platformService = platformService;

            ResetPasswordCommand = new RelayCommandAsync(ExecuteResetPassword, false);
            // Cancel goes to the landing view, while BackCommand steps back one page.
            CancelCommand = new RelayCommand(() =>
            {
                navigation.NavigateBack<ILandingViewModel>();
            });
            BackCommand = new RelayCommand(() =>
            {
                navigation.NavigateBack();
            });

            // Starts empty and has the mandatory rule and the email rule, which
            // ExecuteResetPassword checks through IsValid.
            _emailProperty = new ValidatableProperty<string>(string.Empty, ValidationRuleFactory.StringMandatoryValidationRule, ValidationRuleFactory.EmailValidationRule);

            // Each edit refreshes the button state, because ResetPasswordCommandEnabled depends on
            // the value.
            _emailProperty.ValueChangedListener = () =>
            {
                NotifyPropertyChanged(nameof(ResetPasswordCommandEnabled));
                NotifyPropertyChanged(nameof(Email));
            };
        }

        #endregion

        #region PUBLIC METHODS

        public override void OnActivated()
        {
            base.OnActivated();

            // Clears the busy flag each time the screen is shown, so a returning user does not
            // find the button disabled.
            IsConnectingToServer = false;
        }
        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// Success path. The busy flag is cleared and the success flag is raised for the view.
        /// </summary>
        private void Done()
        {
            IsConnectingToServer = false;
            ResetPasswordSuccess = true;
        }

        private async Task ExecuteResetPassword()
        {
            // An invalid address is flagged on the Email property, and the request is never sent.
            if (!Email.IsValid)
            {
                NotifiyPropertyNotValid(Email, StringKey.ErrorTryAnotherEmail);
                return;
            }

            IsConnectingToServer = true;
            // The locale from the platform service goes to the server together with the email.
            var locale = _platformService.GetLocale();
            var response = await _cloudService.ResetPassword(_emailProperty.Value, locale);

            if (response.Success)
            {
                Done();
                return;
            }
            // Any unsuccessful response is reported as an unregistered email, whatever the cause.
            // The flags are then reset so the user can retry.
            NotifiyUser(NotificationType.Error, StringKey.ErrorEmailNotRegistered);
            IsConnectingToServer = false;
            ResetPasswordSuccess = false;
        }

        #endregion
    }
}
