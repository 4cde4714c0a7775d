/*
 * Shows a floor map that the view model draws on a SkiaSharp canvas, and turns touches into map
 * gestures and zone editing. Touches on the fragment's root view reach OnTouch, which records each
 * pointer in map coordinates and then feeds the event to tap, scale, pan and rotation detectors.
 * Their listeners write flags, factors and focus points into the view model and invalidate the
 * canvas, whose paint handler asks the view model to draw. Mode changes arriving through
 * PropertyChanged switch between the options button, the place-zone bar and the edit toolbar.
 * SetUpUI runs before the detectors are created.
 */
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using SkiaSharp;
using SkiaSharp.Views.Android;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using WellbeingMobile.Core.Models;
using Color = Android.Graphics.Color;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.FloorPlanner;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.Controls;
using static WellbeingMobile.Droid.Code.Common.UI.Controls.FloatingOptionsButton;
using static WellbeingMobile.Droid.Code.Common.UI.Controls.Toolbar;
using Toolbar = WellbeingMobile.Droid.Code.Common.UI.Controls.Toolbar;

namespace WellbeingMobile.Droid.Code.UI.FloorPlanner
{
    public class FloorPlannerMapFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IFloorPlannerMapViewModel>, View.IOnTouchListener, ViewTreeObserver.IOnGlobalLayoutListener
    {
        #region -- Private members --

        /// <summary>
        /// Display density in pixels per dp, e.g. 2.75 on a 440 dpi screen; it is passed to the
        /// drawing code and used in OnGlobalLayout to turn pixel distances into dp.
        /// </summary>
        private float pxPerDp = Android.App.Application.Context.Resources.DisplayMetrics.Density;
        /// <summary>
        /// Brand font for map drawing; it stays null when SetUpUI finds no brand value, and is then
        /// passed to the drawing call as null.
        /// </summary>
        private SKTypeface typeFace;
        private IMenuItem rightMenuItem;
        private TextView title;
        private TextView description;
        private SKCanvasView mapView;
        private Toolbar toolbar;
        /// <summary>
        /// Shared by the save button's creation in SetUpUI and every SetButtonEnabled call, so both
        /// refer to the same toolbar button.
        /// </summary>
        private const string saveButtonToolbarId = "btnSave";
        private FloatingOptionsButton fabOptions;
        private ConstraintLayout layPlaceZone;
        private Button placeZoneButton;
        private ProgressBar spnPlaceZone;
        #endregion

        #region -- Overrides --

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // With a null root, the layout's top-level layout attributes have no parent to apply
            // to; the view returned by the base call is discarded.
            return inflater.Inflate(Resource.Layout.FloorPlannerMap, null);
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            //Left and Right menu icons on toolbar
            inflater.Inflate(Resource.Menu.ToolbarWithMenu, menu);

            Color whiteTintColor = Util.GetColor(Context, Resource.Color.helvetica_white);

