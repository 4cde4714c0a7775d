/*
 * Reads, writes and deletes app storage records through a cloud REST API at
 * "{BaseAddress}api/AppStorages/{domainId}", where an optional pncId query parameter selects the
 * record for one appliance. Each request method first gets an authentication header and then the
 * current domain, and returns a failed response early if either step fails, so no HTTP call is
 * made without both. The key/value and property setters read the current record through
 * GetAppStorageCommon, change it in memory by reflection, and post the whole record back through
 * SetAppStorageData. Failed HTTP responses are passed to the inherited HandleErrorResponse before
 * being returned to the caller.
 */
using System;
using System.Collections.Generic;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Domains;
using System.Threading.Tasks;
using System.Reflection;
using System.Linq;
using System.Net.Http.Headers;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Common.Storage;

namespace WellbeingMobile.Core.Services.Cloud
{
    /// <summary>
    /// Cloud client for app storage records; BaseAddress, HandleErrorResponse and the canned error
    /// responses come from CloudServiceBase.
    /// </summary>
    public class AppStorageServiceService : CloudServiceBase, IAppStorageService
    {
        /// <summary>
        /// Supplies the authentication header that every request needs; a null header stops the
        /// call.
        /// </summary>
        private readonly ICloudAuthorizationService _cloudAuthorizationService;
        private readonly IWebServiceHelper _webServiceHelper;
        /// <summary>
        /// Resolves the current domain, whose Id forms the last segment of every request path.
        /// </summary>
        private readonly ICloudDomainManagerService _cloudDomainManagerService;

        /// <summary>
        /// The base class is given a new AppStorageServiceConfig along with the shared app data,
        /// logging and cloud event services.
        /// </summary>
        public AppStorageServiceService(
            IAppDataService appDataService,
            ILoggerService loggerService,
            ICloudEventsService cloudEventsService,
            ICloudAuthorizationService cloudAuthorizationService,
            ICloudDomainManagerService cloudDomainManagerService,
            IWebServiceHelper webServiceHelper) :
            base(appDataService, new AppStorageServiceConfig(), loggerService, cloudEventsService)
        {
            _cloudAuthorizationService = cloudAuthorizationService;
            _cloudDomainManagerService = cloudDomainManagerService;
            _webServiceHelper = webServiceHelper;
        }    

        /// <summary>
        /// Fetches every storage record in the current domain, including appliance-bound records
        /// and the one with no pncId.
        /// </summary>
        public async Task<ApiResponse<AppStorages>> GetAppStorages()
        {
            var header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(GetAppStorages))
                .ConfigureAwait(true);

            if (header is null)
            {
                return NoAuthHeaderResponse<AppStorages>();
            }

            var getDomainResponse = await _cloudDomainManagerService.GetDomain().ConfigureAwait(true);
            // A missing domain counts as a failure even when the call reports success; the domain
            // error, possibly null, is passed on unchanged.
            if (!getDomainResponse.Success || getDomainResponse.Data is null)
            {
                var domainResponse = new ApiResponse<AppStorages>()
                {
                    ErrorResponse = getDomainResponse.ErrorResponse,
                    Success = false
                };

                return domainResponse;
            }

            var response = await _webServiceHelper
                .MakeJsonGet<AppStorages>($"{BaseAddress}api/AppStorages/{getDomainResponse.Data.Id}", header)
                .ConfigureAwait(true);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        /// Fetches the storage record for one appliance by adding pncId to the query string.
        /// </summary>
        public async Task<ApiResponse<AppStorage>> GetAppStorage(ApplianceID pncId)
        {
            // A default-valued ApplianceID is rejected before any network work is done.
            if (pncId == default)
            {
                return BadArgumentResponse<AppStorage>(nameof(pncId), typeof(ApplianceID), pncId);
            }

            var header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(GetAppStorage))
                .ConfigureAwait(true);

            if (header is null)
            {
                return NoAuthHeaderResponse<AppStorage>();
            }

