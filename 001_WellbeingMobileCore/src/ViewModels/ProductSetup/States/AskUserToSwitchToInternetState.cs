/*
 * Holds the setup flow while the phone has no usable internet and asks the user to reconnect
 * through the settings screen. Each activation starts an asynchronous cloud status check. If the
 * service is reported available, or unavailable while internet works, GoToNextState is set and the
 * next Execute advances; otherwise the busy indicator is cleared and the screen stays. Execute
 * leaves the state only through Exit or NextState.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class AskUserToSwitchToInternetState : StateBaseViewModel, IAskUserToSwitchToInternetState
    {
        #region Fields

        private ApplianceModel _applianceModel;
        /// <summary>
        /// Source of the cloud service status checked on each activation.
        /// </summary>
        private readonly IConnectivityWrapper connectivityWrapper;
        private readonly IList<StateStatus> _possibleStatuses;
        /// <summary>
        /// Backing field of IsBusy. It turns true at the start of each activation check and stays
        /// true when the check succeeds.
        /// </summary>
        private bool _isLoading;

        #endregion Fields

        #region Properties

        public string Title { get; private set; }

        public string Instructions { get; private set; }

        public string ButtonTitle { get; private set; }

        public override IList<StateStatus> PossibleStatuses {
            get { return _possibleStatuses; }
        }

        #endregion Properties

        public bool IsBusy {
            get { return _isLoading; }
            set {
                _isLoading = value;
                NotifyPropertyChanged(nameof(IsBusy));
            }
        }

        /// <summary>
        /// StateOptions.None is passed here, unlike the Wi-Fi selection and switch-network states,
        /// which pass SuppressNoInternetNotification.
        /// </summary>
        public AskUserToSwitchToInternetState(ILanguageService languageService, IConnectivityWrapper connectivityWrapper) : base(StateOptions.None)
        {
            FriendlyName = "Onboarding Ask User To Switch To Internet Manually";

            this.connectivityWrapper = connectivityWrapper;
            _possibleStatuses = new List<StateStatus>() { StateStatus.NextState, StateStatus.Exit, };

            _isLoading = false;
            // Texts are resolved once in the constructor and do not change for the life of this
            // instance.
            Title = languageService.GetResourceString(StringKey.ErrorNoInternetConnection);
            Instructions = languageService.GetResourceString(StringKey.ErrorConnectManuallyWifiBody);
            ButtonTitle = languageService.GetResourceString(StringKey.GotoSettingsButton);
        }

        #region Public Methods

        public override Task<StateStatus> Execute()
        {
            if (ExitSetup)
            {
                return Task.FromResult(StateStatus.Exit);
            }
            else if (GoToNextState)
            {
                return Task.FromResult(StateStatus.NextState);
            }

            // With neither flag set, for example before the status check has finished, the flow
            // stays here.
            return Task.FromResult(StateStatus.NoChange);
        }

        public override List<StateDataKey> GetDataDependencies()
        {
            return new List<StateDataKey> { StateDataKey.ApplianceModel };
        }

        public override void SetStateData(StateDataKey key, object data)
        {
            switch (key)
            {
                case StateDataKey.ApplianceModel:
                    _applianceModel = data.AsEnum<ApplianceModel>();
                    break;

                default:
                    throw new System.ArgumentException(string.Format("Unexpected data: {0}", key));
            }
        }

        /// <summary>
        /// The method is async void, so the caller does not wait for the status check.
        /// ConfigureAwait(true) resumes on the captured context before the bindable properties are
        /// set.
        /// </summary>
        public async override void OnActivated()
        {
            DeviceModel = _applianceModel;
            base.OnActivated();

            IsBusy = true;

            var result = await connectivityWrapper.GetCloudServiceStatus().ConfigureAwait(true);
            // Both Available and UnavailableWithInternet set the flag to true. Any other result
            // sets it to false, including on a repeat activation.
            GoToNextState = (result == CloudServiceStatus.Available || result == CloudServiceStatus.UnavailableWithInternet);
            // Notified explicitly so the view learns the check result.
            NotifyPropertyChanged(nameof(GoToNextState));

            // The busy indicator is dropped only when the check fails. On success it stays on
            // while Execute moves on.
            if (!GoToNextState)
            {
                IsBusy = false;
            }
        }

        #endregion Public Methods
    }
}
