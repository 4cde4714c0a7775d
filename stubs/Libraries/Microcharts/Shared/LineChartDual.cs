// Stands in for the Microcharts fork's scrollable two-line chart (indoor and outdoor values) with scale lines.
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

namespace Microcharts.Shared
{
    public class LineChartDual : LineChart, IScrollableChart
    {
        public IEnumerable<Entry> EntriesTwo { get; set; } = new List<Entry>();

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
            DrawSeries(canvas, EntriesTwo?.ToList() ?? new List<Entry>(), plot);
            var points = DrawSeries(canvas, entries, plot);
            if (PointsOne == null || !PointsOne.SequenceEqual(points))
            {
                PointsOne = points;
                OnPropertyChanged(nameof(PointsOne));
            }
        }
    }
}