            var getDomainResponse = await _cloudDomainManagerService.GetDomain().ConfigureAwait(true);
            if (!getDomainResponse.Success || getDomainResponse.Data is null)
            {
                var domainResponse = new ApiResponse<AppStorage>()
                {
                    Success = false,
                    ErrorResponse = getDomainResponse.ErrorResponse
                };

                return domainResponse;
            }

            // For example, with domain Id 7 the request becomes
            // "{BaseAddress}api/AppStorages/7?pncId=<pncId text>"; ParseQueryString and its
            // ToString handle the URL encoding of the value.
            var uriBuilder = new UriBuilder($"{BaseAddress}api/AppStorages/{getDomainResponse.Data.Id}");
            var query = System.Web.HttpUtility.ParseQueryString(uriBuilder.Query);
            query["pncId"] = pncId.ToString();
            uriBuilder.Query = query.ToString();

            var response = await _webServiceHelper
                .MakeJsonGet<AppStorage>(uriBuilder.ToString(), header)
                .ConfigureAwait(true);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        /// Replaces the stored data of a record: the appliance record when pncId is given,
        /// otherwise the record not bound to an appliance.
        /// </summary>
        public async Task<ApiResponse<Empty>> SetAppStorageData(AppStorageData appStorageData, ApplianceID? pncId = null)
        {
            if (appStorageData is null)
            {
                return BadArgumentResponse<Empty>(nameof(appStorageData), typeof(AppStorageData), appStorageData);
            }
            else if (pncId.HasValue && pncId is null)
            {
                return BadArgumentResponse<Empty>(nameof(pncId), typeof(ApplianceID), pncId);
            }

            var header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(SetAppStorageData))
                .ConfigureAwait(true);

            if (header is null)
            {
                return NoAuthHeaderResponse<Empty>();
            }

            var getDomainResponse = await _cloudDomainManagerService.GetDomain().ConfigureAwait(true);
            if (!getDomainResponse.Success || getDomainResponse.Data is null)
            {
                var domainResponse = new ApiResponse<Empty>()
                {
                    Success = false,
                    ErrorResponse = getDomainResponse.ErrorResponse
                };

                return domainResponse;
            }

            var uriBuilder = new UriBuilder($"{BaseAddress}api/AppStorages/{getDomainResponse.Data.Id}");
            var query = System.Web.HttpUtility.ParseQueryString(uriBuilder.Query);
            // Without pncId the query stays empty and the POST goes to the bare domain path.
            if (pncId.HasValue)
            {
                query["pncId"] = pncId.ToString();
            }
            uriBuilder.Query = query.ToString();

            // The caller always gets an Empty payload; only Success and ErrorResponse are copied
            // from the HTTP result.
            var response = new ApiResponse<Empty>
            {
                Data = new Empty()
            };

            // The two branches send the same body and differ only in the response type they
            // expect: Empty for one appliance, EmptyList for the domain-wide post.
            if (pncId.HasValue)
            {
                var responseEmpty = await _webServiceHelper
                .MakeJsonPost<AppStorage, Empty>(
                    uriBuilder.ToString(),
                    new AppStorage { Data = appStorageData },
                    header)
                .ConfigureAwait(true);

                response.ErrorResponse = responseEmpty.ErrorResponse;
                response.Success = responseEmpty.Success;
            }
            else
            {
                var responseEmptyList = await _webServiceHelper
                .MakeJsonPost<AppStorage, EmptyList>(
                    uriBuilder.ToString(),
                    new AppStorage { Data = appStorageData },
                    header)
                .ConfigureAwait(true);

                response.ErrorResponse = responseEmptyList.ErrorResponse;
                response.Success = responseEmptyList.Success;
            }

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        /// Sets a single entry in a dictionary of the stored data by reading the whole record,
        /// changing it and posting it back, so a concurrent write made between the read and the
        /// post is overwritten.
        /// </summary>
        public async Task<ApiResponse<Empty>> SetAppStorageDataKeyValue<TValue>(
            string key,
            TValue value,
            ApplianceID? pncId = null)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return BadArgumentResponse<Empty>(nameof(key), typeof(string), key);
            }
            else if (pncId.HasValue && pncId is null)
            {
                return BadArgumentResponse<Empty>(nameof(pncId), typeof(ApplianceID), pncId);
            }

