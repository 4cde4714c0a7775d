/*
 * Keeps three dictionaries of robot maps keyed by appliance ID: historical, floor planner and
 * live. Historical maps are set from a list of cleaned areas and read back one cleaned area at a
 * time. The floor planner map is set from a persistent map id and an optional serial number, and
 * it returns a map generator. Live maps are refreshed from a robot cleaning session together with
 * its map session.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Services
{
    public interface IMapsHandler
    {

        IDictionary<ApplianceID, IMarchingSquareMapsHolder> HistoricalMaps { get; }
        IDictionary<ApplianceID, IMarchingSquareMapsHolder> FloorPlannerMaps { get; }
        IDictionary<ApplianceID, IMarchingSquareMapsHolder> LiveMaps { get; }

        Task SetHistoricalMap(ApplianceID applianceID, RobotCleanedAreaList cleanedAreas);
        Task<IMarchingSquareMapsHolder> GetHistoricalMap(ApplianceID applianceID, RobotCleanedArea item);

        Task<IMarchingSquareMapGenerator> SetFloorPlannerMap(ApplianceID applianceID, string persistentMapId, int? persistentMapSn);

        Task<IMarchingSquareMapsHolder> RefreshLiveMapLazy(ApplianceID applianceID, RobotCleaningSession robotCleaningSession, RvcMapCleaningSession rvcMapCleaningSession);
    }
}
