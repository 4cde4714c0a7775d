/*
 * Feeds a RecyclerView from one flat list of UnitItem rows that mixes header rows and selectable
 * unit rows. GetItemViewType picks the cell for each row from IsHeader, and OnCreateViewHolder
 * inflates the matching layout. OnBindViewHolder then hands the header text, or the whole item, to
 * the matching holder. For example, a list of one header followed by two units yields view types
 * 0, 1, 1.
 */
using System.Collections.Generic;
using Android.Views;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.Home;
using AndroidX.RecyclerView.Widget;
using WellbeingMobile.Core.ViewModels.Settings;

namespace WellbeingMobile.Droid.Code.UI.Settings.UnitSettings
{
    public class UnitSettingsAdapter : RecyclerView.Adapter
    {
        private const int ViewTypeHeader = 0;
        private const int ViewTypeItem = 1;

        private List<UnitItem> _units;

        public UnitSettingsAdapter(List<UnitItem> units)
        {
            _units = units;
        }

        public override int ItemCount => _units.Count;

        public override int GetItemViewType(int position)
        {
            var item = _units[position];
            if (item.IsHeader)
            {
                return ViewTypeHeader;
            }

            return ViewTypeItem;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (viewType == ViewTypeHeader)
            {
                var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_settings_units_header, parent, false);
                return new UnitSettingsHeaderViewHolder(view);
            }
            else
            {
                var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_settings_units_item, parent, false);
                return new UnitSettingsItemViewHolder(view);
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Every bound holder is marked not recyclable, so RecyclerView builds new holders
            // instead of reusing them from its pool.
            holder.IsRecyclable = false;
            if (holder is UnitSettingsHeaderViewHolder)
            {
                var viewHolder = holder as UnitSettingsHeaderViewHolder;
                viewHolder?.Update(_units[position].UnitText);
            }
            else
            {
                var viewHolder = holder as UnitSettingsItemViewHolder;
                viewHolder?.Update(_units[position]);
            }
        }

        public void Update(List<UnitItem> items)
        {
            // A null list becomes an empty one, so ItemCount stays 0 instead of failing.
            // NotifyDataSetChanged then rebinds every visible row.
            _units = items ?? new List<UnitItem>();
            NotifyDataSetChanged();
        }
    }
}