            // Kept in a field so mode changes can hide it; it is null until the menu is created,
            // which is why those calls use ?.
            rightMenuItem = menu.FindItem(Resource.Id.menu_item_right);
            rightMenuItem.Icon.SetColorFilterSafe(whiteTintColor);

            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The right toolbar item opens the map's options; returning true reports the selection
            // as handled.
            if (item.ItemId == Resource.Id.menu_item_right)
            {
                ViewModel.OpenMapMeatballCommand.Execute();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public override bool OnBackPressed()
        {
            // The rotation is saved before navigating back; the callback given to the back command
            // redraws the map, and returning true reports the press as handled.
            ViewModel?.SaveRotationCommand.Execute();

            ViewModel.NavigateBackCommand.Execute(() =>
            {
                mapView?.Invalidate();
            });

            return true;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Hides any soft keyboard still open when the fragment returns to the foreground.
            Util.HideKeyboard(View);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // SetUpUI looks up mapView and the other views that the gesture listeners and property
            // handlers use, so it comes before the detectors.
            SetUpUI();
            // Needed for OnCreateOptionsMenu to be called for this fragment.
            HasOptionsMenu = true;

            // Tap and pan use separate GestureDetector instances with their own listeners, so each
            // sees every event on its own.
            tapDetector = new GestureDetector(Context, new TapListner(this));
            scaleDetector = new ScaleGestureDetector(Context, new ScaleListner(this));
            panDetector = new GestureDetector(Context, new PanListner(this));
            rotationDetector = new RotationGestureDetector(new RotationListner(this));

            // Touches are taken on the root view, not mapView, so their coordinates are relative
            // to the root and are shifted into map coordinates later.
            view.SetOnTouchListener(this);

            // Waits for the first layout so the options button has a position; OnGlobalLayout
            // removes this listener after its first call.
            View.ViewTreeObserver.AddOnGlobalLayoutListener(this);
        }

        GestureDetector tapDetector;
        GestureDetector panDetector;
        ScaleGestureDetector scaleDetector;
        RotationGestureDetector rotationDetector;
        /// <summary>
        /// Reports a confirmed single tap as a focus point in mapView coordinates.
        /// OnSingleTapConfirmed fires only once the detector has ruled out a double tap.
        /// </summary>
        class TapListner : GestureDetector.SimpleOnGestureListener
        {
            private readonly FloorPlannerMapFragment fragment;

            public TapListner(FloorPlannerMapFragment fragment)
            {
                this.fragment = fragment;
            }

            public override bool OnSingleTapConfirmed(MotionEvent e)
            {
                fragment.ViewModel.TapBegan = true;

                var locationOnScreen = new int[2];
                fragment.mapView.GetLocationOnScreen(locationOnScreen);
                // Raw coordinates are screen-based; subtracting mapView's screen position gives
                // map-local values, e.g. raw (300, 800) with the map at (0, 200) gives (300, 600).
                fragment.ViewModel.TapFocus = (e.RawX - locationOnScreen[0], e.RawY - locationOnScreen[1]);

                fragment.mapView.Invalidate();

                return true;
            }
        }

        /// <summary>
        /// Feeds pinch zoom into the view model.
        /// </summary>
        class ScaleListner : ScaleGestureDetector.SimpleOnScaleGestureListener
        {
            private readonly FloorPlannerMapFragment fragment;

            public ScaleListner(FloorPlannerMapFragment fragment)
            {
                this.fragment = fragment;
            }

            public override bool OnScaleBegin(ScaleGestureDetector detector)
            {
                // Flags a new pinch before any OnScale call of that gesture.
                fragment.ViewModel.NewScalingTouch = true;
                return base.OnScaleBegin(detector);
            }

            public override bool OnScale(ScaleGestureDetector detector)
            {
                // The scale, pan and rotation listeners all set the same three flags, so any of
                // these gestures marks all three as begun.
                fragment.ViewModel.PanningBegan = true;
                fragment.ViewModel.ScalingBegan = true;
                fragment.ViewModel.RotationBegan = true;

                // ScaleFactor is the ratio of finger spread to its value at the previous scale
                // event, e.g. 1.05 for a 5% widening; it is not a running total.
                fragment.ViewModel.Scaling = detector.ScaleFactor;

                var locationOnScreen = new int[2];
                fragment.mapView.GetLocationOnScreen(locationOnScreen);
                var rootLocationOnScreen = new int[2];
                fragment.View.GetLocationOnScreen(rootLocationOnScreen);
                // The detector's focus is in root view coordinates because events come from the
                // root; adding the root's screen position and subtracting mapView's converts it,
                // e.g. focus (500, 400), root at (0, 80) and map at (0, 280) give (500, 200).
                fragment.ViewModel.ScalingFocus = (detector.FocusX + rootLocationOnScreen[0] - locationOnScreen[0], detector.FocusY + rootLocationOnScreen[1] - locationOnScreen[1]);

                fragment.mapView.Invalidate();

                return true;
            }
        }

        /// <summary>
        /// Turns one-finger drags into incremental offsets.
        /// </summary>
        class PanListner : GestureDetector.SimpleOnGestureListener
        {
            private readonly FloorPlannerMapFragment fragment;

            public PanListner(FloorPlannerMapFragment fragment)
            {
                this.fragment = fragment;
            }

            public override bool OnDown(MotionEvent e)
            {
                // Set on every down, before any OnScroll of that touch.
                fragment.ViewModel.NewPanningTouch = true;
                return base.OnDown(e);
            }

            public override bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
            {
                fragment.ViewModel.PanningBegan = true;
                fragment.ViewModel.ScalingBegan = true;
                fragment.ViewModel.RotationBegan = true;

                var locationOnScreen = new int[2];
                fragment.mapView.GetLocationOnScreen(locationOnScreen);

                // OnScroll distances are the previous minus the current position since the last
                // call, so they are negated: dragging 10 px right gives distanceX -10 and an
                // offset of +10.
                fragment.ViewModel.PanningOffset = (-distanceX, -distanceY);
                // The focus is the current finger position in map coordinates, computed the same
                // way as the tap focus.
                fragment.ViewModel.PanningFocus = (e2.RawX - locationOnScreen[0], e2.RawY - locationOnScreen[1]);

                fragment.mapView.Invalidate();

                return true;
            }
        }

        /// <summary>
        /// Forwards two-finger twists from RotationGestureDetector.
        /// </summary>
        class RotationListner : RotationGestureDetector.OnRotationGestureListener
        {
            private readonly FloorPlannerMapFragment fragment;

            public RotationListner(FloorPlannerMapFragment fragment)
            {
                this.fragment = fragment;
            }

            public override void OnPointerDown(RotationGestureDetector detector)
            {
                // Called when a second finger lands and the detector has stored both starting
                // positions.
                fragment.ViewModel.NewRotationTouch = true;
            }

            public override void OnRotation(RotationGestureDetector detector)
            {
                fragment.ViewModel.PanningBegan = true;
                fragment.ViewModel.ScalingBegan = true;
                fragment.ViewModel.RotationBegan = true;

                // Angle is in radians and covers only the turn since the previous move event, kept
                // within -π to π.
                fragment.ViewModel.Rotation = (float)(detector.Angle);

                var locationOnScreen = new int[2];
                fragment.mapView.GetLocationOnScreen(locationOnScreen);
                var rootLocationOnScreen = new int[2];
                fragment.View.GetLocationOnScreen(rootLocationOnScreen);
                // Same root-to-map conversion as the scale focus, since the rotation detector also
                // sees root view events.
                fragment.ViewModel.RotationFocus = (detector.FocusX + rootLocationOnScreen[0] - locationOnScreen[0], detector.FocusY + rootLocationOnScreen[1] - locationOnScreen[1]);

                fragment.mapView.Invalidate();
            }
        }

        /// <summary>
        /// Runs for every event on the root view. It records all current pointers in map
        /// coordinates, then passes the event to the four detectors in a fixed order. Returning
        /// true keeps the rest of the gesture coming to this listener.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            var detectedTouches = new List<(float x, float y)>();

            if (e != null)
            {
                try
                {
                    var viewLocationOnScreen = new int[2];
                    v.GetLocationOnScreen(viewLocationOnScreen);

                    var mapLocationOnScreen = new int[2];
                    mapView.GetLocationOnScreen(mapLocationOnScreen);

                    // Pointer coordinates are relative to v; adding v's screen position minus
                    // mapView's moves them into map coordinates, e.g. v at y 80 and the map at y
                    // 280 give a y offset of -200.
                    var offsetBetweenViewApointAndMapLocation = viewLocationOnScreen[0] - mapLocationOnScreen[0];
                    var offsetBetweenViewPointAndMapTop = viewLocationOnScreen[1] - mapLocationOnScreen[1];

                    for (int i = 0; i < e.PointerCount; i++)
                    {
                        var touchX = e.GetX(i) + offsetBetweenViewApointAndMapLocation;
                        var touchY = e.GetY(i) + offsetBetweenViewPointAndMapTop;

                        detectedTouches.Add((touchX, touchY));
                    }
                }
                catch (Exception)
                {

                }
            }

            // Set before the detectors run, so listener callbacks for this event see the current
            // pointer list; a null event leaves it empty, and an exception leaves it empty or
            // partly filled.
            ViewModel.GestureTouches = detectedTouches;

            tapDetector.OnTouchEvent(e);
            scaleDetector.OnTouchEvent(e);
            panDetector.OnTouchEvent(e);
            rotationDetector.OnTouchEvent(e);

            return true;
        }

