/*
 * Asks the cloud whether the running app version must be updated. The constructor reads the API
 * client ID from boot settings once. ShouldForceUpdateApp posts the platform name and app version
 * to an updates URL ending in that ID. It reads the ForceUpdate flag from a successful reply.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Resources.Languages;

namespace WellbeingMobile.Core.Services.Cloud
{
    public class CloudUpdatesServiceConfig : ICloudServiceConfig
    {
        public IReadOnlyDictionary<CloudId, string> BaseAddresses => CloudConstants.RestServiceUrls;
    }

    /// <summary>
    /// Responsible for communicating with the cloud, to determine if there are any app or device updates available. 
    /// </summary>
    public class CloudUpdatesService : CloudServiceBase, ICloudUpdatesService
    {
        /// <summary>
        /// Read once at construction. It is null if BootSettings or its Delta section is missing,
        /// and later changes to boot settings are not picked up.
        /// </summary>
        readonly string _clientId;
        readonly IAppDataService _appDataService;

        readonly IWebServiceHelper _webServiceHelper;
        readonly IConnectivityWrapper _connectivity;
        readonly IPlatformService _platformService;

        public CloudUpdatesService(IWebServiceHelper webServiceHelper, IConnectivityWrapper connectivity,
            ILoggerService loggerService, IAppDataService appDataService, IPlatformService platformService, ICloudEventsService cloudEventsService)
            : base(appDataService, new CloudUpdatesServiceConfig(), loggerService, cloudEventsService)
        {
            _appDataService = appDataService;
            _platformService = platformService;

            _clientId = _appDataService.BootSettings?.Delta?.ApiClientId;

            _webServiceHelper = webServiceHelper;

            _webServiceHelper.RegisterJsonConverters(CloudConstants.JsonConverters);

            _connectivity = connectivity;
        }

        /// <summary>
        /// Determines if the app should be forced to be updated.
        /// </summary>
        /// <returns>true/false.</returns>
        public async Task<bool> ShouldForceUpdateApp()
        {
            var request = new ForceUpdateRequest
            {
                Platform = _appDataService.PlatformName,
                Version = _platformService.GetAppVersion()
            };

            // The URL is the base address, then "api/updates/", then the client ID. The header
            // argument is null, so unlike the task and telemetry calls, no authorization service
            // is involved here.
            var response =
                await
                _webServiceHelper.MakeJsonPost<ForceUpdateRequest, ForceUpdateResponse>(BaseAddress + "api/updates/" + _clientId, request,
                                                                                         null);

            // Any failed call yields false, so errors never force an update.
            if (response.Success)
            {
                return response.Data.ForceUpdate;
            }

            return false;
        }
    }
}
