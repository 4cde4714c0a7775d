/*
 * Registers the appliance in the cloud using the certificate, the random hash and the signed hash
 * gathered by earlier states, together with a new random cloud password. When registration
 * succeeds and the stored location has a non-zero accuracy, the appliance's position is sent to
 * the outdoor air quality service. For a PureI9 with firmware below 41.14, the local password is
 * then sent to the appliance over a direct connection. Finally the time of onboarding is saved in
 * secure storage. Any exception during registration is logged and gives Error; ApplianceName is
 * returned as output.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Domains;
using WellbeingMobile.Core.Models.Domain;
using WellbeingMobile.Core.Models.OsirisBinaryProtocol;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;
using Xamarin.Essentials;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class AppRegistersApplianceInCloudState : StateBase, IAppRegistersApplianceInCloudState
    {
        readonly ICloudDomainManagerService _cloudService;
        readonly ILoggerService _loggerService;
        readonly ICloudOutdoorAirQualityService _cloudOutdoorAirQualityService;
        readonly IApplianceService _applianceService;
        readonly IAppDataService _appDataService;

        string _applianceName;
        ApplianceModel _applianceModel;
        CertificateData _certificateThumbprintData;
        string _certificateBase64;
        string _randomHash;
        string _signedHash;

        readonly IList<StateStatus> _possibleStatuses;
        private Location _location;
        private decimal _firmwareVersion;

        public override IList<StateStatus> PossibleStatuses => _possibleStatuses;

        /// <summary>
        /// ShowNoInternetNotification is the option that ExitStateMachine compares with
        /// SuppressNoInternetNotification when it disconnects from the setup Wi-Fi.
        /// </summary>
        public AppRegistersApplianceInCloudState(ICloudDomainManagerService aCloudService, ILoggerService aLoggerService, ICloudOutdoorAirQualityService cloudOutdoorAirQualityService, IApplianceService applianceService, IAppDataService appDataService) : base(StateOptions.ShowNoInternetNotification)
        {
            FriendlyName = "Onboarding App Registers Appliance In Cloud State";
            _cloudService = aCloudService;
            _loggerService = aLoggerService;
            _cloudOutdoorAirQualityService = cloudOutdoorAirQualityService;
            _applianceService = applianceService;
            _appDataService = appDataService;
            _possibleStatuses = new List<StateStatus> { StateStatus.NextState, StateStatus.Error };
        }

        public override List<StateDataKey> GetDataDependencies()
        {
            // Every key listed here is passed to SetStateData before Execute runs, including ones
            // that CheckDependencies does not check.
            return new List<StateDataKey> { StateDataKey.RandomHash, StateDataKey.ApplianceName, StateDataKey.ApplianceModel, StateDataKey.CertificateThumbprint, StateDataKey.RemoteCertificatesRawData64, StateDataKey.SignedHash, StateDataKey.Location, StateDataKey.FirmwareVersion };
        }

        public override void SetStateData(StateDataKey key, object data)
        {
            switch (key)
            {
                case StateDataKey.RandomHash:
                    _randomHash = data.ToString();
                    break;

                case StateDataKey.ApplianceModel:
                    _applianceModel = data.AsEnum<ApplianceModel>();
                    break;

                case StateDataKey.ApplianceName:
                    // Unlike the other keys, a null name is accepted here, and Execute then uses
                    // the model name in its place.
                    _applianceName = data?.ToString();
                    break;

                case StateDataKey.CertificateThumbprint:
                    _certificateThumbprintData = (CertificateData)data;
                    break;

                case StateDataKey.RemoteCertificatesRawData64:
                    _certificateBase64 = data.ToString();
                    break;

                case StateDataKey.SignedHash:
                    _signedHash = data.ToString();
                    break;
                case StateDataKey.Location:
                    _location = (Location)data;
                    break;
                case StateDataKey.FirmwareVersion:
                    // An unboxing cast: the stored value must be a boxed decimal, and a boxed
                    // double or string throws InvalidCastException.
                    _firmwareVersion = (decimal)data;
                    break;

                default:
                    throw new ArgumentException($"Unexpected data: {key}");
            }
        }

        public override async Task<StateStatus> Execute()
        {
            // Called outside the try block, so a missing dependency throws out of Execute instead
            // of becoming StateStatus.Error.
            CheckDependencies();

            // For example, with no name supplied, an appliance of model PureI9 is registered as
            // "PureI9". The name is also returned by GetStateData.
            if (_applianceName == null) _applianceName = _applianceModel.ToString();

            try
            {
                var requestData = new RegisterApplianceRequest
                {
                    ApplianceID = _certificateThumbprintData.ApplianceID,
                    ApplianceName = _applianceName,
                    ApplianceCloudPassword = GenerateNewApplianceCloudPassword(),
                    CertificateRawDataBase64 = _certificateBase64,
                    OriginalRandomHash = _randomHash,
                    SignedRandomHash = _signedHash,
                    // Save the timezone name to the cloud for server-side reporting of events.
                    TimeZoneStandardName = TimeZoneInfo.Local.StandardName
                };

                // Only a response with Success set leads on; a failed response skips to the Error
                // return at the end.
                var response = await _cloudService.AddAppliance(requestData);

                if (response.Success)
                {
                    // A location without a fix is stored with a null or zero accuracy, so no
                    // position is sent. Registration still succeeds.
                    if (_location?.Accuracy != null && _location.Accuracy != 0)
                    {
                        var applianceLocation = new Models.OutdoorAirQuality.Location
                        {
                            Accuracy = _location.Accuracy.Value,
                            Latitude = _location.Latitude,
                            Longitude = _location.Longitude
                        };

                        await _cloudOutdoorAirQualityService.SetApplianceGeoPosition(_certificateThumbprintData.ApplianceID,
                            applianceLocation).ConfigureAwait(true);
                    }

                    // Decimal comparison: firmware 41.13 takes this branch and 41.14 does not.
                    if (_applianceModel == ApplianceModel.PureI9 && _firmwareVersion < 41.14M)
                    {
                        // Provide password to I9 to allow local communication
                        IPAddress robotIP = await _applianceService.FindRobot(_certificateThumbprintData.ApplianceID).ConfigureAwait(true);
                        // If the appliance cannot be reached, the state fails with Error even
                        // though cloud registration already succeeded.
                        bool connected = await _applianceService.TryConnect(robotIP, _certificateThumbprintData, 10000).ConfigureAwait(true);
                        if (connected)
                        {
                            // Transfer login password
                            LocalAppliancePassword password = _appDataService.LocalAppliancePasswords[_certificateThumbprintData.ApplianceID.ToString()];
                            var localRobotPasswordMessage = new OBPMessageText(OBPMessageKind.LOCAL_ROBOT_PASSWORD, password.Password);
                            var localRobotPasswordReponse = await _applianceService.SendAwaitResponse<OBPMessageHeaderOnly>(localRobotPasswordMessage, OBPMessageKind.LOCAL_ROBOT_PASSWORD_RESPONSE);

                            // Tell appliance to complete security setup.
                            var obpMsgComplete = new OBPMessageHeaderOnly(OBPMessageKind.COMPLETE_SETUP_DONE);
                            await _applianceService.SendMessage(obpMsgComplete);

                            _applianceService.Disconnect();
                        }
                        else
                        {
                            return StateStatus.Error;
                        }
                    }

                    // Stores the current UTC time under the appliance ID followed by
                    // "_LatestKnownOnboarding".
                    await MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<ISecureStorage>().SetObjectAsync(_certificateThumbprintData.ApplianceID.ToString() + "_LatestKnownOnboarding", DateTime.UtcNow).ConfigureAwait(true);
                    return StateStatus.NextState;
                }
            }
            catch (Exception exception)
            {
                // Exceptions from any step inside the try are logged, and the state then returns
                // Error.
                _loggerService.LogException(exception);
            }

            return StateStatus.Error;
        }

        /// <summary>
        /// Returns the final name, including the model-name fallback, so StateMachineViewModel
        /// copies it into the configuration for later states.
        /// </summary>
        public override Dictionary<StateDataKey, object> GetStateData()
        {
            return new Dictionary<StateDataKey, object>
            {
                [StateDataKey.ApplianceName] = _applianceName
            };
        }

        /// <summary>
        /// Each missing value throws an ArgumentException naming its key. ApplianceName,
        /// ApplianceModel and FirmwareVersion are not checked.
        /// </summary>
        void CheckDependencies()
        {
            if (_certificateThumbprintData == null)
            {
                throw new ArgumentException("Dependency not met: StateDataKey.CertificateThumbprint");
            }

            if (_certificateBase64 == null)
            {
                throw new ArgumentException("Dependency not met: StateDataKey.RemoteCertificatesRawData64");
            }

            if (_randomHash == null)
            {
                throw new ArgumentException("Dependency not met: StateDataKey.RandomHash");
            }

            if (_signedHash == null)
            {
                throw new ArgumentException("Dependency not met: StateDataKey.SignedHash");
            }

            if (_location == null)
            {
                throw new ArgumentException("Dependency not met: StateDataKey.Location");
            }
        }

        /// <summary>
        /// 32 random bytes encode to 44 Base64 characters, the last one being "=". Once "+", "/"
        /// and "=" are removed, about 42 remain. If fewer than 20 remain, the loop draws new bytes
        /// and tries again.
        /// </summary>
        string GenerateNewApplianceCloudPassword()
        {
            RandomNumberGenerator rng = new RNGCryptoServiceProvider();
            var tokenData = new byte[32];

            //Make sure it doesn't include "+" "/" "=" as these don't work with WiFi setup password
            string token = string.Empty;
            while (token.Length < 20)
            {
                rng.GetBytes(tokenData);
                token = Convert.ToBase64String(tokenData);
                token = token.Replace("+", "");
                token = token.Replace("/", "");
                token = token.Replace("=", "");
            }

            return token;
        }
    }
}
