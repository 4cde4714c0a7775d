/*
 * Shows the cookie policy step and decides where Next and Exit lead. InitWithPayload stores the
 * ChangeLocalePayload, whose IsNewUser flag and optional CustomAction choose between three
 * outcomes: continuing registration, running the caller's action, or returning a
 * RegisterUserCookiesBraziPayload with Done or ShouldExit set. The read-policy command hands the
 * payload's country code to the shared cookie policy command.
 */
using System;
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Navigation;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public class RegisterUserCookiesBrazilViewModel : WellbeingBaseViewModel, IRegisterUserCookiesBrazilViewModel
    {
        private readonly ISharedServices _sharedServices;
        private readonly IWellbeingNavigation _navigation;
        private bool _isNewUser;

        private ChangeLocalePayload _payload;
        public RelayCommandAsync ReadCookiePolicyCommand { get; }
        public RelayCommand NextCommand { get; }
        public RelayCommand PrevCommand { get; }
        public RelayCommand ExitCommand { get; }

        public RegisterUserCookiesBrazilViewModel(
            ISharedServices sharedServices, 
            IWellbeingNavigation navigation
            )
            : base(navigation)
        {
            _navigation = navigation;
            _sharedServices = sharedServices;
            ReadCookiePolicyCommand = new RelayCommandAsync(ExecuteReadCookiPolicyCommand);
            NextCommand = new RelayCommand(ExecuteNextCommand);
            PrevCommand = new RelayCommand(ExecutePrevCommand);
            ExitCommand = new RelayCommand(ExecuteExitCommand);
        }

        /// <summary>
        /// When no payload is found, _payload stays null and _isNewUser false, so Next falls
        /// through to returning the Done result.
        /// </summary>
        public override void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);
            ChangeLocalePayload changeLocalePayload = LoadPayload<ChangeLocalePayload>(payloadId);
            if (changeLocalePayload is null)
                return;
            _payload = changeLocalePayload;
            _isNewUser = _payload.IsNewUser;
        }

        private async Task ExecuteReadCookiPolicyCommand()
        {
            string code = _payload.SelectedCountryCode;
            await _sharedServices.CookiePolicyCommand.Execute(code);
        }

        /// <summary>
        /// Order matters: a new user always goes on to the name step even if a custom action is
        /// set, and only after that does a custom action take priority over returning Done.
        /// </summary>
        private void ExecuteNextCommand()
        {
            if (_isNewUser)
                this.Navigation.NavigateTo<IRegisterUserNameViewModel>();
            else if (_payload?.CustomAction != null)
                _payload?.CustomAction();
            else 
                NavigateBack(new RegisterUserCookiesBraziPayload() { Done = true});
        }

        private void ExecutePrevCommand()
        {
            this.Navigation?.NavigateBack();
        }

        /// <summary>
        /// New users go back to the landing screen; everyone else returns to the previous screen
        /// with ShouldExit set in the result.
        /// </summary>
        private void ExecuteExitCommand()
        {
            if (_payload.IsNewUser)
            {
                _navigation.NavigateBack<ILandingViewModel>();
            }
            else 
                NavigateBack(new RegisterUserCookiesBraziPayload() { ShouldExit = true});
        }
    }

    /// <summary>
    /// Result handed back through NavigateBack: Next sets Done and Exit sets ShouldExit, never both
    /// in one result.
    /// </summary>
    public class RegisterUserCookiesBraziPayload : IRegisterUserCookiesBraziPayload
    {
        public bool Done { get; set; }
        public bool ShouldExit { get; set; }
    }
}
