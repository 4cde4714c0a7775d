/*
 * Turns map data into drawable points by pairing each crumb with the transforms whose T matches
 * and applying them; the typed overloads only upcast to the base data. Robot and charger positions
 * go through the same shift-and-rotate helper and keep the input's third value as it is.
 */
namespace WellbeingMobile.Core.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using WellbeingMobile.Core.Models;
    using WellbeingMobile.Core.Models.Cloud.Appliances;

    public class RvcMapDataTranslationService : IRvcMapDataTranslationService
    {
        public IEnumerable<float[]> GetMapPoints(RvcMapBasicData rvcMapBasicData)
        {
            // Null data or null lists are replaced with empty ones, so the result is empty instead
            // of throwing; missing lists are set on the caller's object.
            if(rvcMapBasicData == null)
                rvcMapBasicData = new RvcMapBasicData();
            if(rvcMapBasicData.Crumbs == null)
                rvcMapBasicData.Crumbs = new List<Crumb>();
            if(rvcMapBasicData.Transforms == null)
                rvcMapBasicData.Transforms = new List<CrumbTransformation>();

            // This is a left outer join: a crumb without a matching transform keeps its raw XY,
            // and a crumb matching two transforms yields two points. The query is lazy and runs
            // again on each enumeration.
            var result = rvcMapBasicData.Crumbs.GroupJoin(
                rvcMapBasicData.Transforms,
                c => c.T,
                t => t.T,
                (c, ljt) => new { c, ljt }
            )
                .SelectMany(
                    a => a.ljt.DefaultIfEmpty(),
                    (a, st) => st == null ? a.c.XY : TransformPoint(a.c.XY, st.XYA)
                );

            return result;
        }

        public IEnumerable<float[]> GetMapPoints(RvcMapPersistent rvcMapPersistent)
        {
            return GetMapPoints((RvcMapBasicData)rvcMapPersistent);
        }

        public IEnumerable<float[]> GetMapPoints(RvcMapCleaningSession rvcMapCleaningSession)
        {
            return GetMapPoints((RvcMapBasicData)rvcMapCleaningSession);
        }

        public float[] GetRobotPosition(RobotPose robotPose)
        {
            var newPos = TransformPoint(robotPose.XYA, new float[3]);
            return new[] { newPos[0], newPos[1], robotPose.XYA[2] };
        }

        public float[] GetChargerPosition(ChargerPos chargerPos, float[] transformData)
        {
            var newPos = TransformPoint(chargerPos.XYA, transformData);
            return new[] { newPos[0], newPos[1], chargerPos.XYA[2] };
        }

        /// <summary>
        /// Subtracts the transform origin, then rotates by minus its angle in radians. For example,
        /// point (1,0) with transform (0,0,π/2) gives about (0,-1).
        /// </summary>
        private float[] TransformPoint(float[] originalXY, float[] transformData)
        {
            float xT = originalXY[0] - transformData[0];
            float yT = originalXY[1] - transformData[1];
            float cosA = (float)Math.Cos(-transformData[2]);
            float sinA = (float)Math.Sin(-transformData[2]);
            float x = cosA * xT - sinA * yT;
            float y = sinA * xT + cosA * yT;
            return new[] { x, y };
        }
    }
}
