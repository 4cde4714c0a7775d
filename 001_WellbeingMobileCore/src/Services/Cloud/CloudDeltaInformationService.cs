/*
 * Exposes the delta information service's health check endpoint. Its base address comes from
 * CloudHealthServiceConfig, so requests go to the DIS URLs rather than the REST service URLs.
 */
using System;
using System.Threading.Tasks;

using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.DeltaInformationService;

namespace WellbeingMobile.Core.Services.Cloud
{
    public class CloudDeltaInformationService : CloudServiceBase, ICloudDeltaInformationService
    {
        private readonly IWebServiceHelper _webServiceHelper;

        /// <summary>
        /// Passing CloudHealthServiceConfig to the base class is what selects the DIS base address
        /// used by GetHealthChecks.
        /// </summary>
        public CloudDeltaInformationService(
            IWebServiceHelper webServiceHelper, 
            ILoggerService loggerService, 
            IAppDataService appDataService, 
            ICloudEventsService cloudEventsService) 
            : base(appDataService, new CloudHealthServiceConfig(), loggerService, cloudEventsService)
        {
            _webServiceHelper = webServiceHelper;
            _webServiceHelper.RegisterJsonConverters(CloudConstants.JsonConverters);
		}

        public async Task<ApiResponse<HealthChecks>> GetHealthChecks()
        {
            // Sends null as the header, so no authentication header is fetched, and a failure is
            // returned as-is without calling HandleErrorResponse.
            ApiResponse<HealthChecks> response = await _webServiceHelper.MakeJsonGet<HealthChecks>($"{BaseAddress}healthchecks", null);

            return response;
        }
    }
}
