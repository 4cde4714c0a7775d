/*
 * Holds one selectable unit row. Update shows the unit text and shows the check image only for the
 * selected unit. It also makes a tap anywhere on the row call the item's SelectedUnitListener with
 * that item's measurement and grouping.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using WellbeingMobile.Core.ViewModels.Settings;

namespace WellbeingMobile.Droid.Code.UI.Settings.UnitSettings
{
    public class UnitSettingsItemViewHolder : RecyclerView.ViewHolder
    {
        private View _root;
        private readonly TextView _lblUnit;
        private readonly ImageView _imgSelected;
        /// <summary>
        /// The tap handler currently attached to the row, kept so the next Update can detach it.
        /// </summary>
        private System.EventHandler _clickHandler;

        public UnitSettingsItemViewHolder(View itemView) : base(itemView)
        {
            _root = itemView;
            _lblUnit = itemView.FindViewById<TextView>(Resource.Id.lblUnit);
            _imgSelected = itemView.FindViewById<ImageView>(Resource.Id.imgSelected);
        }

        public void Update(UnitItem item)
        {
            _lblUnit.Text = item.UnitText;
            _imgSelected.Visibility = item.IsSelected ? ViewStates.Visible : ViewStates.Gone;
            // The handler from the previous call is removed before a new one is added, so a tap
            // reports only the latest item.
            if (_clickHandler != null)
            {
                _root.Click -= _clickHandler;
            }
            _clickHandler = delegate
            {
                // The measurement and grouping are read from the item when the tap happens, not
                // when Update runs.
                item.SelectedUnitListener(item.UnitMeasurement, item.UnitGrouping);
            };
            _root.Click += _clickHandler;
        }
    }
}
