/*
 * Builds a sparse occupancy grid from scaled points and turns it into marching-squares geometry.
 * AddPoints scales each point by ten and switches on every grid cell inside a small circle around
 * it. For each square that touches a newly switched-on cell, it recomputes the four-bit case.
 * Every touched cell also widens MinX, MinY, MaxX and MaxY, and SetObjectPosition folds a box
 * around a scaled object position into the same bounds. SetIsoSets then walks all squares and
 * looks up each case in MarchingSquaresMatrix to produce isoline and isoband vertices in grid
 * coordinates.
 */
using System.Collections.Generic;
using System.Linq;

namespace WellbeingMobile.Core.Common
{
    public class MarchingSquareMapGenerator : IMarchingSquareMapGenerator
    {
        /// <summary>
        /// Sparse grid keyed by the first index, then the second; a cell that is not present reads
        /// as off.
        /// </summary>
        private Dictionary<int, Dictionary<int, MarchingSquareInfo>> marchingSquares = new Dictionary<int, Dictionary<int, MarchingSquareInfo>>();
        /// <summary>
        /// Guards marchingSquares for AddPoints and for the whole enumeration in
        /// GetIEnumerableIsoSets.
        /// </summary>
        private object marchingSquaresLock = new object();
        /// <summary>
        /// Only serialises SetIsoSets callers against each other; it does not exclude AddPoints.
        /// </summary>
        private object setIsoSetsLock = new object();

        public int? MinX
        {
            get; private set;
        }

        public int? MinY
        {
            get; private set;
        }

        public int? MaxX
        {
            get; private set;
        }

        public int? MaxY
        {
            get; private set;
        }

        /// <summary>
        /// Stored in grid order, with the first component taken from the input's second coordinate.
        /// This matches how AddMarchinSquaresForPoint swaps its indices.
        /// </summary>
        public (float x, float y, float a)? ObjectPosition
        {
            get; private set;
        }

        /// <summary>
        /// Null until SetIsoSets first runs. Each call replaces it with a new list holding one
        /// entry per grid square, with empty lists for case 0.
        /// </summary>
        public List<(List<(float x, float y)> isoline, List<(float x, float y)> isoband)> IsoSets { get; private set; }

        public bool? HasRestApiData { get; set; }

        /// <summary>
        /// Built fresh on each read from the current nullable bounds.
        /// </summary>
        public MarchingSquareMapBounds Bounds => new MarchingSquareMapBounds(MinX, MinY, MaxX, MaxY);

        /// <summary>
        /// Null arrays and null entries are ignored. The whole batch runs under the grid lock, so
        /// GetIEnumerableIsoSets never sees a batch half applied.
        /// </summary>
        public void AddPoints(float[][] xyPoints)
        {
            lock (marchingSquaresLock)
            {
                if (xyPoints != null)
                {
                    foreach (float[] xy in xyPoints)
                    {
                        AddPoint(xy);
                    }
                }
            }
        }

        /// <summary>
        /// Expects at least three values. The first two are scaled by ten and swapped, and the
        /// third is stored unscaled; the bounds are widened at once.
        /// </summary>
        public void SetObjectPosition(float[] xya)
        {
            float XCoordsFactor = (float)(xya[0] * 10f);
            float YCoordsFactor = (float)(xya[1] * 10f);

            ObjectPosition = (YCoordsFactor, XCoordsFactor, (float)xya[2]);
            UpdateMarchingSquareMapBoundsForObject();
        }

        /// <summary>
        /// Lazy iterator: the lock is taken on the first MoveNext and held until enumeration ends
        /// or the enumerator is disposed. SetIsoSets consumes it fully with ToList.
        /// </summary>
        public IEnumerable<(IEnumerable<(float x, float y)> isoline, IEnumerable<(float x, float y)> isoband)> GetIEnumerableIsoSets()
        {
            lock (marchingSquaresLock)
            {
                foreach (var x in marchingSquares.Keys)
                {
                    foreach (var y in marchingSquares[x].Keys)
                    {
                        var marchingSquare = marchingSquares[x][y];
                        // IsoCaseId is always 0 to 15, as built in MarchAdjacentSquares, so it
                        // indexes both tables directly.
                        var isolineMatrix = MarchingSquaresMatrix.Isolines[marchingSquare.IsoCaseId];
                        var isoline = GetIsoline(isolineMatrix, x, y);
                        var isobandMatrix = MarchingSquaresMatrix.Isobands[marchingSquare.IsoCaseId];
                        var isoband = GetIsoband(isobandMatrix, x, y);
                        yield return (isoline, isoband);
                    }
                }
            }
        }

