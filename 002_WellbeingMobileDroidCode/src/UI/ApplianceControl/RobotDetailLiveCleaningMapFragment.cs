/*
 * Hosts the live cleaning map of a robot appliance for a parent screen that drives it through
 * public calls. OnViewCreated looks up the views, hooks the SkiaSharp paint event and sets
 * viewCreated; every public method checks this flag before touching views. ShowLiveMapView shows
 * the no-map panel, the loading animation or the canvas, and SetLiveMap sizes the canvas and can
 * trigger a redraw. InitAll runs both of these once, and the appliance does the actual drawing.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Com.Airbnb.Lottie;
using SkiaSharp.Views.Android;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Core.Services;
using MvvmMobile.Core.Mvvm.Api;

namespace WellbeingMobile.Droid.Code.UI.ApplianceControl
{
    public class RobotDetailLiveCleaningMapFragment : Fragment
    {
        private readonly IRobotDetailViewModel _vm;

        private int liveMapCanvasSize;
        private bool isDataShown;
        private bool viewCreated;
        /// <summary>
        /// Screen density in pixels per dp. It is passed to the appliance's map drawing together
        /// with the canvas size in pixels.
        /// </summary>
        private readonly float pxPerDp = Android.App.Application.Context.Resources.DisplayMetrics.Density; 

        private SKCanvasView _liveMapCanvas;
        private View _layoutNoLiveMap;
        private LottieAnimationView _progressLiveMap;

        readonly ILanguageService _languageService = Resolver.Resolve<ILanguageService>();

        /// <summary>
        /// Used when Android recreates the fragment. In that case _vm is null and the
        /// null-conditional calls below do nothing.
        /// </summary>
        public RobotDetailLiveCleaningMapFragment() { }

        public RobotDetailLiveCleaningMapFragment(IRobotDetailViewModel vm)
        {
            _vm = vm;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            return inflater.Inflate(Resource.Layout.fragment_robot_detail_cleaningmap, null);
        }

        public override void OnViewCreated(View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetupUI(view);
            // Set after SetupUI, so public methods called earlier skip work on views that do not
            // exist yet.
            viewCreated = true;
        }

        private void SetupUI(View view)
        {
            var lblInfo = View.FindViewById<TextView>(Resource.Id.lblInfo1);
            lblInfo.Text = _languageService.GetResourceString(StringKey.RVCStatusNotCleaningInfo);

            var btnEditMaps = View.FindViewById<Button>(Resource.Id.btnEditMaps);
            btnEditMaps.Text = _languageService.GetResourceString(StringKey.ButtonEditMaps);
            btnEditMaps.Click += (s, e) =>
            {
                _vm?.GoToMapsCommand?.Execute();
            };

            _layoutNoLiveMap = View.FindViewById<View>(Resource.Id.layoutNoLiveMap);
            _progressLiveMap = View.FindViewById<LottieAnimationView>(Resource.Id.progressLiveMap);

            // When the view is rebuilt, the handler is detached from the previous canvas before
            // the new one is looked up, so the old canvas stops drawing through this fragment.
            if (_liveMapCanvas != null)
            {
                _liveMapCanvas.PaintSurface -= LiveMapCanvas_PaintSurface;
            }

            _liveMapCanvas = View.FindViewById<SKCanvasView>(Resource.Id.liveMapCanvas);
            _liveMapCanvas.PaintSurface += LiveMapCanvas_PaintSurface;
        }

        private void LiveMapCanvas_PaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            // e.Info gives the surface size in pixels, and the dirt colour is read from resources
            // and passed as a hex string.
            _vm?.Appliance?.DrawMapIfCan(e.Surface.Canvas, e.Info.Width, e.Info.Height, pxPerDp, Util.GetColorInHexString(Context, Resource.Color.map_cleaningmap_dirt));
        }

        public void ShowLiveMapView()
        {
            if (viewCreated)
            {
                // If _vm is null the switch value is null, no case matches, and the visibility
                // stays as it was.
                switch (_vm?.VisibleLiveMapView)
                {
                    case VisibleLiveMapView.NoLiveMap:
                        _layoutNoLiveMap.Visibility = ViewStates.Visible;
                        _progressLiveMap.Visibility = ViewStates.Gone;
                        _liveMapCanvas.Visibility = ViewStates.Gone;
                        break;
                    case VisibleLiveMapView.LoadingLiveMap:
                        _layoutNoLiveMap.Visibility = ViewStates.Gone;
                        _progressLiveMap.Visibility = ViewStates.Visible;
                        _liveMapCanvas.Visibility = ViewStates.Gone;
                        break;
                    case VisibleLiveMapView.LiveMap:
                        _layoutNoLiveMap.Visibility = ViewStates.Gone;
                        _progressLiveMap.Visibility = ViewStates.Gone;
                        _liveMapCanvas.Visibility = ViewStates.Visible;
                        break;
                }
            }
        }

        public void SetLiveMap(bool invalidate)
        {
            // Appliance is null-checked along with the view model.
            if (viewCreated && _vm?.Appliance?.LiveMap != null)
            {
                // The first nonzero canvas width is cached and used for both minimums, which makes
                // the canvas square; a canvas 1080 px wide gets a 1080 x 1080 minimum. A width of
                // 0, before layout, caches nothing and is read again on the next call.
                liveMapCanvasSize = liveMapCanvasSize != 0 ? liveMapCanvasSize : _liveMapCanvas.Width;
                _liveMapCanvas.SetMinimumWidth(liveMapCanvasSize);
                _liveMapCanvas.SetMinimumHeight(liveMapCanvasSize);

                // Invalidate raises PaintSurface again, which redraws the map from the current
                // appliance data.
                if (invalidate)
                {
                    _liveMapCanvas?.Invalidate();
                }
            }
        }

        public void InitAll()
        {
            try
            {
                if (viewCreated && !isDataShown)
                {
                    // The flag is set before the work so that a second call is skipped. The catch
                    // clears it so a later call can retry after a failure.
                    isDataShown = true;

                    ShowLiveMapView();
                    SetLiveMap(false);
                }
            }
            catch (Exception)
            {
                isDataShown = false;
            }
        }
    }
}
