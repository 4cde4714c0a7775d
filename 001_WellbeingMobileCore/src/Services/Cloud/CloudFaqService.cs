/*
 * Fetches the FAQ for a tenant, country and language from the cloud REST API, and posts likes and
 * comments on answers. Each call first asks the authorization service for an auth header. When
 * none comes back, it returns the base class's no-auth response without making any request.
 * Otherwise the request goes through the injected web service helper. On failure the error is
 * handed to HandleErrorResponse, but the same response object is still returned, so callers must
 * check Success themselves.
 */
using System;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.FAQ;

namespace WellbeingMobile.Core.Services.Cloud
{
    public class CloudFaqService : CloudServiceBase, ICloudFaqService
    {
        /// <summary>
        /// Fixed tenant segment of the FAQ URL; callers can vary only the country and language.
        /// </summary>
        private const string TenantName = "Wellbeing";

        private readonly IWebServiceHelper _webServiceHelper;
        private readonly ICloudAuthorizationService _cloudAuthorizationService;

        public CloudFaqService(IWebServiceHelper webServiceHelper, ILoggerService loggerService, IAppDataService appDataService, ICloudAuthorizationService cloudAuthorizationService, ICloudEventsService cloudEventsService)
            : base(appDataService, new CloudFaqServiceConfig(), loggerService, cloudEventsService)
        {
            _webServiceHelper = webServiceHelper;
            // Converters are registered here, before any request method can deserialize a cloud
            // response through the helper.
            _webServiceHelper.RegisterJsonConverters(CloudConstants.JsonConverters);
            _cloudAuthorizationService = cloudAuthorizationService;
        }

        public async Task<ApiResponse<Faq>> GetFaq(string countryCode = "US", string languageCode = "en")
        {
            var header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(GetFaq));

            if (header == null)
            {
                return NoAuthHeaderResponse<Faq>();
            }

            // With the defaults the path ends in api/v1/FAQ/Wellbeing/US/en; the codes are
            // concatenated as given, with no escaping.
            string url = BaseAddress + @"api/v1/FAQ/" + TenantName + "/" + countryCode + "/" + languageCode;

            var response = await _webServiceHelper.MakeJsonGet<Faq>(url, header);

            if (response.Success == false)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        public async Task<ApiResponse<Empty>> LikeAnswer(int questionId)
        {
            var header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(LikeAnswer));

            if (header == null)
            {
                return NoAuthHeaderResponse<Empty>();
            }

            string url = $"{BaseAddress}api/v1/FAQ/like/{questionId}/Like";

            // The like is expressed by the URL alone, so the POST carries no body.
            var response = await _webServiceHelper.MakeJsonPost<Empty, Empty>(url, aContent: null, anAuthHeader: header);

            if (response.Success == false)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        public async Task<ApiResponse<Empty>> CommentAnswer(int questionId, string comment)
        {
            // Checked before the auth header is requested, so a null, empty or whitespace-only
            // comment never triggers authorization or a network call.
            if (string.IsNullOrWhiteSpace(comment))
            {
                return BadArgumentResponse<Empty>(nameof(comment), typeof(string), comment);
            }

            var header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(CommentAnswer));
            if (header == null)
            {
                return NoAuthHeaderResponse<Empty>();
            }

            string url = $"{BaseAddress}api/v1/FAQ/message/{questionId}";
            var request = new FaqCommentMessage { Message = comment };

            var response = await _webServiceHelper.MakeJsonPost<FaqCommentMessage, Empty>(url, request, header);

            if (response.Success == false)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }
    }
}
