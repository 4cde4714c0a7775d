/*
 * Binds one cleaning-history row: it shows a date and an area text and reports taps on the row's
 * root view with that row's cleaned area. Rows whose cleaned area has no cleaning session are
 * disabled and drawn in the disabled colour.
 */
using System;
using Android.Graphics;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Droid.Code.Common.Helpers;
using View = Android.Views.View;

namespace WellbeingMobile.Droid.Code.UI.ApplianceControl.RobotHistoryNerd
{
    public class RobotHistoryNerdMapViewHolder : RecyclerView.ViewHolder
    {
        private View _root;
        private TextView _lblDate;
        private TextView _lblArea;
        /// <summary>
        /// Holds the click handler attached by the latest Update so the next bind can detach it.
        /// </summary>
        private EventHandler _rootClickHandler;

        public RobotHistoryNerdMapViewHolder(View itemView) : base(itemView)
        {
            _root = itemView.FindViewById(Resource.Id.root);
            _lblDate = itemView.FindViewById<TextView>(Resource.Id.lblDate);
            _lblArea = itemView.FindViewById<TextView>(Resource.Id.lblArea);
        }

        public void Update(RobotCleanedArea cleanedArea, string date, string areaCleaned, Action<RobotCleanedArea> tapListener)
        {
            // A row is enabled only when its cleaned area carries a cleaning session; a disabled
            // Android view does not deliver clicks, so the handler attached below fires only for
            // enabled rows.
            bool enabled = cleanedArea.CleaningSession != null;
            SetEnabled(enabled);

            // The handler from the previous bind is removed before a new one is attached, so a
            // tap reports the area of the latest bind.
            if (_rootClickHandler != null)
            {
                _root.Click -= _rootClickHandler;
            }
            // The lambda captures this bind's cleanedArea and tapListener; a null listener turns
            // the tap into a no-op.
            _rootClickHandler = (sender, e) => tapListener?.Invoke(cleanedArea);
            _root.Click += _rootClickHandler;

            _lblDate.Text = date;
            _lblArea.Text = areaCleaned;
        }

        /// <summary>
        /// The root and both labels share one enabled state, and text colours are set explicitly:
        /// offBlack for enabled rows and the disabled colour otherwise.
        /// </summary>
        private void SetEnabled(bool enabled)
        {
            _root.Enabled = enabled;
            _lblDate.Enabled = enabled;
            _lblArea.Enabled = enabled;

            if (enabled)
            {
                _lblDate.SetTextColor(Util.GetColor(_root.Context, Resource.Color.offBlack));
                _lblArea.SetTextColor(Util.GetColor(_root.Context, Resource.Color.offBlack));
            }
            else
            {
                _lblDate.SetTextColor(Util.GetColor(_root.Context, Resource.Color.disabled));
                _lblArea.SetTextColor(Util.GetColor(_root.Context, Resource.Color.disabled));
            }
        }
    }
}
