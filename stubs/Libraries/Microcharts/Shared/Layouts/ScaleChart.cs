// Stands in for the Microcharts fork's scale column: the scale values written at the heights of a scrollable chart's scale lines.
using System;
using System.Collections.Generic;
using SkiaSharp;

namespace Microcharts.Shared.Layouts
{
    public class ScaleChart : Chart
    {
        public List<int> HorizontalScales { get; set; } = new List<int>();

        public List<float> HorizontalSeperatorsY { get; set; } = new List<float>();

        public float ScaleTextSize { get; set; } = 16;

        public SKColor ScaleTextColor { get; set; } = SKColors.Gray;

        public override void DrawContent(SKCanvas canvas, int width, int height)
        {
            var count = Math.Min(HorizontalScales?.Count ?? 0, HorizontalSeperatorsY?.Count ?? 0);
            for (var i = 0; i < count; i++)
                DrawText(canvas, HorizontalScales[i].ToString(), width / 2f, HorizontalSeperatorsY[i] + ScaleTextSize / 3, ScaleTextSize, ScaleTextColor);
        }
    }
}
