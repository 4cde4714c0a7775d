// Stands in for the Microcharts line chart: points joined by straight or spline segments, with an optional scale on the right.
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

namespace Microcharts
{
    public enum LineMode { None, Spline, Straight }

    public class LineChart : PointChart
    {
        public float LineSize { get; set; } = 3;

        public LineMode LineMode { get; set; } = LineMode.Spline;

        public byte LineAreaAlpha { get; set; } = 32;

        public float PointStrokeWidth { get; set; }

        /// <summary>Scale drawn on the right (its ends and middle) when ScaleMax is above ScaleMin.</summary>
        public float ScaleMin { get; set; }

        public float ScaleMax { get; set; }

        public SKColor ScaleColor { get; set; } = SKColors.Gray;

        public override void DrawContent(SKCanvas canvas, int width, int height)
        {
            var entries = Entries?.ToList() ?? new List<Entry>();
            var scales = ScaleMax > ScaleMin ? new[] { ScaleMax, (ScaleMax + ScaleMin) / 2, ScaleMin } : new float[0];
            var scaleWidth = scales.Length == 0 ? 0 : LabelTextSize * (ScaleMax.ToString("0").Length + 1);
            var plot = PlotArea(entries, width, height, scaleWidth);
            DrawSeparators(canvas, scales.Select(s => ValueToY(s, plot)), width);
            foreach (var s in scales)
                DrawText(canvas, s.ToString("0.#"), width - Margin, ValueToY(s, plot) + LabelTextSize / 3, LabelTextSize, ScaleColor, SKTextAlign.Right);
            DrawSeries(canvas, entries, plot);
        }

        /// <summary>Draws one series (area, line, points, labels) and returns where its points lie.</summary>
        protected SKPoint[] DrawSeries(SKCanvas canvas, IList<Entry> entries, SKRect plot)
        {
            var points = Layout(entries, plot);
            if (points.Length > 1 && LineMode != LineMode.None)
            {
                if (LineAreaAlpha > 0)
                {
                    using var area = Path(points);
                    area.LineTo(points[^1].X, plot.Bottom);
                    area.LineTo(points[0].X, plot.Bottom);
                    area.Close();
                    // The area takes only the first entry's colour in this stub, whereas
                    // Microcharts fills it with a horizontal gradient of the entries' colours at
                    // LineAreaAlpha.
                    using var fill = new SKPaint { Color = entries[0].Color.WithAlpha(LineAreaAlpha), Style = SKPaintStyle.Fill, IsAntialias = true };
                    canvas.DrawPath(area, fill);
                }
                for (var i = 0; i < points.Length - 1; i++)
                {
                    using var segment = Path(new[] { points[i], points[i + 1] });
                    // Each segment takes the colour of the entry it starts from in this stub,
                    // whereas Microcharts strokes the whole line with one gradient across the
                    // entries' colours.
                    using var stroke = new SKPaint { Color = entries[i].Color, StrokeWidth = LineSize, Style = SKPaintStyle.Stroke, StrokeCap = SKStrokeCap.Round, IsAntialias = true };
                    canvas.DrawPath(segment, stroke);
                }
            }
            DrawPointAreas(canvas, entries, points, plot, PointAreaAlpha);
            DrawPoints(canvas, entries, points, PointStrokeWidth);
            DrawLabels(canvas, entries, points, plot);
            return points;
        }

        private SKPath Path(SKPoint[] points)
        {
            var path = new SKPath();
            path.MoveTo(points[0]);
            for (var i = 1; i < points.Length; i++)
            {
                if (LineMode == LineMode.Spline)
                {
                    var midX = (points[i - 1].X + points[i].X) / 2;
                    path.CubicTo(midX, points[i - 1].Y, midX, points[i].Y, points[i].X, points[i].Y);
                }
                else
                    path.LineTo(points[i]);
            }
            return path;
        }
    }
}