            // The returned Data is never null; when no record exists yet it is a fresh AppStorage.
            var getAppStoreCommonResonse = await GetAppStorageCommon(pncId).ConfigureAwait(true);
            if (!getAppStoreCommonResonse.Success)
            {
                var setAppStorageDataKeyValueResponse = new ApiResponse<Empty>()
                {
                    Data = new Empty(),
                    ErrorResponse = getAppStoreCommonResonse.ErrorResponse,
                    Success = getAppStoreCommonResonse.Success
                };

                return setAppStorageDataKeyValueResponse;
            }

            // Picks the first public property named "KeyValue…Pairs" whose type is exactly
            // Dictionary<string, TValue>. With TValue int, a Dictionary<string, int> property
            // matches but a Dictionary<string, object> property does not, so the generic argument
            // decides which dictionary is written.
            var keyValuePairsPropInfo = getAppStoreCommonResonse.Data.Data
                .GetType()
                .GetProperties()
                .Where(x => x.Name.StartsWith("KeyValue")
                    && x.Name.EndsWith("Pairs"))
                .Where(x => x.PropertyType ==
                    typeof(Dictionary<string, TValue>))
                .FirstOrDefault();

            // No dictionary of the requested value type exists on the data object, so the call
            // fails as a bad argument.
            if (keyValuePairsPropInfo is null)
            {
                return BadArgumentResponse<Empty>(nameof(keyValuePairsPropInfo), typeof(TValue), value);
            }

            var keyValuePairs = keyValuePairsPropInfo.GetValue(
                getAppStoreCommonResonse.Data.Data);

            // The matching property exists but holds no dictionary instance; nothing is created
            // here.
            if (keyValuePairs is null)
            {
                return BadArgumentResponse<Empty>(nameof(keyValuePairs), typeof(TValue), value);
            }

            // "Item" is the dictionary indexer, so the SetValue below adds the key when missing
            // and overwrites its value when present.
            var keyValuePairsItemPropInfo = keyValuePairs.GetType().GetProperty("Item");

            if (keyValuePairsItemPropInfo is null)
            {
                return BadArgumentResponse<Empty>(nameof(keyValuePairsItemPropInfo), typeof(TValue), value);
            }

            keyValuePairsItemPropInfo.SetValue(keyValuePairs, value, new[] { key });

            // The whole data object is posted back, not only the changed entry.
            var response = await SetAppStorageData(getAppStoreCommonResonse.Data.Data, pncId).ConfigureAwait(true);

