// Stands in for the Microcharts fork's scrollable bar chart with scale lines.
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

namespace Microcharts.Shared
{
    public class BarChartScrollable : BarChart, IScrollableChart
    {
        public List<int> HorizontalScales { get; set; } = new List<int>();

        public List<float> HorizontalSeperatorsY { get; private set; } = new List<float>();

        public SKPoint[] PointsOne { get; private set; }

        public float VerticalBarStartY { get; private set; }

        public float VerticalBarEndY { get; private set; }

        public override void DrawContent(SKCanvas canvas, int width, int height)
        {
            var entries = Entries?.ToList() ?? new List<Entry>();
            var plot = PlotArea(entries, width, height);
            HorizontalSeperatorsY = (HorizontalScales ?? new List<int>()).Select(s => ValueToY(s, plot)).ToList();
            VerticalBarStartY = plot.Top;
            VerticalBarEndY = plot.Bottom;
            DrawSeparators(canvas, HorizontalSeperatorsY, width);
            var points = DrawBars(canvas, width, height).Points;
            if (PointsOne == null || !PointsOne.SequenceEqual(points))
            {
                PointsOne = points;
                OnPropertyChanged(nameof(PointsOne));
            }
        }
    }
}
