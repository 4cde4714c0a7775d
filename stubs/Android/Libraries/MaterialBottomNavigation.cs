// Stands in for Google.Android.Material.BottomNavigation: the bar of tabs from the menu named by its app:menu attribute; tapping a tab tells NavigationItemSelected and checks the tab.
using System;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.BottomNavigation
{
    public class BottomNavigationView : FrameLayout
    {
        const string AppNamespace = "http://schemas.android.com/apk/res-auto";
        readonly StandInMenu _menu;

        public BottomNavigationView(Context context) : this(context, null) { }

        public BottomNavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _menu = new StandInMenu(context);
            var menuRes = attrs?.GetAttributeResourceValue(AppNamespace, "menu", 0) ?? 0;
            // No item limit is checked here, unlike Material, which throws when the menu holds
            // more than five items.
            if (menuRes != 0) new MenuInflater(context).Inflate(menuRes, _menu);
            var row = new LinearLayout(context) { Orientation = Orientation.Horizontal };
            foreach (var item in _menu.Items)
            {
                item.SetCheckable(true);
                row.AddView(new ItemView(context, item, this));
            }
            _menu.Items.FirstOrDefault()?.SetChecked(true);
            AddView(row);
        }

        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        public IMenu Menu => _menu;

        /// <summary>The checked tab; setting it acts as tapping that tab.</summary>
        public int SelectedItemId
        {
            get => _menu.Items.FirstOrDefault(i => i.IsChecked)?.ItemId ?? 0;
            set
            {
                var item = _menu.FindItem(value);
                if (item != null) Select(item);
            }
        }

        void Select(IMenuItem item)
        {
            var e = new NavigationItemSelectedEventArgs(true, item);
            NavigationItemSelected?.Invoke(this, e);
            if (!e.Handled) return;
            foreach (var other in _menu.Items.Where(i => i != item)) other.SetChecked(false);
            item.SetChecked(true);
        }

        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(bool handled, IMenuItem item)
            {
                Handled = handled;
                Item = item;
            }

            public bool Handled { get; set; }

            public IMenuItem Item { get; }
        }

        /// <summary>One tab as shown: it carries the item's id and shows its current title; tapping it selects the item.</summary>
        sealed class ItemView : TextView
        {
            readonly IMenuItem _item;

            public ItemView(Context context, IMenuItem item, BottomNavigationView bar) : base(context)
            {
                _item = item;
                Id = item.ItemId;
                Click += (sender, e) => bar.Select(item);
            }

            public override string Text { get => _item.Title; set { } }

            public override bool Selected { get => _item.IsChecked; set { } }
        }
    }
}
