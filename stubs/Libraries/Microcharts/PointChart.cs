// Stands in for the Microcharts point chart: lays entries out left to right over a value axis and draws points and labels.
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

namespace Microcharts
{
    public enum PointMode { None, Circle, Square }

    public class PointChart : Chart
    {
        public float PointSize { get; set; } = 14;

        public PointMode PointMode { get; set; } = PointMode.Circle;

        public byte PointAreaAlpha { get; set; } = 100;

        public float ValueTextSize { get; set; } = 16;

        public float LabelMarginTop { get; set; }

        /// <summary>Blank width kept free of entries, half before the first and half after the last.</summary>
        public float EmptyScrollSpace { get; set; }

        public SKColor SeperatorColor { get; set; } = SKColors.LightGray;

        public float SeperatorWidth { get; set; }

        public override void DrawContent(SKCanvas canvas, int width, int height)
        {
            var entries = Entries?.ToList() ?? new List<Entry>();
            var plot = PlotArea(entries, width, height);
            var points = Layout(entries, plot);
            DrawPointAreas(canvas, entries, points, plot, PointAreaAlpha);
            DrawPoints(canvas, entries, points);
            DrawLabels(canvas, entries, points, plot);
        }

        /// <summary>The rectangle the value axis spans: room for value labels above, entry labels below.</summary>
        protected SKRect PlotArea(IList<Entry> entries, int width, int height, float rightReserve = 0)
        {
            var top = Margin + (ValueTextSize > 0 && entries.Any(e => !string.IsNullOrEmpty(e.ValueLabel)) ? ValueTextSize + PointSize : 0);
            var bottom = height - Margin - (LabelTextSize > 0 && entries.Any(e => !string.IsNullOrEmpty(e.Label)) ? LabelMarginTop + LabelTextSize : 0);
            return new SKRect(EmptyScrollSpace / 2 + Margin, top, width - EmptyScrollSpace / 2 - Margin - rightReserve, Math.Max(top, bottom));
        }

        protected float ItemWidth(int count, SKRect plot) => count == 0 ? 0 : plot.Width / count;

        protected float ValueToY(float value, SKRect plot)
        {
            var range = MaxValue - MinValue;
            if (range <= 0) return plot.Bottom;
            var y = plot.Bottom - (value - MinValue) / range * plot.Height;
            return Math.Clamp(y, plot.Top, plot.Bottom);
        }

        protected SKPoint[] Layout(IList<Entry> entries, SKRect plot)
        {
            var itemWidth = ItemWidth(entries.Count, plot);
            return entries.Select((e, i) => new SKPoint(plot.Left + itemWidth * (i + 0.5f), ValueToY(e.Value, plot))).ToArray();
        }

        protected void DrawSeparators(SKCanvas canvas, IEnumerable<float> ys, int width)
        {
            if (SeperatorWidth <= 0) return;
            using var paint = new SKPaint { Color = SeperatorColor, StrokeWidth = SeperatorWidth, Style = SKPaintStyle.Stroke, IsAntialias = true };
            foreach (var y in ys) canvas.DrawLine(0, y, width, y, paint);
        }

        protected void DrawPointAreas(SKCanvas canvas, IList<Entry> entries, SKPoint[] points, SKRect plot, byte alpha)
        {
            if (alpha == 0) return;
            var half = PointSize / 2;
            for (var i = 0; i < points.Length; i++)
            {
                // Fills one flat colour from the point down to the plot's bottom; Microcharts
                // paints this area with a vertical gradient of the entry colour that reaches to
                // the zero value's line.
                using var paint = new SKPaint { Color = entries[i].Color.WithAlpha(alpha), Style = SKPaintStyle.Fill };
                canvas.DrawRect(SKRect.Create(points[i].X - half, points[i].Y, PointSize, plot.Bottom - points[i].Y), paint);
            }
        }

        /// <summary>Each point in its entry's colour; a stroke width adds a ring of the background colour around it.</summary>
        protected void DrawPoints(SKCanvas canvas, IList<Entry> entries, SKPoint[] points, float strokeWidth = 0)
        {
            if (PointMode == PointMode.None || PointSize <= 0) return;
            for (var i = 0; i < points.Length; i++)
            {
                if (strokeWidth > 0) DrawPoint(canvas, points[i], PointSize + strokeWidth, BackgroundColor);
                DrawPoint(canvas, points[i], PointSize, entries[i].Color);
            }
        }

        private void DrawPoint(SKCanvas canvas, SKPoint point, float size, SKColor color)
        {
            using var paint = new SKPaint { Color = color, Style = SKPaintStyle.Fill, IsAntialias = true };
            if (PointMode == PointMode.Square)
                canvas.DrawRect(SKRect.Create(point.X - size / 2, point.Y - size / 2, size, size), paint);
            else
                canvas.DrawCircle(point, size / 2, paint);
        }

        protected virtual SKColor ValueLabelColor(Entry entry) => entry.Color;

        /// <summary>Value labels above the points, entry labels under the value axis.</summary>
        protected void DrawLabels(SKCanvas canvas, IList<Entry> entries, SKPoint[] points, SKRect plot)
        {
            for (var i = 0; i < points.Length; i++)
            {
                DrawText(canvas, entries[i].ValueLabel, points[i].X, points[i].Y - PointSize, ValueTextSize, ValueLabelColor(entries[i]));
                DrawText(canvas, entries[i].Label, points[i].X, plot.Bottom + LabelMarginTop + LabelTextSize, LabelTextSize, entries[i].TextColor);
            }
        }
    }
}
