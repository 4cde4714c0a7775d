/*
 * Requests the news feed for a country and language from the cloud REST API. GetFeed gets an auth
 * header first and short-circuits with the no-auth response when it is missing. It then issues a
 * JSON GET, passes any failure to HandleErrorResponse, and still returns the response.
 */
using System;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Feed;

namespace WellbeingMobile.Core.Services.Cloud
{
    public class CloudFeedServiceConfig : ICloudServiceConfig
    {
        /// <summary>
        /// Base addresses come from the shared REST URL table, keyed by CloudId.
        /// </summary>
        public System.Collections.Generic.IReadOnlyDictionary<CloudId, string> BaseAddresses { get; } = CloudConstants.RestServiceUrls;
    }

    public class CloudFeedService : CloudServiceBase, ICloudFeedService
    {
        private readonly IWebServiceHelper _webServiceHelper;
        private readonly ICloudAuthorizationService _cloudAuthorizationService;

        public CloudFeedService(IWebServiceHelper webServiceHelper, ILoggerService loggerService, IAppDataService appDataService, ICloudAuthorizationService cloudAuthorizationService, ICloudEventsService cloudEventsService)
            : base(appDataService, new CloudFeedServiceConfig(), loggerService, cloudEventsService)
        {
            _webServiceHelper = webServiceHelper;
            // Converters are registered at construction, before GetFeed can deserialize a
            // response.
            _webServiceHelper.RegisterJsonConverters(CloudConstants.JsonConverters);
            _cloudAuthorizationService = cloudAuthorizationService;
        }

        public async Task<ApiResponse<FeedItems>> GetFeed(string countryCode = "US", string languageCode = "en")
        {
            var header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(GetFeed));

            if (header == null)
            {
                return NoAuthHeaderResponse<FeedItems>();
            }

            // The defaults give a path ending in api/feed/US/en; unlike the FAQ path, there is no
            // version or tenant segment.
            string url = BaseAddress + @"api/feed/" + countryCode + "/" + languageCode;

            var response = await _webServiceHelper.MakeJsonGet<FeedItems>(url, header);

            if (response.Success == false)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }
    }
}
