/*
 * Backs the data privacy screen, which offers a privacy policy link and account deletion. On load
 * it asks the authorisation service whether a valid authentication header exists and stores the
 * answer in _userLoggedIn, which gates the delete command. Deleting goes through a confirmation
 * dialog, then removes the cloud domain, deletes the user by e-mail, and logs the user out only
 * when the user deletion succeeds.
 */
using System.Threading.Tasks;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;
using MvvmMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels.Settings
{
    public class DataPrivacyViewModel : WellbeingBaseViewModel, IDataPrivacyViewModel
    {
        private readonly IAppDataService _appDataService;
        private readonly ICloudAuthorizationService _cloudAuthorizationService;
        private readonly IPlatformService _platformService;
        private readonly ICloudDomainManagerService _cloudDomainManagerService;
        private readonly ISharedServices _sharedServices;

        /// <summary>
        /// Starts false, so deletion stays unavailable until the asynchronous check in OnLoaded
        /// returns true.
        /// </summary>
        private bool _userLoggedIn;

        public DataPrivacyViewModel(IWellbeingNavigation aNavigation, IAppDataService appDataService,
            ICloudAuthorizationService cloudAuthorizationService, IPlatformService platformService,
            ICloudDomainManagerService cloudDomainManagerService, ISharedServices sharedServices) : base(aNavigation)
        {
            FriendlyName = "Data Privacy";

            _appDataService = appDataService;
            _cloudAuthorizationService = cloudAuthorizationService;
            _platformService = platformService;
            _cloudDomainManagerService = cloudDomainManagerService;
            _sharedServices = sharedServices;
            _userLoggedIn = false;

            // The can-execute predicate reads _userLoggedIn when queried, so its answer follows
            // the latest value set by OnLoaded.
            DeleteAccountCommand = new RelayCommand(DeleteAccount, (param) => _userLoggedIn);
            // The user's country code is passed so the shared privacy policy command can pick the
            // policy for that country.
            DataPrivacyLinkCommand = new RelayCommandAsync(async () => await sharedServices.PrivacyPolicyCommand.Execute(_appDataService.UserCountryCode), false);
        }

        /// <summary>
        /// Declared async void, so callers cannot await the check; the command's availability
        /// changes only after the authentication call completes.
        /// </summary>
        public override async void OnLoaded()
        {
            base.OnActivated();
            _userLoggedIn = await _cloudAuthorizationService.CheckAuthenticationHeader();
        }

        public RelayCommand DeleteAccountCommand { get; }
        public RelayCommandAsync DataPrivacyLinkCommand { get; }

        /// <summary>
        /// Only the destructive button carries an action; choosing Cancel just closes the dialog.
        /// </summary>
        private void DeleteAccount(object param)
        {
            _platformService.ShowConfirm(StringKey.DeleteAccountWarningTitle,
                StringKey.DeleteAccountWarningBody,
                PopupDialogButton.Create(PopupDialogButtonTypes.Positive, StringKey.CancelButton),
                PopupDialogButton.Create(PopupDialogButtonTypes.Destructive, StringKey.DeleteAccountButton,
                    async () =>
                    {
                        // The domain is removed first; if this await throws, the user deletion
                        // below is never attempted.
                        await _cloudDomainManagerService.DeleteDomain().ConfigureAwait(true);
                        var deleteUserResponse = await _cloudAuthorizationService.DeleteUser(_appDataService.UserEmail).ConfigureAwait(true);
                        // On a failed user deletion the user stays logged in and nothing further
                        // happens, even though the domain has already been deleted.
                        if (deleteUserResponse.Success)
                        {
                            _sharedServices.LogOutUser();
                        }
                    }));
        }
    }
}
