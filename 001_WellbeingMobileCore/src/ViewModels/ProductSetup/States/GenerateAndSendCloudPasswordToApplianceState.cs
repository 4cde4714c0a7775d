/*
 * Creates a random cloud password for the appliance, sends it over the binary protocol, and
 * exposes it to later states. Execute generates the password and wraps it in a clear-password
 * request tagged with the id of the current cloud. It then awaits the matching response: a failed
 * exchange yields Error, otherwise NextState. The password is kept in a field that GetStateData
 * publishes under ApplianceCloudPassword.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models.OsirisBinaryProtocol;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    public class GenerateAndSendCloudPasswordToApplianceState : StateBase, IGenerateAndSendCloudPasswordToApplianceState
    {
        private readonly IApplianceService _applianceService;
        private readonly IAppDataService _appDataService;
        /// <summary>
        /// Assigned at the start of every Execute, before sending, so GetStateData returns the
        /// newest password even when the send failed.
        /// </summary>
        private string _applianceCloudPassword;
        private IList<StateStatus> _possibleStatuses;

        public override IList<StateStatus> PossibleStatuses => _possibleStatuses;

        public GenerateAndSendCloudPasswordToApplianceState(IApplianceService anApplianceService, IAppDataService anAppDataService)
            : base(StateOptions.SuppressNoInternetNotification)
        {
            FriendlyName = "Onboarding Generate And Send Cloud Password To Appliance State";

            _applianceService = anApplianceService;
            _appDataService = anAppDataService;

            _possibleStatuses = new List<StateStatus>
            {
                StateStatus.NextState,
                StateStatus.Error,
            };
        }
        
        public override async Task<StateStatus> Execute()
        {
            _applianceCloudPassword = GenerateNewApplianceCloudPassword();

            var setCloudPasswordRequest = new OBPMessageText(OBPMessageKind.SET_ROBOT_CLOUDPASSWORD_CLEAR_REQUEST, _applianceCloudPassword);

            // This lookup sits outside the try block, so an exception from it leaves Execute
            // instead of producing Error.
            setCloudPasswordRequest.UserDefinedHeader1 = CloudConstants.ApplianceCloudIds[_appDataService.CurrentCloud];

            // Any exception while sending or while waiting for the response, whatever its type,
            // maps to Error.
            try
            {
                await _applianceService.SendAwaitResponse<OBPMessageHeaderOnly>(setCloudPasswordRequest, OBPMessageKind.SET_ROBOT_CLOUDPASSWORD_RESPONSE);
            }
            catch
            {
                return StateStatus.Error;
            }
            
            return StateStatus.NextState;
        }

        public override Dictionary<StateDataKey, object> GetStateData()
        {
            return new Dictionary<StateDataKey, object>
            {
                {StateDataKey.ApplianceCloudPassword, _applianceCloudPassword}
            };
        }
        
        private string GenerateNewApplianceCloudPassword()
        {
            var rng = new RNGCryptoServiceProvider();
            var bytesToFetch = new byte[32];
            string applianceCloudPassword = string.Empty;

            // Loops until the cleaned string has at least 20 characters, drawing fresh bytes and
            // replacing the previous result on each pass. Thirty-two bytes encode to 44 Base64
            // characters ending in one '='. A pass is therefore retried only if more than 24
            // characters are stripped; a typical pass leaves about 41.
            while (applianceCloudPassword.Length < 20)
            {
                rng.GetBytes(bytesToFetch);
                applianceCloudPassword = Convert.ToBase64String(bytesToFetch);
                // Remove any characters that could mess up the transfer.
                applianceCloudPassword = applianceCloudPassword.Replace("+", "");
                applianceCloudPassword = applianceCloudPassword.Replace("/", "");
                applianceCloudPassword = applianceCloudPassword.Replace("=", "");
            }
            return applianceCloudPassword;
        }
    }
}
