// Stands in for the Microcharts chart base: entries, value range, background and the draw entry point.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using SkiaSharp;

namespace Microcharts
{
    public abstract class Chart : INotifyPropertyChanged
    {
        protected const float Margin = 20;
        private float? _minValue, _maxValue;

        public IEnumerable<Entry> Entries { get; set; } = new List<Entry>();

        public SKColor BackgroundColor { get; set; } = SKColors.White;

        public float LabelTextSize { get; set; } = 16;

        /// <summary>Lowest value of the axis: the set value, else the lowest entry (at most 0).</summary>
        public float MinValue
        {
            get => _minValue ?? Math.Min(0, Values.DefaultIfEmpty(0).Min());
            set => _minValue = value;
        }

        /// <summary>Highest value of the axis: the set value, else the highest entry (at least 0).</summary>
        public float MaxValue
        {
            get => _maxValue ?? Math.Max(0, Values.DefaultIfEmpty(0).Max());
            set => _maxValue = value;
        }

        private IEnumerable<float> Values => (Entries ?? Enumerable.Empty<Entry>()).Select(e => e.Value);

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public void Draw(SKCanvas canvas, int width, int height)
        {
            canvas.Clear(BackgroundColor);
            DrawContent(canvas, width, height);
        }

        public abstract void DrawContent(SKCanvas canvas, int width, int height);

        protected static void DrawText(SKCanvas canvas, string text, float x, float y, float size, SKColor color, SKTextAlign align = SKTextAlign.Center)
        {
            if (string.IsNullOrEmpty(text) || size <= 0) return;
            using var font = new SKFont(SKTypeface.Default, size);
            using var paint = new SKPaint { Color = color, IsAntialias = true };
            canvas.DrawText(text, x, y, align, font, paint);
        }
    }
}
