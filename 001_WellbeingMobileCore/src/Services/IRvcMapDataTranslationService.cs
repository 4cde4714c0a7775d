using System.Collections.Generic;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.Services
{
    /// <summary>
    /// Converts robot map data from Y-major to X-major layout for drawing.
    /// </summary>
    public interface IRvcMapDataTranslationService
    {
        /// <summary>
        /// Given rvc map basic data translates Y-major isocells to X major iscells along with their contour.
        /// Useful only for an approximate consumption, supposedly inaccurate and deprecated.
        /// </summary>
        IEnumerable<float[]> GetMapPoints(RvcMapBasicData rvcMapBasicData);

        /// <summary>
        /// Given rvc persistent map translates Y-major contour data to X major isocells along with their contour.
        /// </summary>
        IEnumerable<float[]> GetMapPoints(RvcMapPersistent rvcMapPersistent);

        /// <summary>
        /// Given rvc map cleaning session translates Y-major isocells to X major iscells along with their contour.
        /// </summary>
        IEnumerable<float[]> GetMapPoints(RvcMapCleaningSession rvcMapCleaningSession);

        /// <summary>
        /// Returns the robot's position as a float array in map coordinates.
        /// </summary>
        float[] GetRobotPosition(RobotPose robotPose);

        /// <summary>
        /// transformData carries the map transform, so the charger lines up with the map points.
        /// </summary>
        float[] GetChargerPosition(ChargerPos chargerPos, float[] transformData);
    }
}
