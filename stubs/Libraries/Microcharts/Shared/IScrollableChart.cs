// Stands in for the Microcharts fork's scrollable chart contract: where the points, scale lines and marker ends lie once drawn.
using System.Collections.Generic;
using System.ComponentModel;
using SkiaSharp;

namespace Microcharts.Shared
{
    /// <summary>PropertyChanged(PointsOne) is raised when a drawing has placed the points somewhere new.</summary>
    public interface IScrollableChart : INotifyPropertyChanged
    {
        List<int> HorizontalScales { get; }

        List<float> HorizontalSeperatorsY { get; }

        SKPoint[] PointsOne { get; }

        float VerticalBarStartY { get; }

        float VerticalBarEndY { get; }
    }
}
