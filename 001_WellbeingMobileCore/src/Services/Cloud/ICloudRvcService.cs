using System;
using System.Threading.Tasks;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Services.Cloud
{
    /// <summary>
    /// Robot vacuum maps, zones and cleaning history. Persistent maps are identified by id plus an
    /// Sn version number, so callers must pass both to get a specific version.
    /// </summary>
    public interface ICloudRvcService
    {
        /// <summary>
        /// Returns a list of cleaning-sessions
        /// </summary>
        /// <param name="applianceID"> The device Id. </param>
        /// <param name="nextId">Sessuions Ids that are larger are loaded. This is optional.</param>
        /// <param name="prevId">Sessuions Ids that are smaller are loaded. This is optional.</param>
        /// <returns> The ApplianceData.</returns>
        Task<ApiResponse<RobotCleanedAreaList>> GetCleanedAreas(ApplianceID applianceID, string nextId = "", string prevId = "");

        /// <summary>
        /// Returns a persistent map
        /// </summary>
        /// <param name="applianceID"> The device Id. </param>
        /// <param name="persistentMapId"> The persistent map Id. </param>
        /// <param name="persistentMapSn"> The persistent map Sn which is the version number. </param>
        /// <returns> The persistent Map.</returns>
        Task<ApiResponse<RvcMapPersistent>> GetPersistentMap(ApplianceID applianceID, string persistentMapId, int persistentMapSn);

        /// <summary>
        /// Returns a cleaning session map
        /// </summary>
        /// <param name="applianceID"> The device Id. </param>
        /// <param name="sessionId"> The cleaning session Id. </param>
        /// <returns> The cleaning Session Map.</returns>
        Task<ApiResponse<RvcMapCleaningSession>> GetCleaningSessionMap(ApplianceID applianceID, int sessionId);

        /// <summary>
        /// Retrieves the list of interactive maps for a device
        /// </summary>
        Task<ApiResponse<InteractiveMaps>> GetInteractiveMaps(ApplianceID applianceID);

        /// <summary>
        /// Retrieves an interactive map by PersistentMapId.
        /// PersistentMapSn parameter will always be the latest version (maximum).
        /// </summary>
        Task<ApiResponse<InteractiveMap>> GetInteractiveMap(ApplianceID applianceID, string persistentMapId);

        /// <summary>
        /// Updates the map keep/freeze state
        /// </summary>
        Task<ApiResponse<Empty>> UpdateInteractiveMapKeepAndFreeze(ApplianceID applianceID, InteractiveMap interactiveMap, bool keep, bool freeze);

        /// <summary>
        /// Updates the interactive map name
        /// </summary>
        Task<ApiResponse<Empty>> UpdateMapName(ApplianceID applianceID, InteractiveMap interactiveMap, string mapName);

        /// <summary>
        /// Deletes the map name
        /// </summary>
        Task<ApiResponse<Empty>> DeleteMapName(ApplianceID applianceID, string persistentMapId);

        /// <summary>
        /// Updates the interactive map zone
        /// </summary>
        Task<ApiResponse<Empty>> UpdateZone(ApplianceID applianceID, InteractiveMap interactiveMap, Zone zone);

        /// <summary>
        /// Deletes an interactive map zone
        /// </summary>
        Task<ApiResponse<Empty>> DeleteZone(ApplianceID applianceID, InteractiveMap interactiveMap, string zoneId);

        /// <summary>
        /// Saves the map rotation state for this map
        /// </summary>
        Task<ApiResponse<Empty>> SaveMapRotation(ApplianceID applianceID, InteractiveMap interactiveMap, float? rotation);

        /// <summary>
        /// Retrieves the robot lifetime/service history for a device
        /// </summary>
        Task<ApiResponse<RobotLifetimeHistory>> GetLifetimeHistory(ApplianceID applianceID);

        /// <summary>
        /// Returns robot cleaning history.
        /// </summary>
        Task<ApiResponse<RobotCleaningHistory>> GetCleaningHistory(RobotCleaningHistoryRequest request);

        /// <summary>
        /// Returns a list of cleaned areas for the last cleanings, where for the given time.
        /// </summary>
        /// <param name="applianceID"> The appliance ID for the cleanings.</param>
        /// <param name="start"> The start date for the list of cleanings.</param>
        /// <param name="end"> The end date for the list of cleanings.</param>
        Task<ApiResponse<RobotCleanedAreaList>> GetHistoryCleanedAreas(ApplianceID applianceID, DateTime? start = null, DateTime? end = null);
    }
}
