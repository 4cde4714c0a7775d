using Newtonsoft.Json;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using Topten.RichTextKit;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps;

namespace WellbeingMobile.Core.Services
{
    /// <summary>
    /// Instances keep transform, cache and edit state between calls, so consecutive frames of one
    /// map must go through the same instance.
    /// </summary>
    public class MapDrawerService : IMapDrawerService
    {
        /// <summary>
        /// Radius, in map points, of the white shadowed circle drawn behind the object icon.
        /// </summary>
        private static readonly float objectRadius = 3f;
        /// <summary>
        /// Half the side of the square inscribed in that circle, 3 / √2 ≈ 2.12 points;
        /// CalculateNormalization adds the four corners of this square around the object so the
        /// rotated bounds still contain it.
        /// </summary>
        private static readonly float objectSquare = objectRadius / MathF.Sqrt(2f);

        /// <summary>
        /// Factor between drawing points and Vertex coordinates: a point is a vertex value divided
        /// by 0.1 and a vertex value is a point times 0.1, so a vertex coordinate of 1 lands at 10
        /// points.
        /// </summary>
        private const float cellSquareCM = 0.1f;
        /// <summary>
        /// Clamp range for scale * 100 / largest bound side; when the value falls outside, scale is
        /// reset so the value lands exactly on the limit.
        /// </summary>
        private const float MinCanvasScale = 0.3f;
        private const float MaxCanvasScale = 5f;
        /// <summary>
        /// These equal MinCanvasScale / 100 and MaxCanvasScale / 100, so for a map whose larger
        /// bound side is 800 points the allowed scale runs from 2.4 to 40.
        /// </summary>
        private const float MinScalePerBoundToCanvas = 0.003f;
        private const float MaxScalePerBoundToCanvas = 0.05f;
        /// <summary>
        /// Zone border width in points is pxPerDpScaled times this factor, so the border keeps a
        /// constant on-screen width of about 1.44 dp at any zoom.
        /// </summary>
        private const float zoneBorderToPxPerDpRelation = 1.444f;
        private const byte zoneBackgroundAlpha = 12;
        private const byte shadowAlpha = 26;
        /// <summary>
        /// Minimum and maximum side length, in points, for the add/edit zone; pixel limits are
        /// these values times canvasScale, so at canvasScale 3 a side must stay between 30 and 240
        /// px.
        /// </summary>
        private const float minCmZoneSidePerCanvasAndRobotRelation = 10f;
        private const float maxCmZoneSidePerCanvasAndRobotRelation = 80f;

        /// <summary>
        /// Inputs of the last DrawMapIfCan call, kept so DrawAddEditZoneIfCan can redraw the same
        /// map without being given them again.
        /// </summary>
        private float canvasWidthPx;
        private float canvasHeightPx;
        private SKColor backgroundColor;
        private MarchingSquareMapBounds mapBoundsPt;
        /// <summary>
        /// Each entry pairs a point list (the unnamed first item), used for bounds and movement
        /// limits, with Set, the closed polygon that is actually filled.
        /// </summary>
        private List<(List<(float X, float Y)>, List<(float X, float Y)> Set)> mapPersistentIsoSets;
        private SKPaint mapPersistentBodyPaint;
        private List<(List<(float X, float Y)>, List<(float X, float Y)> Set)> mapSessionIsoSets;
        private SKPaint mapSessionBodyPaint;
        private (float X, float Y, float radius)? objectPosition;
        private SKPath objectPath;
        private SKColor objectColor;
        /// <summary>
        /// Translation shared by all gestures: moves the normalized bounds origin to the canvas
        /// origin and adds the scale and pan offsets accumulated over earlier touch sessions.
        /// </summary>
        private float sessionsTranslateXPt;
        private float sessionsTranslateYPt;

        /// <summary>
        /// When true, incoming scale multiplies the current scale, scale and pan offsets are
        /// clamped, and gesture starts fold offsets into the accumulated fields; when false the
        /// scale is taken as absolute.
        /// </summary>
        public bool GesturesEnabled
        {
            get;
            set;
        }

        #region Zone

        public List<Zone> Zones
        {
            // A null list yields a fresh empty list on each read, so items added to that returned
            // list are not kept.
            get => zones ?? new List<Zone>();
            set => zones = value;
        }
        public SKColor AvoidZoneColor { get; set; }
        public byte AvoidZoneBackgroundAlpha { get; set; }
        /// <summary>
        /// Set to force SetDrawerZones to rebuild the cached zone paths and clear the measured
        /// label sizes; the rebuild resets it to false.
        /// </summary>
        public bool ZonesNeedUpdate { get; set; }

        public SKTypeface TypeFace { get; set; }
        public SKColor TypeFaceColor { get; set; }
        public bool TypeFaceBold { get; set; }
        public bool ShowZonesLabels { get; set; }

        /// <summary>
        /// Converts the edited polygon from canvas pixels back to Vertex values by undoing the
        /// forward chain used in SetAddEditZoneValues in reverse order, so it relies on
        /// canvasScale, translation and matrices from the latest map draw.
        /// </summary>
        public List<Vertex> AddEditZoneVertices
        {
            get
            {
                // Each read builds a new list from the current pixel points.
                addEditZoneVertices = new List<Vertex>();
                for (int i = 0; i < addEditZonePointsPx.Length; i++)
                {
                    var point = addEditZonePointsPx[i];

                    point.X /= canvasScale;
                    point.Y /= canvasScale;

                    point.X -= translateXPt;
                    point.Y -= translateYPt;

                    // If a matrix cannot be inverted that step is skipped and the point keeps its
                    // partly converted value.
                    if (rotationMatrix.TryInvert(out SKMatrix invertRotationMatrix))
                        point = invertRotationMatrix.MapPoint(point);

                    if (normalizedRotationMatrix.TryInvert(out SKMatrix invertNormalizedRotationMatrix))
                        point = invertNormalizedRotationMatrix.MapPoint(point);

                    point.X *= cellSquareCM;
                    point.Y *= cellSquareCM;
                    // X and Y are swapped because SetDrawerZones and SetAddEditZoneValues build
                    // points as (vertex.Y, vertex.X).
                    addEditZoneVertices.Add(new Vertex { X = point.Y, Y = point.X });
                }
                return addEditZoneVertices;
            }
            private set => addEditZoneVertices = value;
        }
        public (float X, float Y)? TapFocus { get; set; }
        /// <summary>
        /// The zone chosen by the last tap; DrawZonesIfCan leaves the matching drawer zone out of
        /// every layer while it is marked tapped.
        /// </summary>
        public Zone TappedZone
        {
            get => tappedZone;
            set
            {
                tappedZone = value;

                if (tappedZone == null)
                {
                    // Clearing the selection unmarks every drawer zone so all zones are drawn
                    // again.
                    drawerZones.ForEach(x => x.IsZoneTapped = false);
                }
            }
        }
        /// <summary>
        /// Rotation in radians applied around the map bounds center before the user rotation;
        /// nonzero values also change the bounds used for fitting in CalculateNormalization.
        /// </summary>
        public float? NormalizedRotation
        {
            get => normalizedRotation;
            set => normalizedRotation = value;
        }

        public Dictionary<RobotCleaningModeIconType, SKPath> RobotModeIconPaths
        {
            // When unset, each read returns an empty dictionary.
            get => robotModeIconPaths ?? new Dictionary<RobotCleaningModeIconType, SKPath>();
            set => robotModeIconPaths = value;
        }
        /// <summary>
        /// Selects which icon numbering ResolveModeIconPath uses for a zone's power mode.
        /// </summary>
        public bool HasRobotPowerLevels
        {
            get;
            set;
        }

        private float pxPerDp = 0f;
        /// <summary>
        /// Set true by every DrawMapIfCan call and false at the end of DrawAddEditZoneIfCan, so a
        /// direct map draw between edit frames makes the next edit frame rebuild the zone polygon.
        /// </summary>
        private bool mapMode = true;
        private bool hasDrawnMap = false;
        /// <summary>
        /// Null until the first map draw copies the centering arguments; a draw with gestures
        /// enabled sets both to false, so centering only applies to the early draws.
        /// </summary>
        private bool? centerX = null;
        private bool? centerY = null;
        /// <summary>
        /// Bounds of the map after the normalized rotation, in points; equal to mapBoundsPt when no
        /// normalized rotation is applied.
        /// </summary>
        private float normalizedMapBoundsXPt = 0f;
        private float normalizedMapBoundsYPt = 0f;
        private float normalizedMapBoundsWidthPt = 0f;
        private float normalizedMapBoundsHeightPt = 0f;
        private float normalizedMapBoundsCenterXPt = 0f;
        private float normalizedMapBoundsCenterYPt = 0f;
        /// <summary>
        /// User zoom factor on top of the fit-to-canvas factor; clamped in DrawMapIfCan.
        /// </summary>
        private float scale = 1f;
        /// <summary>
        /// Pixels per map point: the fit-to-canvas ratio times scale, applied with canvas.Scale.
        /// </summary>
        private float canvasScale = 1f;
        /// <summary>
        /// Set by the map scale clamp and by the zone scaling side check; while true, the zone does
        /// not follow map scaling. Cleared when a scaling gesture begins in edit mode.
        /// </summary>
        private bool isScaleLimited = false;
        /// <summary>
        /// Device pixels per dp expressed in map points, so sizes given in dp keep their on-screen
        /// size at any zoom.
        /// </summary>
        private float pxPerDpScaled = 0f;
        private float zoneBorderWidthScaled = 0f;
        private float canvasWidthPt = 0f;
        private float canvasHeightPt = 0f;
        /// <summary>
        /// Pan and scale offsets of the current touch session in points; they are added to
        /// sessionsTranslate and folded into the acc fields when a gesture begins.
        /// </summary>
        private float panningOffsetXPt = 0f;
        private float panningOffsetYPt = 0f;
        private float scaleOffsetXPt = 0f;
        private float scaleOffsetYPt = 0f;
        private float translateXPt = 0f;
        private float translateYPt = 0f;
        /// <summary>
        /// User rotation in map points, composed from the rotation of earlier sessions and the
        /// current gesture.
        /// </summary>
        private SKMatrix rotationMatrix = SKMatrix.CreateIdentity();
        private SKMatrix normalizedRotationMatrix = SKMatrix.CreateIdentity();
        /// <summary>
        /// Set when an offset or rotation was clamped; while true, DrawMapIfCan keeps the existing
        /// rotation matrix. Any gesture start clears it.
        /// </summary>
        private bool isRotationLimited = false;
        private List<DrawerZone> drawerZones = new List<DrawerZone>();
        /// <summary>
        /// Measured label size in pixels per zone Id, including icon width and margin; cleared only
        /// when the zone list is rebuilt, so a label keeps its measured size until then.
        /// </summary>
        private Dictionary<string, (float, float)> zoneLabelTextBounds = new Dictionary<string, (float, float)>();

        //Session cache
        private float accPanningOffsetXPt = 0f;
        private float accPanningOffsetYPt = 0f;
        private float accScaleOffsetXPt = 0f;
        private float accScaleOffsetYPt = 0f;
        /// <summary>
        /// Zoom value at the start of the current scaling session; CalculateScaleOffsetPt uses the
        /// ratio scale / cachedScale.
        /// </summary>
        private float cachedScale = 1f;
        private SKMatrix cachedRotationMatrix = SKMatrix.CreateIdentity();
        /// <summary>
        /// Zone label size in pixels, set once to 12 dp on the first zone pass.
        /// </summary>
        private float zoneTextSize = 0f;


        /// <summary>
        /// Touch and drawing sizes for the add/edit zone in pixels, computed once from pxPerDp in
        /// SetAddZoneDefaultValues while fingerTipRadiusPx is still zero.
        /// </summary>
        private float fingerTipRadiusPx = 0f;
        private float zoneCornerRadiusPx = 0f;
        private float zoneCornerRadiusWithFingerPx = 0f;
        private float zoneStrokeWidthPx = 0f;

        private float handleWidthHalf = 0f;
        private float handleHeight = 0f;
        private float handleHeightHalfWithFinger = 0f;
        private float handleSkRadius = 0f;

        /// <summary>
        /// Default square for a new zone, centered on the canvas with side one third of the canvas
        /// width.
        /// </summary>
        private float zoneDefCenterXPx = 0f;
        private float zoneDefCenterYPx = 0f;
        private float zoneDefHalfSizePx = 0f;
        private float zoneDefLeftPx = 0f;
        private float zoneDefTopPx = 0f;
        private float zoneDefRightPx = 0f;
        private float zoneDefBottomPx = 0f;

        /// <summary>
        /// Corner angles outside 30° to 210° trigger the corner limit; sides are dragged with the
        /// narrower range 30° to 150°.
        /// </summary>
        private readonly float minCornerAngleTrigger = MathF.PI / 6;
        private readonly float maxCornerAngleTrigger = MathF.PI / 6 * 7;
        private readonly float minSideAngleTrigger = MathF.PI / 6 * 1;
        private readonly float maxSideAngleTrigger = MathF.PI / 6 * 5;

        /// <summary>
        /// Tangents of the trigger angles, computed once in the constructor: tan 30° and tan 210°
        /// are both about 0.577, tan 150° about -0.577.
        /// </summary>
        private readonly float minCornerAngleTan;
        private readonly float maxCornerAngleTan;
        private readonly float minSideAngleTan;
        private readonly float maxSideAngleTan;

        private bool hasDrawnAddEditZone = false;
        /// <summary>
        /// Edited polygon in canvas pixels: four points for a new zone, one per vertex for an
        /// existing one; drawn and hit-tested in screen space.
        /// </summary>
        private SKPoint[] addEditZonePointsPx = new SKPoint[4];
        /// <summary>
        /// Cumulative pan and rotation values from the previous edit frame, used to turn cumulative
        /// gesture values into per-frame deltas; reset to zero when a gesture begins.
        /// </summary>
        private float prevZonePanningOffsetXPx = 0f;
        private float prevZonePanningOffsetYPx = 0f;
        private float prevZoneRotation = 0;
        /// <summary>
        /// Indices (prev, curr, next, prevPrev, nextNext) of the dragged corner; Item2 is the
        /// corner itself and -1 means no corner is being dragged.
        /// </summary>
        private (int, int, int, int, int) zoneCornerIndexInChange = (-1, -1, -1, -1, -1);
        /// <summary>
        /// Indices (first, second, point before first, point after second) of the dragged side; -1
        /// in Item1 means no side is being dragged.
        /// </summary>
        private (int, int, int, int) zoneSidePointsIndicesInChange = (-1, -1, -1, -1);
        /// <summary>
        /// Set once the pan, scale or rotation focus falls inside the zone; the zone then moves on
        /// its own until a new touch resets them.
        /// </summary>
        private bool zonePanningInChange = false;
        private bool zoneScalingInChange = false;
        private bool zoneRotationInChange = false;
        /// <summary>
        /// True when no handle or whole-zone gesture is active, in which case gestures move the map
        /// and the zone follows it.
        /// </summary>
        private bool zoneNotInChange = false;
        /// <summary>
        /// Set by CalculateLimitedOffset when the map offset was clamped, so the zone stops
        /// following map panning or rotation that the map itself did not perform.
        /// </summary>
        private bool isZoneOffsetLimited = false;
        private bool isZoneRotationLimited = false;
        private List<Zone> zones;
        private List<Vertex> addEditZoneVertices;
        private Zone tappedZone;
        private float? normalizedRotation;
        private Dictionary<RobotCleaningModeIconType, SKPath> robotModeIconPaths;

        #endregion Zone

