// Stands in for the Microcharts bar chart: one bar per entry rising from the zero line, with value labels above.
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

namespace Microcharts
{
    public class BarChart : PointChart
    {
        public BarChart()
        {
            PointSize = 0;
        }

        public byte BarAreaAlpha { get; set; } = 32;

        public float CornerRadius { get; set; }

        public SKColor ValueColor { get; set; } = SKColors.Black;

        protected override SKColor ValueLabelColor(Entry entry) => ValueColor;

        public override void DrawContent(SKCanvas canvas, int width, int height) => DrawBars(canvas, width, height);

        /// <summary>Draws the bars and labels and returns the plot rectangle and the top centre of every bar.</summary>
        protected (SKRect Plot, SKPoint[] Points) DrawBars(SKCanvas canvas, int width, int height)
        {
            var entries = Entries?.ToList() ?? new List<Entry>();
            var plot = PlotArea(entries, width, height);
            var points = Layout(entries, plot);
            var itemWidth = ItemWidth(entries.Count, plot);
            var barWidth = Math.Max(1, itemWidth - Margin);
            var baseline = ValueToY(Math.Max(MinValue, 0), plot);
            for (var i = 0; i < points.Length; i++)
            {
                var left = points[i].X - barWidth / 2;
                if (BarAreaAlpha > 0)
                {
                    using var area = new SKPaint { Color = entries[i].Color.WithAlpha(BarAreaAlpha), Style = SKPaintStyle.Fill };
                    canvas.DrawRect(new SKRect(left, plot.Top, left + barWidth, plot.Bottom), area);
                }
                using var bar = new SKPaint { Color = entries[i].Color, Style = SKPaintStyle.Fill, IsAntialias = true };
                var rect = new SKRect(left, Math.Min(points[i].Y, baseline), left + barWidth, Math.Max(points[i].Y, baseline));
                canvas.DrawRoundRect(rect, CornerRadius, CornerRadius, bar);
            }
            DrawLabels(canvas, entries, points, plot);
            return (plot, points);
        }
    }
}
