// Stands in for SkiaSharp.Views.Android: a view that paints through PaintSurface on a real SKSurface of its size after each Invalidate.
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using SkiaSharp;

namespace SkiaSharp.Views.Android
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }

        public SKImageInfo Info { get; }
    }

    public class SKCanvasView : View
    {
        /// <summary>Size painted when the view has neither been laid out nor given a size in its layout parameters.</summary>
        const int UnmeasuredSize = 1080;
        bool _paintPending;

        public SKCanvasView(Context context) : base(context) { }

        public SKCanvasView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public SKCanvasView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        /// <summary>As on a phone, the painting happens on the main loop after the call, once for any number of calls.</summary>
        public override void Invalidate()
        {
            base.Invalidate();
            if (_paintPending) return;
            _paintPending = true;
            new global::Android.OS.Handler(global::Android.OS.Looper.MainLooper).Post(Paint);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            Invalidate();
        }

        protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e) => PaintSurface?.Invoke(this, e);

        void Paint()
        {
            _paintPending = false;
            var info = new SKImageInfo(Size(Width, LayoutParameters?.Width), Size(Height, LayoutParameters?.Height));
            using var surface = SKSurface.Create(info);
            OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
            surface.Canvas.Flush();
        }

        static int Size(int laidOut, int? requested) => laidOut > 0 ? laidOut : requested > 0 ? requested.Value : UnmeasuredSize;
    }
}
