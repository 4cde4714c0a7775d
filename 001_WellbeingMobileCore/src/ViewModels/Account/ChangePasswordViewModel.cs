/*
 * Lets the user set a new password after the current one arrives through the navigation payload.
 * The new password is a validated property, and the confirmation is a plain string compared
 * against it. Saving calls the cloud change-password operation with the current, new and confirmed
 * values. On success the view returns to the account screen and then shows a toast.
 */
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public class ChangePasswordViewModel : WellbeingBaseViewModel, IChangePasswordViewModel
    {
        private readonly ICloudAuthorizationService _cloudAuthorizationService;
        private readonly IPlatformService _platformService;

        /// <summary>
        /// Filled from the payload in InitWithPayload; stays null when the payload or its data is
        /// missing.
        /// </summary>
        private string currentPassword;
        private ValidatableProperty<string> newPassword;
        private string newPasswordConfirmed;

        public ValidatableProperty<string> NewPassword
        {
            get => newPassword;
            private set
            {
                newPassword = value;
                NotifyPropertyChanged(nameof(NewPassword));
            }
        }

        public string NewPasswordConfirmed
        {
            get => newPasswordConfirmed;
            set
            {
                newPasswordConfirmed = value;
                NotifyPropertyChanged(nameof(NewPasswordConfirmed));
            }
        }

        /// <summary>
        /// Empty input counts as OK, so no error state shows before anything is typed.
        /// </summary>
        public bool IsNewPasswordOkStatus => string.IsNullOrEmpty(NewPassword.Value) || NewPassword.IsValid;

        /// <summary>
        /// Same rule for the confirmation: empty is OK, otherwise it must equal the new password
        /// exactly.
        /// </summary>
        public bool IsNewPasswordConfirmedOkStatus => string.IsNullOrEmpty(NewPasswordConfirmed) || NewPassword.Value == NewPasswordConfirmed;

        public RelayCommandAsync SaveChangesCommand { get; private set; }

        public ChangePasswordViewModel(IWellbeingNavigation aNavigation,
            ICloudAuthorizationService cloudAuthorizationService,
            IPlatformService platformService) : base(aNavigation)
        {
            FriendlyName = "Change User Password Save";
            _cloudAuthorizationService = cloudAuthorizationService;
            _platformService = platformService;
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            Initialize();
        }

        public override void InitWithPayload(System.Guid payloadId)
        {
            base.InitWithPayload(payloadId);
            var payload = LoadPayload<Payload<string>>(payloadId);
            currentPassword = payload?.Data;
        }

        private void Initialize()
        {
            SaveChangesCommand = new RelayCommandAsync(SaveChanges, CanSaveChanges);

            newPassword = new ValidatableProperty<string>("", ValidationRuleFactory.PasswordValidationRule);

            NewPassword.ValueChangedListener = () => { NotifyPropertyChanged(nameof(NewPassword)); };
        }

        /// <summary>
        /// Requires the confirmation to match, the new password to differ from the current one, and
        /// the password rule to pass.
        /// </summary>
        private bool CanSaveChanges(object param)
        {
            return NewPassword.Value == NewPasswordConfirmed && currentPassword != NewPasswordConfirmed && NewPassword.IsValid;
        }

        private async Task SaveChanges(object param)
        {
            var response = await _cloudAuthorizationService.ChangePassword(currentPassword, NewPassword.Value, NewPasswordConfirmed).ConfigureAwait(true);
            if (response.Success)
            {
                // Returns to the account screen; this is awaited before the toast is shown.
                await Navigation.NavigateBack<IAccountViewModel>().ConfigureAwait(true);
                _platformService.ShowToast(StringKey.AccountManagementChangePasswordSaved);
            }
        }
    }
}
