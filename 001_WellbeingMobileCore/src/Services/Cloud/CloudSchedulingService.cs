using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Domains;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Services.Cloud
{
    /// <summary>
    /// Every call fetches a fresh auth header and returns a failed ApiResponse instead of throwing,
    /// so callers must check Success on each result.
    /// </summary>
    public class CloudSchedulingService : CloudServiceBase, ICloudSchedulingService
    {
        private readonly IWebServiceHelper _webServiceHelper;
        private readonly IConnectivityWrapper _connectivity;
        private readonly ICloudAuthorizationService _cloudAuthorizationService;

        public CloudSchedulingService(IWebServiceHelper webServiceHelper, IConnectivityWrapper connectivity,
            ILoggerService loggerService, IAppDataService appDataService, ICloudAuthorizationService cloudAuthorizationService, ICloudEventsService cloudEventsService)
            : base(appDataService, new CloudSchedulingServiceConfig(), loggerService, cloudEventsService)
        {
            _webServiceHelper = webServiceHelper;
            // Converters are registered on the shared helper at construction, so every later
            // request from this service parses rule payloads with them.
            _webServiceHelper.RegisterJsonConverters(CloudConstants.JsonConverters);
            _connectivity = connectivity;
            _cloudAuthorizationService = cloudAuthorizationService;
        }
        

        /// <summary>
        ///     Returns all event rules (schedules) from the server that have actions targeting the specified appliance
        /// </summary>
        /// <typeparam name="T">The type of appliance command that the rule actions are targeting</typeparam>
        /// <param name="applianceID">
        ///     The appliance id that the actions should be filtered on to only return schedules targeting
        ///     the specified appliance
        /// </param>
        /// <returns></returns>
        public async Task<ApiResponse<EventRuleList<T>>> GetEventRules<T>(ApplianceID applianceID) where T : IApplianceApiCommand
        {
            // A default ApplianceID would match no real action target, so it is rejected locally
            // without a network call.
            if (applianceID == default(ApplianceID))
                return BadArgumentResponse<EventRuleList<T>>(nameof(applianceID), typeof(ApplianceID), applianceID);

            // A null header means no usable login; the request is skipped and a 401-style response
            // with code 1002 is returned.
            var header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(GetEventRules));
            if (header == null)
                return NoAuthHeaderResponse<EventRuleList<T>>();

            // The server returns every rule for the account; narrowing to this appliance happens
            // on the client below.
            var response =
                await _webServiceHelper.MakeJsonGet<EventRuleList<T>>(BaseAddress + "api/eventrules/", header,
                    false);
            
            // The unfiltered failed response is returned as is, so callers still get the server's
            // error details.
            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
                return response;
            }

            // A rule is kept if any one of its actions targets the appliance, so a rule that also
            // drives other appliances is included. If the server sent no data, the list is built
            // from null.
            return new ApiResponse<EventRuleList<T>>
            {
                Success = true,
                Data = new EventRuleList<T>(response.Data?.Where(d =>
                    d.Actions.Any(a => a.Target.Equals(applianceID))))
            };
        }
        

        /// <summary>
        ///     Returns the event rule specified by the ruleId from the cloud service
        /// </summary>
        /// <typeparam name="T">The type of appliance command that the rule actions are targeting</typeparam>
        /// <param name="ruleId">The identifier of the rule to be returned</param>
        /// <returns></returns>
        public async Task<ApiResponse<EventRule<T>>> GetEventRule<T>(int ruleId) where T : IApplianceApiCommand
        {
            var header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(GetEventRule));
            if (header == null)
                return NoAuthHeaderResponse<EventRule<T>>();

            // ruleId is not validated; a nonexistent id surfaces only as a server error response.
            var response =
                await _webServiceHelper.MakeJsonGet<EventRule<T>>($"{BaseAddress}api/eventrules/{ruleId}", header,
                    false);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        ///     Deletes the event rule from the service that is identified by the specified rule ID
        /// </summary>
        /// <param name="ruleId">The identifier of the rule to be deleted</param>
        /// <returns></returns>
        public async Task<ApiResponse<Empty>> DeleteEventRule(int ruleId)
        {
            var header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(DeleteEventRule));
            if (header == null)
                return NoAuthHeaderResponse<Empty>();

            var response = await _webServiceHelper.MakeJsonDelete($"{BaseAddress}api/eventrules/{ruleId}", header);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        ///     Deletes all event rules (including ones that don't target any appliances) from the  cloud service
        /// </summary>
        /// <returns></returns>
        public async Task<ApiResponse<Empty>> DeleteAllEventRules()
        {
            // One header is fetched up front for the listing, while each DeleteEventRule call
            // below fetches its own.
            var header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(DeleteAllEventRules));
            if (header == null)
                return NoAuthHeaderResponse<Empty>();

            // GenericCommand lets every rule be read whatever its command type, so rules with no
            // appliance target are deleted too.
            var getResponse = await
                _webServiceHelper.MakeJsonGet<EventRuleList<GenericCommand>>(BaseAddress + "api/eventrules/",
                    header, false);

            // The error is rewrapped because the list response type differs from the Empty result
            // this method returns.
            if (!getResponse.Success)
            {
                HandleErrorResponse(getResponse.ErrorResponse);

                return new ApiResponse<Empty>
                    {Success = false, ErrorResponse = getResponse.ErrorResponse};
            }

            // Deletes run one at a time and stop at the first failure; rules already deleted stay
            // deleted, so a failure can leave a partial set.
            foreach (var rule in getResponse.Data)
            {
                var response = await DeleteEventRule(rule.Id);
                if (!response.Success)
                {
                    // DeleteEventRule already logged this error, so it is logged twice and an
                    // Unauthorized result raises the token event twice.
                    HandleErrorResponse(response.ErrorResponse);

                    return new ApiResponse<Empty>
                        {Success = false, ErrorResponse = response.ErrorResponse};
                }
            }

            return new ApiResponse<Empty>
            {
                Success = true,
            };
        }

        /// <summary>
        ///     Saves one or more event rules to the service
        /// </summary>
        /// <typeparam name="T">The type of appliance command that the rule actions are targeting</typeparam>
        /// <param name="request">An event rule list retrieved from the service</param>
        /// <returns></returns>
        public async Task<ApiResponse<EventRuleList<T>>> SaveEventRules<T>(EventRuleList<T> request)
            where T : IApplianceApiCommand
        {
            // An empty but non-null list is still posted to the server.
            if (request == null)
                return BadArgumentResponse<EventRuleList<T>>(nameof(request), typeof(EventRuleList<T>), request);

            var header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(SaveEventRules));
            if (header == null)
                return NoAuthHeaderResponse<EventRuleList<T>>();

            var response =
                await _webServiceHelper.MakeJsonPost<EventRuleList<T>, EventRuleList<T>>(BaseAddress + "api/eventrules",
                    request, header);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        /// Updates a rule with the specified action 
        /// </summary>
        /// <typeparam name="T">The type of appliance command that the rule actions are targeting</typeparam>
        /// <param name="request">The rule to be updated</param>
        /// <returns></returns>
        public async Task<ApiResponse<Empty>> UpdateEventRule<T>(EventRule<T> request)
            where T : IApplianceApiCommand
        {
            if(request == null)
                return BadArgumentResponse<Empty>(nameof(request), typeof(EventRule<T>), request);

            var header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(UpdateEventRule));
            if (header == null)
                return NoAuthHeaderResponse<Empty>();

            // The URL uses request.Id, so the rule must carry the server-assigned id from an
            // earlier fetch or save.
            var response =
                await _webServiceHelper.MakeJsonPut($"{BaseAddress}api/eventrules/{request.Id}",
                    request, header);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }
    }
}