        /// <summary>
        /// Copies each lazy line and band into lists while the grid lock is held. Callers get a
        /// snapshot that later AddPoints calls do not alter.
        /// </summary>
        public void SetIsoSets()
        {
            lock (setIsoSetsLock)
            {
                IsoSets = GetIEnumerableIsoSets()
                            .Select(x => (x.isoline.ToList(), x.isoband.ToList()))
                            .ToList();
            }
        }

        private void AddPoint(float[] xy)
        {
            if (xy != null)
            {
                AddMarchinSquaresForPoint(xy);
            }
        }

        /// <summary>
        /// Example: point (1.0, 2.0) scales to master (10, 20), so the window spans x 7 to 12 and y
        /// 17 to 22. The radius-1.625 test keeps only the 3 by 3 block around (10, 20), since
        /// diagonal neighbours sit at squared distance 2 and two-step neighbours at 4.
        /// </summary>
        private void AddMarchinSquaresForPoint(float[] xy)
        {
            var masterX = xy[0] * 10f;
            var masterY = xy[1] * 10f;

            //pixel window to panel marching squares around known positions

            var pixelWindowMaxSize = 3.25f;
            // Casts truncate toward zero, so the extra one on each side keeps the window covering
            // the whole circle for negative coordinates as well.
            var pixelWindowMinY = (int)(masterY - (pixelWindowMaxSize / 2.0f)) - 1;
            var pixelWindowMaxY = (int)(masterY + (pixelWindowMaxSize / 2.0f)) + 1;
            var pixelWindowMinX = (int)(masterX - (pixelWindowMaxSize / 2.0f)) - 1;
            var pixelWindowMaxX = (int)(masterX + (pixelWindowMaxSize / 2.0f)) + 1;

            for (var y = pixelWindowMinY; y <= pixelWindowMaxY; y++)
            {
                for (var x = pixelWindowMinX; x <= pixelWindowMaxX; x++)
                {
                    //for every pixel in window check if current
                    //pixel inside a circle of desired radius
                    var numY = (float)y;
                    var numX = (float)x;
                    var distancePow = (numY - masterY) * (numY - masterY) + (numX - masterX) * (numX - masterX);

                    // Compares against the squared radius, 2.640625, with strict less-than, so no
                    // square root is needed.
                    if (distancePow < (pixelWindowMaxSize / 2.0f) * (pixelWindowMaxSize / 2.0f))
                    {
                        // Arguments are passed as (y, x), so the grid's first index is the point's
                        // second coordinate.
                        ProcessMarchingSquare(y, x);
                    }
                }
            }
        }

        /// <summary>
        /// A cell is a corner of four squares: bit 1 of (x, y), bit 2 of (x-1, y), bit 4 of (x-1,
        /// y-1) and bit 8 of (x, y-1). Only the first switch-on recomputes them, so repeated or
        /// overlapping points add no extra marching.
        /// </summary>
        private void ProcessMarchingSquare(int x, int y)
        {
            AddMarchingSquareIfNeeded(x, y);
            var marchingSquare = marchingSquares[x][y];

            //check if marching square is not already switched on
            if (!marchingSquare.IsOn)
            {
                marchingSquare.IsOn = true;
                MarchAdjacentSquares(x, y);
                MarchAdjacentSquares(x - 1, y);
                MarchAdjacentSquares(x - 1, y - 1);
                MarchAdjacentSquares(x, y - 1);
            }
        }

