using System;
using System.Collections.Generic;
using SkiaSharp;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps;

namespace WellbeingMobile.Core.Services
{
    /// <summary>
    /// Explicit values are stored and used as keys in RobotModeIconPaths. Eco values start at 11,
    /// apart from the power levels 1 to 3, so keep new values out of both ranges. NotSet marks a
    /// mode that has not been set.
    /// </summary>
    public enum RobotCleaningModeIconType
    {
        NotSet = 0, // NEVER, as in "this should be set"
        Quiet = 1,
        Smart = 2,
        Power = 3,
        EcoOn = 11,
        EcoOff = 12
    }

    /// <summary>
    /// Holds the drawing state for the robot map. Gesture results such as TapFocus, TappedZone and
    /// NormalizedRotation are written while drawing, and the caller reads them back afterwards.
    /// </summary>
    public interface IMapDrawerService
    {
        /// <summary>
        /// When false, the gesture arguments given to the draw methods should not move the map.
        /// </summary>
        bool GesturesEnabled { get; set; }
        bool ShowZonesLabels { get; set; }
        /// <summary>
        /// Set ZonesNeedUpdate after changing Zones so the cached zone drawing is rebuilt.
        /// </summary>
        List<Zone> Zones { get; set; }
        SKColor AvoidZoneColor { get; set; }
        /// <summary>
        /// Alpha from 0 to 255 used for the avoid zone fill.
        /// </summary>
        byte AvoidZoneBackgroundAlpha { get; set; }
        bool ZonesNeedUpdate { get; set; }
        SKTypeface TypeFace { get; set; }
        SKColor TypeFaceColor { get; set; }
        bool TypeFaceBold { get; set; }
        /// <summary>
        /// Vertices of the zone being added or edited, in drawing order.
        /// </summary>
        List<Vertex> AddEditZoneVertices { get; }
        /// <summary>
        /// This represents the user input in a tap, if a tap coordinates were found, the the X and Y will 
        /// be the values of that tap in px, otherwise it will be null. If it is null there is no need to tap focus.
        /// </summary>
        (float X, float Y)? TapFocus { get; set; }
        /// <summary>
        /// This represents the tapped zone, if the point of tap is within the area of a zone, the tapped 
        /// zone will hold the that zone otherwise it will be null.
        /// </summary>
        Zone TappedZone { get; set; }

        /// <summary>
        /// This represents the normalized rotation which is the value of rotation portion of all the current touches,
        /// if the rotation task was completed and there is a new rotation value this value will be returned otherwise it will be null;
        /// </summary>
        float? NormalizedRotation { get; set; }
        /// <summary>
        /// Keyed by cleaning mode; a missing key means that mode has no icon.
        /// </summary>
        Dictionary<RobotCleaningModeIconType, SKPath> RobotModeIconPaths { get; set; }
        /// <summary>
        /// When true, power level icons are shown instead of eco icons.
        /// </summary>
        bool HasRobotPowerLevels { get; set; }

