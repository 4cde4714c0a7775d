/*
 * Registers and unregisters a device push handle with the cloud, and reads and updates
 * notification tag settings for the user or for one appliance. Each method builds a URL from
 * BaseAddress, its arguments and, where used, the device locale from the platform service. It then
 * gets an auth header and sends one JSON request through the web service helper. A missing header
 * or invalid argument returns an error response without a request. A failed request is passed to
 * HandleErrorResponse and still returned.
 */
using System.Linq;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Services.Cloud
{
    public class CloudPushNotificationService : CloudServiceBase, ICloudPushNotificationService
    {
        /// <summary>
        /// Platform segment values used in the registration URL.
        /// </summary>
        public const string ApplePlatform = "apple";
        public const string AndroidPlatform = "android";

        private readonly IWebServiceHelper _webServiceHelper;
        private readonly IConnectivityWrapper _connectivity;
        private readonly ICloudAuthorizationService _cloudAuthorizationService;
        private readonly IPlatformService _platformService;
        /// <summary>
        /// Converters are registered on the helper at construction, before any request.
        /// </summary>
        public CloudPushNotificationService(IWebServiceHelper webServiceHelper, IConnectivityWrapper connectivity, ILoggerService loggerService, IPlatformService platformService, IAppDataService appDataService, ICloudAuthorizationService cloudAuthorizationService, ICloudEventsService cloudEventsService) : base(appDataService, new CloudPushNotificationServiceConfig(), loggerService, cloudEventsService)
        {
            _platformService = platformService;

            _webServiceHelper = webServiceHelper;
            _webServiceHelper.RegisterJsonConverters(CloudConstants.JsonConverters);
            _connectivity = connectivity;

            _cloudAuthorizationService = cloudAuthorizationService;
        }

        public async Task<ApiResponse<Empty>> Register(string handle)
        {
            // The platform name must be known because it selects the URL segment below.
            if (string.IsNullOrEmpty(AppDataService.PlatformName))
                return BadArgumentResponse<Empty>("PlatformName", typeof(string), AppDataService.PlatformName);

            if (string.IsNullOrEmpty(handle))
                return BadArgumentResponse<Empty>("handle", typeof(string), handle);

            // Only the exact string iOS maps to apple; every other non-empty name, whatever its
            // case, maps to android.
            string platform = AppDataService.PlatformName == "iOS" ? ApplePlatform : AndroidPlatform;

            // The operation names passed to the authorization service here are literal strings, so
            // renaming a method does not change them.
            var header = await _cloudAuthorizationService.GetAuthenticationHeader("Register");
            if (header == null)
                return NoAuthHeaderResponse<Empty>();

            // This is a PUT with an empty body. On iOS, for example, the path becomes
            // api/v1/apps/apple/{handle}/{locale}, so all the data travels in the URL.
            var response = await _webServiceHelper.MakeJsonPut<Empty>(BaseAddress + "api/v1/apps/" + platform + "/" + handle + "/" + _platformService.GetLocale(), new Empty(), header);

            if (!response.Success)
                HandleErrorResponse(response.ErrorResponse);

            return response;
        }

        public async Task<ApiResponse<Empty>> UnRegister(string handle)
        {
            if (string.IsNullOrEmpty(handle))
                return BadArgumentResponse<Empty>("handle", typeof(string), handle);

            var header = await _cloudAuthorizationService.GetAuthenticationHeader("UnRegister");

            if (header == null)
                return NoAuthHeaderResponse<Empty>();

            // Unregistration identifies the device by handle alone, with no platform or locale.
            var response = await _webServiceHelper.MakeJsonDelete(BaseAddress + "/api/v1/apps/" + handle, header);

            if (!response.Success)
                HandleErrorResponse(response.ErrorResponse);

            return response;
        }

        public async Task<ApiResponse<NotificationTagTextList>> NotificationTags()
        {
            var header = await _cloudAuthorizationService.GetAuthenticationHeader("NotificationTags");

            if (header == null)
                return NoAuthHeaderResponse<NotificationTagTextList>();

            // The device locale is part of the path, as in registration.
            var response = await _webServiceHelper.MakeJsonGet<NotificationTagTextList>(BaseAddress + "api/v1/tags/user/" + _platformService.GetLocale(), header, false);

            if (!response.Success)
                HandleErrorResponse(response.ErrorResponse);

            return response;
        }

        public async Task<ApiResponse<NotificationTagTextList>> NotificationTags(ApplianceID applianceID)
        {
            var header = await _cloudAuthorizationService.GetAuthenticationHeader("NotificationTags");

            if (header == null)
                return NoAuthHeaderResponse<NotificationTagTextList>();

            // The auth header is fetched before this check, so an invalid appliance ID still costs
            // an authorization call.
            if (applianceID == default)
                return BadArgumentResponse<NotificationTagTextList>("applianceID", typeof(ApplianceID), applianceID);

            var response = await _webServiceHelper.MakeJsonGet<NotificationTagTextList>(string.Format("{0}api/v1/tags/appliances/{1}/{2}", BaseAddress, applianceID, _platformService.GetLocale()), header, false);

            if (!response.Success)
                HandleErrorResponse(response.ErrorResponse);

            return response;
        }

        public async Task<ApiResponse<Empty>> NotificationTag(NotificationTagList items)
        {
            var header = await _cloudAuthorizationService.GetAuthenticationHeader("NotificationTag");

            if (header == null)
                return NoAuthHeaderResponse<Empty>();

            // A null or empty tag list is rejected, but only after authorization.
            if (items == null || !items.Any())
                return BadArgumentResponse<Empty>("items", typeof(NotificationTagList), items);

            // The PATCH body is the list of tag and enabled pairs; the response carries no data.
            var response = await _webServiceHelper.MakeJsonPatch<NotificationTagList>(BaseAddress + "api/v1/tags/user", items, header);

            if (!response.Success)
                HandleErrorResponse(response.ErrorResponse);

            return response;
        }

        public async Task<ApiResponse<Empty>> NotificationTag(ApplianceID applianceID, NotificationTagList items)
        {
            var header = await _cloudAuthorizationService.GetAuthenticationHeader("NotificationTag");

            if (header == null)
                return NoAuthHeaderResponse<Empty>();

            // As in the user overload, validation follows the header fetch: the appliance ID
            // first, then the tag list.
            if (applianceID == default)
                return BadArgumentResponse<Empty>("applianceID", typeof(ApplianceID), applianceID);

            if (items == null || !items.Any())
                return BadArgumentResponse<Empty>("items", typeof(NotificationTagList), items);

            var response = await _webServiceHelper.MakeJsonPatch<NotificationTagList>($"{BaseAddress}api/v1/tags/appliances/{applianceID}", items, header);

            if (!response.Success)
                HandleErrorResponse(response.ErrorResponse);

            return response;
        }
    }
}
