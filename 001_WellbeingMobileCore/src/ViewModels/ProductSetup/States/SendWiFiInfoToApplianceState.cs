/*
 * Sends the home Wi-Fi name and password to the appliance as a SET_HOME_WIFI_CLEAR_REQUEST and
 * waits for SET_HOME_WIFI_RESPONSE. The header values depend on the model: PureI9 first reads the
 * firmware version and uses the Osiris cloud ID table, while other models use the appliance cloud
 * ID table. Air purifiers then get a HOME_WIFI_SETUP_DONE message. Any exception during Execute
 * yields Error, and the firmware version is passed on through GetStateData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.OsirisBinaryProtocol;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class SendWiFiInfoToApplianceState : StateBase, ISendWiFiInfoToApplianceState
    {
        private readonly IAppDataService _appDataService;
        private readonly IApplianceService _applianceService;
        private readonly ILoggerService _loggerService;
        private string _domainWiFiSSID;
        private string _domainWiFiPassword;
        private ApplianceModel _applianceModel;
        private decimal _firmwareVersion;
        private IList<StateStatus> _possibleStatuses;

        public override IList<StateStatus> PossibleStatuses => _possibleStatuses;

        public SendWiFiInfoToApplianceState(IAppDataService anAppDataService, IApplianceService anApplianceService, ILoggerService loggerService)
            : base(StateOptions.SuppressNoInternetNotification)
        {
            FriendlyName = "Onboarding Send WiFi Info To Appliance State";

            _appDataService = anAppDataService;
            _applianceService = anApplianceService;
            _loggerService = loggerService;

            _possibleStatuses = new List<StateStatus>()
            {
                StateStatus.NextState,
                StateStatus.Error
            };
        }

        public override async Task<StateStatus> Execute()
        {
            try
            {
                // Reset on every run, so models other than PureI9, or a failed version read,
                // report 0.
                _firmwareVersion = 0m;

                OBPMessageStringBlobMap<OBPBlob> setWiFiRequest = new OBPMessageStringBlobMap<OBPBlob>(OBPMessageKind.SET_HOME_WIFI_CLEAR_REQUEST);


                if (_applianceModel == ApplianceModel.PureI9)
                {
                    await SetFirmwareVersion().ConfigureAwait(true);
                    setWiFiRequest.UserDefinedHeader1 = CloudConstants.OsirisCloudIds[_appDataService.CurrentCloud];
                    // Header 2 is 1 only for firmware at or above 41.14: a version of 41.2 gives
                    // 1, while 41.1 or the default 0 gives 0.
                    setWiFiRequest.UserDefinedHeader2 = _firmwareVersion >= 41.14m ? 1U : 0U; //AW20 Changes to indicate that this request should have cid as well                
                }
                else
                { 
                        // Header 1 comes from the appliance table entry for the currently selected
                        // cloud.
                        setWiFiRequest.UserDefinedHeader1 = CloudConstants.ApplianceCloudIds[_appDataService.CurrentCloud]; 
                }

                // OBPBlob.FromString turns the strings supplied by SetStateData into blobs under
                // the keys SSID and NetworkKey.
                setWiFiRequest["SSID"] = OBPBlob.FromString(_domainWiFiSSID);
                setWiFiRequest["NetworkKey"] = OBPBlob.FromString(_domainWiFiPassword);

                // Execute waits for SET_HOME_WIFI_RESPONSE before going on; an exception here
                // skips the setup-done message and returns Error.
                await _applianceService.SendAwaitResponse<OBPMessageHeaderOnly>(setWiFiRequest, OBPMessageKind.SET_HOME_WIFI_RESPONSE);


                // AW20 Send HomeWifiSetupDone for Air purifier
                if (_applianceModel == ApplianceModel.PureA5 || _applianceModel == ApplianceModel.PureA7 || _applianceModel == ApplianceModel.PureA9)
                {
                    // Sent with SendMessage, so no reply is awaited; PureI9 never gets this
                    // message.
                    var homeWifiSetupDone = new OBPMessageHeaderOnly(OBPMessageKind.HOME_WIFI_SETUP_DONE);
                    await _applianceService.SendMessage(homeWifiSetupDone);
                }


            }
            catch (Exception)
            {
                return StateStatus.Error;
            }

            return StateStatus.NextState;
        }

        public override List<StateDataKey> GetDataDependencies()
        {
            return new List<StateDataKey>()
            {
                StateDataKey.WiFiName,
                StateDataKey.WiFiPassword,
                StateDataKey.ApplianceModel
            };
        }

        /// <summary>
        /// Only the three keys from GetDataDependencies are accepted and any other throws. WiFiName
        /// and WiFiPassword are stored through ToString, so a null value throws.
        /// </summary>
        public override void SetStateData(StateDataKey key, object data)
        {
            switch (key)
            {
                case StateDataKey.WiFiName:
                    _domainWiFiSSID = data.ToString();
                    break;
                case StateDataKey.WiFiPassword:
                    _domainWiFiPassword = data.ToString();
                    break;
                case StateDataKey.ApplianceModel:
                    _applianceModel = data.AsEnum<ApplianceModel>();
                    break;
                default:
                    throw new ArgumentException($"Unexpected data: {key}");
            }
        }

        /// <summary>
        /// Always returns FirmwareVersion, which is 0 unless the last Execute read a version from a
        /// PureI9.
        /// </summary>
        public override Dictionary<StateDataKey, object> GetStateData()
        {
            return new Dictionary<StateDataKey, object>
            {
                { StateDataKey.FirmwareVersion, _firmwareVersion }
            };
        }


        /// <summary>
        /// Gives FirmwareVersion from CMD and sets it into State property _firmwareVersion
        /// </summary>
        /// <returns></returns>
        private async Task SetFirmwareVersion()
        {
            // Errors are logged and swallowed, so Execute carries on with the version left at 0.
            try
            {
                //AW20 Request for firmware version
                var response = await _applianceService.SendAwaitResponse<OBPMessageStringStringMap>(
                            new OBPMessageHeaderOnly(OBPMessageKind.GET_FIRMWARE_VERSION),
                             OBPMessageKind.FIRMWARE_VERSION_RESPONSE).ConfigureAwait(true);

                //AW20 from response get FirmwareVersion and assign to class FirmwareVersion property
                var firmwareVersionString = response.Keys.Where(x => x.ToLower() == "FirmwareVersion".ToLower()).FirstOrDefault();

                // The key is matched case-insensitively, so "firmwareversion" also counts; with no
                // such key the version stays 0.
                if (!string.IsNullOrWhiteSpace(firmwareVersionString))
                {
                    // A comma separator becomes a point and the text is trimmed before parsing
                    // with the invariant culture, so " 41,14" becomes 41.14. If parsing fails,
                    // TryParse writes 0.
                    string firmwareVersion = response[firmwareVersionString].Replace(",", ".").Trim();
                    decimal.TryParse(firmwareVersion, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _firmwareVersion);
                }
            }
            catch (Exception e)
            {
                _loggerService.LogTrace("SendWiFiInfoToApplianceState.GetFirmwareVersion Error: " + e.ToString());
            }
        }
    }
}