        #endregion

        #region -- Overrides --

        /// <summary>
        /// Mirrors view model properties into the views; the base handler runs first.
        /// </summary>
        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case nameof(IFloorPlannerMapViewModel.Title):
                    {
                        title.Text = ViewModel.Title;
                        break;
                    }

                case nameof(IFloorPlannerMapViewModel.Description):
                    {
                        description.Text = ViewModel.Description;
                        break;
                    }

                // Each mode shows one set of controls. Map shows the options button (only with
                // zones enabled) and the right menu item, the add modes show the place-zone bar,
                // and the edit modes show the zone toolbar.
                case nameof(IFloorPlannerMapViewModel.FloorPlannerMode):
                    {
                        switch (ViewModel.FloorPlannerMode)
                        {
                            case FloorPlannerMode.Map:
                                {
                                    fabOptions.Visibility = ViewModel.IsZonesEnabled ? ViewStates.Visible : ViewStates.Gone;
                                    rightMenuItem?.SetVisible(true);

                                    // Invisible hides the bar but keeps its layout space; Gone
                                    // removes the toolbar from layout.
                                    layPlaceZone.Visibility = ViewStates.Invisible;
                                    toolbar.Visibility = ViewStates.Gone;
                                    // The save button is disabled whenever the toolbar is hidden;
                                    // IsZoneDirty enables it later.
                                    toolbar.SetButtonEnabled(saveButtonToolbarId, false);
                                    break;
                                }
                            case FloorPlannerMode.AddCleanZone:
                            case FloorPlannerMode.AddAvoidZone:
                                {
                                    fabOptions.Visibility = ViewStates.Invisible;
                                    rightMenuItem?.SetVisible(false);

                                    layPlaceZone.Visibility = ViewStates.Visible;
                                    toolbar.Visibility = ViewStates.Gone;
                                    toolbar.SetButtonEnabled(saveButtonToolbarId, false);
                                    break;
                                }
                            case FloorPlannerMode.EditCleanZone:
                            case FloorPlannerMode.EditAvoidZone:
                                {
                                    fabOptions.Visibility = ViewStates.Invisible;
                                    rightMenuItem?.SetVisible(false);

                                    layPlaceZone.Visibility = ViewStates.Invisible;
                                    toolbar.Visibility = ViewStates.Visible;
                                    // The edit modes leave the save button's state to IsZoneDirty.
                                    break;
                                }
                        }

                        // Runs for every mode value, including any the inner switch does not list,
                        // which leave the controls unchanged.
                        mapView?.Invalidate();
                        break;
                    }

