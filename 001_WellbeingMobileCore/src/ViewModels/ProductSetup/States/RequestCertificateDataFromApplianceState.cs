/*
 * Asks the connected appliance to sign the random hash supplied by the state machine, then passes
 * the result on so it can be sent to the server. SetStateData must deliver RandomHash before
 * Execute runs. Execute reads the appliance's certificate data from the service, sends a sign
 * request over the appliance protocol and stores the returned signature in Base64. GetStateData
 * then hands out the certificate, the original hash and the signature together. Any exception
 * inside Execute becomes StateStatus.Error instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Exceptions;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models.OsirisBinaryProtocol;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Core.ViewModels.ProductSetup.States
{
    /// <summary>
    /// ProductSetupAppliance Request Certificate Data from Appliance
    /// </summary>
    public class RequestCertificateDataFromApplianceState : StateBase, IRequestCertificateDataFromApplianceState
    {
        #region Fields
        private readonly IApplianceService _applianceService;
        private string _randomHash;
        /// <summary>
        /// Base64 form of the signature returned by the appliance; it stays at its earlier value if
        /// Execute fails before the encoding step.
        /// </summary>
        private string _signedHash64;
        private string _certificateRawData64;
        private IList<StateStatus> _possibleStatuses;

        #endregion
        #region Props

        /// <inheritdoc/>
        public override IList<StateStatus> PossibleStatuses => _possibleStatuses;
        #endregion

        #region Constructor

        /// <summary>
        /// Setup the state
        /// </summary>
        public RequestCertificateDataFromApplianceState(IApplianceService anApplianceService) : base(StateOptions.SuppressNoInternetNotification)
        {
            FriendlyName = $"{L10NConstants.Onboarding} Request Certificate Data From Appliance State";
            _applianceService = anApplianceService;
            _possibleStatuses = new List<StateStatus>()
            {
                StateStatus.NextState,
                StateStatus.Error
            };
        }
        #endregion

        #region IState

        /// <inheritdoc/>
        public override async Task<StateStatus> Execute()
        {
            try
            {
                //Get Activation data directly some from a certificate on the device
                _certificateRawData64 = _applianceService.RemoteCertificatesRawData64;
                //Hash the salt with the device issuers certificate
                OBPMessageText signRandomHashRequest = new OBPMessageText(OBPMessageKind.COOKIE_SIGN_REQUEST, _randomHash);
                // Waits for a reply of kind COOKIE_SIGN_RESPONSE and expects it as a map from
                // string keys to blobs.
                OBPMessageStringBlobMap<OBPBlob> signRandomHashRepsonse = await _applianceService.SendAwaitResponse<OBPMessageStringBlobMap<OBPBlob>>(signRandomHashRequest, OBPMessageKind.COOKIE_SIGN_RESPONSE);
                // The null-conditional operator yields null when the Signature entry is null.
                byte[] signedHash = signRandomHashRepsonse["Signature"]?.ByteArray;
                // An absent or empty signature is raised as a deserialization exception, so it
                // takes the same Error path as a failed send.
                if (signedHash == null || signedHash.Length == 0)
                {
                    throw new OBPDeserializationException(OBPMessageType.StringBlobMap, OBPMessageKind.COOKIE_SIGN_RESPONSE, "No Signature in response");
                }
                _signedHash64 = Convert.ToBase64String(signedHash);
            }
            catch (Exception)
            {
                // Every exception, including the one thrown above, maps to Error; the exception
                // details are discarded and nothing is logged.
                return StateStatus.Error;
            }

            return StateStatus.NextState;
        }

        /// <inheritdoc/>
        public override List<StateDataKey> GetDataDependencies()
        {
            return new List<StateDataKey>()
            {
                StateDataKey.RandomHash,
            };
        }

        /// <inheritdoc/>
        public override void SetStateData(StateDataKey key, object data)
        {
            switch (key)
            {
                case StateDataKey.RandomHash:
                    // ToString is called on data without a null check, so a null value throws a
                    // NullReferenceException here.
                    _randomHash = data.ToString();
                    break;
                default:
                    throw new ArgumentException($"Unexpected data: {key}");
            }
        }
        /// <inheritdoc/>
        public override Dictionary<StateDataKey, object> GetStateData()
        {
            //Caller will need this BindingData to send to the server
            return new Dictionary<StateDataKey, object>()
            {
                { StateDataKey.RemoteCertificatesRawData64, _certificateRawData64},
                { StateDataKey.RandomHash, _randomHash},
                { StateDataKey.SignedHash, _signedHash64}
            };
        }
        #endregion
    }
}
