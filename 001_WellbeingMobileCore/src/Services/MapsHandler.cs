/*
 * Loads robot-vacuum map data from the cloud service, turns it into points through the translation
 * service and feeds those points into marching-square map generators kept in holders resolved from
 * the container. Holders are cached per appliance in three dictionaries: historical maps rebuilt
 * from the latest cleaned area, floor-planner maps rebuilt from a persistent map, and live maps
 * that are created once and then extended on each refresh. A map is filled in the order persistent
 * map, its interactive-map rotation, session map, then zones. SetMap runs SetMapLazy and then
 * SetIsoSets, while the live session map only gets points appended.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Extensions;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Services.Cloud;
using MvvmMobile.Core.Mvvm.Api;

namespace WellbeingMobile.Core.Services
{
    public class MapsHandler : IMapsHandler
    {
        /// <summary>
        /// One holder per appliance; SetHistoricalMap stores a fresh holder here whenever it finds
        /// a cleaned area with a session, even if every later fetch fails.
        /// </summary>
        public IDictionary<ApplianceID, IMarchingSquareMapsHolder> HistoricalMaps { get; } =
            new ConcurrentDictionary<ApplianceID, IMarchingSquareMapsHolder>();

        /// <summary>
        /// Replaced only after SetFloorPlannerMap gets a successful persistent-map response; on
        /// failure the previous entry stays.
        /// </summary>
        public IDictionary<ApplianceID, IMarchingSquareMapsHolder> FloorPlannerMaps { get; } =
            new ConcurrentDictionary<ApplianceID, IMarchingSquareMapsHolder>();

        /// <summary>
        /// Filled by RefreshLiveMapLazy, which reuses an existing holder and builds on it across
        /// calls.
        /// </summary>
        public IDictionary<ApplianceID, IMarchingSquareMapsHolder> LiveMaps { get; } =
            new ConcurrentDictionary<ApplianceID, IMarchingSquareMapsHolder>();

        private readonly ICloudRvcService cloudRvcService;
        private readonly IRvcMapDataTranslationService rvcMapDataTranslationService;

        public MapsHandler(ICloudRvcService cloudRvcService, IRvcMapDataTranslationService rvcMapDataTranslationService)
        {
            this.cloudRvcService = cloudRvcService;
            this.rvcMapDataTranslationService = rvcMapDataTranslationService;
        }

        /// <summary>
        /// A null or empty list, or one with no entry holding a CleaningSession, leaves
        /// HistoricalMaps untouched.
        /// </summary>
        public async Task SetHistoricalMap(ApplianceID applianceID, RobotCleanedAreaList cleanedAreas)
        {
            // Picks the newest entry that has a session: for entries with TimeStamp 10 (session),
            // 20 (no session) and 15 (session), the one at 15 is used.
            var cleanedArea = cleanedAreas?
                    .Where(x => x.CleaningSession != null)
                    .OrderByDescending(x => x.TimeStamp)
                    .FirstOrDefault();

            if (cleanedArea != null)
            {
                var historicalMaps = Resolver.Resolve<IMarchingSquareMapsHolder>();
                // The holder is stored before any await, so a reader of HistoricalMaps can see it
                // while its maps are still being added.
                HistoricalMaps[applianceID] = historicalMaps;

                // The rotation is only requested after the persistent map loads; the session map
                // below is fetched either way.
                if (cleanedArea.CleaningSession.PersistentMapId != null)
                {
                    var persistentMapResponse = await this.cloudRvcService.GetPersistentMap(applianceID, cleanedArea.CleaningSession.PersistentMapId, cleanedArea.CleaningSession.PersistentMapSn).ConfigureAwait(true);
                    if (persistentMapResponse.Success)
                    {
                        SetMap(historicalMaps, RvcMapType.PersistentMap, persistentMapResponse.Data);

                        var interactiveMapResponse = await this.cloudRvcService.GetInteractiveMap(applianceID, cleanedArea.CleaningSession.PersistentMapId).ConfigureAwait(true);
                        if (interactiveMapResponse.Success)
                        {
                            // Reads the holder back from the dictionary; unless another call
                            // replaced the entry during the awaits, this is the same object as
                            // historicalMaps.
                            HistoricalMaps[applianceID].NormalizedRotation = interactiveMapResponse?.Data?.Rotation;
                        }
                    }
                }

                var sessionMapResponse = await this.cloudRvcService.GetCleaningSessionMap(applianceID, cleanedArea.SessionId).ConfigureAwait(true);
                if (sessionMapResponse.Success)
                {
                    // The robot position is set only when RobotPoseReliable is true and RobotPose
                    // is not null, see AddPointsLazy.
                    SetMap(historicalMaps, RvcMapType.SessionMap, sessionMapResponse.Data, sessionMapResponse.Data.RobotPoseReliable, sessionMapResponse.Data.RobotPose);
                }

                if (cleanedArea.CleaningSession.Zones != null)
                {
                    // Null zone entries stay null in the list because of the null-conditional
                    // conversion.
                    historicalMaps.Zones = cleanedArea.CleaningSession.Zones.Select(x => x?.ToInteractiveMapZone()).ToList();
                }
            }
        }

        /// <summary>
        /// Builds the same maps as SetHistoricalMap for one given item but returns the new holder
        /// instead of storing it; a null item gives null.
        /// </summary>
        public async Task<IMarchingSquareMapsHolder> GetHistoricalMap(ApplianceID applianceID, RobotCleanedArea item)
        {
            var historicalMaps = Resolver.Resolve<IMarchingSquareMapsHolder>();

            if (item == null)
            {
                return null;
            }

            if (item?.CleaningSession?.PersistentMapId != null)
            {
                var persistentMapResponse = await this.cloudRvcService.GetPersistentMap(applianceID, item.CleaningSession.PersistentMapId, item.CleaningSession.PersistentMapSn).ConfigureAwait(true);
                if (persistentMapResponse.Success)
                {
                    SetMap(historicalMaps, RvcMapType.PersistentMap, persistentMapResponse.Data);

                    var interactiveMapResponse = await this.cloudRvcService.GetInteractiveMap(applianceID, item.CleaningSession.PersistentMapId).ConfigureAwait(true);
                    if (interactiveMapResponse.Success)
                    {
                        historicalMaps.NormalizedRotation = interactiveMapResponse?.Data?.Rotation;
                    }
                }
            }

            // Runs even when the item has no CleaningSession, using only its SessionId.
            var sessionMapResponse = await this.cloudRvcService.GetCleaningSessionMap(applianceID, item.SessionId).ConfigureAwait(true);
            if (sessionMapResponse.Success)
            {
                SetMap(historicalMaps, RvcMapType.SessionMap, sessionMapResponse.Data, sessionMapResponse.Data?.RobotPoseReliable, sessionMapResponse.Data?.RobotPose);
            }
            // Assigned unconditionally, so Zones becomes null when the session or its zones are
            // missing.
            historicalMaps.Zones = item?.CleaningSession?.Zones?.Select(x => x?.ToInteractiveMapZone()).ToList();
            return historicalMaps;
        }


        /// <summary>
        /// Returns the persistent-map generator, not the holder, or null when the appliance ID is
        /// default, the map ID is blank, the serial number is missing or the fetch fails.
        /// </summary>
        public async Task<IMarchingSquareMapGenerator> SetFloorPlannerMap(ApplianceID applianceID, string persistentMapId, int? persistentMapSn)
        {
            if (applianceID != default &&
                !string.IsNullOrWhiteSpace(persistentMapId) &&
                persistentMapSn != null)
            {
                var persistentMapResponse = await this.cloudRvcService.GetPersistentMap(applianceID, persistentMapId, persistentMapSn.Value).ConfigureAwait(true);
                if (persistentMapResponse.Success)
                {
                    var floorPlannerMaps = Resolver.Resolve<IMarchingSquareMapsHolder>();
                    FloorPlannerMaps[applianceID] = floorPlannerMaps;

                    // Same steps as SetMap, done inline so the generator can be returned and given
                    // the charger position after SetIsoSets.
                    var floorPlannerMap = floorPlannerMaps.CreateMap(RvcMapType.PersistentMap);
                    var floorPlannerMapPoints = this.rvcMapDataTranslationService.GetMapPoints(persistentMapResponse.Data);
                    floorPlannerMap.AddPoints(floorPlannerMapPoints.ToArray());
                    floorPlannerMap.SetIsoSets();

                    if (persistentMapResponse.Data.ChargerPose != null)
                    {
                        // Uses the first transform whose T equals the charger pose's T; a null
                        // Transforms list or no match gives null.
                        var chargerPositionTransform = persistentMapResponse.Data.Transforms
                            ?.Where(x => x.T == persistentMapResponse.Data.ChargerPose.T)
                            .FirstOrDefault();

                        // Without a matching transform, an XYA array of three zeros is passed
                        // instead.
                        var chargerPosition = this.rvcMapDataTranslationService.GetChargerPosition(persistentMapResponse.Data.ChargerPose, chargerPositionTransform?.XYA ?? new float[] { 0.0f, 0.0f, 0.0f });

                        floorPlannerMap.SetObjectPosition(chargerPosition);
                    }

                    return floorPlannerMap;
                }
            }

            return null;
        }

        /// <summary>
        /// One shared permit, so all RefreshLiveMapLazy calls run one at a time, across every
        /// appliance.
        /// </summary>
        private readonly SemaphoreSlim refreshLiveMapLazySemaphoreSlim = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Returns the appliance's live holder, or null for a default appliance ID or when any step
        /// throws, since the exception is swallowed.
        /// </summary>
        public async Task<IMarchingSquareMapsHolder> RefreshLiveMapLazy(ApplianceID applianceID, RobotCleaningSession robotCleaningSession, RvcMapCleaningSession rvcMapCleaningSession)
        {
            await this.refreshLiveMapLazySemaphoreSlim.WaitAsync().ConfigureAwait(true);

            try
            {
                if (applianceID != default)
                {
                    IMarchingSquareMapsHolder liveMaps;
                    // A missing key and a null value both lead to a new holder.
                    if (!LiveMaps.ContainsKey(applianceID) || LiveMaps[applianceID] == null)
                    {
                        liveMaps = Resolver.Resolve<IMarchingSquareMapsHolder>();
                        LiveMaps[applianceID] = liveMaps;
                    }
                    else
                    {
                        liveMaps = LiveMaps[applianceID];
                    }

                    // Persistent Map
                    if (liveMaps[RvcMapType.PersistentMap] == null &&
                        robotCleaningSession != null &&
                        !string.IsNullOrWhiteSpace(robotCleaningSession.PersistentMapId))
                    {
                        // Fetched only while the holder has no persistent map; a failed response
                        // or one without Crumbs leaves it empty, so the next call tries again.
                        var persistentMapResponse = await this.cloudRvcService.GetPersistentMap(applianceID, robotCleaningSession.PersistentMapId, robotCleaningSession.PersistentMapSn).ConfigureAwait(true);
                        if (persistentMapResponse.Success && persistentMapResponse.Data?.Crumbs != null)
                        {
                            SetMap(liveMaps, RvcMapType.PersistentMap, persistentMapResponse.Data);

                            var interactiveMapResponse = await this.cloudRvcService.GetInteractiveMap(applianceID, robotCleaningSession.PersistentMapId).ConfigureAwait(true);
                            if (interactiveMapResponse.Success)
                            {
                                LiveMaps[applianceID].NormalizedRotation = interactiveMapResponse?.Data?.Rotation;
                            }
                        }
                    }

                    // Live Session Map
                    if (rvcMapCleaningSession != null)
                    {
                        // The session map is reused between calls and points are appended to it
                        // without SetIsoSets.
                        var sessionMap = liveMaps[RvcMapType.SessionMap] ?? liveMaps.CreateMap(RvcMapType.SessionMap);
                        AddPointsLazy(sessionMap, rvcMapCleaningSession, rvcMapCleaningSession.RobotPoseReliable, rvcMapCleaningSession.RobotPose);
                    }

                    // Zones
                    if (liveMaps.Zones == null && robotCleaningSession?.Zones != null)
                    {
                        // Zones come from the first call that supplies them and are not replaced
                        // afterwards.
                        liveMaps.Zones = robotCleaningSession.Zones.Select(x => x?.ToInteractiveMapZone()).ToList();
                    }

                    return liveMaps;
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                // Released in finally so the permit returns after an exception or the early
                // return.
                this.refreshLiveMapLazySemaphoreSlim.Release();
            }

            return null;
        }

        /// <summary>
        /// Converts the data to points and appends them; a robot position is set only when
        /// robotPoseReliable is exactly true, so null counts as unreliable.
        /// </summary>
        private void AddPointsLazy(IMarchingSquareMapGenerator marchingSquareMapGenerator, RvcMapBasicData mapData, bool? robotPoseReliable = null, RobotPose robotPose = null)
        {
            var points = this.rvcMapDataTranslationService.GetMapPoints(mapData);
            marchingSquareMapGenerator.AddPoints(points.ToArray());

            if (robotPoseReliable == true && robotPose != null)
            {
                marchingSquareMapGenerator.SetObjectPosition(this.rvcMapDataTranslationService.GetRobotPosition(robotPose));
            }
        }

        private IMarchingSquareMapGenerator SetMapLazy(IMarchingSquareMapsHolder marchingSquareMapsHolder, RvcMapType rvcMapType, RvcMapBasicData mapData, bool? robotPoseReliable = null, RobotPose robotPose = null)
        {
            var marchingSquareMapGenerator = marchingSquareMapsHolder.CreateMap(rvcMapType);

            this.AddPointsLazy(marchingSquareMapGenerator, mapData, robotPoseReliable, robotPose);

            return marchingSquareMapGenerator;
        }

        /// <summary>
        /// SetIsoSets runs only after all points and the robot position are in the generator.
        /// </summary>
        private void SetMap(IMarchingSquareMapsHolder marchingSquareMapsHolder, RvcMapType rvcMapType, RvcMapBasicData mapData, bool? robotPoseReliable = null, RobotPose robotPose = null)
        {
            IMarchingSquareMapGenerator marchingSquareMapGenerator = SetMapLazy(marchingSquareMapsHolder, rvcMapType, mapData, robotPoseReliable, robotPose);
            marchingSquareMapGenerator.SetIsoSets();
        }
    }
}