            if(!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        /// Sets one named public property of the stored data and posts the whole record back,
        /// following the same read-change-post order as SetAppStorageDataKeyValue.
        /// </summary>
        public async Task<ApiResponse<Empty>> SetAppStorageDataProperty(
            string propertyName,
            object propertyValue,
            ApplianceID? pncId = null)
        {
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                return BadArgumentResponse<Empty>(nameof(propertyName), typeof(string), propertyName);
            }
            else if (pncId.HasValue && pncId is null)
            {
                return BadArgumentResponse<Empty>(nameof(pncId), typeof(ApplianceID), pncId);
            }

            var getAppStoreCommonResonse = await GetAppStorageCommon(pncId).ConfigureAwait(true);
            if (!getAppStoreCommonResonse.Success)
            {
                var setAppStorageDataKeyValueResponse = new ApiResponse<Empty>()
                {
                    Data = new Empty(),
                    ErrorResponse = getAppStoreCommonResonse.ErrorResponse,
                    Success = getAppStoreCommonResonse.Success
                };

                return setAppStorageDataKeyValueResponse;
            }

            // The lookup is by exact, case-sensitive public property name on the runtime type of
            // the data.
            var property = getAppStoreCommonResonse.Data.Data
                .GetType()
                .GetProperty(propertyName);

            if (property is null)
            {
                return BadArgumentResponse<Empty>(nameof(property), typeof(string), propertyName);
            }

            // SetValue throws rather than returning a failed response when propertyValue cannot be
            // assigned to the property type.
            property.SetValue(getAppStoreCommonResonse.Data.Data, propertyValue);

            var response = await SetAppStorageData(getAppStoreCommonResonse.Data.Data, pncId).ConfigureAwait(true);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        /// Deletes the appliance record when pncId is given, otherwise sends the DELETE to the bare
        /// domain path.
        /// </summary>
        public async Task<ApiResponse<Empty>> DeleteAppStorageData(ApplianceID? pncId = null)
        {
            var header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(DeleteAppStorageData))
                .ConfigureAwait(true);

            if (header is null)
            {
                return NoAuthHeaderResponse<Empty>();
            }

            var getDomainResponse = await _cloudDomainManagerService.GetDomain().ConfigureAwait(true);
            if (!getDomainResponse.Success || getDomainResponse.Data is null)
            {
                var domainResponse = new ApiResponse<Empty>()
                {
                    Success = false,
                    ErrorResponse = getDomainResponse.ErrorResponse
                };

                return domainResponse;
            }

            var uriBuilder = new UriBuilder($"{BaseAddress}api/AppStorages/{getDomainResponse.Data.Id}");
            var query = System.Web.HttpUtility.ParseQueryString(uriBuilder.Query);
            if (pncId.HasValue)
            {
                query["pncId"] = pncId.ToString();
            }
            uriBuilder.Query = query.ToString();

            var response = await _webServiceHelper
                .MakeJsonDelete(uriBuilder.ToString(), header)
                .ConfigureAwait(true);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        /// Gives the setters one record to change. With pncId it uses GetAppStorage; without it, it
        /// takes the first record from GetAppStorages that has no PncId. Success and ErrorResponse
        /// always come from the underlying call.
        /// </summary>
        private async Task<ApiResponse<AppStorage>> GetAppStorageCommon(ApplianceID? pncId = null)
        {
            // Data starts as an empty AppStorage and is replaced only when a record with non-null
            // Data is found, so callers never have to check Data itself for null.
            var getAppStorageCommonResponse = new ApiResponse<AppStorage>()
            {
                Data = new AppStorage()
            };
            if (pncId.HasValue)
            {
                var getAppStorageResponse = await GetAppStorage(pncId.Value).ConfigureAwait(true);

                if (getAppStorageResponse.Data?.Data != null)
                {
                    getAppStorageCommonResponse.Data = getAppStorageResponse.Data;
                }

                getAppStorageCommonResponse.ErrorResponse = getAppStorageResponse.ErrorResponse;
                getAppStorageCommonResponse.Success = getAppStorageResponse.Success;
            }
            else
            {
                var getAppStoragesResponse = await GetAppStorages().ConfigureAwait(true);

                // Records bound to an appliance are skipped; only a record whose PncId is null
                // stands for the shared storage.
                var appStorage = getAppStoragesResponse.Data?
                    .FirstOrDefault(x => x.PncId == null);

                if (appStorage?.Data != null)
                {
                    getAppStorageCommonResponse.Data = appStorage;
                }

                getAppStorageCommonResponse.ErrorResponse = getAppStoragesResponse.ErrorResponse;
                getAppStorageCommonResponse.Success = getAppStoragesResponse.Success;
            }

            return getAppStorageCommonResponse;
        }
    }

    /// <summary>
    /// Service config whose base address table is the shared REST service URL map, keyed by cloud.
    /// </summary>
    public class CloudAuthorizationServiceConfig : ICloudServiceConfig
    {
        /// <summary>
        /// Initialised once per instance from CloudConstants.RestServiceUrls and exposed read-only.
        /// </summary>
        public IReadOnlyDictionary<CloudId, string> BaseAddresses { get; } =
            CloudConstants.RestServiceUrls;

        public CloudAuthorizationServiceConfig()
        {
        }
    }
}
