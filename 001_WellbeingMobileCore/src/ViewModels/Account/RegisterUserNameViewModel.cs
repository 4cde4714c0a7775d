/*
 * Collects the user's given name in one of two modes. As a registration step, Next stores the name
 * in the shared registration payload and moves to the email step. When opened with a Payload of
 * Action, it is standalone: UpdateNameAsyncCommand saves the name to account preferences and, on
 * success, to app data, and NavigateCommand runs the payload's action. Every edit raises
 * NextButtonEnabled, which mirrors Name.IsValid.
 */
using System;
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Navigation;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Extensions;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Account;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public class RegisterUserNameViewModel : WellbeingBaseViewModel, IRegisterUserNameViewModel
    {
        private readonly ICloudAuthorizationService _cloudAuthorizationService;
        private readonly IAppDataService _appDataService;
        private readonly IRegisterUserPayload _registerUserPayload;
        /// <summary>
        /// Action taken from the navigation payload; null when the screen was opened without one.
        /// </summary>
        private Action payloadNavigate;
        private bool isStandalone;

        public RegisterUserNameViewModel(
            IWellbeingNavigation navigation,
            ICloudAuthorizationService cloudAuthorizationService,
            IAppDataService appDataService,
            IRegisterUserPayload registerUserPayload
            ) : base(navigation)
        {
            FriendlyName = "Register User Name";
            _cloudAuthorizationService = cloudAuthorizationService;
            _appDataService = appDataService;
            _registerUserPayload = registerUserPayload;
            Name = new ValidatableProperty<string>(String.Empty,
                ValidationRuleFactory.StringMandatoryValidationRule,
                ValidationRuleFactory.StringMaxNameLengthValidationRule);
            Name.ValueChangedListener = delegate
            {
                NotifyPropertyChanged(nameof(Name));
                NotifyPropertyChanged(nameof(NextButtonEnabled));
            };
            // The save is allowed on the same condition as Next: the name passes all its rules.
            UpdateNameAsyncCommand = new RelayCommandAsync<object>(UpdateName, CanUpdateName);
            NavigateCommand = new RelayCommand<object>(Navigate);

            CancelCommand = new RelayCommand(() =>
            {
                navigation?.NavigateBack<ILandingViewModel>();
            });
            PrevCommand = new RelayCommand(() =>
            {
                navigation?.NavigateBack();
            });
            NextCommand = new RelayCommand(() =>
            {
                if (!NextButtonEnabled)
                    return;
                _registerUserPayload.Name.Value = Name.Value;
                navigation.NavigateTo<IRegisterUserEmailViewModel>();
            });
        }

        /// <summary>
        /// Any Payload of Action makes the screen standalone, even one whose Data is null, in which
        /// case Navigate does nothing.
        /// </summary>
        public override void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);

            Payload<Action> payload = LoadPayload<Payload<Action>>(payloadId);
            IsStandalone = payload != null;
            payloadNavigate = payload?.Data;
        }

        public ValidatableProperty<string> Name { get; private set; }
        public bool IsStandalone
        {
            get => isStandalone;
            set
            {
                isStandalone = value;
                NotifyPropertyChanged(nameof(IsStandalone));
            }
        }
        public bool NextButtonEnabled => Name.IsValid;

        public RelayCommandAsync<object> UpdateNameAsyncCommand { get; private set; }
        public RelayCommand<object> NavigateCommand { get; private set; }
        public RelayCommand CancelCommand { get; }
        public RelayCommand NextCommand { get; }
        public RelayCommand PrevCommand { get; }

        /// <summary>
        /// Resets the name to empty text.
        /// </summary>
        public void Dispose()
        {
            if (Name != null)
            {
                Name.Value = String.Empty;
            }
        }

        private bool CanUpdateName(object obj)
        {
            return Name.IsValid;
        }

        /// <summary>
        /// Sends only GivenName in the update; app data changes only after the server reports
        /// success, so a failed call leaves the stored name as it was.
        /// </summary>
        private async Task UpdateName(object arg)
        {
            ApiResponse<Empty> response = await _cloudAuthorizationService.UpdateAccountPreferences(new
                AccountPreferences() {GivenName = Name.Value}).ConfigureAwait(true);
            if (response.Success)
            {
                _appDataService.UserName = Name.Value;
            }
        }

        private void Navigate(object arg)
        {
            // Does nothing when no action was supplied.
            payloadNavigate?.Invoke();
        }
    }
}
