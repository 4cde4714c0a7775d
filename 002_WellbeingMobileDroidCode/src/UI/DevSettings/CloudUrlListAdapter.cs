/*
 * Shows a list of cloud URL strings in a RecyclerView, one inflated row per entry, and draws the
 * row whose index equals the current-cloud index in blue bold italic. Each view holder routes its
 * row's click to the adapter's OnClick, which raises ItemClick with the tapped row's layout
 * position, so a subscriber receives a list index rather than the URL string.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace WellbeingMobile.Droid.Code.UI.DevSettings
{
    public class CloudUrlListAdapter : RecyclerView.Adapter
    {
        public event EventHandler<int> ItemClick;
        private List<string> _cloudUrls;
        private int _currentCloud;

        public CloudUrlListAdapter(List<string> someCloudUrls, int aCurrentCloud)
        {
            _cloudUrls = someCloudUrls;
            _currentCloud = aCurrentCloud;
        }

        /// <summary>
        /// A null list is treated as empty, so the RecyclerView shows no rows instead of throwing.
        /// </summary>
        public override int ItemCount => _cloudUrls != null ? _cloudUrls.Count : 0;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var root = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ListItemCloudUrl, parent, false);
            var holderCell = new CloudUrlViewHolder(root, OnClick);
            return holderCell;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = holder as CloudUrlViewHolder;
            viewHolder.CloudUrl.Text = _cloudUrls[position];
            if (position == _currentCloud)
            {
                viewHolder.CloudUrl.SetTextColor(Color.Blue);
                viewHolder.CloudUrl.SetTypeface(null, TypefaceStyle.BoldItalic);
            }
        }

        private void OnClick(int position)
        {
            ItemClick?.Invoke(this, position);
        }
    }

    public class CloudUrlViewHolder : RecyclerView.ViewHolder
    {
        public TextView CloudUrl { get; set; }

        public CloudUrlViewHolder(View itemView, Action<int> listener) : base(itemView)
        {
            CloudUrl = itemView.FindViewById<TextView>(Resource.Id.cloudUrlTxt);

            // LayoutPosition is read when the click happens, not when the holder is built, so a
            // recycled holder reports the row it currently shows.
            itemView.Click += (sender, e) => listener(LayoutPosition);
        }
    }
}
