/*
 * Shows a notification settings list as a RecyclerView with two kinds of row. Header rows open the
 * system settings when tapped. Toggle rows report a tag and an on/off value when switched. The
 * owner creates the adapter with both callbacks and pushes a fresh list through Update. The
 * adapter chooses a view type per row from IsHeaderItem, inflates the matching layout, and hands
 * each holder its item and callback at bind time. Holders keep a callback only while bound:
 * OnViewRecycled calls Detach to drop it, so a recycled row reports nothing until it is bound
 * again.
 */
using System;
using System.Collections.Generic;
using System.Runtime;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using FFImageLoading;
using Java.Lang;
using WellbeingMobile.Core.Extensions;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.MyAppliances;
using WellbeingMobile.Droid.Code.UI.Base.Adapters;
using WellbeingMobile.Shared;

namespace WellbeingMobile.Droid.Code.UI.MyAppliances
{
    /// <summary>
    /// One row of the list: IsHeaderItem selects the header layout, and for toggle rows Tag is the
    /// value reported when the switch changes.
    /// </summary>
    public class NotificationListItem
    {
        public string Header { get; set; }
        public string Body { get; set; }
        /// <summary>
        /// System-wide permission state; when false the row's switch is shown off and disabled
        /// whatever IsOn says.
        /// </summary>
        public bool IsNotificationsEnabled { get; set; }
        public bool IsOn { get; set; }
        public bool IsHeaderItem { get; set; }
        public string Tag { get; set; }
    }

    public class MyApplianceNotificationsAdapter : RecyclerView.Adapter
    {
        #region Private members

        /// <summary>
        /// View type ids that GetItemViewType returns and OnCreateViewHolder compares against; the
        /// two must stay distinct.
        /// </summary>
        private const int ViewTypeHeader = 0;
        private const int ViewTypeItem = 1;

        /// <summary>
        /// Current rows, replaced as a whole by Update and never null, since the constructor and
        /// Update both fall back to an empty list.
        /// </summary>
        private List<NotificationListItem> _items;
        private Action<(string item, bool value)> _checkedListener;
        private Action _openSettingsAppListener;

        #endregion

        
        #region Constructors

        public MyApplianceNotificationsAdapter(Action<(string item, bool value)> checkedListener, Action openSettingsAppListener)
        {
            _items = new List<NotificationListItem>();
            _checkedListener = checkedListener;
            _openSettingsAppListener = openSettingsAppListener;
        }

        #endregion


        #region Public overrides

        public override int ItemCount => _items.Count;

        public override int GetItemViewType(int position)
        {
            var item = _items[position];
            if (item.IsHeaderItem)
            {
                return ViewTypeHeader;
            }

            return ViewTypeItem;
        }

        /// <summary>
        /// Create an object to hold the View
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {

            if (viewType == ViewTypeHeader)
            {
                View headerView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.listitem_myappliances_notification_header, parent, false);
                return new MyApplianceNotificationItemHeaderViewHolder(headerView);
            }

