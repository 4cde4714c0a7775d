/*
 * Shows a vertical list of historical map rows from a pair of parallel lists, where row i pairs
 * map holder i with cleaned area i. Each row gets the drawing and selection callbacks given at
 * construction, and Update swaps in a whole new pair.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using SkiaSharp.Views.Android;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Droid.Code.UI.ApplianceControl.RobotHistoricalMaps
{
    public class RobotHistoricalMapsAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Two parallel lists indexed by row position; both are null until Update, so the list
        /// starts empty.
        /// </summary>
        private (List<IMarchingSquareMapsHolder>, List<RobotCleanedArea>) _items;
        private readonly Func<IMarchingSquareMapsHolder, SKPaintSurfaceEventArgs, bool> _drawMapFunc;
        private readonly Action<RobotCleanedArea> _rowSelectedListener;

        public RobotHistoricalMapsAdapter(Func<IMarchingSquareMapsHolder, SKPaintSurfaceEventArgs, bool> drawMapFunc, Action<RobotCleanedArea> rowSelectedListener)
        {
            _drawMapFunc = drawMapFunc;
            _rowSelectedListener = rowSelectedListener;
        }

        /// <summary>
        /// Only the first list sets the count, so the second must hold at least as many items.
        /// </summary>
        public override int ItemCount => _items.Item1?.Count ?? 0;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.robot_historical_map_row, parent, false);
            return new RobotHistoricalMapViewHolder(view);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = holder as RobotHistoricalMapViewHolder;
            var marchingSquareMapsHolder = _items.Item1?[position];
            var cleanedArea = _items.Item2?[position];
            // The row receives its position, both items and both callbacks, and does the drawing
            // and selection wiring itself.
            viewHolder?.Update(position, marchingSquareMapsHolder, cleanedArea, _drawMapFunc, _rowSelectedListener);
        }

        public void Update((List<IMarchingSquareMapsHolder>, List<RobotCleanedArea>) items)
        {
            _items = items;
            NotifyDataSetChanged();
        }
    }
}
