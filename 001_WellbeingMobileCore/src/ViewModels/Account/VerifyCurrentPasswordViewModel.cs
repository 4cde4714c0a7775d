/*
 * Checks the user's current password by logging in again with the stored email and the typed
 * password, and lets the user go on to change it only after that succeeds. OnLoaded builds the
 * commands and the validated password property, so they are null until the view loads.
 * VerifyPasswordCommand sets IsCorrectPassword, which gates NavigateToChangePasswordCommand.
 * Navigation hands the verified password to the change-password view model and then clears the
 * field.
 */
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;

namespace WellbeingMobile.Core.ViewModels.Account
{
    /// <summary>
    ///     View model for verifying the user's current password before it can be changed.
    /// </summary>
    public class VerifyCurrentPasswordViewModel : WellbeingBaseViewModel, IVerifyCurrentPasswordViewModel
    {
        private readonly IAppDataService _appDataService;
        private readonly ICloudAuthorizationService _cloudAuthorizationService;

        private ValidatableProperty<string> currentPassword;
        private bool isCorrectPassword;

        public ValidatableProperty<string> CurrentPassword
        {
            get => currentPassword;

            private set
            {
                currentPassword = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsCorrectPassword
        {
            get => isCorrectPassword;
            private set
            {
                isCorrectPassword = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        ///     Attempt to verify whether the current password entered is a valid login credential for the user.
        /// </summary>
        public RelayCommandAsync VerifyPasswordCommand { get; private set; }

        /// <summary>
        ///     Command for navigating to the next section for changing the password.
        /// </summary>
        public RelayCommand NavigateToChangePasswordCommand { get; private set; }

        public VerifyCurrentPasswordViewModel(IWellbeingNavigation aNavigation, IAppDataService appDataService, ICloudAuthorizationService cloudAuthorizationService)
            : base(aNavigation)
        {
            FriendlyName = "Change User Password Verify";
            this._appDataService = appDataService;
            this._cloudAuthorizationService = cloudAuthorizationService;
        }

        public override void OnActivated()
        {
            base.OnActivated();

            // Writes the field directly, so no change notification is raised on reactivation.
            isCorrectPassword = false;
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            Initialize();
          
        }

        private void Initialize()
        {
            VerifyPasswordCommand = new RelayCommandAsync(VerifyPassword, CanVerifyPassword);
            NavigateToChangePasswordCommand = new RelayCommand(NavigateToChangePassword, CanNavigateToChangePassword);
            // Starts empty with the password validation rule; the listener re-raises
            // CurrentPassword's change notification whenever its inner value changes.
            currentPassword = new ValidatableProperty<string>(string.Empty, ValidationRuleFactory.PasswordValidationRule);
            CurrentPassword.ValueChangedListener = () => { NotifyPropertyChanged(nameof(CurrentPassword)); };
        }
       
        /// <summary>
        /// Verification is allowed only while the entered text passes the password rule.
        /// </summary>
        private bool CanVerifyPassword(object param) => CurrentPassword.IsValid;

        private async Task VerifyPassword(object param)
        {
            // Reset first, so a failed retry after an earlier success turns navigation off again;
            // any exception from Login propagates out of the command.
            IsCorrectPassword = false;
            // Uses the stored email, which falls back to a fixed address when blank;
            // ConfigureAwait(true) resumes on the captured context before the property is set.
            var loginResponse = await _cloudAuthorizationService.Login(_appDataService.UserEmail, CurrentPassword.Value).ConfigureAwait(true);
            if (loginResponse.Success)
            {
                IsCorrectPassword = true;
            }        
        }

        private bool CanNavigateToChangePassword(object obj) => isCorrectPassword;

        private void NavigateToChangePassword(object obj)
        {
            // The password is put in the payload before the field is cleared; swapping these two
            // lines would pass an empty string.
            Navigation.NavigateTo<IChangePasswordViewModel>(new Payload<string>() { Data = CurrentPassword.Value });
            CurrentPassword.Value = string.Empty;
        }

    }
}
