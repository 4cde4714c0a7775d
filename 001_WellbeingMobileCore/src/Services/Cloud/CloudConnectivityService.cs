/*
 * Wraps the cloud appliance REST endpoints for reading and updating an appliance's twin, sending
 * commands, and fetching appliance info. Each public call checks its arguments, gets an
 * authentication header from the authorization service, then calls the web service helper against
 * BaseAddress, which the base class derives from the connectivity config passed to it. Failed
 * responses go to the base class's HandleErrorResponse before being returned. Twin reads and twin
 * updates both unwrap an ApplianceTwinResponse into an ApplianceStatus, copying the appliance
 * metadata onto the twin itself.
 */
using System;
using System.Net.Http.Headers;
using System.Threading.Tasks;

using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Services.Cloud
{
	public class CloudConnectivityService : CloudServiceBase, ICloudConnectivityService
	{
		private readonly IWebServiceHelper _webServiceHelper;
		private readonly IConnectivityWrapper _connectivity;
		private readonly ICloudAuthorizationService _cloudAuthorizationService;

		public CloudConnectivityService(
			IWebServiceHelper aWebServiceHelper,
			IConnectivityWrapper aConnectivity,
			ILoggerService aLoggerService,
			IAppDataService anAppDataService,
			ICloudAuthorizationService aCloudAuthorizationService,
			ICloudEventsService aCloudEventsService
			)
			: base(anAppDataService, new CloudConnectivityServiceConfig(), aLoggerService, aCloudEventsService)
		{
			_webServiceHelper = aWebServiceHelper;
			// The shared JSON converters are registered on the helper before any request is made,
			// so every twin or info response below is read with them.
			_webServiceHelper.RegisterJsonConverters(CloudConstants.JsonConverters);
			_connectivity = aConnectivity;
			_cloudAuthorizationService = aCloudAuthorizationService;
		}

		/// <summary>
		/// Builds the caller's status by unwrapping the private twin fetch: Success and
		/// ErrorResponse are always copied, and Data is the twin with metadata fields overlaid, so
		/// a failed fetch still returns its error.
		/// </summary>
		public async Task<ApiResponse<ApplianceStatus<ApplianceT>>> GetApplianceStatus<ApplianceT>(ApplianceID anApplianceID) where ApplianceT : class, IApplianceTwin
		{
			ApiResponse<ApplianceTwinResponse<ApplianceT>> apiResponse = await GetApplianceTwin<ApplianceT>(anApplianceID);

			ApiResponse<ApplianceStatus<ApplianceT>> response = new ApiResponse<ApplianceStatus<ApplianceT>>
			{
				Success = apiResponse.Success,
				ErrorResponse = apiResponse.ErrorResponse
			};

			if (apiResponse.Data != null)
			{
				// The metadata below is copied only when the twin itself is present.
				response.Data = apiResponse.Data.Twin;

				ApplianceDataItem metaData = apiResponse.Data.ApplianceData;

				// A twin without metadata is still returned, just without ApplianceID,
				// ApplianceName, ModelName and Created filled in.
				if (metaData != null && response.Data != null)
				{
					response.Data.ApplianceID = metaData.PncId;
					response.Data.ApplianceName = metaData.ApplianceName;
					response.Data.ModelName = metaData.ModelName;
					response.Data.Created = metaData.Created;
				}
			}

			return response;
		}

		/// <summary>
		/// Purifier and robot helpers add no logic; they only fix the twin type passed to
		/// GetApplianceStatus.
		/// </summary>
		public async Task<ApiResponse<ApplianceStatus<ApplianceT>>> GetPurifierStatus<ApplianceT>(ApplianceID anApplianceID) where ApplianceT : PurifierStatus
		{
			return await GetApplianceStatus<ApplianceT>(anApplianceID);
		}

		public async Task<ApiResponse<ApplianceStatus<RobotStatus>>> GetRobotStatus(ApplianceID anApplianceID)
		{
			return await GetApplianceStatus<RobotStatus>(anApplianceID);
		}

		/// <summary>
		/// PUTs someData to the same appliances path the twin read uses and unwraps the returned
		/// twin the same way, except that Created is not copied, and Data stays null unless both
		/// the twin and its metadata came back.
		/// </summary>
		public async Task<ApiResponse<ApplianceStatus<ApplianceT>>> UpdateApplianceTwin<ApplianceT, T>(ApplianceID anApplianceID, T someData)
			where ApplianceT : class, IApplianceTwin
			where T : class, IRequestData
		{
			// A default ID or null body returns a bad-argument response before any authentication
			// header is requested or any request is sent.
			if (anApplianceID == default(ApplianceID))
			{
				return BadArgumentResponse<ApplianceStatus<ApplianceT>>(nameof(anApplianceID), typeof(ApplianceID), anApplianceID);
			}

			if (someData == null)
			{
				return BadArgumentResponse<ApplianceStatus<ApplianceT>>(nameof(someData), typeof(T), someData);
			}

			AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(UpdateApplianceTwin));

			if (header == null)
			{
				return NoAuthHeaderResponse<ApplianceStatus<ApplianceT>>();
			}

			ApiResponse<ApplianceTwinResponse<ApplianceT>> apiResponse = await _webServiceHelper.MakeJsonPutWithResult<T, ApplianceTwinResponse<ApplianceT>>(
				$"{BaseAddress}api/Appliances/{anApplianceID}",
				someData,
				header);

			// A null result from the helper becomes a plain failure with no ErrorResponse; this
			// path does not call HandleErrorResponse.
			if (apiResponse == null)
			{
				return new ApiResponse<ApplianceStatus<ApplianceT>> { Success = false };
			}

			ApiResponse<ApplianceStatus<ApplianceT>> response = new ApiResponse<ApplianceStatus<ApplianceT>>
			{
				Success = apiResponse.Success,
				ErrorResponse = apiResponse.ErrorResponse
			};

			if (apiResponse.Data?.Twin != null
				&& apiResponse.Data?.ApplianceData != null)
			{
				response.Data = apiResponse.Data.Twin;
				response.Data.ApplianceID = apiResponse.Data.ApplianceData.PncId;
				response.Data.ApplianceName = apiResponse.Data.ApplianceData.ApplianceName;
				response.Data.ModelName = apiResponse.Data.ApplianceData.ModelName;
			}

			return response;
		}

		public async Task<ApiResponse<ApplianceStatus<PurifierStatus>>> UpdateHimalayaTwin<T>(ApplianceID anApplianceID, T someData) where T : class, IRequestData
		{
			return await UpdateApplianceTwin<PurifierStatus, T>(anApplianceID, someData);
		}

		public async Task<ApiResponse<ApplianceStatus<RobotStatus>>> UpdateRobotTwin<T>(ApplianceID anApplianceID, T someData) where T : class, IRequestData
		{
			return await UpdateApplianceTwin<RobotStatus, T>(anApplianceID, someData);
		}

		/// <summary>
		/// Sends a command body to the appliance's Commands endpoint and returns an empty-data
		/// response; someData itself is not null-checked here.
		/// </summary>
		public async Task<ApiResponse<Empty>> SendCommand<T>(ApplianceID anApplianceID, T someData, string handler = null) where T : class, IApplianceApiCommand
		{
			if (anApplianceID == default(ApplianceID))
			{
				return BadArgumentResponse<Empty>(nameof(anApplianceID), typeof(ApplianceID), anApplianceID);
			}

			AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(SendCommand));
			if (header == null)
			{
				return NoAuthHeaderResponse<Empty>();
			}

			// The handler is appended as a query string only when it has visible text: handler "x"
			// gives ".../Commands?handler=x", while null, "" or "  " gives ".../Commands".
			string qParams = string.IsNullOrWhiteSpace(handler) ? "" :
				$"?handler={handler}";

			ApiResponse<Empty> response = await _webServiceHelper.MakeJsonPut(
				$"{BaseAddress}api/Appliances/{anApplianceID}/Commands{qParams}",
				someData,
				header);

			if (!response.Success)
			{
				HandleErrorResponse(response.ErrorResponse);
			}

			return response;
		}

		/// <summary>
		/// Reads from the AppliancesInfo path, which is separate from the Appliances path used for
		/// twins.
		/// </summary>
		public async Task<ApiResponse<ApplianceInfo>> GetApplianceInfo(ApplianceID anApplianceID)
		{
			if (anApplianceID == default(ApplianceID))
			{
				return BadArgumentResponse<ApplianceInfo>(nameof(anApplianceID), typeof(ApplianceID), anApplianceID);
			}

			AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(GetApplianceInfo));
			if (header == null)
			{
				return NoAuthHeaderResponse<ApplianceInfo>();
			}

			ApiResponse<ApplianceInfo> response = await _webServiceHelper.MakeJsonGet<ApplianceInfo>(
				$"{BaseAddress}api/AppliancesInfo/{anApplianceID}",
				header);

			if (!response.Success)
			{
				HandleErrorResponse(response.ErrorResponse);
			}

			return response;
		}

		/// <summary>
		/// Shared GET for the twin envelope used by GetApplianceStatus; it returns the helper's
		/// response unchanged after reporting any failure.
		/// </summary>
		private async Task<ApiResponse<ApplianceTwinResponse<T>>> GetApplianceTwin<T>(ApplianceID anApplianceID)
			where T : class, IApplianceTwin
		{
			if (anApplianceID == default(ApplianceID))
			{
				return BadArgumentResponse<ApplianceTwinResponse<T>>(nameof(anApplianceID), typeof(ApplianceID), anApplianceID);
			}

			AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(GetApplianceTwin));
			if (header == null)
			{
				return NoAuthHeaderResponse<ApplianceTwinResponse<T>>();
			}

			ApiResponse<ApplianceTwinResponse<T>> response = await _webServiceHelper.MakeJsonGet<ApplianceTwinResponse<T>>(
				$"{BaseAddress}api/Appliances/{anApplianceID}",
				header);

			if (!response.Success)
			{
				HandleErrorResponse(response.ErrorResponse);
			}

			return response;
		}
	}
}