            View item = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.listitem_myappliances_notifications, parent, false);
            return new MyApplianceNotificationItemViewHolder(item);
        }

        /// <summary>
        /// Update the View holder with the right into
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Holders are matched by runtime type rather than by view type, so each receives the
            // callback it understands: the settings opener for headers and the checked listener
            // for toggles.
            if (holder is MyApplianceNotificationItemHeaderViewHolder)
            {
                (holder as MyApplianceNotificationItemHeaderViewHolder)?.Update(_items[position], _openSettingsAppListener);
            }
            else
            {
                (holder as MyApplianceNotificationItemViewHolder)?.Update(_items[position], _checkedListener);
            }                
        }

        /// <inheritdoc />
        public override void OnViewRecycled(Java.Lang.Object holder)
        {
            // Recycling drops the holder's callback, so a view waiting in the pool cannot invoke a
            // callback until it is bound again.
            if (holder is MyApplianceNotificationItemHeaderViewHolder)
            {
                (holder as MyApplianceNotificationItemHeaderViewHolder)?.Detach();
            }
            else
            {
                (holder as MyApplianceNotificationItemViewHolder)?.Detach();
            }
        }

        #endregion


        #region Public methods

        public void Update(List<NotificationListItem> items)
        {
            // A null list is treated as empty. NotifyDataSetChanged then rebinds every visible
            // row, because no finer change information is kept.
            _items = items ?? new List<NotificationListItem>();
            NotifyDataSetChanged();
        }

        #endregion
    }

    /// <summary>
    /// Toggle row that shows header and body text and reports (Tag, Checked) through the listener
    /// given at the most recent bind.
    /// </summary>
    public class MyApplianceNotificationItemViewHolder : RecyclerView.ViewHolder
    {
        private NotificationListItem _item;
        private Action<(string item, bool value)> _checkedListener;

        private readonly Switch _toggleSelected;
        private readonly TextView _lblHeader;
        private readonly TextView _lblBody;


        public MyApplianceNotificationItemViewHolder(View itemView) : base(itemView)
        {
            _toggleSelected = itemView.FindViewById<Switch>(Resource.Id.toggle);
            // The handler is added once per holder. It also fires when Checked is set
            // programmatically, and reports the new state unless the listener has been cleared.
            // A holder that has never been bound has no item and reports nothing.
            _toggleSelected.CheckedChange += (s, e) =>
            {
                if (_item == null || _toggleSelected == null)
                {
                    return;
                }

                _checkedListener?.Invoke((item: _item.Tag, value: _toggleSelected.Checked));
            };
            _lblHeader = itemView.FindViewById<TextView>(Resource.Id.lbl1);
            _lblBody = itemView.FindViewById<TextView>(Resource.Id.lbl2);
        }

        /// <summary>
        /// A null item returns before anything changes, so the holder keeps its previous item, text
        /// and listener.
        /// </summary>
        public void Update(NotificationListItem item, Action<(string item, bool value)> checkedListener)
        {
            if (item == null)
            {
                return;
            }

            _item = item;

            _lblHeader.Text = item.Header;
            _lblBody.Text = item.Body;
            _checkedListener = null;
            // Example: IsNotificationsEnabled false with IsOn true gives an unchecked, disabled
            // switch; both true gives a checked, enabled one.
            _toggleSelected.Checked = item.IsNotificationsEnabled && item.IsOn;
            _toggleSelected.Enabled = item.IsNotificationsEnabled;
            // The listener is cleared before and assigned after Checked is set, so that change is
            // never reported.
            _checkedListener = checkedListener;
        }

        /// <summary>
        /// Called from OnViewRecycled; after this, Checked changes report nothing until Update
        /// assigns a listener again.
        /// </summary>
        public void Detach()
        {
            _checkedListener = null;
        }

    }

    /// <summary>
    /// Header row whose whole view is clickable and opens the app settings through the callback
    /// given at the most recent bind.
    /// </summary>
    public class MyApplianceNotificationItemHeaderViewHolder : RecyclerView.ViewHolder
    {
        private Action _openSettingsAppListener;

        private readonly TextView _lblHeader;
        private readonly TextView _lblBody;

        public MyApplianceNotificationItemHeaderViewHolder(View itemView) : base(itemView)
        {
            _lblHeader = itemView.FindViewById<TextView>(Resource.Id.lbl1);
            _lblBody = itemView.FindViewById<TextView>(Resource.Id.lbl2);

            itemView.Click += (s, e) =>
            {
                _openSettingsAppListener?.Invoke();
            };
        }

        public void Update(NotificationListItem item, Action openSettingsAppListener)
        {
            // The callback is stored before the null check, so the row stays clickable even when
            // it is bound to a null item.
            _openSettingsAppListener = openSettingsAppListener;

            if (item == null)
            {
                return;
            }

            _lblHeader.Text = item.Header;
            _lblBody.Text = item.Body;
        }

        public void Detach()
        {
            _openSettingsAppListener = null;
        }
    }
}