        /// <summary>
        /// Labels are shown and zones rebuilt on first draw by default.
        /// </summary>
        public MapDrawerService()
        {
            ZonesNeedUpdate = true;
            ShowZonesLabels = true;

            minCornerAngleTan = MathF.Tan(minCornerAngleTrigger);
            maxCornerAngleTan = MathF.Tan(maxCornerAngleTrigger);
            minSideAngleTan = MathF.Tan(minSideAngleTrigger);
            maxSideAngleTan = MathF.Tan(maxSideAngleTrigger);
        }

        /// <summary>
        /// Draws one map frame. Incoming scale is a factor on the current zoom, while pan offsets
        /// and rotation are cumulative since their gesture began; the *Began flags mark a gesture
        /// start, at which offsets are folded into the accumulated values. The canvas state ends up
        /// as scale, then translation, then user rotation, then normalized rotation, so a map point
        /// passes through those in reverse order.
        /// </summary>
        public void DrawMapIfCan(SKCanvas canvas, float canvasWidthPx, float canvasHeightPx, float pxPerDp, SKColor backgroundColor, MarchingSquareMapBounds mapBoundsPt, List<(List<(float X, float Y)>, List<(float X, float Y)> Set)> mapPersistentIsoSets, SKPaint mapPersistentBodyPaint, List<(List<(float X, float Y)>, List<(float X, float Y)> Set)> mapSessionIsoSets, SKPaint mapSessionBodyPaint, (float X, float Y, float radius)? objectPosition, SKPath objectPath, SKColor objectColor, bool centerX = true, bool centerY = true, float scale = 1f, float scaleFocusXPx = 0f, float scaleFocusYPx = 0f, bool scalingBegan = true, float panningOffsetXPx = 0f, float panningOffsetYPx = 0f, bool panningBegan = true, float rotation = 0f, float rotationFocusXPx = 0f, float rotationFocusYPx = 0f, bool rotationBegan = true)
        {
            this.canvasWidthPx = canvasWidthPx;
            this.canvasHeightPx = canvasHeightPx;
            this.pxPerDp = pxPerDp;
            this.backgroundColor = backgroundColor;
            this.mapBoundsPt = mapBoundsPt;
            this.mapPersistentIsoSets = mapPersistentIsoSets;
            this.mapPersistentBodyPaint = mapPersistentBodyPaint;
            this.mapSessionIsoSets = mapSessionIsoSets;
            this.mapSessionBodyPaint = mapSessionBodyPaint;
            this.objectPosition = objectPosition;
            this.objectPath = objectPath;
            this.objectColor = objectColor;

            // Any direct map draw marks map mode, which makes the next add/edit frame rebuild its
            // polygon.
            mapMode = true;

            // The inputs above are stored even when this guard fails, but nothing is drawn and no
            // transform state changes.
            if (canvas != null && canvasWidthPx > 0 && canvasHeightPx > 0 && mapBoundsPt.Width > 0 && mapBoundsPt.Height > 0 && scale != 0)
            {
                canvas.Save();

                canvas.Clear(backgroundColor);

                // Only the first call sets centering; later calls keep the stored value even if
                // they pass different flags.
                this.centerX ??= centerX;
                this.centerY ??= centerY;

                if (GesturesEnabled)
                {
                    // A starting gesture folds its session offset into the accumulated ones so the
                    // new cumulative values start from zero.
                    if (scalingBegan) CacheScalingFull();
                    if (panningBegan) CachePanningFull();
                    if (rotationBegan) CacheRotationFull();
                }

                CalculateNormalization();

                // Places the normalized bounds origin at the canvas origin, then adds offsets from
                // earlier sessions.
                sessionsTranslateXPt = -normalizedMapBoundsXPt + accScaleOffsetXPt + accPanningOffsetXPt;
                sessionsTranslateYPt = -normalizedMapBoundsYPt + accScaleOffsetYPt + accPanningOffsetYPt;

                // Scale state is recomputed only when zoom changes or begins; otherwise
                // canvasScale and the point-based canvas size from the previous frame are reused.
                if (scale != 1f || scalingBegan)
                {
                    // With gestures enabled a pinch factor of 1.1 on a scale of 2 gives 2.2;
                    // without, the argument is used directly.
                    this.scale = GesturesEnabled ? this.scale * scale : scale;

                    var cmBounds = MathF.Max(normalizedMapBoundsWidthPt, normalizedMapBoundsHeightPt);

                    // Example: bounds 800 × 600 give cmBounds 800; scale 1 gives 0.125, below 0.3,
                    // so scale becomes 0.003 × 800 = 2.4 and the value lands on exactly 0.3.
                    var tmp = this.scale * 100 / cmBounds;

                    if (tmp < MinCanvasScale)
                    {
                        isScaleLimited = true;
                        this.scale = MinScalePerBoundToCanvas * cmBounds;
                    }
                    else if (tmp > MaxCanvasScale)
                    {
                        isScaleLimited = true;
                        this.scale = MaxScalePerBoundToCanvas * cmBounds;
                    }
                    else
                    {
                        isScaleLimited = false;
                    }

                    // Fits the bounds into the canvas and multiplies by zoom: a 1080 × 1920 px
                    // canvas and 800 × 600 bounds give min(1.35, 3.2) = 1.35, times 2.4 = 3.24 px
                    // per point.
                    canvasScale = MathF.Min(canvasWidthPx / normalizedMapBoundsWidthPt, canvasHeightPx / normalizedMapBoundsHeightPt) * this.scale;
                    // Sizes in dp divided by canvasScale so drawing in points under canvas.Scale
                    // keeps them at constant on-screen size.
                    pxPerDpScaled = pxPerDp / canvasScale;
                    zoneBorderWidthScaled = pxPerDpScaled * zoneBorderToPxPerDpRelation;
                    canvasWidthPt = canvasWidthPx / canvasScale;
                    canvasHeightPt = canvasHeightPx / canvasScale;

                    (scaleOffsetXPt, scaleOffsetYPt) = CalculateScaleOffsetPt(scaleFocusXPx, scaleFocusYPx);
                }

                canvas.Scale(canvasScale);

                // Pan offset is recomputed when it is nonzero or a pan begins; otherwise the
                // previous session offset is kept.
                if (panningOffsetXPx != 0f || panningOffsetYPx != 0f || panningBegan)
                {
                    (panningOffsetXPt, panningOffsetYPt) = CalculatePanningOffsetPt(panningOffsetXPx, panningOffsetYPx);
                }

                // Total translation in points: base placement and accumulated offsets plus this
                // session's scale and pan offsets.
                translateXPt = sessionsTranslateXPt + scaleOffsetXPt + panningOffsetXPt;
                translateYPt = sessionsTranslateYPt + scaleOffsetYPt + panningOffsetYPt;
                canvas.Translate(translateXPt, translateYPt);

                // Inner save so the rotation can be removed before labels are drawn.
                canvas.Save();

                // Once a clamp has fired in this session the rotation is frozen until another
                // gesture start clears isRotationLimited.
                if ((rotation != 0f || rotationBegan) && !isRotationLimited)
                {
                    // The focus is converted to points and shifted by the translation because
                    // rotation is concatenated after the translation on the canvas.
                    var rotationFocusXPt = rotationFocusXPx / canvasScale;
                    var rotationFocusYPt = rotationFocusYPx / canvasScale;
                    var trueRotationFocusXPt = rotationFocusXPt - translateXPt;
                    var trueRotationFocusYPt = rotationFocusYPt - translateYPt;

                    rotation = CalculateRotationLimit(rotation, rotationFocusXPt, rotationFocusYPt, trueRotationFocusXPt, trueRotationFocusYPt);

                    // The session rotation is applied after the rotation cached at gesture start,
                    // so the incoming angle is the total since the rotation began.
                    rotationMatrix = Multiply(SKMatrix.CreateRotation(rotation, trueRotationFocusXPt, trueRotationFocusYPt), cachedRotationMatrix);
                }

                canvas.Concat(ref rotationMatrix);

                // Normalized rotation is concatenated last, so map points are rotated by it before
                // the user rotation.
                if (NormalizedRotation.HasValue && NormalizedRotation.Value != 0)
                    canvas.Concat(ref normalizedRotationMatrix);

                // Zone backgrounds go under the map polygons and dashed borders over them, so
                // hatching is visible only where no polygon covers it while borders stay visible.
                SetDrawerZones();
                DrawZonesIfCan(canvas, DrawZoneBackground);

                DrawIsoSetsIfCan(canvas, mapPersistentBodyPaint, mapPersistentIsoSets);
                DrawIsoSetsIfCan(canvas, mapSessionBodyPaint, mapSessionIsoSets);

                DrawZonesIfCan(canvas, DrawZoneBorder);

                DrawObjectIfCan(canvas, objectPath, objectColor, objectPosition, 4f, 4f, true, true);

                // Labels are drawn after the rotation is removed so text stays upright;
                // DrawZoneLabel maps zone centers through both matrices itself.
                canvas.Restore();

                DrawZonesIfCan(canvas, DrawZoneLabel);

                canvas.Restore();

                if (GesturesEnabled)
                {
                    // && binds tighter than ||: everything is folded on the first draw or when all
                    // three gestures begin together.
                    if (!hasDrawnMap || panningBegan && scalingBegan && rotationBegan)
                    {
                        CacheAllGestures();
                    }

                    // After the first gesture-enabled draw, later pan offsets come from gestures
                    // instead of centering.
                    this.centerX = false;
                    this.centerY = false;
                }

                hasDrawnMap = true;
            }
        }

