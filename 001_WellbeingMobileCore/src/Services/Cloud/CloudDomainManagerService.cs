/*
 * Manages the user's cloud domain and the appliances registered in it through the REST service:
 * get, add, rename, delete, list, certificate and hash lookups, and domain create or delete. Every
 * call follows the same steps: validate the ID, fetch an authentication header named after the
 * calling method, call the web service helper, and pass any failure to HandleErrorResponse. A
 * successful rename raises ApplianceNameChanged. UpdateApplianceTimeZoneIfNeeded chains
 * GetAppliance and UpdateAppliance to fill in a missing time zone from the device's local time
 * zone.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AutoMapper;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models.Cloud.Domains;
using WellbeingMobile.Core.Models.Common;
using Newtonsoft.Json;
using WellbeingMobile.Core.Models.Cloud;
using System.Net.Http.Headers;

namespace WellbeingMobile.Core.Services.Cloud
{
    /// <summary>
    /// Points the domain manager at the REST service URLs; the base class picks one from
    /// BaseAddresses.
    /// </summary>
    public class CloudDomainManagerServiceConfig : ICloudServiceConfig
    {
        public IReadOnlyDictionary<CloudId, string> BaseAddresses { get; } = CloudConstants.RestServiceUrls;
    }

    public class CloudDomainManagerService : CloudServiceBase, ICloudDomainManagerService
    {
        private readonly IWebServiceHelper _webServiceHelper;
        private readonly IConnectivityWrapper _connectivity;
        private readonly ICloudAuthorizationService _cloudAuthorizationService;
        private readonly IMapper _mapper;

        /// <summary>
        /// Raised only after UpdateAppliance succeeds, carrying the appliance ID and the name that
        /// was sent.
        /// </summary>
        public event EventHandler<ApplianceNameChangedEventArgs> ApplianceNameChanged;

        public CloudDomainManagerService(
            IWebServiceHelper aWebServiceHelper,
            IConnectivityWrapper aConnectivity,
            ILoggerService aLoggerService,
            IAppDataService anAppDataService,
            ICloudAuthorizationService aCloudAuthorizationService, 
            ICloudEventsService aCloudEventsService,
            IMapper aMapper
        )
            : base(anAppDataService, new CloudDomainManagerServiceConfig(), aLoggerService, aCloudEventsService)
        {
            _webServiceHelper = aWebServiceHelper;
            _webServiceHelper.RegisterJsonConverters(CloudConstants.JsonConverters);
            _connectivity = aConnectivity;
            _cloudAuthorizationService = aCloudAuthorizationService;

            _mapper = aMapper;
        }

        public async Task<ApiResponse<ApplianceListItem>> GetAppliance(ApplianceID anApplianceID)
        {
            if (anApplianceID == default(ApplianceID))
            {
                return BadArgumentResponse<ApplianceListItem>(nameof(anApplianceID), typeof(ApplianceID), anApplianceID);
            }

            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(GetAppliance));
            if (header == null)
            {
                return NoAuthHeaderResponse<ApplianceListItem>();
            }

            ApiResponse<ApplianceListItem> response = await _webServiceHelper.MakeJsonGet<ApplianceListItem>(
                $"{BaseAddress}api/Domains/Appliances/{anApplianceID}",
                header);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        public async Task<ApiResponse<Empty>> UpdateAppliance(ApplianceID anApplianceID, string applianceName, string timeZoneStandardName = null)
        {
            if (anApplianceID == default(ApplianceID))
            {
                return BadArgumentResponse<Empty>(nameof(anApplianceID), typeof(ApplianceID), anApplianceID);
            }

            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(UpdateAppliance));
            if (header == null)
            {
                return NoAuthHeaderResponse<Empty>();
            }

            // The request always carries ApplianceName, even when it is null, while
            // TimeZoneStandardName is set only when a value is supplied, so a rename alone leaves
            // the time zone field unset in the PATCH body.
            UpdateApplianceRequestItem data = new UpdateApplianceRequestItem()
            {
                ApplianceName = applianceName,
            };

		    if (timeZoneStandardName != null)
		    {
				data.TimeZoneStandardName = timeZoneStandardName;
		    }

            ApiResponse<Empty> response = await _webServiceHelper.MakeJsonPatch<UpdateApplianceRequestItem>(
                $"{BaseAddress}api/Domains/Appliances/{anApplianceID}",
                data,
                header);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }
            else
			{
                // Listeners get the name from the request, not from the server's response, and the
                // event is raised synchronously before the response is returned.
                ApplianceNameChanged?.Invoke(this, new ApplianceNameChangedEventArgs { ApplianceID = anApplianceID, UpdatedName = applianceName });
			}

            return response;
        }

        public async Task<ApiResponse<Empty>> DeleteAppliance(ApplianceID anApplianceID)
        {
            if (anApplianceID == default(ApplianceID))
            {
                return BadArgumentResponse<Empty>(nameof(anApplianceID), typeof(ApplianceID), anApplianceID);
            }

            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(DeleteAppliance));
            if (header == null)
            {
                return NoAuthHeaderResponse<Empty>();
            }

            ApiResponse<Empty> response = await _webServiceHelper.MakeJsonDelete(
                $"{BaseAddress}api/Domains/Appliances/{anApplianceID}",
                header);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        /// Virtual, so a subclass can replace how the appliance list is fetched; unlike the
        /// per-appliance calls it takes no argument to validate.
        /// </summary>
        public virtual async Task<ApiResponse<ApplianceList>> GetAppliances()
        {

            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(GetAppliances));
            if (header == null)
            {
                return NoAuthHeaderResponse<ApplianceList>();
            }

            ApiResponse<ApplianceList> response =
                await _webServiceHelper.MakeJsonGet<ApplianceList>($"{BaseAddress}api/Domains/Appliances", header);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        public async Task<ApiResponse<CertificateData>> GetApplianceCertificate(ApplianceID anApplianceID)
        {
            if (anApplianceID == default(ApplianceID))
            {
                return BadArgumentResponse<CertificateData>(nameof(anApplianceID), typeof(ApplianceID), anApplianceID);
            }

            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(GetApplianceCertificate));
            if (header == null)
            {
                return NoAuthHeaderResponse<CertificateData>();
            }

            ApiResponse<CertificateData> response = await _webServiceHelper.MakeJsonGet<CertificateData>(
                $"{BaseAddress}api/Domains/Appliances/{anApplianceID}/Certificate",
                header);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            // The response is rebuilt with Data passed through the mapper, so callers get a mapped
            // CertificateData even on failure, when the mapper receives whatever Data the helper
            // returned.
            return new ApiResponse<CertificateData> 
                {   Success = response.Success, 
                    Data = _mapper.Map<CertificateData>(response.Data),
                    ErrorResponse = response.ErrorResponse
                };
        }

        /// <summary>
        /// Unlike the other per-appliance calls, the ID is not checked against its default before
        /// building the Hashes path.
        /// </summary>
        public async Task<ApiResponse<RandomHash>> GetRandomHash(ApplianceID anApplianceID)
        {
            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(GetRandomHash));
            if (header == null)
            {
                return NoAuthHeaderResponse<RandomHash>();
            }

            ApiResponse<RandomHash> response = await _webServiceHelper.MakeJsonGet<RandomHash>(
                $"{BaseAddress}api/Hashes/Appliances/{anApplianceID}",
                header);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        public async Task<ApiResponse<Domain>> GetDomain()
        {
            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(GetDomain));
            if (header == null)
            {
                return NoAuthHeaderResponse<Domain>();
            }

            ApiResponse<Domain> response = await _webServiceHelper.MakeJsonGet<Domain>($"{BaseAddress}api/Domains", header);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        public async Task<ApiResponse<Empty>> CreateDomain()
        {
            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(CreateDomain));
            if (header == null)
            {
                return NoAuthHeaderResponse<Empty>();
            }

            // The POST has no body; the authenticated user is identified by the header alone.
            ApiResponse<Empty> response = await _webServiceHelper.MakeJsonPost<Empty, Empty>(
                $"{BaseAddress}api/Domains",
                null,
                header);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        public async Task<ApiResponse<Empty>> DeleteDomain()
        {
            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(DeleteDomain));
            if (header == null)
            {
                return NoAuthHeaderResponse<Empty>();
            }

            ApiResponse<Empty> response = await _webServiceHelper.MakeJsonDelete(
                $"{BaseAddress}api/Domains",
                header);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        /// Registers an appliance in the domain; the request is null-checked first, because reading
        /// its ApplianceID on a null object would throw.
        /// </summary>
        public async Task<ApiResponse<Empty>> AddAppliance(RegisterApplianceRequest someApplianceData)
        {

            if (someApplianceData == null)
            {
                return BadArgumentResponse<Empty>(nameof(someApplianceData), typeof(RegisterApplianceRequest), someApplianceData);
            }

            if (someApplianceData.ApplianceID == default(ApplianceID))
            {
                return BadArgumentResponse<Empty>(nameof(ApplianceID), typeof(ApplianceID), someApplianceData.ApplianceID);
            }

            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(AddAppliance));
            if (header == null)
            {
                return NoAuthHeaderResponse<Empty>();
            }

            ApiResponse<Empty> response = await _webServiceHelper.MakeJsonPost<RegisterApplianceRequest, Empty>(
                $"{BaseAddress}api/Domains/Appliance",
                someApplianceData,
                header);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        /// Returns true when the appliance already has a time zone or one was just written, and
        /// false when either call fails, logging the error message at trace level.
        /// </summary>
        public async Task<bool> UpdateApplianceTimeZoneIfNeeded(ApplianceID applianceID)
		{
			bool result = false;

			// ConfigureAwait(true) resumes on the captured context after each await.
			ApiResponse<ApplianceListItem> applianceInfo = await GetAppliance(applianceID).ConfigureAwait(true);
			if (applianceInfo.Success)
			{
				// A missing, empty or whitespace-only time zone triggers an update that resends
				// the current name with TimeZoneInfo.Local.StandardName, so the name stays the
				// same and only the time zone is filled in.
				if (string.IsNullOrWhiteSpace(applianceInfo.Data?.TimeZoneStandardName))
				{
					// This goes through UpdateAppliance, so a successful update also raises
					// ApplianceNameChanged with the unchanged name.
					ApiResponse<Empty> updateApplianceResult = await UpdateAppliance(applianceID, applianceInfo.Data.ApplianceName, TimeZoneInfo.Local.StandardName).ConfigureAwait(true);
					if (updateApplianceResult.Success)
					{
						result = true;
					}
					else
					{
						LoggerService.LogTrace("UpdateAppliance Failed = " + updateApplianceResult.ErrorResponse?.Message);
					}
				}
				else
				{
					result = true;
				}
			}
			else
			{
				LoggerService.LogTrace("GetAppliance Failed = " + applianceInfo.ErrorResponse?.Message);
			}

			return result;
		}
    }
}
