/*
 * Reads outdoor air quality readings near a coordinate or for an appliance, reduces them to one
 * recent integer value, and reads, sets and deletes an appliance's stored geo position. Every
 * public request method validates its arguments first, then fetches an auth header. If either step
 * fails, it returns a bad-argument or no-auth response without a network call. Optional period,
 * distance and type filters become query string parameters on a UriBuilder.
 * GetLatestRelevantOutdoorAirQualityValue builds on the appliance overload and applies the
 * freshness window from IsOutdoorAirDataRelevant.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using WellbeingMobile.Core.Common.Enums;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Models.OutdoorAirQuality;

namespace WellbeingMobile.Core.Services.Cloud
{
    public class CloudOutdoorAirQualityServiceConfig : ICloudServiceConfig
    {
        public System.Collections.Generic.IReadOnlyDictionary<CloudId, string> BaseAddresses { get; } = CloudConstants.RestServiceUrls;
    }

    public class CloudOutdoorAirQualityService : CloudServiceBase, ICloudOutdoorAirQualityService
    {
        private readonly IConnectivityWrapper _connectivityWrapper;
        private readonly ICloudAuthorizationService _cloudAuthorizationService;
        private readonly IWebServiceHelper _webServiceHelper;

        public CloudOutdoorAirQualityService(
            IAppDataService appDataService,
            ILoggerService loggerService,
            ICloudEventsService cloudEventsService,
            IConnectivityWrapper connectivityWrapper,
            ICloudAuthorizationService cloudAuthorizationService, 
            IWebServiceHelper webServiceHelper)
            : base(appDataService, new CloudOutdoorAirQualityServiceConfig(), loggerService, cloudEventsService)
        {
            _connectivityWrapper = connectivityWrapper;
            _cloudAuthorizationService = cloudAuthorizationService;
            _webServiceHelper = webServiceHelper;
        }

        public async Task<ApiResponse<OutdoorAirQualityData>> GetOutdoorAirQualityData(double latitude, double longitude, OaqPeriod period = null, int distanceKm = -1, OaqType oaqType = null)
        {
            // Latitude must lie in -90..90 and longitude in -180..180, bounds included;
            // out-of-range values are rejected before any authorization.
            if (latitude < -90 || latitude > 90)
            {
                return BadArgumentResponse<OutdoorAirQualityData>(nameof(latitude), typeof(double), latitude);
            }

            if (longitude < -180 || longitude > 180)
            {
                return BadArgumentResponse<OutdoorAirQualityData>(nameof(longitude), typeof(double), longitude);
            }

            var header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(GetOutdoorAirQualityData));
            if (header == null)
            {
                return NoAuthHeaderResponse<OutdoorAirQualityData>();
            }

            // InvariantCulture keeps a dot as the decimal separator, so 59.33 and 18.06 give
            // nearest/59.33/18.06 even on a device whose culture writes 59,33.
            var builder = new UriBuilder(BaseAddress + "api/oaq/nearest/" + latitude.ToString(CultureInfo.InvariantCulture) + "/" + longitude.ToString(CultureInfo.InvariantCulture));

            // The builder's query is empty here, so this yields an empty collection for the
            // optional filters; its ToString URL-encodes the values.
            var query = HttpUtility.ParseQueryString(builder.Query);
            if (period != null)
            {
                query["period"] = period.Period;
            }
            
            // The default of -1 omits the distance filter, while 0 is still sent. For example,
            // distanceKm 10 with no period or type gives the query distance=10.
            if (distanceKm >= 0)
            {
                query["distance"] = distanceKm.ToString();
            }

            if (oaqType != null)
            {
                query["type"] = oaqType.Type;
            }

            builder.Query = query.ToString();
            
            // ConfigureAwait(true) resumes on the captured context after the request completes.
            var response = await _webServiceHelper.MakeJsonGet<OutdoorAirQualityData>(builder.ToString(), header).ConfigureAwait(true);

            if (response.Success == false)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        public async Task<ApiResponse<OutdoorAirQualityData>> GetOutdoorAirQualityData(ApplianceID applianceID, OaqPeriod period = null, int distanceKm = -1, OaqType oaqType = null)
        {
            // Rejects the default value of ApplianceID before it is put into the URL.
            if (applianceID == default)
            {
                return BadArgumentResponse<OutdoorAirQualityData>(nameof(applianceID), typeof(ApplianceID), applianceID);
            }

            var header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(GetOutdoorAirQualityData));
            if (header == null)
            {
                return NoAuthHeaderResponse<OutdoorAirQualityData>();
            }

            // Same optional filters as the coordinate overload, applied to the appliance-specific
            // path.
            var builder = new UriBuilder($"{BaseAddress}api/oaq/appliances/{applianceID}");

            var query = HttpUtility.ParseQueryString(builder.Query);
            if (period != null)
            {
                query["period"] = period.Period;
            }

            if (distanceKm >= 0)
            {
                query["distance"] = distanceKm.ToString();
            }

            if (oaqType != null)
            {
                query["type"] = oaqType.Type;
            }

            builder.Query = query.ToString();

            var response = await _webServiceHelper.MakeJsonGet<OutdoorAirQualityData>(builder.ToString(), header).ConfigureAwait(true);

            if (response.Success == false)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        public async Task<int?> GetLatestRelevantOutdoorAirQualityValue(ApplianceID applianceID)
        {
            // Calls the appliance overload with no period, distance or type, so no query
            // parameters are sent.
            var response = await GetOutdoorAirQualityData(applianceID).ConfigureAwait(true);

            var oaqValue = default(int?);

            // A failed response, missing data or an empty OAQ list leaves the result null.
            if (response.Success == true && response.Data?.OAQ?.Any() == true)
            {
                // All series are flattened into one list so the newest reading is chosen across
                // them.
                var values = response.Data.OAQ.SelectMany(x => x.Values).ToList();

                if (values?.Any() == true)
                {
                    // When several readings share the newest timestamp, the first one in flattened
                    // order wins.
                    var maxTimestamp = values.Max(x => x.Timestamp);
                    var oaq = values.Where(x => x.Timestamp == maxTimestamp).First();

                    // Negative values and readings older than the freshness window also yield
                    // null. Rounding is half away from zero: 12.5 becomes 13 and 12.49 becomes 12.
                    if (oaq.Value >= 0 && IsOutdoorAirDataRelevant(oaq.Timestamp))
                    {
                        // Cloud API returns OAQ value in double, use this conversion
                        oaqValue = (int)Math.Round(oaq.Value, MidpointRounding.AwayFromZero);
                    }
                }
            }

            return oaqValue;
        }

        /// <summary>
        /// Reads the stored position for the appliance; only the ID is validated.
        /// </summary>
        public async Task<ApiResponse<Location>> GetApplianceGeoPosition(ApplianceID applianceID)
        {
            if (applianceID == default)
            {
                return BadArgumentResponse<Location>(nameof(applianceID), typeof(ApplianceID), applianceID);
            }

            var header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(GetApplianceGeoPosition));
            if (header == null)
            {
                return NoAuthHeaderResponse<Location>();
            }

            var response = await _webServiceHelper.MakeJsonGet<Location>($"{BaseAddress}api/geo/appliances/{applianceID}", header).ConfigureAwait(true);

            if (response.Success == false)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        public async Task<ApiResponse<Empty>> SetApplianceGeoPosition(ApplianceID applianceID, Location location)
        {
            if (applianceID == default)
            {
                return BadArgumentResponse<Empty>(nameof(applianceID), typeof(ApplianceID), applianceID);
            }

            if (location == null)
            {
                return BadArgumentResponse<Empty>(nameof(location), typeof(Location), location);
            }

            // Location checks run in the order null, accuracy, latitude, longitude; the first
            // failing check names the offending field in the response.
            if (location.Accuracy < 0)
            {
                return BadArgumentResponse<Empty>(nameof(location.Accuracy), typeof(double), location.Accuracy);
            }

            if (location.Latitude < -90 || location.Latitude > 90)
            {
                return BadArgumentResponse<Empty>(nameof(location.Latitude), typeof(double), location.Latitude);
            }

            if (location.Longitude < -180 || location.Longitude > 180)
            {
                return BadArgumentResponse<Empty>(nameof(location.Longitude), typeof(double), location.Longitude);
            }

            var header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(SetApplianceGeoPosition));
            if (header == null)
            {
                return NoAuthHeaderResponse<Empty>();
            }

            // The location object itself is the POST body.
            var response = await _webServiceHelper.MakeJsonPost<Location, Empty>($"{BaseAddress}api/geo/appliances/{applianceID}", location, header).ConfigureAwait(true);

            if (response.Success == false)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        public async Task<ApiResponse<Location>> DeleteApplianceGeoPosition(ApplianceID applianceID)
        {
            if (applianceID == default)
            {
                return BadArgumentResponse<Location>(nameof(applianceID), typeof(ApplianceID), applianceID);
            }

            var header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(DeleteApplianceGeoPosition));
            if (header == null)
            {
                return NoAuthHeaderResponse<Location>();
            }

            // The delete response is deserialized as a Location rather than as an empty result.
            var response = await _webServiceHelper.MakeJsonDeleteWithResult<Location>($"{BaseAddress}api/geo/appliances/{applianceID}", header).ConfigureAwait(true);

            if (response.Success == false)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        private bool IsOutdoorAirDataRelevant(DateTime latestOAQDataTimeStamp)
        {
            // 86 minutes, that is 1 hour 26 minutes.
            var relevantDuration = new TimeSpan(0, 86, 0);
            // The timestamp is subtracted from UtcNow, and DateTime subtraction ignores Kind, so
            // it is treated as UTC. A reading stamped in the future gives a negative span and
            // counts as relevant; one stamped 87 minutes ago does not.
            var timeSpanSinceLastOAQData = DateTime.UtcNow - latestOAQDataTimeStamp;

            return timeSpanSinceLastOAQData <= relevantDuration;
        }
    }
}
