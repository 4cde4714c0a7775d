using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using SkiaSharp.Views.Android;
using WellbeingMobile.Core.ViewModels.FloorPlanner;

namespace WellbeingMobile.Droid.Code.UI.FloorPlanner
{
    /// <summary>
    /// One row per map of the robot; drawing and taps are left to functions the caller supplies.
    /// </summary>
    public class MapListAdapter : RecyclerView.Adapter
    {
        private List<MapItem> _items;
        private readonly Func<MapItem, SKPaintSurfaceEventArgs, bool> _drawMapFunc;
        private readonly Action<MapItem> _rowSelectedListener;

        public MapListAdapter(Func<MapItem, SKPaintSurfaceEventArgs, bool> drawMapFunc, Action<MapItem> rowSelectedListener)
        {
            _drawMapFunc = drawMapFunc;
            _rowSelectedListener = rowSelectedListener;
        }

        public override int ItemCount => _items?.Count ?? 0;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.map_list_row, parent, false);
            return new MapListViewHolder(view);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = holder as MapListViewHolder;
            viewHolder?.Update(_items?[position], _drawMapFunc, _rowSelectedListener);
        }

        /// <summary>
        /// The list is kept by reference and redrawn as a whole.
        /// </summary>
        public void Update(List<MapItem> items)
        {
            _items = items;
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Redraws the row of one map, for example once its drawing has been loaded; a map that is
        /// no longer listed is ignored.
        /// </summary>
        public void Redraw(MapItem item)
        {
            var position = _items?.IndexOf(item) ?? -1;
            if (position < 0)
            {
                return;
            }

            NotifyItemChanged(position);
        }
    }
}
