using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using SkiaSharp.Views.Android;
using WellbeingMobile.Core.ViewModels.FloorPlanner;

namespace WellbeingMobile.Droid.Code.UI.FloorPlanner
{
    /// <summary>
    /// Row for one map: its name, a marker for a new map not yet looked at, a lock icon for a
    /// saved map, and the map drawn through a function the caller supplies.
    /// </summary>
    public class MapListViewHolder : RecyclerView.ViewHolder
    {
        private MapItem _item;

        private Func<MapItem, SKPaintSurfaceEventArgs, bool> _drawMapFunc;
        private Action<MapItem> _rowSelectedListener;

        private View _root;
        private TextView _lblMapName;
        private View _viewCherry;
        private ImageView _imgLocked;
        private SKCanvasView _mapCanvas;

        public MapListViewHolder(View itemView) : base(itemView)
        {
            _root = itemView.FindViewById<View>(Resource.Id.cellRoot);
            _lblMapName = itemView.FindViewById<TextView>(Resource.Id.lblMapName);
            _viewCherry = itemView.FindViewById<View>(Resource.Id.viewCherry);
            _imgLocked = itemView.FindViewById<ImageView>(Resource.Id.imgLocked);
            _mapCanvas = itemView.FindViewById<SKCanvasView>(Resource.Id.mapListMapView);

            // Subscribed once per holder; both handlers read the fields of the last bind, so a
            // recycled holder needs no new subscription.
            _mapCanvas.PaintSurface += MapCanvas_PaintSurface;
            _root.Click += (sender, e) => _rowSelectedListener?.Invoke(_item);
        }

        public void Update(MapItem item, Func<MapItem, SKPaintSurfaceEventArgs, bool> drawMapFunc, Action<MapItem> rowSelectedListener)
        {
            _item = item;
            _drawMapFunc = drawMapFunc;
            _rowSelectedListener = rowSelectedListener;

            if (_item == null)
            {
                return;
            }

            _lblMapName.Text = _item.Name;
            _viewCherry.Visibility = _item.ShowCherry ? ViewStates.Visible : ViewStates.Gone;
            _imgLocked.Visibility = _item.Locked ? ViewStates.Visible : ViewStates.Gone;
            _mapCanvas.Invalidate();
        }

        /// <summary>
        /// Draws nothing until a map is bound; the function's bool result is ignored.
        /// </summary>
        private void MapCanvas_PaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            if (_item == null)
            {
                return;
            }

            _drawMapFunc?.Invoke(_item, e);
        }
    }
}
