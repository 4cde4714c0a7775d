/*
 * View holder for one zone row, caching its context and child views when constructed. Update
 * writes the zone name and sets the checkbox from the isZoneSelected argument rather than the
 * item's IsChecked. It enables or disables both label and checkbox per IsEnabled and tints the
 * name darkest gray when enabled and light gray when disabled. A null item returns early, so a
 * recycled row keeps whatever it showed before.
 */
using Android.Content;
using Android.Views;
using Android.Widget;

using AndroidX.RecyclerView.Widget;

using WellbeingMobile.Droid.Code.Common.Helpers;

namespace WellbeingMobile.Droid.Code.UI.Task.RobotReorderableZones
{
    public class ReorderableZoneContentViewHolder : RecyclerView.ViewHolder
    {
        private readonly Context _ctx;

        public View LayoutRoot { get; private set; }
        public CheckBox ZoneCheckBox { get; private set; }
        public TextView ZoneNameLbl;

        public ReorderableZoneContentViewHolder(View itemView) : base(itemView)
        {
            _ctx = itemView.Context;
            LayoutRoot = itemView.FindViewById<View>(Resource.Id.layoutZone);
            ZoneNameLbl = itemView.FindViewById<TextView>(Resource.Id.zoneName);
            ZoneCheckBox = itemView.FindViewById<CheckBox>(Resource.Id.zoneCheck);
        }

        public void Update(ReorderableZone item, bool isZoneSelected)
        {
            if (item == null)
            {
                return;
            }

            ZoneNameLbl.Text = item.Content;
            ZoneCheckBox.Checked = isZoneSelected;
            ZoneNameLbl.Enabled = ZoneCheckBox.Enabled = item.IsEnabled;

            if (item.IsEnabled)
            {
                ZoneNameLbl.SetTextColor(Util.GetColor(_ctx, Resource.Color.gray_darkest));
            }
            else
            {
                ZoneNameLbl.SetTextColor(Util.GetColor(_ctx, Resource.Color.gray_light));
            }
        }
    }
}
