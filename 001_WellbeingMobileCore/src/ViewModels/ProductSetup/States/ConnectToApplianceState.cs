/*
 * Connects the phone to the appliance during onboarding. Execute first checks whether Wi-Fi must
 * be enabled; if not, it joins the appliance's unprotected network named by the certificate's
 * SSID, unless told to skip that step, and then opens a session to the appliance at the supplied
 * IP address using the certificate data. SetStateData must deliver the certificate data, model, IP
 * address and skip flag before Execute runs, because Execute reads them directly. The result is
 * NextState only when the session opens, PrevState when Wi-Fi must be enabled or the join reports
 * that outcome, and Error otherwise.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Domains;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class ConnectToApplianceState : StateBaseViewModel, IConnectToApplianceState
    {
        private ApplianceModel _applianceModel;
        private readonly IPlatformService _platformService;
        private readonly IApplianceService _applianceService;
        private readonly ILanguageService _languageService;
        private IList<StateStatus> _possibleStatuses;
        private IConnectToWifiNetwork _connectToWifiNetwork;
        /// <summary>
        /// Comes from StateDataKey.SkipConnectingHotspot. When true, Execute leaves the phone's
        /// Wi-Fi alone and goes straight to TryConnectAppliance.
        /// </summary>
        private bool skipConnectingHotspot;

        public CertificateData CertificateData { get; private set; }
        public bool IsPurifier { get; private set; }
        public IPAddress IpAddress { get; private set; }
        public string Heading { get; private set; }
        public string Instructions { get; private set; }
        public bool IsBusy { get; private set; }

        /// <summary>
        /// The base gets SuppressNoInternetNotification, as the other hotspot-phase states here do;
        /// ErrorToUserState passes None instead.
        /// </summary>
        public ConnectToApplianceState(IConnectToWifiNetwork connectToWifiNetwork, IPlatformService platformService, IApplianceService applianceService, ILanguageService languageService) : base(StateOptions.SuppressNoInternetNotification)
        {
            FriendlyName = "Onboarding Switch To Appliance Hotspot";
            _connectToWifiNetwork = connectToWifiNetwork;
            _platformService = platformService;
            _applianceService = applianceService;
            _languageService = languageService;
            _possibleStatuses = new List<StateStatus>()
            {
                StateStatus.NextState,
                StateStatus.PrevState,
                StateStatus.Exit,
                StateStatus.Error
            };
            // Heading and Instructions are resolved once, here, so they are not looked up again on
            // activation.
            Heading = _languageService.GetResourceString(StringKey.ProductSetupTryingConnectHeader);
            Instructions = _languageService.GetResourceString(StringKey.ProductSetupTryingConnectBody);
        }

        public override IList<StateStatus> PossibleStatuses
        {
            get
            {
                return _possibleStatuses;
            }
        }
        public override async Task<StateStatus> Execute()
        {
            var thisState = StateStatus.Error;
            IsBusy = true;
            // A new token source is created on every run. Its token is handed only to the hotspot
            // join below.
            ExecuteCancellation = new CancellationTokenSource();
            if (_connectToWifiNetwork.IsEnableWiFiRequired())
            {
                // The snackbar's action opens the Wi-Fi settings. The state then returns PrevState
                // without attempting any connection.
                _platformService.ShowSnackBar(StringKey.EnableWiFiHint, StringKey.GotoSettingsButton, _platformService.OpenWiFiSettings);
                thisState = StateStatus.PrevState;
            }
            else
            {
                if (!skipConnectingHotspot)
                {
                    // Purifiers pass 0 as the initial delay and every other model passes 10_000.
                    // For example, PureA9 gives 0 and any non-Pure model gives 10_000.
                    int initialDelay = IsPurifier ? 0 : 10_000;
                    // CertificateData must already be set, because its SSID names the network to
                    // join; if it is null, this line throws.
                    var (anUnprotectedWifiGeneralError, aConnectionGeneralError, retryWifi) = await _connectToWifiNetwork.ConnectToUnprotectedWifi(CertificateData.SSID, initialDelay, ExecuteCancellation.Token);

                    // The checks run in order: a false first flag gives PrevState, a false second
                    // flag gives Error, and only when both are true does the appliance connection
                    // get tried.
                    if (anUnprotectedWifiGeneralError == false)
                    {
                        thisState = StateStatus.PrevState;
                    }
                    else if (aConnectionGeneralError == false)
                    {
                        thisState = StateStatus.Error;
                    }
                    else
                    {
                        thisState = await TryConnectAppliance().ConfigureAwait(true);
                    }
                }
                else
                {
                    // When the hotspot step is skipped, the method goes directly to the same
                    // appliance connection attempt as the successful join path.
                    thisState = await TryConnectAppliance().ConfigureAwait(true);
                }
            }

            IsBusy = false;
            return thisState;
        }

        /// <summary>
        /// Every key listed here must have a matching case in SetStateData, because any other key
        /// throws there.
        /// </summary>
        public override List<StateDataKey> GetDataDependencies()
        {
            return new List<StateDataKey>
            {
                StateDataKey.CertificateThumbprint,
                StateDataKey.ApplianceModel,
                StateDataKey.IPAddress,
                StateDataKey.SkipConnectingHotspot,
            };
        }
        public override void SetStateData(StateDataKey key, object data)
        {
            switch (key)
            {
                case StateDataKey.CertificateThumbprint:
                    CertificateData = (CertificateData)data;
                    break;
                case StateDataKey.ApplianceModel:
                    _applianceModel = data.AsEnum<ApplianceModel>();
                    // IsPurifier is true only for PureA5, PureA7 and PureA9, the same test the
                    // other onboarding states use.
                    IsPurifier = _applianceModel == ApplianceModel.PureA5 || _applianceModel == ApplianceModel.PureA7 || _applianceModel == ApplianceModel.PureA9;
                    break;
                case StateDataKey.IPAddress:
                    IpAddress = (IPAddress)data;
                    break;
                case StateDataKey.SkipConnectingHotspot:
                    skipConnectingHotspot = (bool)data;
                    break;
                default:
                    throw new System.ArgumentException($"Unexpected data: {key}");
            }
        }

        /// <summary>
        /// SkipConnectingHotspot is always published back as false, whatever value this state
        /// received.
        /// </summary>
        public override Dictionary<StateDataKey, object> GetStateData()
        {
            return new Dictionary<StateDataKey, object>
            {
                {StateDataKey.SkipConnectingHotspot, false },
            };
        }

        /// <summary>
        /// DeviceModel is copied from the model that SetStateData delivered, and this happens
        /// before the base activation runs.
        /// </summary>
        public override void OnActivated()
        {
            DeviceModel = _applianceModel;
            base.OnActivated();
        }

        /// <summary>
        /// Drops any existing session, waits 3000 ms, and then calls TryConnect with the IP
        /// address, the certificate data and 5000. It returns NextState on true and Error on false.
        /// </summary>
        private async Task<StateStatus> TryConnectAppliance()
        {
            _applianceService.Disconnect();
            await Task.Delay(3000).ConfigureAwait(true);
            bool isConnected = await _applianceService.TryConnect(IpAddress, CertificateData, 5000).ConfigureAwait(true);
            if (isConnected)
            {
                return StateStatus.NextState;
            }
            else
            {
                return StateStatus.Error;
            }
        }
    }
}
