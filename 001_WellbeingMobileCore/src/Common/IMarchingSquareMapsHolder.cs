/*
 * Keeps one map generator per RvcMapType, persistent or session, indexed by that type. It also
 * holds shared bounds, a zone list and an optional normalized rotation.
 */
using System.Collections.Generic;
using WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps;

namespace WellbeingMobile.Core.Common
{
    public interface IMarchingSquareMapsHolder
    {
        IMarchingSquareMapGenerator this[RvcMapType rvcMapType] { get; set; }

        MarchingSquareMapBounds GeneralBounds { get; }

        List<Zone> Zones { get; set; }

        float? NormalizedRotation { get; set; }

        IMarchingSquareMapGenerator CreateMap(RvcMapType rvcMapType);
    }
}
