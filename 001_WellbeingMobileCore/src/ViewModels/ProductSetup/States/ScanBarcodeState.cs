/*
 * Drives the barcode-scanning step of product setup. It holds the appliance ID typed or scanned
 * into ApplianceIdStr, picks heading and instruction text for the model received through
 * SetStateData, and turns the user's flags into a state-machine status in Execute.
 * IsCertificateAndHashValid fetches the appliance certificate and a random hash from the cloud,
 * and for some models replaces the model with the one the cloud reports. GetStateData hands the
 * ID, certificate, hash and model to later states and then clears them through ResetData, while
 * canResetData stops ResetData from clearing anything between Execute returning NextState and that
 * hand-over.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Domains;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class ScanBarcodeState : StateBaseViewModel, IScanBarcodeState
    {
        /// <summary>
        /// The model comes from SetStateData and may be replaced by the cloud's answer; the hash
        /// and certificate are filled by IsCertificateAndHashValid and cleared by ResetData.
        /// </summary>
        private ApplianceModel _applianceModel;
        private string _randomHashStr;
        private CertificateData _certData;

        private ICloudDomainManagerService _cloudDomainManagerService;
        private ILanguageService _languageService;
        private readonly ICloudConnectivityService _cloudConnectivityService;
        private IList<StateStatus> _possibleStatuses;

        public string Heading { get; private set; }
        public string Instructions { get; private set; }

        public override IList<StateStatus> PossibleStatuses => _possibleStatuses;

        private ApplianceID _applianceId;
        /// <summary>
        /// Parses the text with ApplianceID.FromString; when that throws ArgumentException the
        /// previous _applianceId is kept, IsValidID becomes false and no ApplianceIdStr change
        /// notification is raised.
        /// </summary>
        public string ApplianceIdStr
        {
            get => _applianceId.ToString();
            set
            {
                try
                {
                    _applianceId = ApplianceID.FromString(value);
                    // Valid ID
                    IsValidID = true;
                    NotifyPropertyChanged(nameof(ApplianceIdStr));
                }
                catch (ArgumentException)
                {
                    IsValidID = false;
                }
            }
        }

        private bool _isValidID;
        public bool IsValidID
        {
            get => _isValidID;
            set
            {
                _isValidID = value;
                NotifyPropertyChanged(nameof(IsValidID));
            }
        }

        private bool _goToAltNextState;
        public bool GoToAltNextState
        {
            get => _goToAltNextState;
            set
            {
                _goToAltNextState = value;
                NotifyPropertyChanged(nameof(GoToAltNextState));
            }
        }

        private bool _goToAltRightState = false;
        public bool GoToAltRightState
        {
            get => _goToAltRightState;
            set
            {
                _goToAltRightState = value;
                NotifyPropertyChanged(nameof(GoToAltRightState));
            }
        }

        public IHandlePermissions HandlePermissions { get; }

        public ScanBarcodeState(IHandlePermissions aHandlePermissions, ICloudDomainManagerService cloudDomainManagerService, ILanguageService languageService, ICloudConnectivityService cloudConnectivityService)
            : base(StateOptions.None)
        {
            FriendlyName = "Onboarding Scan Barcode";

            ResetData();
            HandlePermissions = aHandlePermissions;
            _cloudDomainManagerService = cloudDomainManagerService;
            _languageService = languageService;
            _cloudConnectivityService = cloudConnectivityService;

            // Goes through the setter, so IsValidID afterwards depends on whether FromString
            // accepts an empty string.
            ApplianceIdStr = string.Empty;

            _possibleStatuses = new List<StateStatus>()
            {
                StateStatus.NextState,
                StateStatus.AltNextState,
                StateStatus.PrevState,
                StateStatus.AltRightState,
                StateStatus.Exit
            };
        }

        /// <summary>
        /// False only after Execute has returned NextState, so the scanned ID, certificate and hash
        /// survive until GetStateData has copied them; Execute and GetStateData both set it back to
        /// true.
        /// </summary>
        private bool canResetData = true;
        /// <summary>
        /// Checks the flags in a fixed priority: exit, previous, alternative next, alternative
        /// right, then a valid ID. For example, with ExitSetup and IsValidID both true the result
        /// is Exit. With none of them set it returns NoChange.
        /// </summary>
        public override Task<StateStatus> Execute()
        {
            canResetData = true;
            if (ExitSetup)
                return Task.FromResult(StateStatus.Exit);
            else if (GoToPreviousState)
                return Task.FromResult(StateStatus.PrevState);
            else if (GoToAltNextState)
                return Task.FromResult(StateStatus.AltNextState);
            else if (GoToAltRightState)
                return Task.FromResult(StateStatus.AltRightState);
            else if (IsValidID)
            {
                canResetData = false;
                return Task.FromResult(StateStatus.NextState);
            }
            else
                return Task.FromResult(StateStatus.NoChange);
        }

        public override List<StateDataKey> GetDataDependencies()
        {
            return new List<StateDataKey>() { StateDataKey.ApplianceModel };
        }

        /// <summary>
        /// Only ApplianceModel is accepted and any other key throws. PureA5 and PureA7 share the A7
        /// instruction text, PureA9 gets the general air text, PureI9 the surface texts, and any
        /// other model leaves Heading and Instructions as they were.
        /// </summary>
        public override void SetStateData(StateDataKey key, object data)
        {
            switch (key)
            {
                case StateDataKey.ApplianceModel:
                    _applianceModel = data.AsEnum<ApplianceModel>();
                    switch (_applianceModel)
                    {
                        case ApplianceModel.PureA5:
                        case ApplianceModel.PureA7:
                            Heading = _languageService.GetResourceString(StringKey.ProductSetupAirScanBarcodeHeader);
                            Instructions = _languageService.GetResourceString(StringKey.ProductSetupAirA7ScanBarcodeBody);
                            break;
                        case ApplianceModel.PureA9:
                            Heading = _languageService.GetResourceString(StringKey.ProductSetupAirScanBarcodeHeader);
                            Instructions = _languageService.GetResourceString(StringKey.ProductSetupAirScanBarcodeBody);
                            break;
                        case ApplianceModel.PureI9:
                            Heading = _languageService.GetResourceString(StringKey.ProductSetupSurfaceScanBarcodeHeader);
                            Instructions = _languageService.GetResourceString(StringKey.ProductSetupSurfaceScanBarcodeBody);
                            break;
                    };
                    break;
                default:
                    throw new ArgumentException($"Unexpected data: {key}");
            }
        }

        /// <summary>
        /// The four entries are added only for a valid ID; otherwise the dictionary is empty. The
        /// reset afterwards always runs, so a second call finds IsValidID false and returns an
        /// empty dictionary.
        /// </summary>
        public override Dictionary<StateDataKey, object> GetStateData()
        {
            Dictionary<StateDataKey, object> data = new Dictionary<StateDataKey, object>();
            if(IsValidID)
            {
                data[StateDataKey.ApplianceID] = _applianceId;
                data[StateDataKey.CertificateThumbprint] = _certData;
                data[StateDataKey.RandomHash] = _randomHashStr;
                data[StateDataKey.ApplianceModel] = _applianceModel;
            }

            canResetData = true;
            ResetData();
            return data;
        }

        /// <summary>
        /// Clears both alternative-route flags on every load, so a choice made on an earlier visit
        /// does not send Execute down that route again.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();
            GoToAltNextState = false;
            GoToAltRightState = false;
        }

        /// <summary>
        /// The model, including one replaced by IsCertificateAndHashValid, is already on
        /// DeviceModel when base.OnActivated is called.
        /// </summary>
        public override void OnActivated()
        {
            DeviceModel = _applianceModel;
            base.OnActivated();
        }

        /// <summary>
        /// Returns true at once, without calling the cloud, when a certificate and a non-empty hash
        /// are already held. Otherwise it requests the certificate and only on success the hash; a
        /// failed certificate request returns false. The certificate is kept even when the hash
        /// request fails, and because the result is then false, the next call fetches both again.
        /// </summary>
        public async Task<bool> IsCertificateAndHashValid()
        {
            bool isSet = IsCertAndRandomHashSet();
            // Attempt second time if first attempt has failed
            if (!isSet)
            {
                // Get Appliance Certificate
                ApiResponse<CertificateData> certResponse = await _cloudDomainManagerService.GetApplianceCertificate(_applianceId);
                if (certResponse.Success)
                {
                    _certData = certResponse.Data;
                    ApiResponse<RandomHash> hashResponse = await _cloudDomainManagerService.GetRandomHash(_applianceId);
                    if (hashResponse.Success)
                    {
                        _randomHashStr = hashResponse.Data.Hash;

                        // For an unset model or PureA5/PureA7, asks the cloud which appliance this
                        // is. Only an answer of PureA5 or PureA7 replaces the model; any other
                        // answer or a failed call leaves it unchanged.
                        if (
                            _applianceModel == default(ApplianceModel)
                            || _applianceModel == ApplianceModel.PureA5
                            || _applianceModel == ApplianceModel.PureA7
                            )
                        {
                            var applianceInfo = await _cloudConnectivityService.GetApplianceInfo(_applianceId).ConfigureAwait(true);
                            if (applianceInfo.Success && applianceInfo.Data != null)
                            {
                                ApplianceModel parsedCloudApplianceModel = Helper.GetModelFromAppliancesInfoModel(applianceInfo.Data.Model);

                                // Validate just in case for the sake of robustness.
                                if(
                                    parsedCloudApplianceModel == ApplianceModel.PureA5
                                    ||
                                    parsedCloudApplianceModel == ApplianceModel.PureA7

                                    )
                                {
                                    // Set cloud Model value over QR code model.
                                    DeviceModel = _applianceModel = parsedCloudApplianceModel;
                                }
                            }
                        }

                    }
                    // A successful certificate request with a failed hash request gives false
                    // here.
                    return IsCertAndRandomHashSet();
                }
            }

            return isSet;
        }

        /// <summary>
        /// Does nothing while canResetData is false. It clears the ID through its setter, plus the
        /// validity and alternative-right flags, the hash and the certificate. _applianceModel and
        /// _goToAltNextState are kept; OnLoaded clears the latter. _isValidID is written directly,
        /// so no IsValidID notification is raised here.
        /// </summary>
        public void ResetData()
        {
            if (canResetData)
            {
                ApplianceIdStr = null;
                _isValidID = false;
                _goToAltRightState = false;
                _randomHashStr = null;
                _certData = null;
            }

        }

        /// <summary>
        /// True only when the hash is neither null nor empty and a certificate is held; for
        /// example, hash "" with a certificate gives false.
        /// </summary>
        private bool IsCertAndRandomHashSet()
        {
            bool isCertAndRandomHashSet = true;

            // Certificate and Random Hash
            if (!string.IsNullOrEmpty(_randomHashStr) 
                && _certData != null)
            {
                isCertAndRandomHashSet = true;
            }

            // Random Hash
            if (string.IsNullOrEmpty(_randomHashStr))
            {
                isCertAndRandomHashSet = false;
            }

            // Certificate
            if (_certData == null)
            {
                isCertAndRandomHashSet = false;
            }

            return isCertAndRandomHashSet;
        }
    }
}