        /// <summary>
        /// Creates the square if it is absent, so off squares beside on cells still exist and
        /// produce geometry. Example: if only (x, y) and (x+1, y+1) are on, the case is 1 | 4 = 5,
        /// a saddle.
        /// </summary>
        private void MarchAdjacentSquares(int x, int y)
        {
            AddMarchingSquareIfNeeded(x, y);

            var isoCaseId = (short)0;

            if (IsOn(x, y)) isoCaseId |= 1;
            if (IsOn(x + 1, y)) isoCaseId |= 2;
            if (IsOn(x + 1, y + 1)) isoCaseId |= 4;
            if (IsOn(x, y + 1)) isoCaseId |= 8;

            var marchingSquare = marchingSquares[x][y];
            if (marchingSquare.IsoCaseId != isoCaseId)
            {
                marchingSquare.IsoCaseId = isoCaseId;
            }
        }

        /// <summary>
        /// Read-only check: unlike AddMarchingSquareIfNeeded it never inserts, so probing
        /// neighbours grows neither the grid nor the bounds.
        /// </summary>
        private bool IsOn(int x, int y)
        {
            if (!marchingSquares.ContainsKey(x))
                return false;

            if (!marchingSquares[x].ContainsKey(y))
                return false;

            return marchingSquares[x][y].IsOn;
        }

        /// <summary>
        /// Bounds are widened on every call, even for an existing square. New squares start off,
        /// with case 0.
        /// </summary>
        private void AddMarchingSquareIfNeeded(int x, int y)
        {
            UpdateMarchingSquareMapBounds(x, y);

            if (!marchingSquares.ContainsKey(x))
                marchingSquares.Add(x, new Dictionary<int, MarchingSquareInfo>());

            if (!marchingSquares[x].ContainsKey(y))
                marchingSquares[x].Add(y, new MarchingSquareInfo());
        }

        /// <summary>
        /// Bounds only ever grow, and the object's box is reapplied after each grid update.
        /// </summary>
        private void UpdateMarchingSquareMapBounds(int x, int y)
        {
            if (!MinX.HasValue || x < MinX)
                MinX = x;
            if (!MinY.HasValue || y < MinY)
                MinY = y;
            if (!MaxX.HasValue || x > MaxX)
                MaxX = x;
            if (!MaxY.HasValue || y > MaxY)
                MaxY = y;
            UpdateMarchingSquareMapBoundsForObject();
        }

        private void UpdateMarchingSquareMapBoundsForObject()
        {
            if (ObjectPosition != null)
            {
                // Half-width of the box kept around the object, in grid units. For example, an
                // object at x 20 sets MinX to 15 and MaxX to 24, as 15.125 and 24.875 truncate.
                var offset = 4.875f;

                var minX = ObjectPosition.Value.x - offset;
                if (!MinX.HasValue || minX < MinX)
                    MinX = (int)minX;

                var minY = ObjectPosition.Value.y - offset;
                if (!MinY.HasValue || minY < MinY)
                    MinY = (int)minY;

                var maxX = ObjectPosition.Value.x + offset;
                if (!MaxX.HasValue || maxX > MaxX)
                    MaxX = (int)maxX;

                var maxY = ObjectPosition.Value.y + offset;
                if (!MaxY.HasValue || maxY > MaxY)
                    MaxY = (int)maxY;
            }
        }

        /// <summary>
        /// Flattens each segment into its two endpoints, so consecutive pairs in the result form
        /// segments. For example, case 1 at square (3, 4) yields (3.5, 4) and then (3, 4.5).
        /// </summary>
        private IEnumerable<(float x, float y)> GetIsoline(float[][][] isoMatrix, int x, int y)
        {
            foreach (var isoCases in isoMatrix)
            {
                foreach (var isoCase in isoCases)
                {
                    float ix = isoCase[0] + x;
                    float iy = isoCase[1] + y;
                    yield return (ix, iy);
                }
            }
        }

        /// <summary>
        /// Returns the band polygon's vertices in table order, offset to the square's origin.
        /// </summary>
        private IEnumerable<(float x, float y)> GetIsoband(float[][] isoMatrix, int x, int y)
        {
            foreach (var isoCase in isoMatrix)
            {
                float ix = isoCase[0] + x;
                float iy = isoCase[1] + y;
                yield return (ix, iy);
            }
        }
    }
}
