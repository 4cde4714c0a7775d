/*
 * Edits the user's given name with validation and saves it to the cloud account preferences.
 * OnLoaded creates the save command and a validated name property seeded from the locally stored
 * name. Edits re-raise the UserName change notification through the value-changed listener. A
 * successful save updates the local name, shows a toast and navigates back; a failed save leaves
 * the screen as it is.
 */
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Account;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public class ChangeNameViewModel : WellbeingBaseViewModel, IChangeNameViewModel
    {
        private readonly IAppDataService _appDataService;
        private readonly ICloudAuthorizationService _cloudAuthorizationService;
        private readonly IPlatformService _platformService;
        private ValidatableProperty<string> userName;

        public ValidatableProperty<string> UserName
        {
            get => userName;
            private set
            {
                userName = value;
                NotifyPropertyChanged(nameof(UserName));
            }
        }

        public RelayCommandAsync SaveChangesCommand { get; private set; }

        public ChangeNameViewModel(IWellbeingNavigation aNavigation, 
            IAppDataService appDataService,
            ICloudAuthorizationService cloudAuthorizationService,
             IPlatformService platformService) : base(aNavigation)
        {
            FriendlyName = "Change User Name";
            _appDataService = appDataService;
            _cloudAuthorizationService = cloudAuthorizationService;
            _platformService = platformService;
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            Initialize();
        }

        /// <summary>
        /// The backing field is assigned directly, so no change notification is raised for the new
        /// property instance here.
        /// </summary>
        private void Initialize()
        {
            SaveChangesCommand = new RelayCommandAsync(SaveChanges, CanSaveChanges);

            // Both the mandatory-value rule and the maximum-name-length rule must pass for IsValid
            // to be true.
            userName = new ValidatableProperty<string>(_appDataService.UserName,
                ValidationRuleFactory.StringMandatoryValidationRule,
                ValidationRuleFactory.StringMaxNameLengthValidationRule
                );

            UserName.ValueChangedListener = () => { NotifyPropertyChanged(nameof(UserName)); };
        }

        /// <summary>
        /// Needs a non-blank value that differs from the stored name after trimming both; stored
        /// "abc" and typed " abc " count as unchanged, so saving stays disabled.
        /// </summary>
        private bool CanSaveChanges(object param)
        {
            return !string.IsNullOrWhiteSpace(UserName.Value) && UserName.Value.Trim() != _appDataService.UserName.Trim() && UserName.IsValid;
        }

        /// <summary>
        /// The entered value is sent and stored untrimmed.
        /// </summary>
        private async Task SaveChanges(object param)
        {
            var response = await _cloudAuthorizationService.UpdateAccountPreferences(new AccountPreferences
              {
                  GivenName = UserName.Value
              }).ConfigureAwait(true);
            
            if (response.Success)
            {
                _platformService.ShowToast(StringKey.AccountManagementChangePasswordSaved);
                _appDataService.UserName = UserName.Value;
                this.Navigation.NavigateBack();
            }
        }
    }
}
