/*
 * Keeps one marching-squares generator per map type and derives a bounding box that covers all of
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps;

namespace WellbeingMobile.Core.Common
{
    public class MarchingSquareMapsHolder : IMarchingSquareMapsHolder
    {
        private Dictionary<RvcMapType, IMarchingSquareMapGenerator> maps = new Dictionary<RvcMapType, IMarchingSquareMapGenerator>();
        private object createMapLock = new object();

        /// <summary>
        /// A missing map type reads as null. Setting stores any value, null included, and
        /// GeneralBounds skips null entries.
        /// </summary>
        public IMarchingSquareMapGenerator this[RvcMapType rvcMapType]
        {
            get => maps.ContainsKey(rvcMapType) ? maps[rvcMapType] : null;
            set => maps[rvcMapType] = value;
        }

        /// <summary>
        /// Kept between GeneralBounds reads and never reset, so the combined box only grows.
        /// </summary>
        int? MinX;
        int? MinY;
        int? MaxX;
        int? MaxY;

        public MarchingSquareMapBounds GeneralBounds
        {
            get
            {
                foreach (var map in maps.Values.Where(x => x != null))
                {
                    // Once a field is set, a null map bound never replaces it, because a lifted
                    // comparison with null is false.
                    if (this.MinX == null || this.MinX > map.MinX) this.MinX = map.MinX;
                    if (this.MinY == null || this.MinY > map.MinY) this.MinY = map.MinY;
                    if (this.MaxX == null || this.MaxX < map.MaxX) this.MaxX = map.MaxX;
                    if (this.MaxY == null || this.MaxY < map.MaxY) this.MaxY = map.MaxY;
                }
                return new MarchingSquareMapBounds(this.MinX, this.MinY, this.MaxX, this.MaxY);
            }
        }

        public List<Zone> Zones { get; set; }
        public float? NormalizedRotation { get; set; }

        public IMarchingSquareMapGenerator CreateMap(RvcMapType rvcMapType)
        {
            lock (createMapLock)
            {
                // Replaces any generator already stored for this type with a newly resolved one.
                maps[rvcMapType] = MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<IMarchingSquareMapGenerator>();
            }
            return maps[rvcMapType];
        }
    }
}