                case nameof(IFloorPlannerMapViewModel.IsZoneDirty):
                    {
                        toolbar.SetButtonEnabled(saveButtonToolbarId, ViewModel.IsZoneDirty);
                        break;
                    }

                case nameof(IFloorPlannerMapViewModel.IsZonesEnabled):
                    {
                        fabOptions.Visibility = ViewModel.IsZonesEnabled ? ViewStates.Visible : ViewStates.Gone;
                        break;
                    }

                case nameof(IFloorPlannerMapViewModel.SavingZone):
                    {
                        // While saving, the button is disabled and its text cleared while the
                        // spinner is visible; afterwards the title is read again from the view
                        // model.
                        placeZoneButton.Enabled = !ViewModel.SavingZone;
                        placeZoneButton.Text = ViewModel.SavingZone ? string.Empty : ViewModel?.PlaceZoneButtonTitle;
                        spnPlaceZone.Visibility = ViewModel.SavingZone ? ViewStates.Visible : ViewStates.Invisible;
                        break;
                    }

            }
        }

        #endregion

        #region -- Private methods --

        /// <summary>
        /// Looks up every view, wires the canvas, toolbar, options button and place-zone button,
        /// and sets their starting state from the view model. It runs once from OnViewCreated.
        /// </summary>
        private void SetUpUI()
        {
            // One brand value picks the semi-bold font and every other brand the light font; with
            // no brand value typeFace stays null.
            if (ViewModel?.Brand is Brands brand)
            {
                var fontPath = ViewModel.Brand == Brands.Sytavio ? "semi_bold.otf" : "light.otf";

                typeFace = GetSkiaTypefaceFromAssetFont(fontPath);
            }

            InitCommonUIElements();

            title = View.FindViewById<TextView>(Resource.Id.txtTitle);
            description = View.FindViewById<TextView>(Resource.Id.txtDescription);
            // The description is shown only when zones are enabled.
            description.Visibility = ViewModel.IsZonesEnabled ? ViewStates.Visible : ViewStates.Gone;

            mapView = View.FindViewById<SKCanvasView>(Resource.Id.mapView);
            // Each Invalidate call on mapView leads to this handler, which is where the view model
            // draws.
            mapView.PaintSurface += MapCanvas_PaintSurface;

            // Raised above the map so the canvas does not cover it.
            description.BringToFront();

            toolbar = View.FindViewById<Toolbar>(Resource.Id.toolbar);
            toolbar.BringToFront();
            toolbar.Visibility = ViewStates.Gone;

            // The change, delete and save buttons each forward to a view model command; the save
            // button's id is the constant used to enable and disable it.
            toolbar.AddButton(new ToolbarButton
            {
                Id = "btnChange",
                DrawableId = Resource.Drawable.ic_edit,
                Enabled = true,
                Action = () =>
                {
                    ViewModel?.ChangeZoneCommand?.Execute();
                }
            });

            toolbar.AddButton(new ToolbarButton
            {
                Id = "btnDelete",
                DrawableId = Resource.Drawable.ic_delete,
                Enabled = true,
                Action = () =>
                {
                    ViewModel?.DeleteZoneCommand?.Execute();
                }
            });

            toolbar.AddButton(new ToolbarButton
            {
                Id = saveButtonToolbarId,
                Title = LanguageService.GetResourceString(StringKey.SaveButton),
                Enabled = true,
                Action = () =>
                {
                    ViewModel?.SaveZoneCommand?.Execute();
                }
            });

            toolbar.Click += (sender, e) =>
            {

            };

            fabOptions = View.FindViewById<FloatingOptionsButton>(Resource.Id.fabOptions);
            fabOptions.DrawableId = Resource.Drawable.ic_menu;
            // Each option hides the options button, switches to an add-zone mode and redraws; the
            // mode case in ViewModel_PropertyChanged handles the place-zone bar.
            fabOptions.Options = new List<Option>
            {
                new Option
                {
                    DrawableId = Resource.Drawable.ic_avoid_zone,
                    Title = LanguageService.GetResourceString(StringKey.MapsAvoidZoneHeader).ToUpper(),
                    Action = () =>
                    {
                        fabOptions.Visibility = ViewStates.Invisible;

                        ViewModel.FloorPlannerMode = FloorPlannerMode.AddAvoidZone;
                        mapView.Invalidate();
                    }
                },
                new Option
                {
                    DrawableId = Resource.Drawable.ic_clean_zone,
                    Title = LanguageService.GetResourceString(StringKey.MapsCleanZoneHeader).ToUpper(),
                    Action = () =>
                    {
                        fabOptions.Visibility = ViewStates.Invisible;

                        ViewModel.FloorPlannerMode = FloorPlannerMode.AddCleanZone;
                        mapView.Invalidate();
                    }
                }
            };
            fabOptions.Visibility = ViewModel.IsZonesEnabled ? ViewStates.Visible : ViewStates.Gone;
            fabOptions.BringToFront();

            layPlaceZone = View.FindViewById<ConstraintLayout>(Resource.Id.layPlaceZone);
            placeZoneButton = View.FindViewById<Button>(Resource.Id.placeZoneButton);
            placeZoneButton.Text = ViewModel?.PlaceZoneButtonTitle;

            // Ignores taps while a save is running, then runs the add command that matches the
            // current mode; in any other mode the tap does nothing.
            placeZoneButton.Click += (sender, e) =>
            {
                if (ViewModel.SavingZone)
                    return;

                if (ViewModel?.FloorPlannerMode == FloorPlannerMode.AddCleanZone)
                {
                    ViewModel?.AddCleanZoneCommand?.Execute();
                }
                else if (ViewModel?.FloorPlannerMode == FloorPlannerMode.AddAvoidZone)
                {
                    ViewModel?.AddAvoidZoneCommand?.Execute();
                }
            };

            spnPlaceZone = View.FindViewById<ProgressBar>(Resource.Id.spnPlaceZone);
        }

        /// <summary>
        /// Draws at the surface's pixel size, passing the density and the brand font along.
        /// </summary>
        private void MapCanvas_PaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            ViewModel?.DrawMapIfCan(e.Surface.Canvas, e.Info.Width, e.Info.Height, pxPerDp, typeFace); ;
        }

        #endregion

        #region -- Private methods --

        /// <summary>
        /// Loads a font from the app's fonts asset folder into a Skia typeface.
        /// </summary>
        private SKTypeface GetSkiaTypefaceFromAssetFont(string fontFileName)
        {
            SKTypeface typeFace;

            using (var assetStream = Activity.Assets.Open($"fonts/{fontFileName}"))
            {
                // The asset is copied into memory and rewound to position 0, because CopyTo leaves
                // the position at the end; the memory stream is not disposed here and outlives the
                // asset stream closed by using.
                var memoryStream = new MemoryStream();
                assetStream.CopyTo(memoryStream);
                memoryStream.Flush();
                memoryStream.Position = 0;

                typeFace = SKTypeface.FromStream(memoryStream);
            }

            return typeFace;
        }

        #endregion

        #region -- IOnGlobalLayoutListener implementation --

        /// <summary>
        /// Runs after layout, when the options button has a position. It unregisters itself first
        /// so it runs once, then sends the gap from the button's top to the root view's bottom in
        /// dp, e.g. (1900 - 1680) / 2.75 = 80. Any exception is swallowed and the command is not
        /// sent.
        /// </summary>
        public void OnGlobalLayout()
        {
            try
            {
                View.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
                ViewModel.InformAboutMapGesturesCommand.Execute((View.Bottom - fabOptions.MainButton.Top) / pxPerDp);
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
