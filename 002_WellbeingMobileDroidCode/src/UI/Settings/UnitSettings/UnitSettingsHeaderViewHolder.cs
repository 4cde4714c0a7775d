/*
 * Holds a header row of the unit list: the label is looked up once when the holder is built, and
 * Update only sets its text.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace WellbeingMobile.Droid.Code.UI.Settings.UnitSettings
{
    public class UnitSettingsHeaderViewHolder : RecyclerView.ViewHolder
    {
        private readonly TextView _lblHeader;

        public UnitSettingsHeaderViewHolder(View itemView) : base(itemView)
        {
            _lblHeader = itemView.FindViewById<TextView>(Resource.Id.lblHeader);
        }

        public void Update(string header)
        {
            _lblHeader.Text = header;
        }
    }
}
