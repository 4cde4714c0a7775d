/*
 * Contract for a map built from point arrays. It holds nullable grid extents, bounds, an optional
 * object pose and a list of isoline/isoband pairs, which are also exposed as plain sequences.
 */
using System.Collections.Generic;

namespace WellbeingMobile.Core.Common
{
    public interface IMarchingSquareMapGenerator
    {
        /// <summary>
        /// These constants depend on each other: 1 / 0.1 gives 10, 0.325 / 2 gives 0.1625, times 10
        /// gives 1.625, and squared gives 2.640625. Change them together.
        /// </summary>
        public const float MarchingSquareSize = 0.1f;
        public const float ObjectDiameter = 0.325f;
        public const float InvMarchingSquareSize = 10f;
        public const float ObjectRadius = 0.1625f;
        public const float ScaledObjectRadius = 1.625f;
        public const float ScaledSqrObjectRadius = 2.640625f;

        MarchingSquareMapBounds Bounds { get; }

        int? MaxX { get; }

        int? MaxY { get; }

        int? MinX { get; }

        int? MinY { get; }

        (float x, float y, float a)? ObjectPosition { get; }

        List<(List<(float x, float y)> isoline, List<(float x, float y)> isoband)> IsoSets { get; }

        bool? HasRestApiData { get; set; }

        void AddPoints(float[][] xyPoints);

        void SetObjectPosition(float[] xya);

        void SetIsoSets();

        IEnumerable<(IEnumerable<(float x, float y)> isoline, IEnumerable<(float x, float y)> isoband)> GetIEnumerableIsoSets();
    }
}
