/*
 * Feeds a RecyclerView with cleaning sessions. Each row inflates the map-history row layout, and
 * binding passes the session's cleaned area, date and area text to RobotHistoryNerdMapViewHolder
 * together with the shared tap callback. Update swaps in a new list and redraws every row.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.ViewModels.ApplianceControl;

namespace WellbeingMobile.Droid.Code.UI.ApplianceControl.RobotHistoryNerd
{
    public class RobotHistoryNerdMapListAdapter : RecyclerView.Adapter
    {
        List<RobotHistoryNerdViewModel.CleaningSession> _items;
        Action<RobotCleanedArea> _tapListener;

        public RobotHistoryNerdMapListAdapter(Action<RobotCleanedArea> tapListener)
        {
            _tapListener = tapListener;
        }

        /// <summary>
        /// Zero until Update supplies a list, so a missing list and an empty list both show no
        /// rows.
        /// </summary>
        public override int ItemCount => _items?.Count ?? 0;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.viewholder_history_robot_map_nerd, parent, false);
            return new RobotHistoryNerdMapViewHolder(view);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            RobotHistoryNerdMapViewHolder viewHolder = holder as RobotHistoryNerdMapViewHolder;
            // Marks the holder non-recyclable so RecyclerView does not place it in its pool for
            // reuse by other positions.
            viewHolder.IsRecyclable = false;

            RobotHistoryNerdViewModel.CleaningSession cleaningSession = _items[position];
            viewHolder?.Update(cleaningSession.CleanedArea, cleaningSession.Date, cleaningSession.Area, _tapListener);
        }

        public void Update(List<RobotHistoryNerdViewModel.CleaningSession> items)
        {
            // The given list is stored by reference, and NotifyDataSetChanged makes every visible
            // row rebind against it.
            _items = items;
            NotifyDataSetChanged();
        }
    }
}
