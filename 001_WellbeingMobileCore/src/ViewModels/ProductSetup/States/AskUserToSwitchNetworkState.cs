/*
 * Shows the screen that asks the user to join the appliance's own Wi-Fi by hand, naming that
 * network from the certificate data. SetStateData stores the network name and the model. OnLoaded
 * turns them into localized heading, instructions and button titles and then raises Loaded.
 * Execute maps the view's flags to a transition, and the open-settings request is a one-shot side
 * action that launches the platform Wi-Fi settings and keeps the state where it is. Whatever path
 * is taken, GetStateData returns the flag telling later states to skip connecting to the hotspot.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Domains;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class AskUserToSwitchNetworkState : StateBaseViewModel, IAskUserToSwitchNetworkState
    {
        #region Fields

        private readonly IPlatformService platformService;
        private readonly ILanguageService languageService;

        private ApplianceModel _applianceModel;

        /// <summary>
        /// Network name read from CertificateData.SSID and used as the format argument of the
        /// manual-connect instructions.
        /// </summary>
        private string applianceSSID;
        /// <summary>
        /// Backing field of Loaded, which is set only at the end of OnLoaded.
        /// </summary>
        private bool loaded;

        private IList<StateStatus> _possibleStatuses;

        #endregion Fields

        #region Properties

        public string Heading { get; private set; }

        public string Instructions { get; private set; }

        public string OpenWifiSettingsButtonTitle { get; private set; }

        public string TryAgainButtonTitle { get; private set; }

        public string WiFiIsNotShownButtonTitle { get; private set; }

        /// <summary>
        /// Set by the view. Execute resets it after use, so one request opens the settings once.
        /// </summary>
        public bool OpenWifiSettings { get; set; }

        public override IList<StateStatus> PossibleStatuses {
            get { return _possibleStatuses; }
        }

        public bool Loaded {
            get => loaded;
            private set {
                loaded = value;
                NotifyPropertyChanged(nameof(Loaded));
            }
        }

        #endregion Properties

        #region Constructors

        public AskUserToSwitchNetworkState(IPlatformService platformService, ILanguageService languageService) : base(StateOptions.SuppressNoInternetNotification)
        {
            FriendlyName = "Onboarding Ask User To Switch WiFi Manually";

            this.platformService = platformService;
            this.languageService = languageService;

            // NextState and AltNextState come from the view's GoToNextState and GoToAltNextState
            // flags.
            _possibleStatuses = new List<StateStatus>() { StateStatus.NextState, StateStatus.AltNextState, StateStatus.PrevState, StateStatus.Exit };
        }

        #endregion Constructors

        // Methods

        #region Public Methods

        public override Task<StateStatus> Execute()
        {
            // NoChange is the default, so a call with no flag set, or with the settings request,
            // leaves the flow on this screen.
            StateStatus nextState = StateStatus.NoChange;
            if (ExitSetup)
            {
                nextState = StateStatus.Exit;
            }
            else if (GoToPreviousState)
            {
                nextState = StateStatus.PrevState;
            }
            else if (OpenWifiSettings)
            {
                // Cleared before opening the settings so a later Execute does not open them again.
                // nextState stays NoChange, so the flow does not move.
                OpenWifiSettings = false;
                platformService.OpenWiFiSettings();

            }
            else if (GoToNextState)
            {
                nextState = StateStatus.NextState;
            }
            else if (GoToAltNextState)
            {
                nextState = StateStatus.AltNextState;
            }
            return Task.FromResult(nextState);
        }

        public override List<StateDataKey> GetDataDependencies()
        {
            return new List<StateDataKey> { StateDataKey.CertificateThumbprint, StateDataKey.ApplianceModel };
        }

        public override void SetStateData(StateDataKey key, object data)
        {
            switch (key)
            {
                case StateDataKey.CertificateThumbprint:
                    // This is a direct cast, so the data for this key has to be a CertificateData.
                    var certificateData = (CertificateData)data;
                    applianceSSID = certificateData.SSID;
                    break;

                case StateDataKey.ApplianceModel:
                    _applianceModel = data.AsEnum<ApplianceModel>();
                    break;

                default:
                    throw new System.ArgumentException(string.Format("Unexpected data: {0}", key));
            }
        }

        public override Dictionary<StateDataKey, object> GetStateData()
        {
            var returnedState = new Dictionary<StateDataKey, object>();

            // The flag is returned on every call, regardless of which transition Execute chose.
            returnedState.Add(StateDataKey.SkipConnectingHotspot, true);

            return returnedState;
        }

        public override void OnLoaded()
        {
            DeviceModel = _applianceModel;
            Heading = languageService.GetResourceString(StringKey.ProductSetupConnectManuallyButton);
            // applianceSSID fills the placeholder in the instructions text. It is still null here
            // if the certificate data was not set before loading.
            Instructions = languageService.GetResourceString(StringKey.ErrorConnectManuallyBody, new object[] { applianceSSID });
            OpenWifiSettingsButtonTitle = languageService.GetResourceString(StringKey.GotoSettingsButton);
            TryAgainButtonTitle = languageService.GetResourceString(StringKey.TryAgainButton);
            WiFiIsNotShownButtonTitle = languageService.GetResourceString(StringKey.ButtonWifiNotShown);
            base.OnLoaded();
            // Loaded is the only property in this class that raises a change notification, so it
            // is set last, after every text is assigned.
            Loaded = true;
        }

        #endregion Public Methods
    }
}
