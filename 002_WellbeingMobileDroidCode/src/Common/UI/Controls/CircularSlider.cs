using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using AndroidX.Core.Content;

namespace WellbeingMobile.Droid.Code.Common.UI.Controls
{
    /// <summary>
    /// Round slider: a 270 degree track open at the bottom, the part up to Progress drawn in
    /// ProgressColor, and an optional thumb at the current position. Dragging along the track sets
    /// Progress; Pressed is true while a finger is down, and lifting the finger reports the final
    /// value once more with Pressed already false.
    /// </summary>
    public class CircularSlider : View
    {
        private const float StartAngle = 135f;
        private const float SweepAngle = 270f;

        private readonly Paint _trackPaint = new Paint { AntiAlias = true };
        private readonly Paint _progressPaint = new Paint { AntiAlias = true };

        private int _maximum = 100;
        private int _progress;
        private Drawable _thumb;

        public CircularSlider(Context context) : base(context)
        {
            Init();
        }

        public CircularSlider(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public CircularSlider(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init();
        }

        /// <summary>
        /// Raised with the new value whenever Progress changes, and again on release.
        /// </summary>
        public event EventHandler<int> ProgressChanged;

        public Color Color
        {
            get => _trackPaint.Color;
            set
            {
                _trackPaint.Color = value;
                Invalidate();
            }
        }

        public Color ProgressColor
        {
            get => _progressPaint.Color;
            set
            {
                _progressPaint.Color = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Values below 1 are taken as 1; a lower maximum pulls Progress down with it.
        /// </summary>
        public int Maximum
        {
            get => _maximum;
            set
            {
                _maximum = Math.Max(1, value);
                if (_progress > _maximum)
                {
                    Progress = _maximum;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Clamped to 0..Maximum; ProgressChanged is raised only when the clamped value differs.
        /// </summary>
        public int Progress
        {
            get => _progress;
            set
            {
                var progress = Math.Max(0, Math.Min(_maximum, value));
                if (progress == _progress)
                {
                    return;
                }

                _progress = progress;
                Invalidate();
                ProgressChanged?.Invoke(this, _progress);
            }
        }

        /// <summary>
        /// Null hides the thumb.
        /// </summary>
        public Drawable Thumb
        {
            get => _thumb;
            set
            {
                _thumb = value;
                Invalidate();
            }
        }

        public void SetThumbResourceId(int resourceId)
        {
            Thumb = ContextCompat.GetDrawable(Context, resourceId);
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            var strokeWidth = TrackWidth;
            _trackPaint.StrokeWidth = strokeWidth;
            _progressPaint.StrokeWidth = strokeWidth;

            var radius = Radius;
            if (radius <= 0)
            {
                return;
            }

            var centerX = Width / 2f;
            var centerY = Height / 2f;
            var oval = new RectF(centerX - radius, centerY - radius, centerX + radius, centerY + radius);

            canvas.DrawArc(oval, StartAngle, SweepAngle, false, _trackPaint);
            canvas.DrawArc(oval, StartAngle, SweepAngle * _progress / _maximum, false, _progressPaint);

            if (_thumb == null)
            {
                return;
            }

            // The thumb is centred on the end of the progress arc, at most the track's width
            // wide.
            var angle = (StartAngle + SweepAngle * _progress / _maximum) * Math.PI / 180.0;
            var thumbX = centerX + radius * (float)Math.Cos(angle);
            var thumbY = centerY + radius * (float)Math.Sin(angle);
            var half = (int)strokeWidth;
            _thumb.SetBounds((int)thumbX - half, (int)thumbY - half, (int)thumbX + half, (int)thumbY + half);
            _thumb.Draw(canvas);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (!Enabled || e == null)
            {
                return false;
            }

            switch (e.Action)
            {
                case MotionEventActions.Down:
                    Pressed = true;
                    SetProgressFromTouch(e.GetX(), e.GetY());
                    return true;
                case MotionEventActions.Move:
                    SetProgressFromTouch(e.GetX(), e.GetY());
                    return true;
                case MotionEventActions.Up:
                    SetProgressFromTouch(e.GetX(), e.GetY());
                    Pressed = false;
                    ProgressChanged?.Invoke(this, _progress);
                    return true;
                case MotionEventActions.Cancel:
                    Pressed = false;
                    ProgressChanged?.Invoke(this, _progress);
                    return true;
            }

            return base.OnTouchEvent(e);
        }

        private void Init()
        {
            _trackPaint.SetStyle(Paint.Style.Stroke);
            _progressPaint.SetStyle(Paint.Style.Stroke);
            _trackPaint.Color = Color.LightGray;
            _progressPaint.Color = Color.DarkGray;
        }

        private float TrackWidth => Math.Max(1f, Math.Min(Width, Height) / 12f);

        private float Radius => Math.Min(Width, Height) / 2f - TrackWidth;

        /// <summary>
        /// Turns the touch point into an angle along the track. Points in the open gap at the
        /// bottom snap to the nearer end.
        /// </summary>
        private void SetProgressFromTouch(float x, float y)
        {
            var degrees = Math.Atan2(y - Height / 2f, x - Width / 2f) * 180.0 / Math.PI;
            var fromStart = (degrees - StartAngle + 360.0) % 360.0;
            if (fromStart > SweepAngle)
            {
                fromStart = fromStart - SweepAngle < (360.0 - SweepAngle) / 2 ? SweepAngle : 0;
            }

            Progress = (int)Math.Round(fromStart / SweepAngle * _maximum);
        }
    }
}
