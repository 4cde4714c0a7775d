// Stands in for Topten.RichTextKit's RichString: a single line of styled text runs measured and drawn with SkiaSharp.
using System.Collections.Generic;
using SkiaSharp;

namespace Topten.RichTextKit
{
    /// <summary>
    /// Style calls apply to the text added after them. Text is laid out on one line from the
    /// top-left corner; there is no wrapping and no font fallback.
    /// </summary>
    public class RichString
    {
        private readonly List<(string Text, bool Bold, float FontSize, SKColor Color)> _runs = new List<(string, bool, float, SKColor)>();
        private bool _bold;
        private float _fontSize = 16;
        private SKColor _textColor = SKColors.Black;

        public RichString Bold(bool value = true)
        {
            _bold = value;
            return this;
        }

        public RichString FontSize(float value)
        {
            _fontSize = value;
            return this;
        }

        public RichString TextColor(SKColor value)
        {
            _textColor = value;
            return this;
        }

        /// <summary>
        /// Takes only the text; the real Add also accepts optional style arguments for that run,
        /// such as font size and colour.
        /// </summary>
        public RichString Add(string text)
        {
            _runs.Add((text, _bold, _fontSize, _textColor));
            return this;
        }

        /// <summary>
        /// Sums each run's plain glyph advances, with no shaping; the real RichString shapes text
        /// with HarfBuzz, so kerning and ligatures can make its width differ.
        /// </summary>
        public float MeasuredWidth
        {
            get
            {
                float width = 0;
                foreach (var run in _runs)
                {
                    using (var font = CreateFont(run.Bold, run.FontSize))
                    {
                        width += font.MeasureText(run.Text);
                    }
                }

                return width;
            }
        }

        public float MeasuredHeight
        {
            get
            {
                float height = 0;
                foreach (var run in _runs)
                {
                    using (var font = CreateFont(run.Bold, run.FontSize))
                    {
                        height = System.Math.Max(height, font.Spacing);
                    }
                }

                return height;
            }
        }

        /// <summary>
        /// Takes no TextPaintOptions, unlike the real Paint.
        /// </summary>
        public void Paint(SKCanvas canvas, SKPoint position)
        {
            float ascent = 0;
            foreach (var run in _runs)
            {
                using (var font = CreateFont(run.Bold, run.FontSize))
                {
                    ascent = System.Math.Max(ascent, -font.Metrics.Ascent);
                }
            }

            var x = position.X;
            foreach (var run in _runs)
            {
                using (var font = CreateFont(run.Bold, run.FontSize))
                using (var paint = new SKPaint { Color = run.Color, IsAntialias = true })
                {
                    canvas.DrawText(run.Text, x, position.Y + ascent, font, paint);
                    x += font.MeasureText(run.Text);
                }
            }
        }

        private static readonly SKTypeface RegularTypeface = SKTypeface.FromFamilyName(null, SKFontStyle.Normal);
        private static readonly SKTypeface BoldTypeface = SKTypeface.FromFamilyName(null, SKFontStyle.Bold);

        private static SKFont CreateFont(bool bold, float size)
        {
            return new SKFont(bold ? BoldTypeface : RegularTypeface, size);
        }
    }
}
