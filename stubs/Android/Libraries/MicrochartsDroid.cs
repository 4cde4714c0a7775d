// Stands in for Microcharts.Droid (ChartView) and the Microcharts fork's FixedVerticalBar: Android views that paint through SkiaSharp.
using Android.Content;
using Android.Util;
using SkiaSharp;
using SkiaSharp.Views.Android;

namespace Microcharts.Droid
{
    public class ChartView : SKCanvasView
    {
        Chart _chart;

        public ChartView(Context context) : base(context) { }

        public ChartView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public Chart Chart
        {
            get => _chart;
            set
            {
                // Only setting this property redraws the view here, whereas Microcharts' view also
                // watches the chart and redraws whenever the chart itself is invalidated.
                _chart = value;
                Invalidate();
            }
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            base.OnPaintSurface(e);
            if (_chart != null)
                _chart.Draw(e.Surface.Canvas, e.Info.Width, e.Info.Height);
            else
                e.Surface.Canvas.Clear(SKColors.Transparent);
        }
    }

    /// <summary>The marker line that stays put over a scrolling chart: drawn from VerticalBarStartY to VerticalBarEndY at VerticalBarX.</summary>
    public class FixedVerticalBar : SKCanvasView
    {
        public FixedVerticalBar(Context context) : base(context) { }

        public FixedVerticalBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int VerticalBarX { get; set; }

        public int VerticalBarStartY { get; set; }

        public int VerticalBarEndY { get; set; }

        public float StrokeWidth { get; set; } = 1;

        public SKColor StrokeColor { get; set; } = SKColors.Black;

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            base.OnPaintSurface(e);
            e.Surface.Canvas.Clear(SKColors.Transparent);
            using var paint = new SKPaint { Color = StrokeColor, StrokeWidth = StrokeWidth, Style = SKPaintStyle.Stroke, IsAntialias = true };
            e.Surface.Canvas.DrawLine(VerticalBarX, VerticalBarStartY, VerticalBarX, VerticalBarEndY, paint);
        }
    }
}
