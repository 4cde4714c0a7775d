// Stands in for Google.Android.Material.Tabs: a row of tabs, one per page of the view pager it is set up with, kept in step with the pager.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;

namespace Google.Android.Material.Tabs
{
    public class TabLayout : HorizontalScrollView
    {
        readonly List<Tab> _tabs = new List<Tab>();
        readonly LinearLayout _strip;
        ViewPager _pager;
        Tab _selected;

        public TabLayout(Context context) : this(context, null) { }

        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _strip = new LinearLayout(context) { Orientation = Orientation.Horizontal };
            AddView(_strip);
        }

        public event EventHandler<TabSelectedEventArgs> TabSelected;

        public Tab GetTabAt(int index) => index >= 0 && index < _tabs.Count ? _tabs[index] : null;

        /// <summary>One tab per page, titled by the adapter; a selected tab turns the pager, a turned pager selects its tab.</summary>
        public void SetupWithViewPager(ViewPager viewPager)
        {
            if (_pager != null) _pager.PageSelected -= Pager_PageSelected;
            _pager = viewPager;
            _tabs.Clear();
            _strip.RemoveAllViews();
            _selected = null;
            if (viewPager == null) return;
            viewPager.PageSelected += Pager_PageSelected;
            // The tabs are taken from the adapter once here, while Material also watches the
            // adapter and rebuilds them when its data changes.
            var adapter = viewPager.Adapter;
            for (var i = 0; i < (adapter?.Count ?? 0); i++)
            {
                var tab = new Tab(this, i, adapter.GetPageTitleFormatted(i)?.ToString());
                _tabs.Add(tab);
                _strip.AddView(tab.View);
            }
            if (_tabs.Count > 0) Select(_tabs[Math.Clamp(viewPager.CurrentItem, 0, _tabs.Count - 1)]);
        }

        void Pager_PageSelected(object sender, ViewPager.PageSelectedEventArgs e) => GetTabAt(e.Position)?.Select();

        void Select(Tab tab)
        {
            // Selecting the current tab again raises nothing here, whereas Material raises its
            // reselected event for it.
            if (tab == _selected) return;
            _selected = tab;
            foreach (var t in _tabs) t.View.Selected = t == tab;
            if (_pager != null && _pager.CurrentItem != tab.Position) _pager.CurrentItem = tab.Position;
            TabSelected?.Invoke(this, new TabSelectedEventArgs(tab));
        }

        public class Tab : Java.Lang.Object
        {
            readonly TabLayout _parent;

            internal Tab(TabLayout parent, int position, string text)
            {
                _parent = parent;
                Position = position;
                View = new TextView(parent.Context) { Text = text };
                View.Click += (sender, e) => Select();
            }

            public int Position { get; }

            /// <summary>The tab as shown; tapping it selects the tab.</summary>
            internal TextView View { get; }

            public void Select() => _parent.Select(this);
        }

        public class TabSelectedEventArgs : EventArgs
        {
            public TabSelectedEventArgs(Tab tab) => Tab = tab;

            public Tab Tab { get; }
        }
    }
}
