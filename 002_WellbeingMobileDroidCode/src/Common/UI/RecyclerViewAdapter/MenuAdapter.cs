/*
 * A RecyclerView adapter for a single-selection menu built from MenuItem objects. GetItemViewType
 * maps each item's type to one of two view types, and OnCreateViewHolder inflates the matching
 * layout and holder. OnBindViewHolder hands each holder its item plus a selection callback. A tap
 * clears IsSelected via ProcessItem, selects the tapped item, calls its SelectedListener and
 * rebinds the whole list so check marks follow the selection. Update stores the caller's list
 * reference, so the caller's later edits show on the next refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Droid.Code.Common.Helpers;
using AndroidX.RecyclerView.Widget;
using AndroidX.VectorDrawable.Graphics.Drawable;

namespace WellbeingMobile.Droid.Code.Common.UI.RecyclerViewAdapter
{
    public class MenuAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// These are the adapter's own view type ids; every MenuItemType other than
        /// SubTitleWithSmallTitle is drawn with the title layout.
        /// </summary>
        private const int ViewTypeTitle = 0;
        private const int SubTitleWithSmallTitle = 1;

        private List<MenuItem> _items;

        public override int ItemCount
        {
            get
            {
                // A null list, as before the first Update, counts as empty, so nothing is bound.
                if (_items == null || !_items.Any())
                {
                    return 0;
                }

                return _items.Count;
            }
        }
            
        public override int GetItemViewType(int position)
        {
            // Relies on position being within the current list; RecyclerView only asks for
            // positions below ItemCount.
            var item = _items[position];

            switch (item.Type)
            {
                case MenuItemType.SubTitleWithSmallTitle:
                    return SubTitleWithSmallTitle;
                default:
                    return ViewTypeTitle;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView;
            // The layout and the holder are chosen by the same test, so the subtitle layout is
            // always paired with the subtitle holder.
            if (viewType == SubTitleWithSmallTitle)
            {
                itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.menu_item_second_title,
                    parent, false);
            }
            else
            {
                itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.menu_item_title,
                    parent, false);
            }

            RecyclerView.ViewHolder viewHolder;
            if (viewType == SubTitleWithSmallTitle)
            {
                viewHolder = new MenuItemSubTitleWithSmallTitleViewHolder(itemView);
            }
            else
            {
                viewHolder = new MenuItemTitleViewHolder(itemView);
            }

            return viewHolder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is MenuItemTitleViewHolder menuItemTitleHolder)
            {
                menuItemTitleHolder.Update(_items[position], delegate(MenuItem menuItem)
                {
                    // The delegate passed to ProcessItem clears IsSelected before the tapped item
                    // is marked, so the tapped item ends up selected regardless of its earlier
                    // state.
                    _items.ProcessItem(delegate(MenuItem item) {item.IsSelected = false;});

                    menuItem.IsSelected = true;
                    // The listener runs after the flags change, so it sees the new selection.
                    // NotifyDataSetChanged then rebinds every row to redraw its check mark.
                    menuItem.SelectedListener?.Invoke(menuItem);
                    NotifyDataSetChanged();
                });

                return;
            }

            if (holder is MenuItemSubTitleWithSmallTitleViewHolder menuItemSubTitleWithSmallTitleViewHolder)
            {
                // This is the same selection logic as the title branch, and a change to one must
                // be mirrored in the other.
                menuItemSubTitleWithSmallTitleViewHolder.Update(_items[position], delegate(MenuItem menuItem)
                {
                    _items.ProcessItem(delegate(MenuItem item) {item.IsSelected = false;});

                    menuItem.IsSelected = true;
                    menuItem.SelectedListener?.Invoke(menuItem);
                    NotifyDataSetChanged();
                });
            }
        }

        public void Update(List<MenuItem> items)
        {
            _items = items;
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Holder for title-only rows. It keeps the last bound item and listener in fields because
        /// the click handler is attached once in the constructor while the holder is reused for
        /// other positions.
        /// </summary>
        internal class MenuItemTitleViewHolder : RecyclerView.ViewHolder
        {
            private MenuItem _item;
            private Action<MenuItem> _itemSelectedListener;

            private readonly TextView _titleTextView;
            private readonly ImageView _imgCheck;
            private readonly View _divider;
            public MenuItemTitleViewHolder(View itemView) : base(itemView)
            {
                _titleTextView = itemView.FindViewById<TextView>(Resource.Id.tvTitle);
                _imgCheck = itemView.FindViewById<ImageView>(Resource.Id.imgCheck);
                _divider = itemView.FindViewById<View>(Resource.Id.divider);

                // Subscribed once per holder; the delegate reads the fields at click time, so it
                // acts on whichever item was bound most recently.
                itemView.Click += delegate {_itemSelectedListener?.Invoke(_item);};
            }

            public void Update(MenuItem item, Action<MenuItem> itemSelectedListener)
            {
                _itemSelectedListener = itemSelectedListener;

                _item = item;

                if (_item == null)
                {
                    return;
                }

                _titleTextView.Text = item.Title;

                // The check mark needs both a CheckMark accessory and selection; a selected item
                // with any other accessory shows none.
                _imgCheck.Visibility = item.Accessory == MenuAccessory.CheckMark && item.IsSelected ? ViewStates.Visible : ViewStates.Gone;
                
                // The divider is orange for items flagged IsMenuInPanel and light gray otherwise.
                _divider.SetBackgroundColor(Util.GetColor(_divider.Context, item.IsMenuInPanel ? Resource.Color.wellbeing_orange : Resource.Color.wellbeing_light_gray));
            }
        }
        
        /// <summary>
        /// Works like the title holder, with an extra second-line text view filled from SubTitle.
        /// </summary>
        internal class MenuItemSubTitleWithSmallTitleViewHolder : RecyclerView.ViewHolder
        {
            private MenuItem _item;
            private Action<MenuItem> _itemSelectedListener;

            private readonly TextView _titleTextView;
            private readonly TextView _subTitleTextView;
            private readonly ImageView _imgCheck;
            private readonly View _divider;
            public MenuItemSubTitleWithSmallTitleViewHolder(View itemView) : base(itemView)
            {
                _titleTextView = itemView.FindViewById<TextView>(Resource.Id.tvTitle);
                _subTitleTextView = itemView.FindViewById<TextView>(Resource.Id.tvSecondTitle);
                _imgCheck = itemView.FindViewById<ImageView>(Resource.Id.imgCheck);
                _divider = itemView.FindViewById<View>(Resource.Id.divider);

                itemView.Click += delegate { _itemSelectedListener?.Invoke(_item);};
            }

            public void Update(MenuItem item, Action<MenuItem> itemSelectedListener)
            {
                _itemSelectedListener = itemSelectedListener;

                _item = item;

                if (_item == null)
                {
                    return;
                }

                _titleTextView.Text = item.Title;
                _subTitleTextView.Text = item.SubTitle;
                _imgCheck.Visibility = item.Accessory == MenuAccessory.CheckMark && item.IsSelected ? ViewStates.Visible : ViewStates.Gone;

                _divider.SetBackgroundColor(Util.GetColor(_divider.Context, item.IsMenuInPanel ? Resource.Color.wellbeing_orange : Resource.Color.wellbeing_light_gray));
            }
        }
    }
}
