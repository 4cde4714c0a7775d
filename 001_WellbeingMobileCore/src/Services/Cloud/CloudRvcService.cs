/*
 * Wraps the robot cloud REST endpoints for cleaned-area pages, persistent and session maps,
 * interactive maps, lifetime totals and cleaning history. Every public method follows the same
 * path. It checks its arguments and asks the authorization service for a header keyed by its own
 * name. It then builds a URL under the base class's BaseAddress, sends it through the web helper,
 * passes any failure to HandleErrorResponse and still returns the response. The edit methods
 * change the caller's InteractiveMap in place and then PUT the whole map, so the local object
 * keeps the change even when the request fails.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Common.Serialization;
using WellbeingMobile.Core.Events;
using WellbeingMobile.Core.Localization;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Models.Domain.Telemetry;
using WellbeingMobile.Core.Models.Domain.Telemetry.Rvc;

namespace WellbeingMobile.Core.Services.Cloud
{
    /// <summary>
    /// Holds only the three injected collaborators; all per-call data comes in through the
    /// arguments, including the InteractiveMap objects that the edit methods mutate.
    /// </summary>
    public class CloudRvcService : CloudServiceBase, ICloudRvcService
    {
        private readonly IWebServiceHelper _webServiceHelper;
        private readonly IConnectivityWrapper _connectivity;
        private readonly ICloudAuthorizationService _cloudAuthorizationService;

        /// <summary>
        /// The base class gets a fresh CloudRvcServiceConfig along with the app data, logger and
        /// events services, and BaseAddress, used in every URL below, comes from that base class.
        /// </summary>
        public CloudRvcService(IWebServiceHelper aWebServiceHelper, IConnectivityWrapper aConnectivity, ILoggerService aLoggerService, IAppDataService anAppDataService, ICloudAuthorizationService aCloudAuthorizationService, ICloudEventsService aCloudEventsService)
            : base(anAppDataService, new CloudRvcServiceConfig(), aLoggerService, aCloudEventsService)
        {
            _webServiceHelper = aWebServiceHelper;
            // Converters are registered once at construction, so they are in place before any
            // method below asks the helper to deserialize a response.
            _webServiceHelper.RegisterJsonConverters(CloudConstants.JsonConverters);

            _connectivity = aConnectivity;

            _cloudAuthorizationService = aCloudAuthorizationService;
        }

        /// <summary>
        /// Fetches one page of cleaned areas, asking for 50 at a time. nextId wins over prevId:
        /// with nextId "a" and prevId "b" only &amp;next=a is added, and with both empty the first
        /// page is requested. Cursor ids are escaped so any characters survive in the query string.
        /// </summary>
        public async Task<ApiResponse<RobotCleanedAreaList>> GetCleanedAreas(ApplianceID applianceID, string nextId = "", string prevId = "")
        {
            if (applianceID == null)
            {
                return BadArgumentResponse<RobotCleanedAreaList>(nameof(applianceID), typeof(ApplianceID), applianceID);
            }

            // The header is fetched only after the argument checks pass, so invalid input never
            // reaches the authorization service; a null header ends the call without any request
            // being sent.
            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(GetCleanedAreas));
            if (header == null) return NoAuthHeaderResponse<RobotCleanedAreaList>();

            // The limit is fixed at 50, and "api/" is appended straight after BaseAddress, so the
            // base address must end with a slash for the path to be well formed.
            string url = $"{BaseAddress}api/robots/{applianceID}/CleanedAreas?limit=50";

            if (!string.IsNullOrEmpty(nextId))
                url += $"&next={Uri.EscapeDataString(nextId)}";
            else if (!string.IsNullOrEmpty(prevId))
                url += $"&previous={Uri.EscapeDataString(prevId)}";

            ApiResponse<RobotCleanedAreaList> response =
                await _webServiceHelper.MakeJsonGet<RobotCleanedAreaList>(url, header, false);

            // A failed response is reported through HandleErrorResponse but is still returned, so
            // callers must check Success themselves; every method below ends with the same
            // pattern.
            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        /// Downloads the raw gzip map for one saved interactive map version, addressed by map id
        /// and sequence number. persistentMapSn has no check, so 0 or a negative number goes into
        /// the path as given.
        /// </summary>
        public async Task<ApiResponse<RvcMapPersistent>> GetPersistentMap(ApplianceID applianceID, string persistentMapId, int persistentMapSn)
        {
            if (applianceID == null)
            {
                return BadArgumentResponse<RvcMapPersistent>(nameof(applianceID), typeof(ApplianceID), applianceID);
            }

            if (string.IsNullOrWhiteSpace(persistentMapId))
            {
                return BadArgumentResponse<RvcMapPersistent>(nameof(persistentMapId), typeof(string), persistentMapId);
            }

            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(GetPersistentMap));
            if (header == null) return NoAuthHeaderResponse<RvcMapPersistent>();

            ApiResponse<RvcMapPersistent> response = await _webServiceHelper.MakeJsonGet<RvcMapPersistent>(
                $"{BaseAddress}api/robots/{applianceID}/interactivemaps/{persistentMapId}/{persistentMapSn}/maps/rawgzip", header, true);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        /// Downloads the raw gzip map of one cleaning session; sessionId goes into the path without
        /// a check, so any int, including 0, is sent.
        /// </summary>
        public async Task<ApiResponse<RvcMapCleaningSession>> GetCleaningSessionMap(ApplianceID applianceID, int sessionId)
        {
            if (applianceID == null)
            {
                return BadArgumentResponse<RvcMapCleaningSession>(nameof(applianceID), typeof(ApplianceID), applianceID);
            }

            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(GetCleaningSessionMap));
            if (header == null) return NoAuthHeaderResponse<RvcMapCleaningSession>();

            ApiResponse<RvcMapCleaningSession> response = await _webServiceHelper.MakeJsonGet<RvcMapCleaningSession>(
                $"{BaseAddress}api/robots/{applianceID}/cleaningsessions/{sessionId}/maps/rawgzip", header, true);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        /// Lists the robot's interactive maps; the appliance id is the only input.
        /// </summary>
        public async Task<ApiResponse<InteractiveMaps>> GetInteractiveMaps(ApplianceID applianceID)
        {
            if (applianceID == null)
            {
                return BadArgumentResponse<InteractiveMaps>(nameof(applianceID), typeof(ApplianceID), applianceID);
            }

            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(GetInteractiveMaps));
            if (header == null) return NoAuthHeaderResponse<InteractiveMaps>();

            ApiResponse<InteractiveMaps> response = await _webServiceHelper.MakeJsonGet<InteractiveMaps>(
                $"{BaseAddress}api/robots/{applianceID}/interactivemaps", header, false);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        /// Reads a single interactive map by id; a null, empty or whitespace id is rejected before
        /// any header is requested.
        /// </summary>
        public async Task<ApiResponse<InteractiveMap>> GetInteractiveMap(ApplianceID applianceID, string persistentMapId)
        {
            if (applianceID == null)
            {
                return BadArgumentResponse<InteractiveMap>(nameof(applianceID), typeof(ApplianceID), applianceID);
            }
            if (string.IsNullOrWhiteSpace(persistentMapId))
            {
                return BadArgumentResponse<InteractiveMap>(nameof(persistentMapId), typeof(ApplianceID), persistentMapId);
            }

            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(GetInteractiveMap));
            if (header == null) return NoAuthHeaderResponse<InteractiveMap>();

            ApiResponse<InteractiveMap> response = await _webServiceHelper.MakeJsonGet<InteractiveMap>(
                $"{BaseAddress}api/robots/{applianceID}/interactivemaps/{persistentMapId}", header, false);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        /// Sets Keep and Freeze on the given map and PUTs the whole map back to its own URL, so
        /// every other field of the caller's copy is sent with it.
        /// </summary>
        public async Task<ApiResponse<Empty>> UpdateInteractiveMapKeepAndFreeze(ApplianceID applianceID, InteractiveMap interactiveMap, bool keep, bool freeze)
        {
            if (applianceID == null)
            {
                return BadArgumentResponse<Empty>(nameof(applianceID), typeof(ApplianceID), applianceID);
            }
            // The null-conditional sends a null map and a map with a blank Id down the same
            // bad-argument path, so later dereferences only ever see a usable map.
            if (string.IsNullOrWhiteSpace(interactiveMap?.Id))
            {
                return BadArgumentResponse<Empty>(nameof(interactiveMap.Id), typeof(ApplianceID), interactiveMap?.Id);
            }

            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(UpdateInteractiveMapKeepAndFreeze));
            if (header == null) return NoAuthHeaderResponse<Empty>();

            // These writes happen after the header check, so a missing header leaves the map
            // untouched, but a failed PUT does not undo them.
            interactiveMap.Keep = keep;
            interactiveMap.Freeze = freeze;

            ApiResponse<Empty> response = await _webServiceHelper.MakeJsonPut(
                $"{BaseAddress}api/robots/{applianceID}/interactivemaps/{interactiveMap.Id}", interactiveMap, header);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        /// Renames by writing mapName onto the caller's map and PUTting the whole map; mapName
        /// itself has no check, so null or empty is sent as given.
        /// </summary>
        public async Task<ApiResponse<Empty>> UpdateMapName(ApplianceID applianceID, InteractiveMap interactiveMap, string mapName)
        {
            if (applianceID == null)
            {
                return BadArgumentResponse<Empty>(nameof(applianceID), typeof(ApplianceID), applianceID);
            }
            if (string.IsNullOrWhiteSpace(interactiveMap?.Id))
            {
                return BadArgumentResponse<Empty>(nameof(interactiveMap.Id), typeof(ApplianceID), interactiveMap?.Id);
            }

            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(UpdateMapName));
            if (header == null) return NoAuthHeaderResponse<Empty>();

            interactiveMap.Name = mapName;

            ApiResponse<Empty> response = await _webServiceHelper.MakeJsonPut(
                $"{BaseAddress}api/robots/{applianceID}/interactivemaps/{interactiveMap.Id}", interactiveMap, header);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        /// Sends DELETE to the interactive map resource itself, interactivemaps/{persistentMapId},
        /// rather than changing only a name field, and sends no map body.
        /// </summary>
        public async Task<ApiResponse<Empty>> DeleteMapName(ApplianceID applianceID, string persistentMapId)
        {
            if (applianceID == null)
            {
                return BadArgumentResponse<Empty>(nameof(applianceID), typeof(ApplianceID), applianceID);
            }
            if (string.IsNullOrWhiteSpace(persistentMapId))
            {
                return BadArgumentResponse<Empty>(nameof(persistentMapId), typeof(ApplianceID), persistentMapId);
            }

            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(DeleteMapName));
            if (header == null) return NoAuthHeaderResponse<Empty>();

            ApiResponse<Empty> response = await _webServiceHelper.MakeJsonDelete(
                $"{BaseAddress}api/robots/{applianceID}/interactivemaps/{persistentMapId}", header);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        /// Replaces or adds a zone matched by Id, then PUTs the whole map.
        /// </summary>
        public async Task<ApiResponse<Empty>> UpdateZone(ApplianceID applianceID, InteractiveMap interactiveMap, Zone zone)
        {
            if (applianceID == null)
            {
                return BadArgumentResponse<Empty>(nameof(applianceID), typeof(ApplianceID), applianceID);
            }
            if (string.IsNullOrWhiteSpace(interactiveMap?.Id))
            {
                return BadArgumentResponse<Empty>(nameof(interactiveMap.Id), typeof(string), interactiveMap?.Id);
            }
            if (zone == null || string.IsNullOrWhiteSpace(zone.Id))
            {
                return BadArgumentResponse<Empty>(nameof(zone), typeof(string), zone);
            }

            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(UpdateZone));
            if (header == null) return NoAuthHeaderResponse<Empty>();

            // A map that arrived without a zone list gets an empty one, so the first zone can be
            // added.
            if (interactiveMap.Zones == null)
            {
                interactiveMap.Zones = new List<Zone>();
            }

            // Remove existing zone
            var existingZone = interactiveMap.Zones.FirstOrDefault(z => z.Id == zone.Id);
            // Only the first zone with a matching Id is removed and the new zone is appended at
            // the end, so a replacement changes order: zones [A, B] updated with a new A become
            // [B, A]. If the list held two entries with that Id, one old copy stays.
            if (existingZone != null)
            {
                interactiveMap.Zones.Remove(existingZone);
            }

            // Add new zone
            interactiveMap.Zones.Add(zone);

            ApiResponse<Empty> response = await _webServiceHelper.MakeJsonPut(
                $"{BaseAddress}api/robots/{applianceID}/interactivemaps/{interactiveMap.Id}", interactiveMap, header);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        /// Removes one zone by Id from the caller's map and PUTs the whole map.
        /// </summary>
        public async Task<ApiResponse<Empty>> DeleteZone(ApplianceID applianceID, InteractiveMap interactiveMap, string zoneId)
        {
            if (applianceID == null)
            {
                return BadArgumentResponse<Empty>(nameof(applianceID), typeof(ApplianceID), applianceID);
            }
            if (string.IsNullOrWhiteSpace(interactiveMap?.Id))
            {
                return BadArgumentResponse<Empty>(nameof(interactiveMap.Id), typeof(string), interactiveMap?.Id);
            }
            if (string.IsNullOrWhiteSpace(zoneId))
            {
                return BadArgumentResponse<Empty>(nameof(zoneId), typeof(string), zoneId);
            }

            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(DeleteZone));
            if (header == null) return NoAuthHeaderResponse<Empty>();

            // Find and remove the zone
            var existingZone = interactiveMap.Zones?.FirstOrDefault(z => z.Id == zoneId);
            // An unknown zone Id, or a map with no zone list, gives a bad-argument response
            // without any request, even though the header has already been fetched at this point.
            if (existingZone == null)
            {
                return BadArgumentResponse<Empty>(nameof(zoneId), typeof(string), zoneId);
            }

            // Zones cannot be null here because a match was found in it; only that first match is
            // removed.
            interactiveMap.Zones.Remove(existingZone);

            ApiResponse<Empty> response = await _webServiceHelper.MakeJsonPut(
                $"{BaseAddress}api/robots/{applianceID}/interactivemaps/{interactiveMap.Id}", interactiveMap, header);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        /// rotation is nullable and has no check, so passing null clears Rotation in the map that
        /// is sent.
        /// </summary>
        public async Task<ApiResponse<Empty>> SaveMapRotation(ApplianceID applianceID, InteractiveMap interactiveMap, float? rotation)
        {
            if (applianceID == null)
            {
                return BadArgumentResponse<Empty>(nameof(applianceID), typeof(ApplianceID), applianceID);
            }

            if (string.IsNullOrWhiteSpace(interactiveMap?.Id))
            {
                return BadArgumentResponse<Empty>(nameof(interactiveMap.Id), typeof(ApplianceID), interactiveMap?.Id);
            }

            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(SaveMapRotation));
            if (header == null) return NoAuthHeaderResponse<Empty>();

            interactiveMap.Rotation = rotation;

            ApiResponse<Empty> response = await _webServiceHelper.MakeJsonPut(
                $"{BaseAddress}api/robots/{applianceID}/interactivemaps/{interactiveMap.Id}", interactiveMap, header);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        /// Reads the robot's lifetime totals from the LifeTime endpoint.
        /// </summary>
        public async Task<ApiResponse<RobotLifetimeHistory>> GetLifetimeHistory(ApplianceID applianceID)
        {
            if (applianceID == null)
            {
                return BadArgumentResponse<RobotLifetimeHistory>(nameof(applianceID), typeof(ApplianceID), applianceID);
            }

            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(GetLifetimeHistory));
            if (header == null) return NoAuthHeaderResponse<RobotLifetimeHistory>();

            ApiResponse<RobotLifetimeHistory> response = await _webServiceHelper.MakeJsonGet<RobotLifetimeHistory>(
                $"{BaseAddress}api/robots/{applianceID}/LifeTime", header, false);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }

        /// <summary>
        /// It takes the requested return data to parse into a specific endpoint string path
        /// and determines the aggregate level and returns back a list of data based on the
        /// requested data 
        /// </summary>
        /// <param name="request">This is the RequestData that dictates what is returned</param>
        /// <returns></returns>
        public async Task<ApiResponse<RobotCleaningHistory>> GetCleaningHistory(RobotCleaningHistoryRequest request)
        {
            // Only request.ApplianceId is checked, so the request itself must not be null.
            if (request.ApplianceId == null)
            {
                return BadArgumentResponse<RobotCleaningHistory>(nameof(request.ApplianceId), typeof(ApplianceID), request.ApplianceId);
            }

            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(GetCleaningHistory));
            if (header == null) return NoAuthHeaderResponse<RobotCleaningHistory>();

            var url = $"{BaseAddress}api/robots/{request.ApplianceId}/Query?";
            // Property and AggregateLevel go into the query as their ToString text; start and end
            // after them are optional and added independently of each other.
            url += $"property={request.Property.ToString()}&aggregateLevel={request.AggregateLevel.ToString()}";

            // Dates use the invariant short date format, so the query does not change with the
            // locale, and are URL-escaped.
            if (request.StartDateTime.HasValue)
                url += $"&start={Uri.EscapeDataString(request.StartDateTime.Value.ToString("d", CultureInfo.InvariantCulture))}";

            // End is added even when start is absent. The "d" format with the invariant culture
            // writes month/day/year, escaping turns each slash into %2F, and the server receives a
            // date with no time part.
            if (request.EndDateTime.HasValue)
                url += $"&end={Uri.EscapeDataString(request.EndDateTime.Value.ToString("d", CultureInfo.InvariantCulture))}";

            ApiResponse<RobotCleaningHistory> response = await _webServiceHelper.MakeJsonGet<RobotCleaningHistory>(
                url, header, false);
            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }
            return response;
        }

        /// <summary>
        /// Reads cleaned-area history, optionally bounded by start and end; unlike GetCleanedAreas,
        /// it adds no paging cursor and no limit.
        /// </summary>
        public async Task<ApiResponse<RobotCleanedAreaList>> GetHistoryCleanedAreas(
            ApplianceID applianceID, 
            DateTime? start = null, 
            DateTime? end = null)
        {
            if (applianceID == null)
            {
                return BadArgumentResponse<RobotCleanedAreaList>(nameof(applianceID), typeof(ApplianceID), applianceID);
            }

            AuthenticationHeaderValue header = await _cloudAuthorizationService.GetAuthenticationHeader(nameof(GetHistoryCleanedAreas));
            if (header == null) return NoAuthHeaderResponse<RobotCleanedAreaList>();

            string url = $"{BaseAddress}api/robots/{applianceID}/history";
            // The DateTime values are put into the URL in the invariant culture format and are
            // URL-escaped.
            if (start.HasValue || end.HasValue)
            {
                // The base URL has no query yet, so whichever bound comes first gets "?": both
                // bounds give ?start=…&end=…, one bound gives only that one, and neither leaves
                // the bare history URL. The invariant general format includes the time of day, so
                // its space and colons are escaped as well, unlike the date-only format in
                // GetCleaningHistory.
                if (start.HasValue && end.HasValue)
                    url += $"?start={Uri.EscapeDataString(start.Value.ToString(CultureInfo.InvariantCulture))}&end={Uri.EscapeDataString(end.Value.ToString(CultureInfo.InvariantCulture))}";
                else if (start.HasValue)
                    url += $"?start={Uri.EscapeDataString(start.Value.ToString(CultureInfo.InvariantCulture))}";
                else if (end.HasValue)
                    url += $"?end={Uri.EscapeDataString(end.Value.ToString(CultureInfo.InvariantCulture))}";
            }

            ApiResponse<RobotCleanedAreaList> response = await _webServiceHelper.MakeJsonGet<RobotCleanedAreaList>(
                url, header, false);

            if (!response.Success)
            {
                HandleErrorResponse(response.ErrorResponse);
            }

            return response;
        }
    }
}