        /// <summary>
        /// Draws the map and an editable zone polygon for one frame. A one-finger drag starting
        /// near a corner or side reshapes the polygon within limits; a gesture whose focus and
        /// touches are inside the polygon moves, rotates or scales only the polygon; any other
        /// gesture moves the map and the polygon follows. Requires a previous DrawMapIfCan call for
        /// canvas size, pxPerDp, map inputs and transform.
        /// </summary>
        public void DrawAddEditZoneIfCan(SKCanvas canvas, SKColor border, float scale = 1f, float scaleFocusXPx = 0f, float scaleFocusYPx = 0f, bool newScalingTouch = true, bool scalingBegan = true, float panningOffsetXPx = 0f, float panningOffsetYPx = 0f, float panningFocusXPx = 0f, float panningFocusYPx = 0f, bool newPanningTouch = true, bool panningBegan = true, float rotation = 0f, float rotationFocusXPx = 0f, float rotationFocusYPx = 0, bool newRotationTouch = true, bool rotationBegan = true, List<(float, float)> touches = null)
        {
            if (canvas != null)
            {
                // The polygon is rebuilt on the first edit frame or after a direct map draw: a
                // default square when no zone is tapped, otherwise the tapped zone's vertices in
                // pixels.
                if (!hasDrawnAddEditZone || mapMode)
                {
                    SetAddZoneDefaultValues();
                    SetAddEditZoneValues();
                }

                // Any new touch clears the current handle and whole-zone choices when the session
                // variables are reset.
                bool allSessionSettersResetSession = newScalingTouch || newPanningTouch || newRotationTouch;

                if (!hasDrawnAddEditZone || mapMode)
                    SetAddEditZoneAllSessionVariables(allSessionSettersResetSession);

                if (scalingBegan)
                    SetAddEditZoneSessionScalingVariables(allSessionSettersResetSession);

                if (panningBegan)
                    SetAddEditZoneSessionPanningVariables(allSessionSettersResetSession);

                if (rotationBegan)
                    SetAddEditZoneSessionRotationVariables(allSessionSettersResetSession);

                // Gesture values are cumulative since their session began, so the previous frame's
                // values are subtracted to get this frame's delta; the previous values were reset
                // to zero when the gesture began.
                float xOffsetPx = panningOffsetXPx - prevZonePanningOffsetXPx;
                float yOffsetPx = panningOffsetYPx - prevZonePanningOffsetYPx;
                float rotationPx = rotation - prevZoneRotation;

                // Only a pure one-finger drag (no zoom, no rotation, nonzero offset, positive
                // focus) can grab a corner or side.
                if (scale == 1f && (panningOffsetXPx != 0 || panningOffsetYPx != 0) && (panningFocusXPx > 0f || panningFocusYPx > 0f) && rotation == 0f)
                {
                    // A handle is chosen only once per touch session; after that the same corner
                    // or side keeps moving until a reset.
                    if (zoneCornerIndexInChange.Item2 < 0 && zoneSidePointsIndicesInChange.Item1 < 0 && !zoneScalingInChange && !zonePanningInChange && !zoneRotationInChange)
                    {
                        (int, int, int, int, int) cornerIndexInChange = (-1, -1, -1, -1, -1);
                        float minCornerDistance = float.MaxValue;

                        for (int curr = 0; curr < addEditZonePointsPx.Length; curr++)
                        {
                            // Wrap-around neighbors: with four points and curr 0, prev is 3, next
                            // 1, and prevPrev and nextNext are both 2.
                            int prev = (curr - 1 + addEditZonePointsPx.Length) % addEditZonePointsPx.Length;
                            int next = (curr + 1) % addEditZonePointsPx.Length;

                            int prevPrev = (curr - 2 + addEditZonePointsPx.Length) % addEditZonePointsPx.Length;
                            int nextNext = (curr + 2) % addEditZonePointsPx.Length;

                            var currPx = addEditZonePointsPx[curr];
                            var currPath = new SKPath();
                            // Hit area is a circle of corner radius plus fingertip radius; with
                            // pxPerDp 3 that is 24 + 78 = 102 px.
                            currPath.AddCircle(currPx.X, currPx.Y, zoneCornerRadiusWithFingerPx);

                            if (currPath.Contains(panningFocusXPx, panningFocusYPx))
                            {
                                float distanceX = currPx.X - panningFocusXPx;
                                float distanceY = currPx.Y - panningFocusYPx;
                                float squaredDistance = distanceX * distanceX + distanceY * distanceY;
                                // Among corners whose circle contains the touch, the nearest by
                                // squared distance wins.
                                if (minCornerDistance > squaredDistance)
                                {
                                    minCornerDistance = squaredDistance;
                                    cornerIndexInChange = (prev, curr, next, prevPrev, nextNext);
                                }
                            }
                        }

                        (int, int, int, int) sidePointsIndicesInChange = (-1, -1, -1, -1);
                        float minSideDistance = float.MaxValue;

                        for (int curr = 0; curr < addEditZonePointsPx.Length; curr++)
                        {
                            int next = (curr + 1) % addEditZonePointsPx.Length;

                            // For a side (curr, next), prevPrev is the point before curr and
                            // nextNext the point after next; they are the far ends of the two
                            // adjacent sides.
                            int prevPrev = (curr - 1 + addEditZonePointsPx.Length) % addEditZonePointsPx.Length;
                            int nextNext = (curr + 2) % addEditZonePointsPx.Length;

                            // The side and the touch are rotated so the side is horizontal or
                            // vertical, where its hit band is a plain rectangle.
                            var zoneSideRotationMovement = CalculateZoneSideRotationMovement(curr, next, panningFocusXPx, panningFocusYPx);

                            var zoneSidePath = zoneSideRotationMovement.CalculateSidePath.Invoke(zoneSideRotationMovement.FirstPointRotatedPx, zoneSideRotationMovement.SecondPointRotatedPx);

                            if (zoneSidePath.Contains(zoneSideRotationMovement.FocusPointRotatedPx.X, zoneSideRotationMovement.FocusPointRotatedPx.Y))
                            {
                                // Sides are ranked by the distance from the touch to the side's
                                // midpoint in unrotated pixels.
                                var middlePoint = ((addEditZonePointsPx[curr].X + addEditZonePointsPx[next].X) / 2, (addEditZonePointsPx[curr].Y + addEditZonePointsPx[next].Y) / 2);
                                float distanceX = middlePoint.Item1 - panningFocusXPx;
                                float distanceY = middlePoint.Item2 - panningFocusYPx;
                                float squaredDistance = distanceX * distanceX + distanceY * distanceY;
                                if (minSideDistance > squaredDistance)
                                {
                                    minSideDistance = squaredDistance;
                                    sidePointsIndicesInChange = (curr, next, prevPrev, nextNext);
                                }
                            }
                        }

                        // A found handle still competes with the zone body: if the touch is inside
                        // the polygon and closer to its bounding-box center than to both
                        // candidates, nothing is picked and the whole zone moves instead.
                        if (minCornerDistance != float.MaxValue || minSideDistance != float.MaxValue)
                        {
                            float minZoneDistance = float.MaxValue;

                            SKPath zonePath = new SKPath();
                            zonePath.AddPoly(addEditZonePointsPx, true);

                            // Outside the polygon the zone distance stays at MaxValue, so a hit
                            // handle always passes the comparison below.
                            if (zonePath.Contains(panningFocusXPx, panningFocusYPx))
                            {
                                float distanceX = zonePath.Bounds.MidX - panningFocusXPx;
                                float distanceY = zonePath.Bounds.MidY - panningFocusYPx;
                                minZoneDistance = distanceX * distanceX + distanceY * distanceY;
                            }

                            if ((minCornerDistance == float.MaxValue || minZoneDistance >= minCornerDistance) && (minSideDistance == float.MaxValue || minZoneDistance >= minSideDistance))
                            {
                                // A corner wins only when strictly closer than the side; equal
                                // distances pick the side.
                                if (minCornerDistance < minSideDistance)
                                {
                                    zoneCornerIndexInChange = cornerIndexInChange;
                                }
                                else
                                {
                                    zoneSidePointsIndicesInChange = sidePointsIndicesInChange;
                                }
                            }
                        }
                    }

                    if (zoneCornerIndexInChange.Item2 >= 0)
                    {
                        // The raw delta passes through the angle and side-length limits before the
                        // corner moves, so the returned offset may be shortened or zero.
                        var calculatedCornerOffset = CalculateAddEditZoneCornerOffseLimit(zoneCornerIndexInChange.Item1, zoneCornerIndexInChange.Item2, zoneCornerIndexInChange.Item3, zoneCornerIndexInChange.Item4, zoneCornerIndexInChange.Item5, xOffsetPx, yOffsetPx);

                        addEditZonePointsPx[zoneCornerIndexInChange.Item2].Offset(calculatedCornerOffset);
                    }

                    if (zoneSidePointsIndicesInChange.Item1 >= 0)
                    {
                        // Recomputed here because the side's orientation may have changed since it
                        // was picked; the returned strategy moves both side points.
                        var zoneSideRotationMovement = CalculateZoneSideRotationMovement(zoneSidePointsIndicesInChange.Item1, zoneSidePointsIndicesInChange.Item2, panningFocusXPx, panningFocusYPx);
                        zoneSideRotationMovement.CalculateAndSetAddEditZoneSideMovement.Invoke(panningFocusXPx, panningFocusYPx, xOffsetPx, yOffsetPx, zoneSideRotationMovement.RotateMatrix, zoneSideRotationMovement.FocusPointRotatedPx, zoneSideRotationMovement.FirstPointRotatedPx, zoneSideRotationMovement.SecondPointRotatedPx);
                    }
                }

                // With no handle active, gestures whose focus lies inside the polygon transform
                // the polygon alone.
                if (zoneCornerIndexInChange.Item2 < 0 && zoneSidePointsIndicesInChange.Item1 < 0)
                {
                    SKPath zonePath = new SKPath();
                    zonePath.AddPoly(addEditZonePointsPx, true);

                    bool isTouchesInZone = true;

                    // The all-touches-inside check runs only before any whole-zone gesture is
                    // active; once a flag is set it stays on until the session reset, even if
                    // touches leave the polygon.
                    if (!zoneRotationInChange && !zonePanningInChange && !zoneScalingInChange)
                    {
                        if (touches != null && touches.Any())
                        {
                            foreach (var touch in touches)
                            {
                                if (!zonePath.Contains(touch.Item1, touch.Item2))
                                {
                                    isTouchesInZone = false;
                                    break;
                                }
                            }
                        }
                    }

                    if (!zoneRotationInChange && isTouchesInZone && zonePath.Contains(rotationFocusXPx, rotationFocusYPx))
                        zoneRotationInChange = true;

                    if (!zonePanningInChange && isTouchesInZone && zonePath.Contains(panningFocusXPx, panningFocusYPx))
                        zonePanningInChange = true;

                    if (!zoneScalingInChange && isTouchesInZone && zonePath.Contains(scaleFocusXPx, scaleFocusYPx))
                        zoneScalingInChange = true;

                    // A focus coordinate of zero is treated as no gesture, so rotation, pan and
                    // zoom at the exact canvas edge are ignored.
                    if (zoneRotationInChange && rotationPx != 0f && rotationFocusXPx != 0 && rotationFocusYPx != 0)
                    {
                        var activeRotateMatrix = SKMatrix.CreateRotation(rotationPx, rotationFocusXPx, rotationFocusYPx);
                        for (int i = 0; i < addEditZonePointsPx.Length; i++)
                            addEditZonePointsPx[i] = activeRotateMatrix.MapPoint(addEditZonePointsPx[i]);
                    }

                    if (zonePanningInChange && panningFocusXPx != 0 && panningFocusYPx != 0)
                    {
                        for (int i = 0; i < addEditZonePointsPx.Length; i++)
                            addEditZonePointsPx[i].Offset(xOffsetPx, yOffsetPx);
                    }

                    // Zoom is applied around the focus only if the scaled side lengths stay
                    // between 10 and 80 points; otherwise the whole step is discarded.
                    if (zoneScalingInChange && scale != 1f && scaleFocusXPx != 0 && scaleFocusYPx != 0)
                    {
                        var activeScaleMatrix = SKMatrix.CreateScale(scale, scale, scaleFocusXPx, scaleFocusYPx);

                        var lastPointIndex = addEditZonePointsPx.Length - 1;
                        var newPoints = new SKPoint[addEditZonePointsPx.Length];

                        // Scaled points are built starting from the last one so each new point is
                        // compared with the previously scaled point; at canvasScale 1 and zoom
                        // 1.1, a 75-point side becomes 82.5 and is rejected.
                        newPoints[lastPointIndex] = activeScaleMatrix.MapPoint(addEditZonePointsPx[lastPointIndex]);
                        for (int i = 0; i < addEditZonePointsPx.Length - 1; lastPointIndex = i++)
                        {
                            var point1 = newPoints[lastPointIndex];
                            var point2 = activeScaleMatrix.MapPoint(addEditZonePointsPx[i]);
                            var distanceX = point1.X - point2.X;
                            var distanceY = point1.Y - point2.Y;
                            var scaledDistance = MathF.Sqrt(distanceX * distanceX + distanceY * distanceY) / canvasScale;
                            if (scaledDistance < minCmZoneSidePerCanvasAndRobotRelation || scaledDistance > maxCmZoneSidePerCanvasAndRobotRelation)
                            {
                                // Sets the same flag used by the map zoom clamp, so it also stops
                                // the zone following map zoom until scaling begins again.
                                isScaleLimited = true;
                                break;
                            }
                            newPoints[i] = point2;
                        }

                        if (!isScaleLimited)
                        {
                            for (int j = 0; j < addEditZonePointsPx.Length; j++)
                                addEditZonePointsPx[j] = newPoints[j];
                        }
                    }
                }

                zoneNotInChange = zoneCornerIndexInChange.Item2 < 0 && zoneSidePointsIndicesInChange.Item1 < 0 && !zonePanningInChange && !zoneScalingInChange && !zoneRotationInChange;

                // Labels are hidden while the zone is edited and the previous setting is restored
                // after the map is drawn.
                var prevShowZoneLabels = ShowZonesLabels;
                ShowZonesLabels = false;

                if (zoneNotInChange)
                {
                    // With no zone edit in progress, the map receives the gestures; centering is
                    // turned off so pans move the map.
                    DrawMapIfCan(canvas, canvasWidthPx, canvasHeightPx, pxPerDp, backgroundColor, mapBoundsPt, mapPersistentIsoSets, mapPersistentBodyPaint, mapSessionIsoSets, mapSessionBodyPaint, objectPosition, objectPath, objectColor, false, false, scale, scaleFocusXPx, scaleFocusYPx, scalingBegan, panningOffsetXPx, panningOffsetYPx, panningBegan, rotation, rotationFocusXPx, rotationFocusYPx, rotationBegan);
                }
                else
                {
                    // During a zone edit the map is drawn with default arguments: every gesture
                    // counts as begun with no change, which folds pending offsets and leaves the
                    // map where it is.
                    DrawMapIfCan(canvas, canvasWidthPx, canvasHeightPx, pxPerDp, backgroundColor, mapBoundsPt, mapPersistentIsoSets, mapPersistentBodyPaint, mapSessionIsoSets, mapSessionBodyPaint, objectPosition, objectPath, objectColor);
                }

                ShowZonesLabels = prevShowZoneLabels;
                mapMode = false;

                // The polygon follows the map by applying the same per-frame rotation, pan and
                // zoom around the same focus, unless the map's own movement was clamped.
                if (zoneNotInChange)
                {
                    if (!isZoneRotationLimited && rotationPx != 0 && rotationFocusXPx != 0 && rotationFocusYPx != 0)
                    {
                        var activeRotateMatrix = SKMatrix.CreateRotation(rotationPx, rotationFocusXPx, rotationFocusYPx);
                        for (int i = 0; i < addEditZonePointsPx.Length; i++)
                            addEditZonePointsPx[i] = activeRotateMatrix.MapPoint(addEditZonePointsPx[i]);
                    }

                    if (!isZoneOffsetLimited && panningFocusXPx != 0 && panningFocusYPx != 0)
                    {
                        for (int i = 0; i < addEditZonePointsPx.Length; i++)
                            addEditZonePointsPx[i].Offset(xOffsetPx, yOffsetPx);
                    }

                    if (!isScaleLimited && scale != 1f && scaleFocusXPx != 0 && scaleFocusYPx != 0)
                    {
                        var activeScaleMatrix = SKMatrix.CreateScale(scale, scale, scaleFocusXPx, scaleFocusYPx);
                        for (int i = 0; i < addEditZonePointsPx.Length; i++)
                            addEditZonePointsPx[i] = activeScaleMatrix.MapPoint(addEditZonePointsPx[i]);
                    }
                }

                // Stroke, then a fill at alpha 76 of 255, then a dot at each corner and a short
                // handle on each side.
                var path = new SKPath();
                path.AddPoly(addEditZonePointsPx, true);
                canvas.DrawPath(path, new SKPaint { Color = border, Style = SKPaintStyle.Stroke, StrokeWidth = zoneStrokeWidthPx });
                canvas.DrawPath(path, new SKPaint { Color = border.WithAlpha(76), Style = SKPaintStyle.Fill });

                var paint = new SKPaint { Color = border, Style = SKPaintStyle.StrokeAndFill };
                var lastIndex = path.PointCount - 1;
                // Each point is paired with the one before it, starting with the last, so every
                // side gets a handle.
                for (int i = 0; i < path.PointCount; lastIndex = i++)
                {
                    canvas.DrawCircle(path.Points[i], zoneCornerRadiusPx, paint);

                    var point1 = path.Points[lastIndex];
                    var point2 = path.Points[i];

                    var handlePath = CalculateAddEditZoneHandlePath(point1, point2);
                    canvas.DrawPath(handlePath, new SKPaint { Color = border, Style = SKPaintStyle.StrokeAndFill, StrokeWidth = handleHeight, StrokeCap = SKStrokeCap.Butt, PathEffect = SKPathEffect.CreateCorner(handleSkRadius) });
                }

                // Cumulative values are stored for the next frame's delta.
                prevZonePanningOffsetXPx = panningOffsetXPx;
                prevZonePanningOffsetYPx = panningOffsetYPx;
                prevZoneRotation = rotation;

                hasDrawnAddEditZone = true;
            }
        }

        /// <summary>
        /// Returns the total rotation of the normalized and user matrices as an angle in radians in
        /// [-π, π], measured on the vector from the map bounds center to the bounds origin before
        /// and after both matrices. The translation is added to both ends of each vector and
        /// cancels out, so the result depends only on the matrices; a combined 30° rotation gives
        /// about 0.524.
        /// </summary>
        public float? GetNormalizedRotation()
        {
            var mapBoundsAnglePoint = new SKPoint((float)mapBoundsPt.X, (float)mapBoundsPt.Y);

            var mapBoundsCenterPoint = new SKPoint((float)mapBoundsPt.CenterX, (float)mapBoundsPt.CenterY);

            var normalizedMapBoundsAnglePoint = normalizedRotationMatrix.MapPoint(mapBoundsAnglePoint);
            var centerNormalizedMapBoundsCenterPoint = normalizedRotationMatrix.MapPoint(mapBoundsCenterPoint);

            var rotatedMapBoundsAnglePoint = rotationMatrix.MapPoint(normalizedMapBoundsAnglePoint);
            var centerRotatedMapBoundsCenterPoint = rotationMatrix.MapPoint(centerNormalizedMapBoundsCenterPoint);

            mapBoundsAnglePoint.X += translateXPt;
            mapBoundsAnglePoint.Y += translateYPt;
            mapBoundsCenterPoint.X += translateXPt;
            mapBoundsCenterPoint.Y += translateYPt;
            rotatedMapBoundsAnglePoint.X += translateXPt;
            rotatedMapBoundsAnglePoint.Y += translateYPt;
            centerRotatedMapBoundsCenterPoint.X += translateXPt;
            centerRotatedMapBoundsCenterPoint.Y += translateYPt;

            mapBoundsAnglePoint.X -= mapBoundsCenterPoint.X;
            mapBoundsAnglePoint.Y -= mapBoundsCenterPoint.Y;
            rotatedMapBoundsAnglePoint.X -= centerRotatedMapBoundsCenterPoint.X;
            rotatedMapBoundsAnglePoint.Y -= centerRotatedMapBoundsCenterPoint.Y;

            float mapBoundsAngle = MathF.Atan2(mapBoundsAnglePoint.Y, mapBoundsAnglePoint.X);
            float rotatedMapBoundsAngle = MathF.Atan2(rotatedMapBoundsAnglePoint.Y, rotatedMapBoundsAnglePoint.X);

            var rotation = rotatedMapBoundsAngle - mapBoundsAngle;
            // Wraps the difference of two Atan2 results back into range: -3.5 becomes 2.78, 3.5
            // becomes -2.78.
            rotation = rotation switch
            {
                var val when val < -MathF.PI => (MathF.PI * 2) + val,
                var val when val > MathF.PI => -(MathF.PI * 2) + val,
                _ => rotation,
            };
            return rotation;
        }

        #region Private Methods

