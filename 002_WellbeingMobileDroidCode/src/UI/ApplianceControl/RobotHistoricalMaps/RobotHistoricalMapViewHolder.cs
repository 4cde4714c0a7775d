/*
 * RecyclerView row for one robot historical map. It shows the map name, the cleaned area and the
 * last cleaning time, plus a SkiaSharp canvas whose drawing is delegated to a function supplied
 * with each Update. The constructor sizes the row and attaches the paint handler once. Update
 * rebinds the map, draw function, margins and click handler whenever the holder is reused, then
 * invalidates the canvas so it repaints with the new map.
 */
using System;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DpToPixel;
using SkiaSharp.Views.Android;
using WellbeingMobile.Core;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Services;
using Resolver = MvvmMobile.Core.Mvvm.Api.Resolver;

namespace WellbeingMobile.Droid.Code.UI.ApplianceControl.RobotHistoricalMaps
{
    public class RobotHistoricalMapViewHolder:RecyclerView.ViewHolder
    {
        /// <summary>
        /// Map from the latest bind. While it is null, painting does nothing.
        /// </summary>
        private IMarchingSquareMapsHolder _map;
        
        private Func<IMarchingSquareMapsHolder, SKPaintSurfaceEventArgs, bool> _drawMapFunc;
        
        private View _root;
        private TextView _lblMapName;
        private TextView _lastCleaningAreaLabel;
        private TextView _lastCleaningTimeLabel;
        private SKCanvasView _historyMapCanvas;
        private EventHandler _rootClickHandler;
        /// <summary>
        /// Left margin from the layout, captured once so rows other than the first can have it
        /// restored after the holder is reused.
        /// </summary>
        private readonly int _layoutLeftMargin;

        
        public RobotHistoricalMapViewHolder(View itemView):base(itemView)
        {
            // Row width is the screen width minus one activity_horizontal_margin. For example, a
            // 1080-pixel screen with a 48-pixel margin gives a 1032-pixel row.
            var maxWidth = Resources.System.DisplayMetrics.WidthPixels;
            var itemPadding = (int)itemView.Context.Resources.GetDimension(Resource.Dimension.activity_horizontal_margin);
            itemView.LayoutParameters!.Width = maxWidth - itemPadding;
            
            var languageService = Resolver.Resolve<ILanguageService>();
            
            _root = itemView!.FindViewById<View>(Resource.Id.cellRoot);
            _layoutLeftMargin = ((ViewGroup.MarginLayoutParams)_root.LayoutParameters).LeftMargin;
            _lblMapName = itemView!.FindViewById<TextView>(Resource.Id.lblMapName);
            _lastCleaningAreaLabel = itemView!.FindViewById<TextView>(Resource.Id.lblLastCleaningArea);
            _lastCleaningTimeLabel = itemView!.FindViewById<TextView>(Resource.Id.lblLastCleaningTime);
            _historyMapCanvas = itemView!.FindViewById<SKCanvasView>(Resource.Id.historyMapView);
            // Subscribed once for the holder's lifetime. Later binds only swap _map and
            // _drawMapFunc.
            _historyMapCanvas.PaintSurface += HistoryMapCanvas_PaintSurface;
        }

        public void Update(int position, IMarchingSquareMapsHolder map, RobotCleanedArea cleanedArea, Func<IMarchingSquareMapsHolder, SKPaintSurfaceEventArgs, bool> drawMapFunc, Action<RobotCleanedArea> _rowSelectedListener)
        {
            // Only the first row gets the half margin on its left side. Other rows get back the
            // left margin from the layout.
            if (position == 0)
            {
                var margin = (int)ItemView.Context.Resources.GetDimension(Resource.Dimension.activity_horizontal_margin_half);
                var layoutParams = (ViewGroup.MarginLayoutParams)_root.LayoutParameters;
                layoutParams.SetMargins(margin, layoutParams.TopMargin, layoutParams.RightMargin, layoutParams.BottomMargin);
            }
            else
            {
                var layoutParams = (ViewGroup.MarginLayoutParams)_root.LayoutParameters;
                layoutParams.SetMargins(_layoutLeftMargin, layoutParams.TopMargin, layoutParams.RightMargin, layoutParams.BottomMargin);
            }
            
            _map = map;
            _drawMapFunc = drawMapFunc;
            // Invalidating after both fields are assigned makes the next paint use the new map and
            // function.
            _historyMapCanvas?.Invalidate();

            if (_root != null)
            {
                // The previous handler is removed so a reused row does not also fire the listener
                // for its old cleaned area.
                if (_rootClickHandler != null)
                {
                    _root.Click -= _rootClickHandler;
                }
                // The lambda captures this bind's listener and cleaned area.
                _rootClickHandler = (sender, e) => this.OnHistoricalMap_Click(_rowSelectedListener, cleanedArea);
                _root.Click += _rootClickHandler;
            }

            // With a null map or area, the labels keep the text from the previous bind.
            if (_map == null || cleanedArea == null)
            {
                return;
            }

            _lblMapName.Text = cleanedArea.MapName;
            _lastCleaningAreaLabel.Text = GetLastCleanedAreaText(cleanedArea.CleanedArea);
            _lastCleaningTimeLabel.Text = GetLastCleanedAreaTimstampText(cleanedArea.CleaningSession?.EventTime);
        }
        
        private void OnHistoricalMap_Click(Action<RobotCleanedArea> rowSelectedListener, RobotCleanedArea cleanedArea)
        {
            rowSelectedListener?.Invoke(cleanedArea);
        }
        
        private void HistoryMapCanvas_PaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            if (_map == null)
            {
                return;
            }

            _drawMapFunc?.Invoke(_map, e);
        }
        
        private string GetLastCleanedAreaText(double cleanedArea)
        {
            var languageService = Resolver.Resolve<ILanguageService>();
            var unitConversionService = Resolver.Resolve<IUnitConversionService>();

            // The converted area becomes the single argument of the SurfaceUnit2 resource string.
            // ToString formats it in the current culture.
            return languageService.GetResourceString(unitConversionService.SurfaceUnit2, new object[] { unitConversionService.ConvertSurface(cleanedArea).ToString() });
        }

        private  string GetLastCleanedAreaTimstampText(DateTime? timeStamp)
        {
            var languageService = Resolver.Resolve<ILanguageService>();

            // A null or MinValue time falls through to the empty string.
            if (timeStamp == null || timeStamp == DateTime.MinValue)
            {
            }
            else if (timeStamp.Value.AddHours(8) > DateTime.Now)
            {
                // A time within the last 8 hours shows only the clock time, for example for a run
                // 3 hours ago.
                return timeStamp.Value.ToShortTimeString();
            }
            else if (timeStamp.Value.AddDays(3) > DateTime.Now)
            {
                // A time between 8 hours and 3 days ago shows the localized weekday, for example a
                // run 30 hours ago.
                var dayOfWeek = languageService.GetResourceString(DateTimeHelper.GetDayOfWeekStringKey(timeStamp.Value.DayOfWeek));
                return languageService.GetResourceString(StringKey.RVCStatusRecentlyCleanedDay, new object[] {dayOfWeek});
            }
            else if (timeStamp.Value.AddDays(3) < DateTime.Now)
            {
                // A time more than 3 days ago shows the full long date.
                return timeStamp.Value.ToLongDateString();
            }

            return "";
        }
    }
}