        /// <summary>
        /// From MapUtilities: Draws a robot map (from the robot_port service) along with optional floor plan.
        /// <br/>
        /// </summary>
        /// <param name="canvas">The canvas to draw on.</param>
        /// <param name="canvasWidthPx">Drawing area width in canvas units.</param>
        /// <param name="canvasHeightPx">Drawing area heightt in canvas units.</param>
        /// <param name="pxPerDp">Scaling between canvas pixels and device independent pixels.</param>
        /// <param name="backgroundColor">The image's background color.</param>
        /// <param name="mapBoundsPt">Map bounds in RVC coordinates.</param>
        /// <param name="mapPersistentIsoSets">Pesistent map isocells.</param>
        /// <param name="mapPersistentBodyPaint">Persistent map body paint.</param>
        /// <param name="mapSessionIsoSets">Session map isocells.</param>
        /// <param name="mapSessionBodyPaint">Session map body paint. Alpha channel determines how transparency.</param>
        /// <param name="objectPosition">Object position in RVC Point coordinates. (x, y, heading)</param>
        /// <param name="objectPath">Object path.</param>
        /// <param name="objectColor">Object color.</param>
        /// <param name="centerX">If true, rescaled map will be centered around horizontal axis.</param>
        /// <param name="centerY">If true, rescaled map will be centered around vertical axis.</param>
        void DrawMapIfCan(
            SKCanvas canvas,
            float canvasWidthPx,
            float canvasHeightPx,
            float pxPerDp,
            SKColor backgroundColor,
            MarchingSquareMapBounds mapBoundsPt,
            List<(List<(float X, float Y)>, List<(float X, float Y)> Set)> mapPersistentIsoSets,
            SKPaint mapPersistentBodyPaint,
            List<(List<(float X, float Y)>, List<(float X, float Y)> Set)> mapSessionIsoSets,
            SKPaint mapSessionBodyPaint,
            (float X, float Y, float radius)? objectPosition,
            SKPath objectPath,
            SKColor objectColor,
            bool centerX = true,
            bool centerY = true,
            float scale = 1f,
            float scaleFocusXPx = 0,
            float scaleFocusYPx = 0,
            bool scalingBegan = true,
            float panningOffsetXPx = 0,
            float panningOffsetYPx = 0,
            bool panningBegan = true,
            float rotation = 0f,
            float rotationFocusXPx = 0,
            float rotationFocusYPx = 0,
            bool rotationBegan = true
        );
        /// <summary>
        /// Draws a zone and the touch gestures to edit or add a zone. This method will focus and return a value for,
        /// <see cref="TapFocus"/> and <see cref="TappedZone"/> if the surface was touched with 1 finger, and zone was touched
        /// and the vertices of that zone were touched respectively, in any other case these values will be set to null
        /// </summary>
        /// <param name="canvas">The canvas to draw on.</param>
        /// <param name="border">color used to draw the zone border and its vertices.</param>
        /// <param name="scale">The calculated scale for this touch.</param>
        /// <param name="scaleFocusXPx">The normalized focal point between two fingers on horizontal axis for this scale touch.</param>
        /// <param name="scaleFocusYPx">The normalized focal point between two fingers on vertical axis for this scale touch.</param>
        /// <param name="newScalingTouch">Weather this is a first touch of a new scaling touch.</param>
        /// <param name="scalingBegan">Weather this touch has began on the surface.</param>
        /// <param name="panningOffsetXPx">The normalized offset on horizontal axis dragged out of the start of this panning touch.</param>
        /// <param name="panningOffsetYPx">The normalized offset on vertical axis dragged out of the start of this panning touch.</param>
        /// <param name="panningFocusXPx">The normalized horizontal value on canvas the finger was clicked for this panning touch.</param>
        /// <param name="panningFocusYPx">The normalized vertical value on canvas the finger was clicked for this panning touch.</param>
        /// <param name="newPanningTouch">Weather this is a first touch of a new panning touch.</param>
        /// <param name="panningBegan">Weather this touch has began on the surface.</param>
        /// <param name="rotation">The calculated rotation for this touch.</param>
        /// <param name="rotationFocusXPx">The focal point between two fingers on horizontal axis for this rotation touch.</param>
        /// <param name="rotationFocusYPx">The focal point between two fingers on vertical axis for this rotation touch.</param>
        /// <param name="newRotationTouch">Weather this is a first touch of a new rotation touch.</param>
        /// <param name="rotationBegan">Weather this touch has began on the surface.</param>
        /// <param name="touches">
        /// The list of coordinates this surface was touched by on the surface.
        /// The list is implemented in a way, so the last element holds the most recently touched coordinates.
        /// If the list was not provided, We assume there is no any touch happening on the surface.
        /// </param>
        void DrawAddEditZoneIfCan(
            SKCanvas canvas,
            SKColor border,
            float scale = 1f,
            float scaleFocusXPx = 0,
            float scaleFocusYPx = 0,
            bool newScalingTouch = true,
            bool scalingBegan = true,
            float panningOffsetXPx = 0,
            float panningOffsetYPx = 0,
            float panningFocusXPx = 0,
            float panningFocusYPx = 0,
            bool newPanningTouch = true,
            bool panningBegan = true,
            float rotation = 0f,
            float rotationFocusXPx = 0,
            float rotationFocusYPx = 0,
            bool newRotationTouch = true,
            bool rotationBegan = true,
            List<(float, float)> touches = null
        );
        /// <summary>
        /// Returns the latest finished rotation, or null when none is pending.
        /// </summary>
        float? GetNormalizedRotation();
    }
}