        /// <summary>
        /// Fills each set's closed polygon with the given paint; sets with a null polygon are
        /// skipped, and nothing is drawn when the list or paint is null.
        /// </summary>
        private void DrawIsoSetsIfCan(SKCanvas canvas, SKPaint mapBodyPaint, List<(List<(float X, float Y)>, List<(float X, float Y)> Set)> mapIsoSets)
        {
            if (mapIsoSets != null && mapBodyPaint != null)
            {
                foreach (var set in mapIsoSets)
                {
                    var containerClosedPolygon = set.Item2;
                    var containerClosedPolyPoints = containerClosedPolygon?.Select(x => new SKPoint(x.X, x.Y))?.ToArray();
                    if (containerClosedPolyPoints != null)
                    {
                        var polygonPath = new SKPath();
                        polygonPath.AddPoly(containerClosedPolyPoints, true);
                        canvas.DrawPath(polygonPath, mapBodyPaint);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a path scaled to fit inside objectWidth × objectHeight points, centered at the
        /// position and rotated by the tuple's third value, used as radians. With
        /// applyRvcStandardRotation the angle becomes π minus that value; with onCircle a shadowed
        /// white circle of objectRadius is drawn underneath.
        /// </summary>
        private void DrawObjectIfCan(SKCanvas canvas, SKPath objectPath, SKColor objectColor, (float X, float Y, float radius)? objectPosition, float objectWidth, float objectHeight, bool onCircle, bool applyRvcStandardRotation)
        {
            if (objectPosition != null && objectPath != null)
            {
                if (onCircle)
                {
                    var imgFilter = SKImageFilter.CreateDropShadow(1f, 1f, 3f, 3f, new SKColor(0, 0, 0, shadowAlpha));
                    canvas.DrawCircle(objectPosition.Value.X, objectPosition.Value.Y, objectRadius, new SKPaint { Style = SKPaintStyle.Fill, Color = SKColors.White, ImageFilter = imgFilter, IsAntialias = true, BlendMode = SKBlendMode.SrcOver });
                }

                canvas.Save();
                objectPath.GetBounds(out SKRect objectBounds);
                canvas.Translate(objectPosition.Value.X, objectPosition.Value.Y);
                // Uniform fit: a 24 × 24 path drawn into 4 × 4 points is scaled by 1/6.
                canvas.Scale(MathF.Min(objectWidth / objectBounds.Width, objectHeight / objectBounds.Height));
                // Moves the path's own center to the origin so it is centered on the position
                // after the translate and scale above.
                canvas.Translate(-objectBounds.MidX, -objectBounds.MidY);
                var angleRad = applyRvcStandardRotation ? MathF.PI - objectPosition.Value.radius : objectPosition.Value.radius;
                if (angleRad != 0)
                {
                    canvas.RotateRadians(angleRad, objectBounds.MidX, objectBounds.MidY);
                }
                // Stroke width only matters if the path is stroked; the style here is fill.
                var objectPaint = new SKPaint { Style = SKPaintStyle.Fill, ColorF = objectColor, StrokeWidth = pxPerDpScaled };
                canvas.DrawPath(objectPath, objectPaint);
                canvas.Restore();
            }
        }

        /// <summary>
        /// Applies one drawing step to every zone that is not marked tapped; nothing is drawn until
        /// a scale pass has set pxPerDpScaled and the session paint exists, because clean zone
        /// colors come from that paint.
        /// </summary>
        private void DrawZonesIfCan(SKCanvas canvas, Action<SKCanvas, DrawerZone> zoneDrawer)
        {
            if (pxPerDpScaled > 0 && mapSessionBodyPaint != null)
            {
                foreach (var drawerZone in drawerZones)
                {
                    if (!drawerZone.IsZoneTapped)
                    {
                        zoneDrawer.Invoke(canvas, drawerZone);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the zone with diagonal stripes: clean zones use the session paint color at alpha
        /// 12, other zones the avoid color and alpha.
        /// </summary>
        private void DrawZoneBackground(SKCanvas canvas, DrawerZone drawerZone)
        {
            var backgroundColor = drawerZone.Zone.ZoneType == ZoneTypes.Clean ? mapSessionBodyPaint.Color.WithAlpha(zoneBackgroundAlpha) : AvoidZoneColor.WithAlpha(AvoidZoneBackgroundAlpha);

            float width = zoneBorderWidthScaled;
            // Stripe spacing is three border widths and each stripe one border width, so at 1.444
            // points per border the stripes repeat every 4.33 points.
            float space = width + zoneBorderWidthScaled * 2.0f;

            // The inverses of both map rotations are applied before the -45° rotation of the
            // stripe lattice, so the stripes keep the same screen angle while the map rotates.
            var rotationMatrix = SKMatrix.CreateRotationDegrees(-45f);
            if (normalizedRotationMatrix.TryInvert(out SKMatrix invertNormalizedRotationMatrix))
                rotationMatrix = Multiply(invertNormalizedRotationMatrix, rotationMatrix);

            if (this.rotationMatrix.TryInvert(out SKMatrix invertRotationMatrix))
                rotationMatrix = Multiply(invertRotationMatrix, rotationMatrix);

            var paint = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = backgroundColor,
                PathEffect = SKPathEffect.Create2DLine(width, Multiply(SKMatrix.CreateScale(space, space), rotationMatrix))
            };

            canvas.DrawPath(drawerZone.Path, paint);
        }

        /// <summary>
        /// Dashed zone outline: dashes 2.5 and gaps 4.5 border widths, colored like the background
        /// but fully opaque.
        /// </summary>
        private void DrawZoneBorder(SKCanvas canvas, DrawerZone drawerZone)
        {
            var borderColor = drawerZone.Zone.ZoneType == ZoneTypes.Clean ? mapSessionBodyPaint.Color : AvoidZoneColor;
            float dashSize = zoneBorderWidthScaled * 2.5f;
            float space = zoneBorderWidthScaled * 4.5f;
            var paint = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = borderColor,
                StrokeWidth = zoneBorderWidthScaled,
                StrokeCap = SKStrokeCap.Square,
                PathEffect = SKPathEffect.CreateDash(new float[] { dashSize, space }, 0)
            };

            canvas.DrawPath(drawerZone.Path, paint);
        }

        /// <summary>
        /// Draws a zone's name in a rounded label at its visual center, preceded for clean zones by
        /// a cleaning mode icon. Because labels are drawn after the rotation is removed, the center
        /// is mapped through both rotation matrices here and stored on the drawer zone for the
        /// drawing helpers.
        /// </summary>
        private void DrawZoneLabel(SKCanvas canvas, DrawerZone drawerZone)
        {
            if (ShowZonesLabels && !string.IsNullOrWhiteSpace(drawerZone.Zone.Name))
            {
                string name = drawerZone.Zone.Name.Trim();

                var normalizedPoint = normalizedRotationMatrix.MapPoint(drawerZone.XCenter, drawerZone.YCenter);
                var rotatedPoint = rotationMatrix.MapPoint(normalizedPoint);

                drawerZone.XCenterRotated = rotatedPoint.X;
                drawerZone.YCenterRotated = rotatedPoint.Y;

                // Clean zones use the text color on white; other zones white text on the avoid
                // color.
                var (mainColor, secondColor) = drawerZone.Zone.ZoneType == ZoneTypes.Clean ? (TypeFaceColor, SKColors.White) : (SKColors.White, AvoidZoneColor);

                //Cleaning mode sizes
                float modeIconSize = 0;
                float modeIconSpace = 0;
                float modeIconSizeWithMargin = 0;
                float modeIconSizeScaled = 0;
                float modeIconSpaceScaled = 0;
                float modeIconSizeWithMarginScaled = 0;
                SKPath modePath = null;
                if (drawerZone.Zone.ZoneType == ZoneTypes.Clean)
                {
                    modePath = ResolveModeIconPath(drawerZone.Zone);

                    // Icon is 14 dp with 4.5 dp spacing; the pixel width widens the measured label
                    // and the point width offsets text and icon on the scaled canvas.
                    modeIconSize = 14f * pxPerDp;
                    modeIconSpace = 4.5f * pxPerDp;
                    modeIconSizeWithMargin = modeIconSize + modeIconSpace;
                    modeIconSizeScaled = modeIconSize / canvasScale;
                    modeIconSpaceScaled = modeIconSpace / canvasScale;
                    modeIconSizeWithMarginScaled = modeIconSizeScaled + modeIconSpaceScaled;
                }

                // The custom typeface is used only when it has glyphs for the whole name;
                // otherwise the RichTextKit path draws it.
                var textBounds = TypeFace?.ContainsGlyphs(name) ?? false
                    ? DrawZoneLableCustomTypeface(canvas, zoneTextSize, (mainColor, secondColor), name, drawerZone, modeIconSizeWithMargin, modeIconSizeWithMarginScaled)
                    : DrawZoneLableFallbackTypeface(canvas, zoneTextSize, (mainColor, secondColor), name, drawerZone, modeIconSizeWithMargin, modeIconSizeWithMarginScaled);
                if (drawerZone.Zone.ZoneType == ZoneTypes.Clean)
                {
                    // The icon is centered one half icon width inside the label's left text edge;
                    // textBounds.Item1 is half the content width, icon included.
                    DrawObjectIfCan(canvas, modePath, mainColor, (drawerZone.XCenterRotated - textBounds.Item1 + modeIconSizeScaled / 2, drawerZone.YCenterRotated, 0f), modeIconSizeScaled, modeIconSizeScaled, onCircle: false, applyRvcStandardRotation: false);
                }
            }
        }

        /// <summary>
        /// Picks the icon for a zone's power mode: missing modes default to 2 with power levels and
        /// 1 without, and without power levels the value is shifted by 10 into a second range of
        /// icon types. A missing entry falls back to Smart or EcoOn; a zone with no mode and no
        /// power levels resolves to icon type 11.
        /// </summary>
        private SKPath ResolveModeIconPath(Zone zone)
        {
            var mode = zone.PowerMode ?? (HasRobotPowerLevels ? 2 : 1);

            var resultedModeLevel = HasRobotPowerLevels ? mode : mode + 10;
            var resultedModeIconType = (RobotCleaningModeIconType)resultedModeLevel;

            if (!RobotModeIconPaths.ContainsKey(resultedModeIconType))
                return HasRobotPowerLevels ? RobotModeIconPaths[RobotCleaningModeIconType.Smart] : RobotModeIconPaths[RobotCleaningModeIconType.EcoOn];

            return RobotModeIconPaths[resultedModeIconType];
        }

        /// <summary>
        /// Measures with the pixel text size, then draws on the scaled canvas with the size divided
        /// by canvasScale. The text is centered horizontally, moved right by half the icon width,
        /// and its baseline sits 3 dp below the label center.
        /// </summary>
        private (float, float, float, float, float, float) DrawZoneLableCustomTypeface(SKCanvas canvas, float textSize, (SKColor, SKColor) mainColors, string zoneName, DrawerZone drawerZone, float cleaningModeIconSizeWithMarginPx, float cleaningModeIconSizeWithMarginPt)
        {
            //Text sizes
            (float w, float h) = (0f, 0f);

            var paint = new SKPaint
            {
                TextSize = textSize,
                IsAntialias = true,
                Color = mainColors.Item1,
                TextAlign = SKTextAlign.Center,
                IsLinearText = true,
                Typeface = TypeFace,
            };

            // Measured sizes are cached by zone Id, so each zone is measured once per zone-list
            // rebuild.
            if (!zoneLabelTextBounds.ContainsKey(drawerZone.Zone.Id))
            {
                var rect = new SKRect();
                paint.MeasureText(zoneName, ref rect);
                w = rect.Width + cleaningModeIconSizeWithMarginPx;
                h = rect.Height;
                zoneLabelTextBounds[drawerZone.Zone.Id] = (w, h);
            }
            else
            {
                (w, h) = zoneLabelTextBounds[drawerZone.Zone.Id];
            }

            // The 3 passed here adds to the 3 dp base vertical padding, giving 6 dp.
            var labelSizes = CalculateLabelSizes((w, h), 3f);

            textSize = textSize / canvasScale;
            paint.TextSize = textSize;

            DrawZoneLabelRect(canvas, drawerZone, labelSizes, mainColors, textSize);

            canvas.DrawText(zoneName, drawerZone.XCenterRotated + cleaningModeIconSizeWithMarginPt / 2, drawerZone.YCenterRotated + labelSizes.Item4 / 2, paint);

            return labelSizes;
        }

        /// <summary>
        /// Same label layout with RichTextKit, which paints from the top-left corner: x starts at
        /// the left text edge plus the icon width with margin, y at the center minus half the text
        /// height.
        /// </summary>
        private (float, float, float, float, float, float) DrawZoneLableFallbackTypeface(SKCanvas canvas, float textSize, (SKColor, SKColor) mainColors, string zoneName, DrawerZone drawerZone, float cleaningModeIconWidthWithMarginPx, float cleaningModeIconWidthWithMarginPt)
        {
            //Text sizes
            (float w, float h) = (0f, 0f);
            if (!zoneLabelTextBounds.ContainsKey(drawerZone.Zone.Id))
            {
                // Measurement uses the pixel font size and the same bold setting as the drawing
                // below so the cached size matches the painted text.
                var richString = TypeFaceBold
                    ? new RichString().Bold(true)
                    : new RichString();
                richString = richString.FontSize(textSize);
                richString = richString.Add(zoneName);

                w = richString.MeasuredWidth + cleaningModeIconWidthWithMarginPx;
                h = richString.MeasuredHeight;

                zoneLabelTextBounds[drawerZone.Zone.Id] = (w, h);
            }
            else
            {
                (w, h) = zoneLabelTextBounds[drawerZone.Zone.Id];
            }

            // RichTextKit adds only 1 dp to the 3 dp base vertical padding.
            var labelSizes = CalculateLabelSizes((w, h), 1f);

            textSize = textSize / canvasScale;

            DrawZoneLabelRect(canvas, drawerZone, labelSizes, mainColors, textSize);

            var rs = TypeFaceBold
                    ? new RichString().Bold(true)
                    : new RichString();
            rs = rs.FontSize(textSize).TextColor(mainColors.Item1).Add(zoneName);

            rs.Paint(canvas, new SKPoint(drawerZone.XCenterRotated - labelSizes.Item1 + cleaningModeIconWidthWithMarginPt, drawerZone.YCenterRotated - labelSizes.Item2));

            return labelSizes;
        }

        /// <summary>
        /// Draws the label background centered on the rotated zone center with half extents Item5 ×
        /// Item6, a corner radius equal to the scaled text size, and a soft shadow shifted 2 dp up
        /// with 10 dp blur.
        /// </summary>
        private void DrawZoneLabelRect(SKCanvas canvas, DrawerZone drawerZone, (float, float, float, float, float, float) labelSizes, (SKColor, SKColor) mainColors, float textSize)
        {
            var imgShadowOffset = (pxPerDpScaled * 2f);
            var imgShadowSpread = (pxPerDpScaled * 10f);
            var imgShadow = SKImageFilter.CreateDropShadow(0, -imgShadowOffset, imgShadowSpread, imgShadowSpread, new SKColor(0, 0, 0, shadowAlpha));

            var labelRect = new SKRect(drawerZone.XCenterRotated - labelSizes.Item5, drawerZone.YCenterRotated - labelSizes.Item6, drawerZone.XCenterRotated + labelSizes.Item5, drawerZone.YCenterRotated + labelSizes.Item6);
            canvas.DrawRoundRect(new SKRoundRect(labelRect, textSize), new SKPaint { Style = SKPaintStyle.Fill, Color = mainColors.Item2, ImageFilter = imgShadow });
        }

        #endregion Private Methods

        #region Cache

        /// <summary>
        /// With resetSession false only the callers' own limit flags and previous values are reset;
        /// the chosen handle and whole-zone gestures carry on.
        /// </summary>
        private void SetAddEditZoneSessionChangeVariables(bool resetSession)
        {
            if (resetSession)
            {
                zoneCornerIndexInChange = (-1, -1, -1, -1, -1);
                zoneSidePointsIndicesInChange = (-1, -1, -1, -1);
                zonePanningInChange = false;
                zoneScalingInChange = false;
                zoneRotationInChange = false;
                zoneNotInChange = false;
            }
        }

        /// <summary>
        /// Clears the scale limit so a new scaling gesture may move the map and zone again.
        /// </summary>
        private void SetAddEditZoneSessionScalingVariables(bool resetSession)
        {
            SetAddEditZoneSessionChangeVariables(resetSession);
            isScaleLimited = false;
        }

        /// <summary>
        /// Previous pan values go to zero because the new session's cumulative offsets restart from
        /// zero.
        /// </summary>
        private void SetAddEditZoneSessionPanningVariables(bool resetSession)
        {
            SetAddEditZoneSessionChangeVariables(resetSession);
            prevZonePanningOffsetXPx = 0f;
            prevZonePanningOffsetYPx = 0f;
            isZoneOffsetLimited = false;
        }

        private void SetAddEditZoneSessionRotationVariables(bool resetSession)
        {
            SetAddEditZoneSessionChangeVariables(resetSession);
            prevZoneRotation = 0;
            isZoneRotationLimited = false;
        }

        private void SetAddEditZoneAllSessionVariables(bool resetSession)
        {
            SetAddEditZoneSessionScalingVariables(resetSession);
            SetAddEditZoneSessionPanningVariables(resetSession);
            SetAddEditZoneSessionRotationVariables(resetSession);
        }

        /// <summary>
        /// Folds the session scale offset into the accumulated offset and records the zoom that
        /// later ratios are measured from.
        /// </summary>
        private void CacheScaling()
        {
            accScaleOffsetXPt += scaleOffsetXPt;
            scaleOffsetXPt = 0f;
            accScaleOffsetYPt += scaleOffsetYPt;
            scaleOffsetYPt = 0f;
            cachedScale = scale;
        }

        /// <summary>
        /// The Full variants also clear isRotationLimited, so a clamped rotation resumes once any
        /// gesture begins.
        /// </summary>
        private void CacheScalingFull()
        {
            CacheScaling();
            isRotationLimited = false;
        }

        /// <summary>
        /// Folds the session pan offset into the accumulated offset; from then on the cumulative
        /// pan starts from zero.
        /// </summary>
        private void CachePanning()
        {
            accPanningOffsetXPt += panningOffsetXPt;
            panningOffsetXPt = 0f;
            accPanningOffsetYPt += panningOffsetYPt;
            panningOffsetYPt = 0f;
        }

        private void CachePanningFull()
        {
            CachePanning();
            isRotationLimited = false;
        }

        /// <summary>
        /// Keeps the current rotation as the base for the next session's rotation.
        /// </summary>
        private void CacheRotation()
        {
            cachedRotationMatrix = rotationMatrix;
        }

        private void CacheRotationFull()
        {
            CacheRotation();
            isRotationLimited = false;
        }

        /// <summary>
        /// Folds all three gestures at once, used after the first draw and whenever all gestures
        /// begin together.
        /// </summary>
        private void CacheAllGestures()
        {
            CacheScaling();
            CachePanning();
            CacheRotation();
            isRotationLimited = false;
        }

        #endregion Cache

        #region Set

        /// <summary>
        /// Rebuilds cached zone paths when flagged or when the zone count differs, then resolves a
        /// pending tap to a zone. Zones are ordered by ZoneType, so later types are drawn on top
        /// and searched first for taps.
        /// </summary>
        private void SetDrawerZones()
        {
            SetZoneDefaultValues();

            if (ZonesNeedUpdate || drawerZones.Count != Zones.Count)
            {
                drawerZones = new List<DrawerZone>();
                zoneLabelTextBounds = new Dictionary<string, (float, float)>();
                foreach (var zone in Zones.OrderBy(x => x?.ZoneType))
                {
                    // Vertices become points as (Y / 0.1, X / 0.1); null vertices are dropped, and
                    // zones without vertices get no drawer zone.
                    var drawerZonePointsPt = zone?.Vertices?.Where(x => x != null)?.Select(x => new SKPoint(x.Y / cellSquareCM, x.X / cellSquareCM))?.ToList();
                    if (drawerZonePointsPt != null)
                    {
                        if (drawerZonePointsPt.Any())
                        {
                            var drawerZonePointsPtAr = drawerZonePointsPt.ToArray();
                            var zonePath = new SKPath();
                            zonePath.AddPoly(drawerZonePointsPtAr, true);

                            // The label center is whichever of the centroid and bounding-box
                            // center lies deeper inside the polygon.
                            var center = CalculateVisualPolygonCenter(drawerZonePointsPtAr);

                            drawerZones.Add(new DrawerZone { Zone = zone, Path = zonePath, XCenter = center.X, YCenter = center.Y });
                        }
                    }
                }
                ZonesNeedUpdate = false;
            }

            if (TapFocus.HasValue && drawerZones.Count > 0)
            {
                // Clearing TappedZone unmarks every zone before the new tap is resolved.
                TappedZone = null;
                // The tap in pixels goes through the inverse of the draw chain: divide by
                // canvasScale, subtract translation, undo user rotation, then normalized rotation.
                var tapFocus = new SKPoint((float)TapFocus.Value.X / canvasScale - translateXPt, (float)TapFocus.Value.Y / canvasScale - translateYPt);
                if (rotationMatrix.TryInvert(out SKMatrix invertRotationMatrix))
                    tapFocus = invertRotationMatrix.MapPoint(tapFocus);

                if (normalizedRotationMatrix.TryInvert(out SKMatrix invertNormalizedRotationMatrix))
                    tapFocus = invertNormalizedRotationMatrix.MapPoint(tapFocus);

                var tapFocusX = tapFocus.X;
                var tapFocusY = tapFocus.Y;

                // Searches topmost first; clearing TapFocus on the first hit makes the HasValue
                // check fail for all lower zones, so only one zone is marked.
                for (int endI = drawerZones.Count - 1; endI >= 0; endI--)
                {
                    var drawerZone = drawerZones[endI];
                    if (TapFocus.HasValue && drawerZone.Path.Contains(tapFocusX, tapFocusY))
                    {
                        drawerZone.IsZoneTapped = true;
                        TappedZone = drawerZone.Zone;
                        TapFocus = null;
                    }
                    else
                    {
                        drawerZone.IsZoneTapped = false;
                    }
                }

                // Without a direct hit, a circle of 24 dp around the tap is intersected with each
                // zone; with pxPerDp 3 and canvasScale 2 the radius is 36 points.
                if (TapFocus.HasValue)
                {
                    var tapCircleRadiusPt = pxPerDp * 24 / canvasScale;

                    var tapCirclePath = new SKPath();
                    tapCirclePath.AddCircle(tapFocusX, tapFocusY, tapCircleRadiusPt);

                    for (int endI = drawerZones.Count - 1; endI >= 0; endI--)
                    {
                        var drawerZone = drawerZones[endI];
                        drawerZone.TapFocusX = tapFocusX;
                        drawerZone.TapFocusY = tapFocusY;
                        drawerZone.TapIntersectionPath = drawerZone.Path.Op(tapCirclePath, SKPathOp.Intersect);
                    }

                    // Min over nullable distances is null when no zone intersects the circle; then
                    // no zone equals it, nothing is selected and TapFocus stays set, so the search
                    // repeats on the next draw.
                    var minSquaredDistance = drawerZones.Where(x => x.TapIntersectionPath?.PointCount > 0).Min(x => x?.TapFocusToTapIntersectionMidSquaredDistance);

                    // The zone whose intersection bounds center is closest to the tap wins; on
                    // equal distances the first zone in drawing order wins.
                    var tappedDrawerZone = drawerZones.FirstOrDefault(x => x.TapFocusToTapIntersectionMidSquaredDistance == minSquaredDistance);

                    if (tappedDrawerZone != null)
                    {
                        tappedDrawerZone.IsZoneTapped = true;
                        TappedZone = tappedDrawerZone.Zone;
                        TapFocus = null;
                    }
                }
            }
        }

        private void SetZoneDefaultValues()
        {
            if (zoneTextSize == 0)
            {
                zoneTextSize = pxPerDp * 12;
            }
        }

        /// <summary>
        /// Runs once; with pxPerDp 3 the fingertip radius is 78 px, corner hit radius 102 px,
        /// stroke 6 px, handle 72 × 18 px and the default square side on a 1080 px canvas 360 px.
        /// </summary>
        private void SetAddZoneDefaultValues()
        {
            if (fingerTipRadiusPx == 0f)
            {
                fingerTipRadiusPx = pxPerDp * (22f + 4f);   //Default tip radius + cursor radius
                zoneCornerRadiusPx = pxPerDp * 8;
                zoneCornerRadiusWithFingerPx = zoneCornerRadiusPx + fingerTipRadiusPx;
                zoneStrokeWidthPx = pxPerDp * 2;

                handleWidthHalf = pxPerDp * 24 / 2;
                handleHeight = pxPerDp * 6;
                handleHeightHalfWithFinger = handleHeight / 2 + fingerTipRadiusPx;
                handleSkRadius = pxPerDp * 4 / 2;

                zoneDefCenterXPx = canvasWidthPx / 2f;
                zoneDefCenterYPx = canvasHeightPx / 2f;
                zoneDefHalfSizePx = canvasWidthPx / 6f;
                zoneDefLeftPx = zoneDefCenterXPx - zoneDefHalfSizePx;
                zoneDefTopPx = zoneDefCenterYPx - zoneDefHalfSizePx;
                zoneDefRightPx = zoneDefCenterXPx + zoneDefHalfSizePx;
                zoneDefBottomPx = zoneDefCenterYPx + zoneDefHalfSizePx;
            }
        }

        /// <summary>
        /// Builds the edit polygon from the current transform, so it needs canvasScale and
        /// translation from a preceding map draw.
        /// </summary>
        private void SetAddEditZoneValues()
        {
            addEditZonePointsPx = new SKPoint[4];

            if (TappedZone == null)
            {
                var left = zoneDefLeftPx;
                var top = zoneDefTopPx;
                // Right and bottom are clamped so the side stays between 10 and 80 points: at
                // canvasScale 3 a 360 px default becomes 240 px.
                var right = CalculateStandardZonePxLimit(zoneDefRightPx, zoneDefLeftPx, false);
                var bottom = CalculateStandardZonePxLimit(zoneDefBottomPx, zoneDefTopPx, false);

                // Re-centers the clamped square: center 540, left 360 and width 240 give a shift
                // of 60, so the square spans 420 to 660.
                float horizontalDeviationTranslate = zoneDefCenterXPx - left - ((right - left) / 2);
                float verticalDeviationTranslate = zoneDefCenterYPx - top - ((bottom - top) / 2);

                left += horizontalDeviationTranslate;
                top += verticalDeviationTranslate;
                right += horizontalDeviationTranslate;
                bottom += verticalDeviationTranslate;

                // Corners in order bottom-left, bottom-right, top-right, top-left.
                addEditZonePointsPx = new SKPoint[4] { new SKPoint(left, bottom), new SKPoint(right, bottom), new SKPoint(right, top), new SKPoint(left, top) };
            }
            else
            {
                // Only a tapped zone with more than two vertices is loaded.
                if (TappedZone?.Vertices?.Count > 2)
                {
                    addEditZonePointsPx = new SKPoint[TappedZone.Vertices.Count];
                    for (int i = 0; i < TappedZone.Vertices.Count; i++)
                    {
                        var vertex = TappedZone.Vertices[i];

                        var vertexPoint = new SKPoint(vertex.Y / cellSquareCM, vertex.X / cellSquareCM);

                        // The forward chain used when drawing: normalized rotation, user rotation,
                        // translation, then scale to pixels.
                        vertexPoint = normalizedRotationMatrix.MapPoint(vertexPoint);
                        vertexPoint = rotationMatrix.MapPoint(vertexPoint);
                        vertexPoint.X += translateXPt;
                        vertexPoint.Y += translateYPt;
                        vertexPoint.X *= canvasScale;
                        vertexPoint.Y *= canvasScale;

                        addEditZonePointsPx[i] = vertexPoint;
                    }
                }
            }
        }

        /// <summary>
        /// Computes the bounds used to fit and place the map. With a nonzero normalized rotation
        /// and something to draw, all list points of both polygon sets and the object's square
        /// corners (or the bounds center four times when there is no object) are rotated, and their
        /// bounding box becomes the normalized bounds.
        /// </summary>
        private void CalculateNormalization()
        {
            if (NormalizedRotation != null && NormalizedRotation != 0 && ((mapPersistentIsoSets?.Count > 0) || (mapSessionIsoSets?.Count > 0) || objectPosition != null))
            {
                // The matrix is rebuilt only in this branch, around the original bounds center.
                normalizedRotationMatrix = SKMatrix.CreateRotation((float)NormalizedRotation, (float)mapBoundsPt.CenterX, (float)mapBoundsPt.CenterY);

                var perReferenceIsoPoints = mapPersistentIsoSets?.SelectMany(x => x.Item1)?.Select(x => (x.Item1, x.Item2))?.ToList() ?? new List<(float, float)>();

                var perModifiableIsoPoints = mapSessionIsoSets?.SelectMany(x => x.Item1)?.Select(x => (x.Item1, x.Item2))?.ToList() ?? new List<(float, float)>();

                ((float, float), (float, float), (float, float), (float, float)) objectPoints = (((float)mapBoundsPt.CenterX, (float)mapBoundsPt.CenterY), ((float)mapBoundsPt.CenterX, (float)mapBoundsPt.CenterY), ((float)mapBoundsPt.CenterX, (float)mapBoundsPt.CenterY), ((float)mapBoundsPt.CenterX, (float)mapBoundsPt.CenterY));

                if (objectPosition != null)
                {
                    objectPoints = (
                        (objectPosition.Value.X - objectSquare, objectPosition.Value.Y - objectSquare),
                        (objectPosition.Value.X + objectSquare, objectPosition.Value.Y - objectSquare),
                        (objectPosition.Value.X - objectSquare, objectPosition.Value.Y + objectSquare),
                        (objectPosition.Value.X + objectSquare, objectPosition.Value.Y + objectSquare)
                        );
                }

                var allNormalizedIsoPoints = perReferenceIsoPoints.Concat(perModifiableIsoPoints).Append(objectPoints.Item1).Append(objectPoints.Item2).Append(objectPoints.Item3).Append(objectPoints.Item4)
                    .Select(x => { var normalizedIsoPoint = normalizedRotationMatrix.MapPoint(x.Item1, x.Item2); return (normalizedIsoPoint.X, normalizedIsoPoint.Y); }).ToArray();

                float minX = float.MaxValue;
                float maxX = float.MinValue;
                float minY = float.MaxValue;
                float maxY = float.MinValue;

                foreach (var (X, Y) in allNormalizedIsoPoints)
                {
                    if (minX > X) minX = X;
                    if (maxX < X) maxX = X;
                    if (minY > Y) minY = Y;
                    if (maxY < Y) maxY = Y;
                }

                normalizedMapBoundsXPt = minX;
                normalizedMapBoundsYPt = minY;
                normalizedMapBoundsWidthPt = maxX - minX;
                normalizedMapBoundsHeightPt = maxY - minY;
                normalizedMapBoundsCenterXPt = minX + normalizedMapBoundsWidthPt / 2;
                normalizedMapBoundsCenterYPt = minY + normalizedMapBoundsHeightPt / 2;
            }
            else
            {
                // Without normalized rotation the original bounds are used as they are.
                normalizedMapBoundsXPt = mapBoundsPt.X;
                normalizedMapBoundsYPt = mapBoundsPt.Y;
                normalizedMapBoundsWidthPt = mapBoundsPt.Width;
                normalizedMapBoundsHeightPt = mapBoundsPt.Height;
                normalizedMapBoundsCenterXPt = mapBoundsPt.CenterX;
                normalizedMapBoundsCenterYPt = mapBoundsPt.CenterY;
            }
        }

        /// <summary>
        /// Shifts the view by the zoom change since scaling began, scaled by the focus position:
        /// cachedScale 2, scale 2.4, canvasScale 3 and focus x 600 px give (1 - 1.2) / 3 × 600 =
        /// -40 points. With gestures enabled the shift is clamped against this session's pan
        /// offset.
        /// </summary>
        private (float X, float Y) CalculateScaleOffsetPt(float scaleFocusXPx, float scaleFocusYPx)
        {
            var scaleOffsetXPt = (1 - scale / cachedScale) / canvasScale * scaleFocusXPx;
            var scaleOffsetYPt = (1 - scale / cachedScale) / canvasScale * scaleFocusYPx;
            if (GesturesEnabled)
            {
                (scaleOffsetXPt, scaleOffsetYPt) = CalculateOffsetLimit(scaleOffsetXPt, scaleOffsetYPt, panningOffsetXPt, panningOffsetYPt);
            }
            return (scaleOffsetXPt, scaleOffsetYPt);
        }

        /// <summary>
        /// With centering, the offset puts the bounds center at the canvas center: a 360-point
        /// canvas and 200-point bounds width give 180 - 100 = 80. Otherwise the pixel offset is
        /// converted to points and, with gestures enabled, clamped against this session's scale
        /// offset.
        /// </summary>
        private (float X, float Y) CalculatePanningOffsetPt(float panningOffsetXPx, float panningOffsetYPx)
        {
            var tmpPanningOffsetXPt = (centerX ?? false) == true ? canvasWidthPt / 2 - normalizedMapBoundsCenterXPt + normalizedMapBoundsXPt : panningOffsetXPx / canvasScale;
            var tmpPanningOffsetYPt = (centerY ?? false) == true ? canvasHeightPt / 2 - normalizedMapBoundsCenterYPt + normalizedMapBoundsYPt : panningOffsetYPx / canvasScale;
            if (GesturesEnabled && (centerX ?? false) != true && (centerY ?? false) != true)
            {
                (tmpPanningOffsetXPt, tmpPanningOffsetYPt) = CalculateOffsetLimit(tmpPanningOffsetXPt, tmpPanningOffsetYPt, scaleOffsetXPt, scaleOffsetYPt);
            }
            return (tmpPanningOffsetXPt, tmpPanningOffsetYPt);
        }

        /// <summary>
        /// Clamps a proposed offset so the persistent map's extent, after both rotations and the
        /// base translation, still reaches the horizontal and vertical canvas center lines; without
        /// persistent sets or with a zero offset it is returned unchanged.
        /// </summary>
        private (float, float) CalculateOffsetLimit(float offsetXPt, float offsetYPt, float notCachedOffsetXPt, float notCachedOffsetYPt)
        {
            if ((offsetXPt != 0f || offsetYPt != 0) && mapPersistentIsoSets?.Count > 0)
            {
                var normalizedPoints = mapPersistentIsoSets.SelectMany(x => x.Item1).Select(x => (x.Item1, x.Item2)).ToArray();

                for (int i = 0; i < normalizedPoints.Length; i++)
                {
                    var normalizedPoint = normalizedRotationMatrix.MapPoint(normalizedPoints[i].Item1, normalizedPoints[i].Item2);
                    var transformedPoint = rotationMatrix.MapPoint(normalizedPoint);
                    normalizedPoints[i] = (transformedPoint.X, transformedPoint.Y);
                }

                for (int i = 0; i < normalizedPoints.Length; i++)
                    normalizedPoints[i] = (normalizedPoints[i].Item1 + sessionsTranslateXPt, normalizedPoints[i].Item2 + sessionsTranslateYPt);

                float minX = float.MaxValue;
                float maxX = float.MinValue;
                float minY = float.MaxValue;
                float maxY = float.MinValue;

                for (int i = 0; i < normalizedPoints.Length; i++)
                {
                    (float X, float Y) = normalizedPoints[i];
                    if (minX > X) minX = X;
                    if (maxX < X) maxX = X;
                    if (minY > Y) minY = Y;
                    if (maxY < Y) maxY = Y;
                }

                CalculateLimitedOffset(ref offsetXPt, notCachedOffsetXPt, canvasWidthPt / 2, minX, maxX);
                CalculateLimitedOffset(ref offsetYPt, notCachedOffsetYPt, canvasHeightPt / 2, minY, maxY);
            }
            return (offsetXPt, offsetYPt);
        }

        /// <summary>
        /// Limits a rotation so the persistent map, rotated around the focus, still reaches the
        /// canvas center lines. Points are rotated by both the cached and the composed rotation;
        /// only the first edge found past the center is corrected, using the point's position
        /// before this rotation.
        /// </summary>
        private float CalculateRotationLimit(float rotation, float rotationFocusXPt, float rotationFocusYPt, float trueRotationFocusXPt, float trueRotationFocusYPt)
        {
            if (rotation != 0f && mapPersistentIsoSets?.Count > 0)
            {
                var normalizedPoints = mapPersistentIsoSets.SelectMany(x => x.Item1).Select(x => new SKPoint(x.X, x.Y)).ToArray();

                // With no list points there is nothing to limit.
                if (normalizedPoints.Length == 0)
                    return rotation;

                for (int i = 0; i < normalizedPoints.Length; i++)
                    normalizedPoints[i] = normalizedRotationMatrix.MapPoint(normalizedPoints[i]);

                var pointsTuples = normalizedPoints.Select(x => (new SKPoint(x.X, x.Y), new SKPoint(x.X, x.Y))).ToArray();

                var composedRotationMatrix = Multiply(SKMatrix.CreateRotation(rotation, trueRotationFocusXPt, trueRotationFocusYPt), cachedRotationMatrix);

                for (int i = 0; i < pointsTuples.Length; i++)
                {
                    pointsTuples[i].Item1 = cachedRotationMatrix.MapPoint(pointsTuples[i].Item1);
                    pointsTuples[i].Item2 = composedRotationMatrix.MapPoint(pointsTuples[i].Item2);
                    pointsTuples[i].Item1 = new SKPoint(pointsTuples[i].Item1.X + translateXPt, pointsTuples[i].Item1.Y + translateYPt);
                    pointsTuples[i].Item2 = new SKPoint(pointsTuples[i].Item2.X + translateXPt, pointsTuples[i].Item2.Y + translateYPt);
                }

                float leftPt = float.MaxValue;
                float rightPt = float.MinValue;
                float topPt = float.MaxValue;
                float bottomPt = float.MinValue;

                for (int i = 0; i < pointsTuples.Length; i++)
                {
                    var pointsTuple = pointsTuples[i];
                    var end = pointsTuple.Item2;

                    if (leftPt > end.X) leftPt = end.X;
                    if (rightPt < end.X) rightPt = end.X;
                    if (topPt > end.Y) topPt = end.Y;
                    if (bottomPt < end.Y) bottomPt = end.Y;
                }

                // The first point lying on each extreme edge after rotation.
                var leftPoint = pointsTuples.First(x => x.Item2.X == leftPt);
                var rightPoint = pointsTuples.First(x => x.Item2.X == rightPt);
                var topPoint = pointsTuples.First(x => x.Item2.Y == topPt);
                var bottomPoint = pointsTuples.First(x => x.Item2.Y == bottomPt);

                var canvasWidthCenterPt = canvasWidthPt / 2;
                var canvasHeightCenterPt = canvasHeightPt / 2;

                // The left edge past the center means the map moved entirely right of the center
                // line; the other branches check right, top and bottom.
                if (leftPoint.Item2.X > canvasWidthCenterPt)
                {
                    CalculateLimitedRotation(leftPoint, canvasWidthCenterPt, rotationFocusXPt, rotationFocusYPt, rotationFocusXPt, 1, ref rotation, (limit1, limit2) => MathF.Atan2(limit2, limit1));
                }
                else if (rightPoint.Item2.X < canvasWidthCenterPt)
                {
                    CalculateLimitedRotation(rightPoint, canvasWidthCenterPt, rotationFocusXPt, rotationFocusYPt, rotationFocusXPt, -1, ref rotation, (limit1, limit2) => MathF.Atan2(limit2, limit1));
                }
                else if (topPoint.Item2.Y > canvasHeightCenterPt)
                {
                    CalculateLimitedRotation(topPoint, canvasHeightCenterPt, rotationFocusXPt, rotationFocusYPt, rotationFocusYPt, 1, ref rotation, (limit1, limit2) => MathF.Atan2(limit1, limit2));
                }
                else if (bottomPoint.Item2.Y < canvasHeightCenterPt)
                {
                    CalculateLimitedRotation(bottomPoint, canvasHeightCenterPt, rotationFocusXPt, rotationFocusYPt, rotationFocusYPt, -1, ref rotation, (limit1, limit2) => MathF.Atan2(limit1, limit2));
                }
            }
            return rotation;
        }

        /// <summary>
        /// Adds the other session offset, shifts the map extent by it, and if the extent no longer
        /// straddles the limit moves the offset back by the overshoot. Example: limit 180, extent
        /// 150..400 and offset 50 give a minimum of 200, so the offset becomes 50 - 20 = 30. Any
        /// clamp also sets the rotation and zone limit flags.
        /// </summary>
        private void CalculateLimitedOffset(ref float offsetPt, float notCachedOffsetPt, float limitPt, float minPt, float maxPt)
        {
            float realOffsetPt = offsetPt + notCachedOffsetPt;
            minPt = minPt + realOffsetPt;
            maxPt = maxPt + realOffsetPt;
            if (minPt > limitPt)
            {
                isRotationLimited = true;
                isZoneRotationLimited = true;
                isZoneOffsetLimited = true;
                offsetPt = offsetPt - (minPt - limitPt);
            }
            else if (maxPt < limitPt)
            {
                isRotationLimited = true;
                isZoneRotationLimited = true;
                isZoneOffsetLimited = true;
                offsetPt = offsetPt - (maxPt - limitPt);
            }
        }

        /// <summary>
        /// Replaces the rotation with the angle that brings the point onto the limit line: the
        /// point circles the focus at its distance r, the crossing with the line at distance xL
        /// from the focus has other coordinate ±√(r² - xL²), and the new magnitude is the angle
        /// between the point's start direction and that crossing, keeping the original sign. Sets
        /// both rotation limit flags.
        /// </summary>
        private void CalculateLimitedRotation((SKPoint, SKPoint) point, float limit, float rotationFocusXPt, float rotationFocusYPt, float rotationFocusPt, sbyte sideSign, ref float rotation, Func<float, float, float> limitPointAngleFunc)
        {
            isRotationLimited = true;
            isZoneRotationLimited = true;
            var invertedY = point.Item1.X - rotationFocusXPt;
            var invertedX = point.Item1.Y - rotationFocusYPt;
            var offsetFocusAngle = MathF.Atan2(-invertedX, invertedY);
            var xL = limit - rotationFocusPt;
            var yL = invertedY * invertedY + invertedX * invertedX - xL * xL;
            // Abs keeps the square root defined when the circle does not reach the line.
            var yLimit = sideSign * MathF.Sign(rotation) * MathF.Sqrt(MathF.Abs(yL));
            var limitPointAngle = limitPointAngleFunc(xL, yLimit);
            rotation = MathF.Abs(offsetFocusAngle - limitPointAngle * MathF.Sign(offsetFocusAngle) * MathF.Sign(limitPointAngle)) * MathF.Sign(rotation);
        }

        /// <summary>
        /// Returns half text width and height in points, padding 14.5 dp wide and (3 + the given
        /// value) dp high, and the resulting half extents. Example: pxPerDp 3, canvasScale 3, text
        /// 90 × 30 px, value 3: 15, 5, 14.5, 6, 29.5, 11.
        /// </summary>
        private (float, float, float, float, float, float) CalculateLabelSizes((float, float) textBoundsPx, float halfLineHeightFontSizeDifference)
        {
            float textWPt = textBoundsPx.Item1 / canvasScale / 2;
            float textHPt = textBoundsPx.Item2 / canvasScale / 2;
            float labelWPt = pxPerDpScaled * 14.5f;
            float labelHPt = pxPerDpScaled * (3 + halfLineHeightFontSizeDifference);

            float labelWPlusTextWPt = textWPt + labelWPt;
            float labelHPlusTextHPt = textHPt + labelHPt;
            return (textWPt, textHPt, labelWPt, labelHPt, labelWPlusTextWPt, labelHPlusTextHPt);
        }

        /// <summary>
        /// Clamps a side end so its distance from the reference lies between 10 and 80 points, on
        /// the side given by the flag. At canvasScale 3 with reference 360 and flag false, a
        /// desired 720 becomes 600 and a desired 370 becomes 390.
        /// </summary>
        private float CalculateStandardZonePxLimit(float desiredPositionPx, float referencePositionPx, bool isDesiredLessThanReference)
        {
            var minLimitPx = minCmZoneSidePerCanvasAndRobotRelation * canvasScale;
            var clearMinLimitPx = isDesiredLessThanReference ? referencePositionPx - minLimitPx : referencePositionPx + minLimitPx;
            var checkMinLimitPx = isDesiredLessThanReference ? desiredPositionPx <= clearMinLimitPx : desiredPositionPx >= clearMinLimitPx;

            var maxLimitPx = maxCmZoneSidePerCanvasAndRobotRelation * canvasScale;
            var clearMaxLimitPx = isDesiredLessThanReference ? referencePositionPx - maxLimitPx : referencePositionPx + maxLimitPx;
            var checkMaxLimitPx = isDesiredLessThanReference ? desiredPositionPx >= clearMaxLimitPx : desiredPositionPx <= clearMaxLimitPx;

            return checkMinLimitPx ? checkMaxLimitPx ? desiredPositionPx : clearMaxLimitPx : clearMinLimitPx;
        }

        /// <summary>
        /// Intersects the line y = kx + b through point1 with the circle of radius r around the
        /// origin, solving (k² + 1)x² + 2kbx + b² - r² = 0. The root must lie between point1.X and
        /// point2.X; otherwise, or when the root is zero or the discriminant negative, a zero
        /// offset is returned and the drag stops for this frame.
        /// </summary>
        private SKPoint CalculateLimitedOffsetPointPx(float k, float r, SKPoint point1Px, SKPoint point2Px, Func<float, float, (float, float)> xySwapper)
        {
            SKPoint limitedOffsetPointPx = new SKPoint(0f, 0f);

            var b = point1Px.Y - k * point1Px.X;
            var kk = k * k;
            var bb = b * b;
            var rr = r * r;
            var delta = 4 * kk * bb - 4 * (kk + 1) * (bb - rr);

            if (delta >= 0f)
            {
                var discriminant = MathF.Sqrt(delta);

                var bigB = 2 * k * b;
                var bigA = 2 * (kk + 1);

                var x1 = (-bigB + discriminant) / bigA;
                if (x1 != 0f)
                {
                    if (x1 < point1Px.X || x1 > point2Px.X)
                    {
                        x1 = (-bigB - discriminant) / bigA;
                        if (x1 < point1Px.X || x1 > point2Px.X)
                        {
                            return limitedOffsetPointPx;
                        }
                    }

                    var y1 = k * x1 + b;

                    var xySwapped = xySwapper(x1, y1);

                    // The returned offset is measured from point1 after the swapper restores the
                    // axis order.
                    limitedOffsetPointPx = new SKPoint(xySwapped.Item1 - point1Px.X, xySwapped.Item2 - point1Px.Y);
                }
            }

            return limitedOffsetPointPx;
        }

        /// <summary>
        /// Finds y on the line x = 0 from which the directions to the first and second points form
        /// an angle whose tangent is dk: setting cross product equal to dk times dot product gives
        /// dk·y² + B·y + C = 0. Only a root between the current and offset Y is accepted; otherwise
        /// null.
        /// </summary>
        private float? CalculateYForPointsWithDeltaK(SKPoint firstPointPx, SKPoint secondPointPx, SKPoint currPointPx, SKPoint currWithOffsetPx, float dk)
        {
            var x1 = firstPointPx.X;
            var y1 = firstPointPx.Y;
            var x2 = secondPointPx.X;
            var y2 = secondPointPx.Y;
            var K = dk;

            var K2 = 2 * K;
            var B = -(dk * y1 + dk * y2 + x2 - x1);
            var C = dk * x1 * x2 + dk * y1 * y2 - x1 * y2 + x2 * y1;

            var delta = (B * B - 4 * K * C);
            if (delta >= 0)
            {
                var root = MathF.Sqrt(delta);
                var newY = (-B + root) / K2;

                if (newY != 0)
                {
                    if (newY < currPointPx.Y || newY > currWithOffsetPx.Y)     //Point must be within the minimum zone square distance
                    {
                        newY = (-B - root) / K2;

                        if (newY < currPointPx.Y || newY > currWithOffsetPx.Y)     //Point is still not within the minimum zone square distance
                        {
                            return null;
                        }
                    }

                    return newY;
                }
            }
            return null;
        }

        /// <summary>
        /// Angle of the vector from pointToRelate to point, mapped to [0, 2π).
        /// </summary>
        private float CalculateRelativePointAngle(SKPoint point, SKPoint pointToRelate)
        {
            var distanceVector = new SKPoint(point.X - pointToRelate.X, point.Y - pointToRelate.Y);
            var pointAngle = MathF.Atan2(distanceVector.Y, distanceVector.X);
            pointAngle = pointAngle < 0 ? 2 * MathF.PI + pointAngle : pointAngle;
            return pointAngle;
        }

        /// <summary>
        /// Lets the offset through when the side from point1 to point2, after the offset is added,
        /// stays between 10 and 80 points in length; otherwise the offset is cut where the length
        /// along the drag direction reaches the broken limit.
        /// </summary>
        private SKPoint CalculateAddEditZoneOffsetLimitBySideSize(SKPoint point1Px, SKPoint point2Px, float offsetXPx, float offsetYPx)
        {
            SKPoint limitedOffsetPointPx = new SKPoint(0f, 0f);

            SKPoint distancePointPx = new SKPoint(point2Px.X - point1Px.X, point2Px.Y - point1Px.Y);

            SKPoint distancePlusOffsetPx = new SKPoint(distancePointPx.X + offsetXPx, distancePointPx.Y + offsetYPx);
            float distancePlusOffsetHypPx = MathF.Sqrt(distancePlusOffsetPx.X * distancePlusOffsetPx.X + distancePlusOffsetPx.Y * distancePlusOffsetPx.Y);

            float r;
            var minLimitPx = minCmZoneSidePerCanvasAndRobotRelation * canvasScale;
            if (distancePlusOffsetHypPx < minLimitPx)
            {
                r = minLimitPx;
            }
            else
            {
                var maxLimitPx = maxCmZoneSidePerCanvasAndRobotRelation * canvasScale;
                if (distancePlusOffsetHypPx > maxLimitPx)
                {
                    r = maxLimitPx;
                }
                else
                {
                    return new SKPoint(offsetXPx, offsetYPx);
                }
            }

            // A vertical drag uses the inverse slope and swaps the axes of the result.
            if (offsetXPx != 0f)
            {
                var k = offsetYPx / offsetXPx;
                limitedOffsetPointPx = CalculateLimitedOffsetPointPx(k, r, distancePointPx, distancePlusOffsetPx, (float x, float y) => (x, y));
            }
            else if (offsetYPx != 0f)
            {
                var k = offsetXPx / offsetYPx;
                limitedOffsetPointPx = CalculateLimitedOffsetPointPx(k, r, distancePointPx, distancePlusOffsetPx, (float x, float y) => (y, x));
            }

            return limitedOffsetPointPx;
        }

        /// <summary>
        /// Checks the corner angle at the moved point between prev and next and, when it leaves the
        /// trigger range, cuts the offset where the angle's tangent reaches the limit. Inside the
        /// range the offset passes unchanged; when no cut point is found the movement is zero.
        /// </summary>
        private SKPoint CalculateAddEditZoneOffsetLimitByCornerAngle(SKPoint prevPx, SKPoint currPx, SKPoint nextPx, float offsetXPx, float offsetYPx, float minAngleTrigger, float maxAngleTrigger, float minAngleTan, float maxAngleTan)
        {
            var currWithOffsetPx = new SKPoint(currPx.X + offsetXPx, currPx.Y + offsetYPx);

            var prevToCurrWithOffsetPointAngle = CalculateRelativePointAngle(prevPx, currWithOffsetPx);
            var nextToCurrWithOffsetPointAngle = CalculateRelativePointAngle(nextPx, currWithOffsetPx);

            var cornerAngle = nextToCurrWithOffsetPointAngle - prevToCurrWithOffsetPointAngle;
            cornerAngle = cornerAngle < 0 ? 2 * MathF.PI + cornerAngle : cornerAngle;

            float limitAngleTan;
            if (cornerAngle < minAngleTrigger)
            {
                limitAngleTan = minAngleTan;
            }
            else if (cornerAngle > maxAngleTrigger)
            {
                limitAngleTan = maxAngleTan;
            }
            else
            {
                return new SKPoint(offsetXPx, offsetYPx);
            }

            if (offsetXPx != 0f)
            {
                var k = offsetYPx / offsetXPx;
                var theta = MathF.Atan(k);
                // Rotating around (0, b), which lies on the drag line, by π/2 minus the line's
                // angle turns the drag line into x = 0, where CalculateYForPointsWithDeltaK
                // searches.
                var rotationAngle = MathF.PI / 2 - theta;
                var b = currPx.Y - k * currPx.X;
                var rotateMatrix = SKMatrix.CreateRotation(rotationAngle, 0, b);

                var currRotatedPx = rotateMatrix.MapPoint(currPx);
                var currWithOffsetRotatedPx = rotateMatrix.MapPoint(currWithOffsetPx);
                var prevRotatedPx = rotateMatrix.MapPoint(prevPx);
                var nextRotatedPx = rotateMatrix.MapPoint(nextPx);

                var newYOffsetPoint = CalculateYForPointsWithDeltaK(prevRotatedPx, nextRotatedPx, currRotatedPx, currWithOffsetRotatedPx, limitAngleTan);
                if (newYOffsetPoint != null)
                {
                    // The found point is rotated back, and the offset is its distance from the
                    // current corner.
                    var antiRotateMatrix = SKMatrix.CreateRotation(-rotationAngle, 0, b);
                    var antiRotatedNewYOffsetPoint = antiRotateMatrix.MapPoint(0, (float)newYOffsetPoint);

                    return new SKPoint(antiRotatedNewYOffsetPoint.X - currPx.X, antiRotatedNewYOffsetPoint.Y - currPx.Y);
                }
            }
            else if (offsetYPx != 0f)
            {
                // For a vertical drag the frame is shifted so the drag line becomes x = 0 without
                // rotation.
                var prevToRelatedPx = new SKPoint(prevPx.X - currPx.X, prevPx.Y);
                var nextToRelatedPx = new SKPoint(nextPx.X - currPx.X, nextPx.Y);

                var newXOffsetPoint = CalculateYForPointsWithDeltaK(prevToRelatedPx, nextToRelatedPx, currPx, currWithOffsetPx, limitAngleTan);
                if (newXOffsetPoint != null)
                {
                    return new SKPoint(0, (float)newXOffsetPoint - currPx.Y);
                }
            }

            return new SKPoint(0, 0);
        }

        /// <summary>
        /// Checks the angle at a neighbouring corner (point2, or point1 when not direct) against
        /// 30° to 210°; outside that range the offset is blocked entirely instead of shortened.
        /// </summary>
        private SKPoint CalculateAddEditZoneOffsetLimitByAlliedAngle(SKPoint point1Px, SKPoint point2Px, SKPoint currPx, float offsetXPx, float offsetYPx, bool directRelatoin)
        {
            var currWithOffsetPx = new SKPoint(currPx.X + offsetXPx, currPx.Y + offsetYPx);

            float relatedPointAngle;
            float alliedPointAngle;
            float cornerAngle;

            if (directRelatoin)
            {
                relatedPointAngle = CalculateRelativePointAngle(point1Px, point2Px);
                alliedPointAngle = CalculateRelativePointAngle(currWithOffsetPx, point2Px);
                cornerAngle = alliedPointAngle - relatedPointAngle;
            }
            else
            {
                relatedPointAngle = CalculateRelativePointAngle(point2Px, point1Px);
                alliedPointAngle = CalculateRelativePointAngle(point2Px, currWithOffsetPx);
                cornerAngle = relatedPointAngle - alliedPointAngle;
            }
            cornerAngle = cornerAngle < 0 ? 2 * MathF.PI + cornerAngle : cornerAngle;

            if (cornerAngle < minCornerAngleTrigger)
            {
                return new SKPoint(0, 0);
            }
            else if (cornerAngle > maxCornerAngleTrigger)
            {
                return new SKPoint(0, 0);
            }
            else
            {
                return new SKPoint(offsetXPx, offsetYPx);
            }
        }

        /// <summary>
        /// Runs the offset through five limits in a row: angle at the moved corner, angles at the
        /// previous and next corners, then the lengths of the two sides meeting at the corner. Each
        /// stage receives the previous stage's output, so any stage may shorten or cancel the drag.
        /// </summary>
        private SKPoint CalculateAddEditZoneCornerOffseLimit(int prev, int curr, int next, int prevPrev, int nextNext, float offsetXPx, float offsetYPx)
        {
            var cornerAngleOffsetPoint = CalculateAddEditZoneOffsetLimitByCornerAngle(addEditZonePointsPx[prev], addEditZonePointsPx[curr], addEditZonePointsPx[next], offsetXPx, offsetYPx, minCornerAngleTrigger, maxCornerAngleTrigger, minCornerAngleTan, maxCornerAngleTan);

            var nextCurrOffsetPoint = CalculateAddEditZoneOffsetLimitByAlliedAngle(addEditZonePointsPx[prevPrev], addEditZonePointsPx[prev], addEditZonePointsPx[curr], cornerAngleOffsetPoint.X, cornerAngleOffsetPoint.Y, true);

            var currPrevOffsetPoint = CalculateAddEditZoneOffsetLimitByAlliedAngle(addEditZonePointsPx[nextNext], addEditZonePointsPx[next], addEditZonePointsPx[curr], nextCurrOffsetPoint.X, nextCurrOffsetPoint.Y, false);

            var prevCurrOffsetPoint = CalculateAddEditZoneOffsetLimitBySideSize(addEditZonePointsPx[prev], addEditZonePointsPx[curr], currPrevOffsetPoint.X, currPrevOffsetPoint.Y);

            var currNextOffsetPoint = CalculateAddEditZoneOffsetLimitBySideSize(addEditZonePointsPx[next], addEditZonePointsPx[curr], prevCurrOffsetPoint.X, prevCurrOffsetPoint.Y);

            return currNextOffsetPoint;
        }

        /// <summary>
        /// Limits a side drag: side1 runs from the point before the side to its first point and
        /// side2 from the point after the side to its second point. The angles at both moved points
        /// use the 30° to 150° range, then both adjacent side lengths are checked.
        /// </summary>
        private SKPoint CalculateAddEditZoneSideOffsetLimit(SKPoint side1FirstPoint, SKPoint side1SecondPoint, SKPoint side2FirstPoint, SKPoint side2SecondPoint, float offsetXPx, float offsetYPx)
        {
            var s1CurrSide1CurrAngleOffsetPoint = CalculateAddEditZoneOffsetLimitByCornerAngle(side1FirstPoint, side1SecondPoint, new SKPoint(side2SecondPoint.X + offsetXPx, side2SecondPoint.Y + offsetYPx), offsetXPx, offsetYPx, minSideAngleTrigger, maxSideAngleTrigger, minSideAngleTan, maxSideAngleTan);

            var s2CurrSide2CurrAngleOffsetPoint = CalculateAddEditZoneOffsetLimitByCornerAngle(new SKPoint(side1SecondPoint.X + offsetXPx, side1SecondPoint.Y + offsetYPx), side2SecondPoint, side2FirstPoint, s1CurrSide1CurrAngleOffsetPoint.X, s1CurrSide1CurrAngleOffsetPoint.Y, minSideAngleTrigger, maxSideAngleTrigger, minSideAngleTan, maxSideAngleTan);

            var s1CurrSide1CurrSideOffsetPoint = CalculateAddEditZoneOffsetLimitBySideSize(side1FirstPoint, side1SecondPoint, s2CurrSide2CurrAngleOffsetPoint.X, s2CurrSide2CurrAngleOffsetPoint.Y);

            var s2CurrSide2CurrSideOffsetPoint = CalculateAddEditZoneOffsetLimitBySideSize(side2FirstPoint, side2SecondPoint, s1CurrSide1CurrSideOffsetPoint.X, s1CurrSide1CurrSideOffsetPoint.Y);

            return s2CurrSide2CurrSideOffsetPoint;
        }

        /// <summary>
        /// Chooses how a side is hit-tested and moved from its orientation, comparing deltas
        /// rounded to three decimals: a vertical side moves only in X, a horizontal side only in Y,
        /// and a slanted side is rotated by -atan(slope) around its y-intercept so it becomes
        /// horizontal. The matrix is set only for slanted sides.
        /// </summary>
        private ZoneSideRotationMovement CalculateZoneSideRotationMovement(int firstPointIndex, int secondPointIndex, float panningFocusXPx, float panningFocusYPx)
        {
            var firstPoint = addEditZonePointsPx[firstPointIndex];
            var secondPoint = addEditZonePointsPx[secondPointIndex];

            float deltaCurrToNextX = MathF.Round(secondPoint.X - firstPoint.X, 3);

            if (deltaCurrToNextX == 0)
            {
                return new ZoneSideRotationMovement
                {
                    FirstPointRotatedPx = firstPoint,
                    SecondPointRotatedPx = secondPoint,
                    FocusPointRotatedPx = new SKPoint(panningFocusXPx, panningFocusYPx),
                    CalculateAndSetAddEditZoneSideMovement = CalculateAndSetAddEditZoneVerticalSideMovementLimit,
                    CalculateSidePath = CalculateSidePathVertical

                };
            }
            else
            {
                float deltaCurrToNextY = MathF.Round(secondPoint.Y - firstPoint.Y, 3);

                if (deltaCurrToNextY == 0)
                {
                    return new ZoneSideRotationMovement
                    {
                        FirstPointRotatedPx = firstPoint,
                        SecondPointRotatedPx = secondPoint,
                        FocusPointRotatedPx = new SKPoint(panningFocusXPx, panningFocusYPx),
                        CalculateAndSetAddEditZoneSideMovement = CalculateAndSetAddEditZoneHorizontalSideMovementLimit,
                        CalculateSidePath = CalculateHorizontalSidePath
                    };
                }
                else
                {
                    var k = deltaCurrToNextY / deltaCurrToNextX;
                    var angle = -MathF.Atan(k);
                    var rotateMatrix = SKMatrix.CreateRotation(angle, 0, firstPoint.Y - k * firstPoint.X);
                    var firstPointRotatedPx = rotateMatrix.MapPoint(firstPoint);
                    var secondPointRotatedPx = rotateMatrix.MapPoint(secondPoint);
                    var focusPointRotatedPx = rotateMatrix.MapPoint(panningFocusXPx, panningFocusYPx);

                    return new ZoneSideRotationMovement
                    {
                        FirstPointRotatedPx = firstPointRotatedPx,
                        SecondPointRotatedPx = secondPointRotatedPx,
                        RotateMatrix = rotateMatrix,
                        FocusPointRotatedPx = focusPointRotatedPx,
                        CalculateAndSetAddEditZoneSideMovement = CalculateAndSetAddEditZoneSideMovementLimit,
                        CalculateSidePath = CalculateHorizontalSidePath
                    };
                }
            }
        }

        /// <summary>
        /// Moves a slanted side perpendicular to itself: the dragged focus is rotated into the
        /// side's frame, only its Y change is kept, and that shift is mapped back onto the side's
        /// first point to get the pixel offset, which is limited and applied to both side points.
        /// </summary>
        private void CalculateAndSetAddEditZoneSideMovementLimit(float panningFocusXPx, float panningFocusYPx, float deltaOffsetXPx, float deltaOffsetYPx, SKMatrix zoneRotateMatrix, SKPoint focusPointRotatedPx, SKPoint firstPointRotatedPx, SKPoint secondPointRotatedPx)
        {
            var offsetPointRotatedPx = zoneRotateMatrix.MapPoint(panningFocusXPx + deltaOffsetXPx, panningFocusYPx + deltaOffsetYPx);

            var offsetDeltaY = offsetPointRotatedPx.Y - focusPointRotatedPx.Y;

            if (zoneRotateMatrix.TryInvert(out SKMatrix invertMatrix))
            {
                var offsetZerosYPoint = invertMatrix.MapPoint(firstPointRotatedPx.X, firstPointRotatedPx.Y + offsetDeltaY);

                float xOffsetPx = offsetZerosYPoint.X - addEditZonePointsPx[zoneSidePointsIndicesInChange.Item1].X;
                float yOffsetPx = offsetZerosYPoint.Y - addEditZonePointsPx[zoneSidePointsIndicesInChange.Item1].Y;

                var calculatedSideOffset = CalculateAddEditZoneSideOffsetLimit(addEditZonePointsPx[zoneSidePointsIndicesInChange.Item3], addEditZonePointsPx[zoneSidePointsIndicesInChange.Item1], addEditZonePointsPx[zoneSidePointsIndicesInChange.Item4], addEditZonePointsPx[zoneSidePointsIndicesInChange.Item2], xOffsetPx, yOffsetPx);

                addEditZonePointsPx[zoneSidePointsIndicesInChange.Item1] = new SKPoint(addEditZonePointsPx[zoneSidePointsIndicesInChange.Item1].X + calculatedSideOffset.X, addEditZonePointsPx[zoneSidePointsIndicesInChange.Item1].Y + calculatedSideOffset.Y);

                addEditZonePointsPx[zoneSidePointsIndicesInChange.Item2] = new SKPoint(addEditZonePointsPx[zoneSidePointsIndicesInChange.Item2].X + calculatedSideOffset.X, addEditZonePointsPx[zoneSidePointsIndicesInChange.Item2].Y + calculatedSideOffset.Y);
            }
        }

        /// <summary>
        /// A vertical side moves only horizontally, so the Y delta is dropped before and after the
        /// limits.
        /// </summary>
        private void CalculateAndSetAddEditZoneVerticalSideMovementLimit(float panningFocusXPx, float panningFocusYPx, float deltaOffsetXPx, float deltaOffsetYPx, SKMatrix zoneRotateMatrix, SKPoint focusPointRotatedPx, SKPoint firstPointRotatedPx, SKPoint secondPointRotatedPx)
        {
            var calculatedSideOffset1 = CalculateAddEditZoneSideOffsetLimit(addEditZonePointsPx[zoneSidePointsIndicesInChange.Item3], addEditZonePointsPx[zoneSidePointsIndicesInChange.Item1], addEditZonePointsPx[zoneSidePointsIndicesInChange.Item4], addEditZonePointsPx[zoneSidePointsIndicesInChange.Item2], deltaOffsetXPx, 0);

            addEditZonePointsPx[zoneSidePointsIndicesInChange.Item1].Offset(calculatedSideOffset1.X, 0);
            addEditZonePointsPx[zoneSidePointsIndicesInChange.Item2].Offset(calculatedSideOffset1.X, 0);
        }

        private void CalculateAndSetAddEditZoneHorizontalSideMovementLimit(float panningFocusXPx, float panningFocusYPx, float deltaOffsetXPx, float deltaOffsetYPx, SKMatrix zoneRotateMatrix, SKPoint focusPointRotatedPx, SKPoint firstPointRotatedPx, SKPoint secondPointRotatedPx)
        {
            var calculatedSideOffset1 = CalculateAddEditZoneSideOffsetLimit(addEditZonePointsPx[zoneSidePointsIndicesInChange.Item3], addEditZonePointsPx[zoneSidePointsIndicesInChange.Item1], addEditZonePointsPx[zoneSidePointsIndicesInChange.Item4], addEditZonePointsPx[zoneSidePointsIndicesInChange.Item2], 0, deltaOffsetYPx);

            addEditZonePointsPx[zoneSidePointsIndicesInChange.Item1].Offset(0, calculatedSideOffset1.Y);
            addEditZonePointsPx[zoneSidePointsIndicesInChange.Item2].Offset(0, calculatedSideOffset1.Y);
        }

        /// <summary>
        /// Hit band around a side in its rotated frame: the side stretched by the handle's half
        /// height plus fingertip radius on both sides, 87 px each at pxPerDp 3.
        /// </summary>
        private SKPath CalculateHorizontalSidePath(SKPoint firstPointRotatedPx, SKPoint secondPointRotatedPx)
        {
            SKPath tmpSidePath = new SKPath();
            tmpSidePath.AddPoly(new SKPoint[] { new SKPoint(firstPointRotatedPx.X, firstPointRotatedPx.Y - handleHeightHalfWithFinger), new SKPoint(firstPointRotatedPx.X, firstPointRotatedPx.Y + handleHeightHalfWithFinger), new SKPoint(secondPointRotatedPx.X, secondPointRotatedPx.Y + handleHeightHalfWithFinger), new SKPoint(secondPointRotatedPx.X, secondPointRotatedPx.Y - handleHeightHalfWithFinger) }, true);
            return tmpSidePath;
        }

        private SKPath CalculateSidePathVertical(SKPoint firstPointRotatedPx, SKPoint secondPointRotatedPx)
        {
            SKPath tmpSidePath = new SKPath();
            tmpSidePath.AddPoly(new SKPoint[] { new SKPoint(firstPointRotatedPx.X - handleHeightHalfWithFinger, firstPointRotatedPx.Y), new SKPoint(firstPointRotatedPx.X + handleHeightHalfWithFinger, firstPointRotatedPx.Y), new SKPoint(secondPointRotatedPx.X + handleHeightHalfWithFinger, secondPointRotatedPx.Y), new SKPoint(secondPointRotatedPx.X - handleHeightHalfWithFinger, secondPointRotatedPx.Y) }, true);
            return tmpSidePath;
        }

        /// <summary>
        /// Chooses the label point: the centroid or the bounding-box center, whichever lies farther
        /// inside the polygon by signed edge distance. A zero-width or zero-height polygon returns
        /// its minimum corner.
        /// </summary>
        private (float X, float Y) CalculateVisualPolygonCenter(SKPoint[] points, float precision = 1)
        {
            var bounds = GetPolygonBounds(points);
            float minX = bounds.Item1;
            float maxX = bounds.Item2;
            float minY = bounds.Item3;
            float maxY = bounds.Item4;

            float width = maxX - minX;
            float height = maxY - minY;
            float cellSize = MathF.Min(width, height);
            float halfCellSize = cellSize / 2;

            if (halfCellSize == 0) return (minX, minY);

            var bestSquare = GetPolygonCentroidSquare(points);

            var bboxCellSquare = new PolygonSquare(minX + width / 2, minY + height / 2, 0, points);
            if (bboxCellSquare.DistanceToPolygon > bestSquare.DistanceToPolygon)
                bestSquare = bboxCellSquare;

            return (bestSquare.X, bestSquare.Y);
        }

        /// <summary>
        /// Shoelace centroid: each term f is twice a signed triangle area, and area adds 3f so the
        /// final sum is six times the polygon area, the divisor of the centroid formula. A zero
        /// area returns the first point.
        /// </summary>
        private PolygonSquare GetPolygonCentroidSquare(SKPoint[] points)
        {
            float area = 0;
            float x = 0;
            float y = 0;

            for (int i = points.Length - 1, j = 0; j < points.Length; i = j++)
            {
                var p1 = points[j];
                var p2 = points[i];
                var f = p1.X * p2.Y - p2.X * p1.Y;
                x += (p1.X + p2.X) * f;
                y += (p1.Y + p2.Y) * f;
                area += f * 3;
            }
            if (area == 0) return new PolygonSquare(points[0].X, points[0].Y, 0f, points);
            return new PolygonSquare(x / area, y / area, 0f, points);
        }

        private (float, float, float, float) GetPolygonBounds(SKPoint[] points)
        {
            float minX = float.MaxValue;
            float maxX = float.MinValue;

            float minY = float.MaxValue;
            float maxY = float.MinValue;

            for (int i = 0; i < points.Length; i++)
            {
                var p = points[i];

                if (minX > p.X) minX = p.X;
                if (maxX < p.X) maxX = p.X;

                if (minY > p.Y) minY = p.Y;
                if (maxY < p.Y) maxY = p.Y;
            }
            return (minX, maxX, minY, maxY);
        }

        /// <summary>
        /// Builds a two-point segment along the side, centered on its midpoint, with length twice
        /// handleWidthHalf; a 200 px side from (0,0) with half width 36 px gives a handle from x 64
        /// to 136. The stroke width drawn on it becomes the handle's thickness.
        /// </summary>
        private SKPath CalculateAddEditZoneHandlePath(SKPoint p1, SKPoint p2)
        {
            float x2minusx1 = p2.X - p1.X;
            float y2minusy1 = p2.Y - p1.Y;
            float hypotenuse = MathF.Sqrt(x2minusx1 * x2minusx1 + y2minusy1 * y2minusy1);

            var sr = y2minusy1 / hypotenuse;
            var cr = x2minusx1 / hypotenuse;

            var middleDistance = hypotenuse / 2;
            var leftDistance = middleDistance - handleWidthHalf;
            var rightDistance = middleDistance + handleWidthHalf;

            var leftP = new SKPoint(leftDistance * cr + p1.X, leftDistance * sr + p1.Y);
            var rightP = new SKPoint(rightDistance * cr + p1.X, rightDistance * sr + p1.Y);

            var points = new SKPoint[2] { leftP, rightP };

            var handlePath = new SKPath();
            handlePath.AddPoly(points, true);
            return handlePath;
        }

        /// <summary>
        /// Returns first × second, so the second matrix is applied to points first.
        /// </summary>
        private static SKMatrix Multiply(SKMatrix first, SKMatrix second)
        {
            var result = SKMatrix.CreateIdentity();
            SKMatrix.Concat(ref result, first, second);
            return result;
        }

        #endregion Set

        /// <summary>
        /// Cached drawing data for one zone: its path and center in map points, the center after
        /// both rotations for labels, and tap state.
        /// </summary>
        private class DrawerZone
        {
            public Zone Zone { get; set; }
            public SKPath Path { get; set; }
            public float XCenter { get; set; }
            public float XCenterRotated { get; set; }
            public float YCenter { get; set; }
            public float YCenterRotated { get; set; }
            public bool IsZoneTapped { get; set; }
            public float TapFocusX { get; set; }
            public float TapFocusY { get; set; }
            public SKPath TapIntersectionPath { get; set; }
            /// <summary>
            /// Squared distance from the tap to the center of the tap circle's overlap with the
            /// zone; MaxValue when they do not overlap, so those zones never win the closest-zone
            /// choice.
            /// </summary>
            public float TapFocusToTapIntersectionMidSquaredDistance
            {
                get
                {
                    float distance = float.MaxValue;
                    if (TapIntersectionPath?.PointCount > 0)
                    {
                        var distanceX = TapIntersectionPath.Bounds.MidX - TapFocusX;
                        var distanceY = TapIntersectionPath.Bounds.MidY - TapFocusY;
                        distance = distanceX * distanceX + distanceY * distanceY;
                    }
                    return distance;
                }
            }
        }

        /// <summary>
        /// Side orientation strategy returned by CalculateZoneSideRotationMovement; RotateMatrix is
        /// left at its default for horizontal and vertical sides, whose movement methods do not
        /// read it.
        /// </summary>
        private class ZoneSideRotationMovement
        {
            public SKPoint FirstPointRotatedPx { get; set; }
            public SKPoint SecondPointRotatedPx { get; set; }
            public SKMatrix RotateMatrix { get; set; }
            public SKPoint FocusPointRotatedPx { get; set; }
            public Action<float, float, float, float, SKMatrix, SKPoint, SKPoint, SKPoint> CalculateAndSetAddEditZoneSideMovement { get; set; }
            public Func<SKPoint, SKPoint, SKPath> CalculateSidePath { get; set; }
        }

        /// <summary>
        /// A candidate label point with its signed distance to the polygon edges, positive inside;
        /// every call here passes a half size of 0, so MaxDistanceToPolygon equals
        /// DistanceToPolygon.
        /// </summary>
        private class PolygonSquare
        {
            public float X { get; }

            public float Y { get; }
            public float HalfSize { get; }
            public float DistanceToPolygon { get; }
            public float MaxDistanceToPolygon { get; }

            private static readonly float Sqrt2 = MathF.Sqrt(2); // square diagonal to half side length

            public PolygonSquare(float x, float y, float halfSize, SKPoint[] points)
            {
                X = x;
                Y = y;
                HalfSize = halfSize;
                DistanceToPolygon = GetPointToPolygonDistance(x, y, points);
                MaxDistanceToPolygon = DistanceToPolygon + HalfSize * Sqrt2;
            }

            /// <summary>
            /// Combines an even-odd ray crossing test with the minimum edge distance; a point on an
            /// edge returns 0.
            /// </summary>
            private float GetPointToPolygonDistance(float x, float y, SKPoint[] points)
            {
                var isInside = false;
                var minDistanceSq = float.MaxValue;

                for (int i = points.Length - 1, j = 0; j < points.Length; i = j++)
                {
                    var p1 = points[j];
                    var p2 = points[i];

                    // Toggles inside when a horizontal ray to the right of the point crosses the
                    // edge; the first check excludes horizontal edges, so the division never has a
                    // zero denominator.
                    if (p1.Y > y != p2.Y > y && (x < (p2.X - p1.X) * (y - p1.Y) / (p2.Y - p1.Y) + p1.X))
                        isInside = !isInside;
                    minDistanceSq = MathF.Min(minDistanceSq, GetPointToSegmentSquaredDistance(x, y, p1, p2));
                }

                return minDistanceSq == 0 ? 0 : (isInside ? 1 : -1) * MathF.Sqrt(minDistanceSq);
            }

            // get squared distance from a point to a segment
            private float GetPointToSegmentSquaredDistance(float px, float py, SKPoint segmentPointCurr, SKPoint segmentPointPrev)
            {
                float x = segmentPointCurr.X;
                float y = segmentPointCurr.Y;
                float dx = segmentPointPrev.X - x;
                float dy = segmentPointPrev.Y - y;

                if (dx != 0 || dy != 0)
                {
                    // Projection parameter of the point on the segment: above 1 the far end is
                    // nearest, between 0 and 1 the projected point, and at or below 0 the start
                    // point. A zero-length segment uses its start point.
                    float t = ((px - x) * dx + (py - y) * dy) / (dx * dx + dy * dy);

                    if (t > 1)
                    {
                        x = segmentPointPrev.X;
                        y = segmentPointPrev.Y;
                    }
                    else if (t > 0)
                    {
                        x += dx * t;
                        y += dy * t;
                    }
                }

                dx = px - x;
                dy = py - y;

                return dx * dx + dy * dy;
            }
        }
    }
}
