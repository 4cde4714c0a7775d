/*
 * Sends telemetry queries to the cloud REST service. CloudTelemetryServiceConfig gives the base
 * class its base addresses, and the constructor registers JSON converters. Query posts a
 * QueryRequest with an authentication header and returns a no-auth response when no header is
 * available. Failed replies are passed to HandleErrorResponse before being returned.
 */
using System.Net.Http.Headers;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Device;
using WellbeingMobile.Core.Models.Cloud.Task;
using WellbeingMobile.Core.Models.Cloud.Telemetry;
using WellbeingMobile.Core.Models.Common;
using System;
using System.Collections.Generic;

namespace WellbeingMobile.Core.Services.Cloud
{
    /// <summary>
    /// Gives the base class the REST service URLs from CloudConstants, keyed by cloud ID.
    /// </summary>
    public class CloudTelemetryServiceConfig : ICloudServiceConfig
    {
        public IReadOnlyDictionary<CloudId, string> BaseAddresses => CloudConstants.RestServiceUrls;
    }
    
    /// <summary>
    /// Responsible for sending data through to the cloud. 
    /// </summary>
    public class CloudTelemetryService : CloudServiceBase, ICloudTelemetryService
    {
        readonly IWebServiceHelper _webServiceHelper;
        readonly IConnectivityWrapper _connectivity;

        readonly ICloudAuthorizationService _cloudAuthorizationService;

        public CloudTelemetryService(IWebServiceHelper aWebServiceHelper, IConnectivityWrapper aConnectivity, ILoggerService aLoggerService,            
            IAppDataService anAppDataService, ICloudAuthorizationService aCloudAuthorizationService, ICloudEventsService aCloudEventsService)
            : base(anAppDataService, new CloudTelemetryServiceConfig(), aLoggerService, aCloudEventsService)
        {
            _webServiceHelper = aWebServiceHelper;

            // Registering in the constructor puts the converters in place before Query sends
            // anything.
            _webServiceHelper.RegisterJsonConverters(CloudConstants.JsonConverters);

            _connectivity = aConnectivity;

            _cloudAuthorizationService = aCloudAuthorizationService;
        }

        #region Methods

        /// <summary>
        /// Sends a query to the cloud.
        /// </summary>
        public async Task<ApiResponse<QueryResponse<T>>> Query<T>(QueryRequest request)
        {
            // Query needs authentication; a null header returns early without any request.
            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader("Query");

            if (header == null)
            {
                return NoAuthHeaderResponse<QueryResponse<T>>();
            }

            // T only shapes the parsed QueryResponse; the request body is the same QueryRequest
            // type for every T.
            ApiResponse<QueryResponse<T>> response =
                await _webServiceHelper.MakeJsonPost<QueryRequest, QueryResponse<T>>(BaseAddress + "api/Query", request, header);

            if (response.Success == false)
            {
                // The failed response is still returned after handling, so callers must check
                // Success.
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        #endregion
    }
}
