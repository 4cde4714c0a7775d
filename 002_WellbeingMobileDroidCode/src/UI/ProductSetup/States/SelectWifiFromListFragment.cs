/*
 * Provides the RecyclerView adapter, row item and view holder for a list of Wi-Fi networks. The
 * adapter inflates one wifi_item row per WifiItem, shows its wifiName, and turns a row tap into an
 * ItemClick event carrying the tapped position. Replacing ApplianceWiFis, and calling Clear or
 * AddAll, each refresh the whole list through NotifyDataSetChanged.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;
using Resource = WellbeingMobile.Droid.Resource;
using System;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Core.Common.StateMachine;
using Binding = MvvmMobile.Droid.Binding;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Core.Models;
using Color = Android.Graphics.Color;
using Com.Airbnb.Lottie;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.States
{
    public class SelectWifiFromListAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Raised with the adapter position of the tapped row; the handler maps that index back
        /// into ApplianceWiFis.
        /// </summary>
        public event EventHandler<int> ItemClick;
        List<WifiItem> _applianceWiFis;

        /// <summary>
        /// Assigning a new list refreshes every row, while changes made directly to the list need
        /// Clear, AddAll or a manual notify.
        /// </summary>
        public List<WifiItem> ApplianceWiFis { get => _applianceWiFis; set { _applianceWiFis = value; NotifyDataSetChanged(); } }

        /// <summary>
        /// The list is stored as given, not copied; a null list shows zero rows.
        /// </summary>
        public SelectWifiFromListAdapter(List<WifiItem> ApplianceWiFis)
        {
            _applianceWiFis = ApplianceWiFis;
        }

        public override int ItemCount
        {
            get
            {
                if (_applianceWiFis != null)
                {
                    return _applianceWiFis.Count;
                }

                return 0;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).
                    Inflate(Resource.Layout.wifi_item, parent, false);

            // Each holder gets OnClick, so every row's tap goes through the single ItemClick
            // event.
            WifiItemViewHolder vh = new WifiItemViewHolder(itemView, OnClick);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            WifiItemViewHolder vh = holder as WifiItemViewHolder;
            if (_applianceWiFis != null && _applianceWiFis.Any())
            {
                WifiItem ApplianceWiFi = _applianceWiFis[position];
                vh.WifiText.Text = ApplianceWiFi?.wifiName;
            }
        }

        void OnClick(int position)
        {
            if (ItemClick != null)
                ItemClick(this, position);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Clear and AddAll change the stored list in place, so they need a non-null list and also
        /// alter the list the caller passed in.
        /// </summary>
        public void Clear()
        {
            ApplianceWiFis.Clear();
            NotifyDataSetChanged();
        }

        public void AddAll(List<WifiItem> wifiItems)
        {
            ApplianceWiFis.AddRange(wifiItems);
            NotifyDataSetChanged();
        }


    }//End-of-Class

    public class WifiItem
    {
        public string wifiName { get; set; }
    }//End-of-Class

    public class WifiItemViewHolder : RecyclerView.ViewHolder
    {
        public TextView WifiText { get; set; }

        public WifiItemViewHolder(View itemView, Action<int> listener) : base(itemView)
        {
            WifiText = itemView.FindViewById<TextView>(Resource.Id.appliance_wifi);

            ImageView icon = itemView.FindViewById<ImageView>(Resource.Id.wifi_item_icon);
            // The icon is tinted teal blue with SrcAtop, keeping its shape while replacing its
            // colours.
            Color color = Util.GetColor(itemView.Context, Resource.Color.teal_blue);
            icon.SetColorFilter(color, PorterDuff.Mode.SrcAtop);

            // AdapterPosition is read at tap time, so it reflects the row's current place; it is
            // -1 (NoPosition) while a change is pending, and the listener receives it unchanged.
            itemView.Click += (sender, e) => listener(AdapterPosition);
        }
    }//End-of-Class


}
