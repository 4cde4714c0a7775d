/*
 * Resolves the base address for the currently selected cloud and keeps it current, and gives
 * derived cloud services shared failure handling. The constructor looks up the address once and
 * again each time the app data service reports a cloud change. HandleErrorResponse logs a server
 * error, and on a 401 it asks the events service to invalidate the access token.
 * NoAuthHeaderResponse and BadArgumentResponse build failed ApiResponse values locally, without
 * any network call.
 */
using System;
using System.Net;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Services.Cloud;

// ReSharper disable once CheckNamespace
namespace WellbeingMobile.Core.Services.Cloud
{
    public abstract class CloudServiceBase
    {
        public const string TokenPersistanceKey = "WebServiceHelper_TokenPersistanceKey";
        private readonly ICloudServiceConfig _serviceConfig;
        private readonly ICloudEventsService _eventsService;

        protected CloudServiceBase(IAppDataService anAppDataService, ICloudServiceConfig aServiceConfig, ILoggerService aLoggerService, ICloudEventsService aCloudEventsService)
        {
            _serviceConfig = aServiceConfig;
            LoggerService = aLoggerService;
            AppDataService = anAppDataService;
            _eventsService = aCloudEventsService;
            // The handler is attached before the first lookup, so a later cloud change re-resolves
            // BaseAddress from the same config.
            anAppDataService.CurrentCloudChanged += (sender, e) => SetBaseAddress(anAppDataService.CurrentCloud);
            SetBaseAddress(anAppDataService.CurrentCloud);
        }
        
        protected string BaseAddress { get; private set; }
        protected ILoggerService LoggerService { get; private set; }
        protected IAppDataService AppDataService { get; private set; }

        protected void HandleErrorResponse(ErrorResponse errorResponse)
        {
            // A null error response is ignored, so nothing is logged and no event is raised.
            if (errorResponse == null) return;

            LoggerService?.LogError(
                $"{errorResponse.Code}, {errorResponse.HttpStatusCode}, '{errorResponse.Message}'", null);

            // A 401 from the server is the only status that triggers the access-token invalidation
            // event.
            if (errorResponse.HttpStatusCode == HttpStatusCode.Unauthorized)
                _eventsService?.FireInvalidateAccessTokenRequested(this, new EventArgs());
        }

        protected ApiResponse<T> NoAuthHeaderResponse<T>()
            where T : class, IResponseData
        {
            // The failure carries status Unauthorized and code 1002, with no message.
            return new ApiResponse<T>
            {
                Success = false,
                ErrorResponse = new ErrorResponse
                {
                    HttpStatusCode = HttpStatusCode.Unauthorized,
                    Code = 1002
                }
            };
        }

        protected ApiResponse<T> BadArgumentResponse<T>(string anArgumentName, Type anArgumentType, object aReceivedValue)
            where T : class, IResponseData
        {
            // A null value interpolates as empty, so a null EventRuleList argument named request
            // gives a message ending in "request had an unexpected value: ()".
            var errorMessage = $"{anArgumentType} {anArgumentName} had an unexpected value: ({aReceivedValue})";
            return new ApiResponse<T>
            {
                Success = false,
                ErrorResponse = new ErrorResponse
                {
                    HttpStatusCode = HttpStatusCode.BadRequest,
                    Code = 1003,
                    Message = errorMessage
                }
            };
        }

        protected void FireUnauthorizedResponse(bool userIsLoggedIn)
        {
            // The caller's login state is wrapped in UnauthorizedResponseEventArgs and passed to
            // the events service's unauthorized-response event.
            _eventsService.FireUnauthorizedResponse(this, new Models.Cloud.EventArgs<UnauthorizedResponseEventArgs>(new UnauthorizedResponseEventArgs
            {
                UserIsLoggedIn = userIsLoggedIn
            }));
        }

        private void SetBaseAddress(CloudId aKey)
        {
            // If the config, its address map, or the key is missing, BaseAddress keeps its
            // previous value, which is null before any match.
            if (_serviceConfig == null || _serviceConfig.BaseAddresses == null ||
                !_serviceConfig.BaseAddresses.ContainsKey(aKey)) return;
            BaseAddress = _serviceConfig.BaseAddresses[aKey];
        }
    }
}
