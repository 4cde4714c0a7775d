// Stands in for AndroidX.ViewPager (ViewPager, PagerAdapter): every page is instantiated; the current item is the primary one.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;
        internal event EventHandler Changed;
        protected PagerAdapter() { }
        protected PagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public abstract int Count { get; }
        public virtual void StartUpdate(ViewGroup container) { }
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new Java.Lang.UnsupportedOperationException("Required method instantiateItem was not overridden");
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => throw new Java.Lang.UnsupportedOperationException("Required method destroyItem was not overridden");
        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public virtual void FinishUpdate(ViewGroup container) { }
        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);
        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
        public string GetPageTitle(int position) => GetPageTitleFormatted(position)?.ToString();
        public virtual float GetPageWidth(int position) => 1f;
        public virtual void NotifyDataSetChanged() => Changed?.Invoke(this, EventArgs.Empty);
    }

    public class ViewPager : ViewGroup
    {
        PagerAdapter _adapter;
        readonly List<(int Position, Java.Lang.Object Item)> _items = new List<(int, Java.Lang.Object)>();
        readonly List<IOnPageChangeListener> _listeners = new List<IOnPageChangeListener>();
        int _current;
        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public event EventHandler<PageSelectedEventArgs> PageSelected;
        public event EventHandler<PageScrolledEventArgs> PageScrolled;
        public event EventHandler<PageScrollStateChangedEventArgs> PageScrollStateChanged;
        public int OffscreenPageLimit { get; set; } = 1;
        public int PageMargin { get; set; }
        public bool IsFakeDragging => false;
        public PagerAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null)
                {
                    _adapter.Changed -= OnAdapterChanged;
                    _adapter.StartUpdate(this);
                    foreach (var (p, item) in _items) _adapter.DestroyItem(this, p, item);
                    _adapter.FinishUpdate(this);
                    _items.Clear();
                    RemoveAllViews();
                }
                _adapter = value;
                _current = 0;
                if (_adapter != null) { _adapter.Changed += OnAdapterChanged; PopulateWhenAttached(); }
            }
        }
        // Pages are made at the pager's first layout, i.e. once it is in a window.
        bool _pending;
        void PopulateWhenAttached() { if (IsAttachedToWindow) Populate(); else _pending = true; }
        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            if (_pending && _adapter != null) { _pending = false; Populate(); }
        }
        void OnAdapterChanged(object sender, EventArgs e)
        {
            _adapter.StartUpdate(this);
            foreach (var (p, item) in _items.ToList())
                if (_adapter.GetItemPosition(item) == PagerAdapter.PositionNone || p >= _adapter.Count) { _adapter.DestroyItem(this, p, item); _items.Remove((p, item)); }
            _adapter.FinishUpdate(this);
            if (_current >= _adapter.Count) _current = Math.Max(0, _adapter.Count - 1);
            PopulateWhenAttached();
        }
        void Populate()
        {
            _adapter.StartUpdate(this);
            for (var i = 0; i < _adapter.Count; i++)
                if (!_items.Any(x => x.Position == i)) _items.Add((i, _adapter.InstantiateItem(this, i)));
            var primary = _items.FirstOrDefault(x => x.Position == _current).Item;
            if (primary != null) _adapter.SetPrimaryItem(this, _current, primary);
            _adapter.FinishUpdate(this);
            foreach (var child in Children) child.Visibility = IsCurrentPage(child) ? ViewStates.Visible : ViewStates.Invisible;
        }
        // A page view made later (a page fragment's view made again) shows only when it is the current page.
        public override void OnViewAdded(View child)
        {
            base.OnViewAdded(child);
            if (_adapter != null) child.Visibility = IsCurrentPage(child) ? ViewStates.Visible : ViewStates.Invisible;
        }
        bool IsCurrentPage(View child) { var item = _items.FirstOrDefault(x => x.Position == _current).Item; return item != null && _adapter.IsViewFromObject(child, item); }
        public int CurrentItem { get => _current; set => SetCurrentItem(value, true); }
        /// <summary>
        /// smoothScroll is ignored and the page changes at once. OnPageScrolled and the
        /// PageScrolled event are never raised, unlike ViewPager, which reports scroll progress
        /// during a smooth scroll.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (_adapter == null || _adapter.Count == 0) return;
            item = Math.Max(0, Math.Min(_adapter.Count - 1, item));
            if (item == _current) return;
            _current = item;
            PopulateWhenAttached();
            foreach (var l in _listeners.ToList()) l.OnPageSelected(item);
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
            foreach (var l in _listeners.ToList()) l.OnPageScrollStateChanged(ScrollStateIdle);
            PageScrollStateChanged?.Invoke(this, new PageScrollStateChangedEventArgs(ScrollStateIdle));
        }
        public void AddOnPageChangeListener(IOnPageChangeListener listener) => _listeners.Add(listener);
        public void RemoveOnPageChangeListener(IOnPageChangeListener listener) => _listeners.Remove(listener);
        public void ClearOnPageChangeListeners() => _listeners.Clear();
        public const int ScrollStateIdle = 0;
        public const int ScrollStateDragging = 1;
        public const int ScrollStateSettling = 2;

        public interface IOnPageChangeListener : Java.Lang.IJavaObject
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }
        public class SimpleOnPageChangeListener : Java.Lang.Object, IOnPageChangeListener
        {
            public virtual void OnPageScrollStateChanged(int state) { }
            public virtual void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels) { }
            public virtual void OnPageSelected(int position) { }
        }
        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) => Position = position;
            public int Position { get; }
        }
        public class PageScrolledEventArgs : EventArgs
        {
            public PageScrolledEventArgs(int position, float positionOffset, int positionOffsetPixels) { Position = position; PositionOffset = positionOffset; PositionOffsetPixels = positionOffsetPixels; }
            public int Position { get; }
            public float PositionOffset { get; }
            public int PositionOffsetPixels { get; }
        }
        public class PageScrollStateChangedEventArgs : EventArgs
        {
            public PageScrollStateChangedEventArgs(int state) => State = state;
            public int State { get; }
        }
    }
}
