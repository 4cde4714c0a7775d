/*
 * View holder for a map header row. Update writes the map name and tints it darkest gray when
 * enabled or light gray when disabled. A null item returns early, so a recycled header keeps its
 * previous text.
 */
using Android.Content;
using Android.Views;
using Android.Widget;

using AndroidX.RecyclerView.Widget;

using WellbeingMobile.Droid.Code.Common.Helpers;

namespace WellbeingMobile.Droid.Code.UI.Task.RobotReorderableZones
{
    public class ReorderableZoneHeaderViewHolder : RecyclerView.ViewHolder
    {
        private Context _ctx;
        private readonly TextView _lblHeader;

        public ReorderableZoneHeaderViewHolder(View itemView) : base(itemView)
        {
            _ctx = itemView.Context;
            _lblHeader = itemView.FindViewById<TextView>(Resource.Id.lblMapHeader);
        }

        public void Update(ReorderableZone item)
        {
            if (item == null)
            {
                return;
            }

            _lblHeader.Text = item.Content;
            _lblHeader.SetTextColor(item.IsEnabled ?
                Util.GetColor(_ctx, Resource.Color.gray_darkest) :
                Util.GetColor(_ctx, Resource.Color.gray_light));
        }
    }
}
