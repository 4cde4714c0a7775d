/*
 * Shows an extra terms screen for the US country code. A ChangeLocalePayload loaded by payload id
 * supplies the country and whether the user is new. Next moves a new user on to the name step,
 * otherwise runs the payload's CustomAction, otherwise goes back with Done set. Exit returns a new
 * user to the landing view and otherwise goes back with ShouldExit set.
 * RegisterUserTermsViewModel's UsaTerms_Callback reads these results.
 */
using System;
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.Account
{
    public class RegisterUserTermsUsaViewModel : WellbeingBaseViewModel, IRegisterUserTermsUsaViewModel
    {
        #region FIELDS

        private readonly ISharedServices _sharedServices;
        private readonly IWellbeingNavigation _navigation;
        private bool _isNewUser;
        private ChangeLocalePayload _payload;

        #endregion

        #region PUBLIC PROPERTIES

        public RelayCommandAsync ReadPrivacyCommand { get; }

        public RelayCommand NextCommand { get; }

        public RelayCommand PrevCommand { get; }

        public RelayCommand ExitCommand { get; }

        #endregion

        #region PUBLIC

        #region CONSTRUCTOR

        public RegisterUserTermsUsaViewModel(ISharedServices sharedServices, IWellbeingNavigation navigation)
            : base(navigation)
        {
            _navigation = navigation;
            _sharedServices = sharedServices;
            ReadPrivacyCommand = new RelayCommandAsync(ExecuteReadPrivacyCommand, false);

            NextCommand = new RelayCommand(ExecuteNextCommand);
            PrevCommand = new RelayCommand(ExecutePrevCommand);
            ExitCommand = new RelayCommand(ExecuteExitCommand);
        }

        #endregion

        #endregion

        #region PRIVATE

        #region PRIVATE METHODS

        public override void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);

            // If no payload is stored under the id, it returns and leaves the earlier _payload and
            // _isNewUser unchanged.
            var temp = LoadPayload<ChangeLocalePayload>(payloadId);
            if (null == temp)
            {
                return;
            }

            _payload = temp;
            _isNewUser = _payload.IsNewUser;
        }

        private async Task ExecuteReadPrivacyCommand()
        {
            // Assumes InitWithPayload has loaded a payload. The country code chooses which privacy
            // policy opens.
            var code = _payload.SelectedCountryCode;
            await _sharedServices.PrivacyPolicyCommand.Execute(code);
        }

        private void ExecuteNextCommand()
        {
            // A new user takes precedence, then a CustomAction if there is one. Only when neither
            // applies does it return Done=true to the caller.
            if (_isNewUser)
                Navigation.NavigateTo<IRegisterUserNameViewModel>();
            else if (_payload?.CustomAction != null)
                _payload?.CustomAction();
            else
                NavigateBack(new RegisterUserTermsUsaPayload {Done = true});
        }

        private void ExecutePrevCommand()
        {
            _navigation?.NavigateBack();
        }

        private void ExecuteExitCommand()
        {
            // Reads IsNewUser from the payload itself, which matches _isNewUser once
            // InitWithPayload has set both.
            if (_payload.IsNewUser)
            {
                _navigation?.NavigateBack<ILandingViewModel>();
            }
            else
                NavigateBack(new RegisterUserTermsUsaPayload {ShouldExit = true});
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// Result passed back through NavigateBack. Done marks acceptance and ShouldExit asks the
    /// caller to leave the flow.
    /// </summary>
    public class RegisterUserTermsUsaPayload : IRegisterUserTermsUsaPayload
    {
        public bool Done { get; set; }
        public bool ShouldExit { get; set; }
    }
}
