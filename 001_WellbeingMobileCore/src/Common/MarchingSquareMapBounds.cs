/*
 * Turns nullable inclusive min and max cell indices into an origin plus a width and height.
 * Missing values count as zero.
 */
using System;

namespace WellbeingMobile.Core.Common
{
    public struct MarchingSquareMapBounds
    {
        public Int32 X { get; set; }
        public Int32 Y { get; set; }
        public Int32 Width { get; set; }
        public Int32 Height { get; set; }
        public Int32 CenterX => X + Width / 2;
        public Int32 CenterY => Y + Height / 2;

        /// <summary>
        /// Max values are inclusive, so one is added before subtracting. For example, minX 2 and
        /// maxX 5 give X 2 and Width 4.
        /// </summary>
        public MarchingSquareMapBounds(int? minX, int? minY, int? maxX, int? maxY)
        {
            X = minX.GetValueOrDefault();
            Y = minY.GetValueOrDefault();
            maxX = maxX.GetValueOrDefault() + 1;
            maxY = maxY.GetValueOrDefault() + 1;
            Width = (int)(maxX - X);
            Height = (int)(maxY - Y);
        }
    }
}
