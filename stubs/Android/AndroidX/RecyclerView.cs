// Stands in for AndroidX.RecyclerView: every item gets a bound view holder (no recycling of off-screen items).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        public const int NoPosition = -1;
        public const long NoId = -1;
        public const int Horizontal = 0;
        public const int Vertical = 1;
        public const int ScrollStateIdle = 0;
        public const int ScrollStateDragging = 1;
        public const int ScrollStateSettling = 2;
        Adapter _adapter;
        LayoutManager _layout;
        readonly List<ViewHolder> _holders = new List<ViewHolder>();
        readonly List<ItemDecoration> _decorations = new List<ItemDecoration>();
        readonly List<OnScrollListener> _scrollListeners = new List<OnScrollListener>();
        bool _layoutPosted, _fullRebind;
        readonly List<Action> _changes = new List<Action>();

        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RecyclerView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public bool HasFixedSize { get; set; }
        public int ScrollState { get; private set; }
        public ItemTouchHelper TouchHelper { get; internal set; }
        public IReadOnlyList<ViewHolder> ViewHolders => _holders;
        public event EventHandler<ScrollEventArgs> Scroll;
        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;

        public Adapter GetAdapter() => _adapter;
        public void SetAdapter(Adapter adapter)
        {
            if (_adapter != null)
            {
                _adapter.Detach(this);
                foreach (var h in _holders.ToList()) Recycle(h);
                _holders.Clear();
                RemoveAllViews();
                _adapter.OnDetachedFromRecyclerView(this);
            }
            _adapter = adapter;
            if (_adapter != null) { _adapter.Attach(this); _adapter.OnAttachedToRecyclerView(this); }
            _changes.Clear();
            RequestFullRebind();
        }
        /// <summary>
        /// The removeAndRecycleExistingViews flag is ignored, so this stub always tears down the
        /// old holders as SetAdapter does. AndroidX's SwapAdapter can instead keep the existing
        /// views when the flag is false.
        /// </summary>
        public void SwapAdapter(Adapter adapter, bool removeAndRecycleExistingViews) => SetAdapter(adapter);
        public LayoutManager GetLayoutManager() => _layout;
        public void SetLayoutManager(LayoutManager layout)
        {
            if (_layout != null) _layout.Recycler = null;
            _layout = layout;
            if (_layout != null) _layout.Recycler = this;
            RequestFullRebind();
        }
        /// <summary>
        /// Decorations are only kept in this list. This stub never asks them for item offsets and
        /// never draws them, unlike AndroidX, which applies both during measure and draw.
        /// </summary>
        public void AddItemDecoration(ItemDecoration decor) => _decorations.Add(decor);
        public void AddItemDecoration(ItemDecoration decor, int index) => _decorations.Insert(index < 0 ? _decorations.Count : index, decor);
        public void RemoveItemDecoration(ItemDecoration decor) => _decorations.Remove(decor);
        public int ItemDecorationCount => _decorations.Count;
        public void AddOnScrollListener(OnScrollListener listener) => _scrollListeners.Add(listener);
        public void RemoveOnScrollListener(OnScrollListener listener) => _scrollListeners.Remove(listener);
        public void ClearOnScrollListeners() => _scrollListeners.Clear();

        public ViewHolder FindViewHolderForAdapterPosition(int position) => _holders.FirstOrDefault(h => h.Position == position);
        /// <summary>
        /// Layout and adapter positions are always the same value here. In AndroidX they can differ
        /// while adapter changes wait for the next layout pass.
        /// </summary>
        public ViewHolder FindViewHolderForLayoutPosition(int position) => FindViewHolderForAdapterPosition(position);
        public ViewHolder GetChildViewHolder(View child) => _holders.FirstOrDefault(h => h.ItemView == child);
        public ViewHolder FindContainingViewHolder(View view) { while (view != null) { var h = GetChildViewHolder(view); if (h != null) return h; view = view.Parent as View; } return null; }
        public int GetChildAdapterPosition(View child) => GetChildViewHolder(child)?.Position ?? NoPosition;
        public int GetChildLayoutPosition(View child) => GetChildAdapterPosition(child);

        public void ScrollToPosition(int position) { if (_layout == null) return; _layout.FirstVisible = Math.Max(0, Math.Min(position, (_adapter?.ItemCount ?? 1) - 1)); DispatchScrolled(0, 0); }
        /// <summary>
        /// The scroll state goes to settling and back to idle within this one call, and the
        /// position jumps at once. AndroidX animates over later frames and returns to idle only
        /// when the animation ends.
        /// </summary>
        public void SmoothScrollToPosition(int position)
        {
            SetScrollState(ScrollStateSettling);
            ScrollToPosition(position);
            SetScrollState(ScrollStateIdle);
        }
        public void SmoothScrollBy(int dx, int dy) { SetScrollState(ScrollStateSettling); ScrollBy(dx, dy); SetScrollState(ScrollStateIdle); }
        public override void ScrollTo(int x, int y) { }
        /// <summary>
        /// Nothing moves here: dx and dy go unchanged to the scroll listeners and the Scroll event.
        /// AndroidX scrolls through the layout manager and reports only the distance actually
        /// consumed.
        /// </summary>
        public new void ScrollBy(int dx, int dy) => DispatchScrolled(dx, dy);
        void SetScrollState(int state)
        {
            if (ScrollState == state) return;
            ScrollState = state;
            foreach (var l in _scrollListeners.ToList()) l.OnScrollStateChanged(this, state);
            ScrollStateChanged?.Invoke(this, new ScrollStateChangedEventArgs(this, state));
        }
        void DispatchScrolled(int dx, int dy)
        {
            foreach (var l in _scrollListeners.ToList()) l.OnScrolled(this, dx, dy);
            Scroll?.Invoke(this, new ScrollEventArgs(this, dx, dy));
        }
        // A user's fling on the list: dragging, the scroll, then idle.
        public void Fling(int dx, int dy)
        {
            SetScrollState(ScrollStateDragging);
            if (_layout != null && dy != 0 && _adapter != null && _holders.Count > 0)
            {
                var itemHeight = Math.Max(1, _holders[0].ItemView.Height);
                _layout.FirstVisible = Math.Max(0, Math.Min(_adapter.ItemCount - 1, _layout.FirstVisible + dy / itemHeight));
            }
            DispatchScrolled(dx, dy);
            SetScrollState(ScrollStateIdle);
        }

        // ---- binding ----

        void RequestFullRebind() { _fullRebind = true; PostLayout(); }
        internal void OnAdapterChange(Action change) { _changes.Add(change); PostLayout(); }
        internal void OnAdapterDataSetChanged() { _changes.Clear(); RequestFullRebind(); }
        void PostLayout()
        {
            if (_layoutPosted) return;
            _layoutPosted = true;
            AndroidHost.MainLoop.Post(LayoutChildren, 0, this);
        }
        public override void RequestLayout() { base.RequestLayout(); }
        // Runs pending adapter changes now (as a layout pass would).
        internal void LayoutChildren()
        {
            _layoutPosted = false;
            if (_adapter == null || _layout == null) { _changes.Clear(); return; }
            if (_fullRebind)
            {
                _fullRebind = false;
                _changes.Clear();
                var count = _adapter.ItemCount;
                for (var i = 0; i < count; i++)
                {
                    var type = _adapter.GetItemViewType(i);
                    if (i < _holders.Count && _holders[i].ItemViewType == type) Bind(_holders[i], i);
                    else if (i < _holders.Count) { Recycle(_holders[i]); RemoveView(_holders[i].ItemView); _holders[i] = Create(i, type); AddView(_holders[i].ItemView, i); Bind(_holders[i], i); }
                    else { var h = Create(i, type); _holders.Add(h); AddView(h.ItemView); Bind(h, i); }
                }
                while (_holders.Count > count) { var h = _holders[_holders.Count - 1]; _holders.RemoveAt(_holders.Count - 1); Recycle(h); RemoveView(h.ItemView); }
                if (_layout.FirstVisible >= count) _layout.FirstVisible = Math.Max(0, count - 1);
                return;
            }
            var pending = _changes.ToList();
            _changes.Clear();
            foreach (var c in pending) c();
            foreach (var h in _holders.Where(h => h.PendingPayloads != null).ToList())
            {
                var payloads = h.PendingPayloads;
                h.PendingPayloads = null;
                _adapter.OnBindViewHolder(h, h.Position, payloads);
            }
        }

        ViewHolder Create(int position, int type)
        {
            var h = _adapter.OnCreateViewHolder(this, type) ?? throw new Java.Lang.IllegalStateException("onCreateViewHolder returned null");
            if (h.ItemView.Parent != null) throw new Java.Lang.IllegalStateException("ViewHolder views must not be attached when created.");
            h.ItemViewType = type;
            h.Owner = this;
            // A vertical LinearLayoutManager gets a width of MatchParent here. The real
            // LinearLayoutManager's default layout params are WrapContent in both directions.
            if (h.ItemView.LayoutParameters == null) h.ItemView.LayoutParameters = new LayoutParams(_layout is LinearLayoutManager l && l.Orientation == Horizontal ? LayoutParams.WrapContent : LayoutParams.MatchParent, LayoutParams.WrapContent);
            return h;
        }

        void Bind(ViewHolder h, int position)
        {
            h.Position = position;
            h.ItemId = _adapter.HasStableIds ? _adapter.GetItemId(position) : NoId;
            _adapter.OnBindViewHolder(h, position, new List<Java.Lang.Object>());
        }

        void Recycle(ViewHolder h)
        {
            h.Position = NoPosition;
            if (_adapter != null && h.IsRecyclable) _adapter.OnViewRecycled(h);
        }

        internal void ItemRangeChanged(int start, int count, Java.Lang.Object payload)
        {
            for (var i = start; i < start + count && i < _holders.Count; i++)
            {
                var type = _adapter.GetItemViewType(i);
                if (_holders[i].ItemViewType != type) { Recycle(_holders[i]); RemoveView(_holders[i].ItemView); _holders[i] = Create(i, type); AddView(_holders[i].ItemView, i); }
                // Bound once the pass has applied every pending change (moves too), at the holder's final position, as RecyclerView does.
                _holders[i].PendingPayloads ??= new List<Java.Lang.Object>();
                if (payload != null) _holders[i].PendingPayloads.Add(payload);
                _holders[i].Position = i;
            }
        }

        internal void ItemRangeInserted(int start, int count)
        {
            for (var i = start; i < start + count; i++)
            {
                var h = Create(i, _adapter.GetItemViewType(i));
                _holders.Insert(Math.Min(i, _holders.Count), h);
                AddView(h.ItemView, Math.Min(i, ChildCount));
                Bind(h, i);
            }
            Renumber();
        }

        internal void ItemRangeRemoved(int start, int count)
        {
            for (var n = 0; n < count && start < _holders.Count; n++)
            {
                var h = _holders[start];
                _holders.RemoveAt(start);
                Recycle(h);
                RemoveView(h.ItemView);
            }
            Renumber();
        }

        internal void ItemMoved(int from, int to)
        {
            if (from < 0 || from >= _holders.Count || to < 0 || to >= _holders.Count) return;
            var h = _holders[from];
            _holders.RemoveAt(from);
            _holders.Insert(to, h);
            RemoveView(h.ItemView);
            AddView(h.ItemView, to);
            Renumber();
        }

        void Renumber() { for (var i = 0; i < _holders.Count; i++) { _holders[i].OldPosition = _holders[i].Position; _holders[i].Position = i; } }

        public abstract class Adapter : Java.Lang.Object
        {
            readonly List<RecyclerView> _views = new List<RecyclerView>();
            readonly List<AdapterDataObserver> _observers = new List<AdapterDataObserver>();
            protected Adapter() { }
            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            internal void Attach(RecyclerView rv) => _views.Add(rv);
            internal void Detach(RecyclerView rv) => _views.Remove(rv);
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual void OnBindViewHolder(ViewHolder holder, int position, IList<Java.Lang.Object> payloads) => OnBindViewHolder(holder, position);
            public virtual int GetItemViewType(int position) => 0;
            public virtual long GetItemId(int position) => NoId;
            public bool HasStableIds { get; set; }
            public virtual void OnViewRecycled(Java.Lang.Object holder) { }
            public virtual void OnViewAttachedToWindow(Java.Lang.Object holder) { }
            public virtual void OnViewDetachedFromWindow(Java.Lang.Object holder) { }
            public virtual void OnAttachedToRecyclerView(RecyclerView recyclerView) { }
            public virtual void OnDetachedFromRecyclerView(RecyclerView recyclerView) { }
            public void RegisterAdapterDataObserver(AdapterDataObserver observer) => _observers.Add(observer);
            public void UnregisterAdapterDataObserver(AdapterDataObserver observer) => _observers.Remove(observer);
            public void NotifyDataSetChanged()
            {
                foreach (var rv in _views.ToList()) rv.OnAdapterDataSetChanged();
                foreach (var o in _observers.ToList()) o.OnChanged();
            }
            public void NotifyItemChanged(int position) => NotifyItemRangeChanged(position, 1, null);
            public void NotifyItemChanged(int position, Java.Lang.Object payload) => NotifyItemRangeChanged(position, 1, payload);
            public void NotifyItemRangeChanged(int positionStart, int itemCount) => NotifyItemRangeChanged(positionStart, itemCount, null);
            public void NotifyItemRangeChanged(int positionStart, int itemCount, Java.Lang.Object payload)
            {
                foreach (var rv in _views.ToList()) rv.OnAdapterChange(() => rv.ItemRangeChanged(positionStart, itemCount, payload));
                foreach (var o in _observers.ToList()) o.OnItemRangeChanged(positionStart, itemCount);
            }
            public void NotifyItemInserted(int position) => NotifyItemRangeInserted(position, 1);
            public void NotifyItemRangeInserted(int positionStart, int itemCount)
            {
                foreach (var rv in _views.ToList()) rv.OnAdapterChange(() => rv.ItemRangeInserted(positionStart, itemCount));
                foreach (var o in _observers.ToList()) o.OnItemRangeInserted(positionStart, itemCount);
            }
            public void NotifyItemRemoved(int position) => NotifyItemRangeRemoved(position, 1);
            public void NotifyItemRangeRemoved(int positionStart, int itemCount)
            {
                foreach (var rv in _views.ToList()) rv.OnAdapterChange(() => rv.ItemRangeRemoved(positionStart, itemCount));
                foreach (var o in _observers.ToList()) o.OnItemRangeRemoved(positionStart, itemCount);
            }
            public void NotifyItemMoved(int fromPosition, int toPosition)
            {
                foreach (var rv in _views.ToList()) rv.OnAdapterChange(() => rv.ItemMoved(fromPosition, toPosition));
                foreach (var o in _observers.ToList()) o.OnItemRangeMoved(fromPosition, toPosition, 1);
            }
        }

        public abstract class AdapterDataObserver : Java.Lang.Object
        {
            public virtual void OnChanged() { }
            public virtual void OnItemRangeChanged(int positionStart, int itemCount) { }
            public virtual void OnItemRangeInserted(int positionStart, int itemCount) { }
            public virtual void OnItemRangeRemoved(int positionStart, int itemCount) { }
            public virtual void OnItemRangeMoved(int fromPosition, int toPosition, int itemCount) { }
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            bool _recyclable = true;
            protected ViewHolder(View itemView) => ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException("itemView may not be null");
            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public View ItemView { get; }
            internal RecyclerView Owner { get; set; }
            internal int Position { get; set; } = NoPosition;
            public int AdapterPosition => Position;
            public int BindingAdapterPosition => Position;
            public int AbsoluteAdapterPosition => Position;
            public int LayoutPosition => Position;
            public int OldPosition { get; internal set; } = NoPosition;
            internal List<Java.Lang.Object> PendingPayloads { get; set; }
            public int ItemViewType { get; internal set; }
            public long ItemId { get; internal set; } = NoId;
            public bool IsRecyclable { get => _recyclable; set => _recyclable = value; }
            public void SetIsRecyclable(bool recyclable) => _recyclable = recyclable;
            public override string ToString() => GetType().Name + "{position=" + Position + "}";
        }

        public class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
        }
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => FillMargins(new LayoutParams(0, 0), attrs);
        bool StacksHorizontally => _layout is LinearLayoutManager l && l.Orientation == Horizontal;
        protected internal override int ChildPosition(View child, bool horizontal) => StackedPosition(child, horizontal, StacksHorizontally);
        protected internal override int ContentSize(bool width)
        {
            if (StacksHorizontally != width) return base.ContentSize(width);
            var last = Children.LastOrDefault(c => c.Visibility != ViewStates.Gone);
            return last == null ? 0 : (width ? last.Right : last.Bottom) + (width ? PaddingRight : PaddingBottom);
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            protected LayoutManager() { }
            protected LayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            internal RecyclerView Recycler { get; set; }
            internal int FirstVisible { get; set; }
            public virtual bool CanScrollVertically() => false;
            public virtual bool CanScrollHorizontally() => false;
            public int ChildCount => Recycler?.ChildCount ?? 0;
            public int ItemCount => Recycler?.GetAdapter()?.ItemCount ?? 0;
            public View GetChildAt(int index) => Recycler?.GetChildAt(index);
            public virtual View FindViewByPosition(int position) => Recycler?.FindViewHolderForAdapterPosition(position)?.ItemView;
            public virtual void ScrollToPosition(int position) => Recycler?.ScrollToPosition(position);
            public virtual void SmoothScrollToPosition(RecyclerView recyclerView, State state, int position) => recyclerView.SmoothScrollToPosition(position);
            public bool IsAutoMeasureEnabled { get; set; } = true;
            public virtual bool IsSmoothScrolling => false;
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
            public virtual void GetItemOffsets(Rect outRect, View view, RecyclerView parent, State state) => outRect.Set(0, 0, 0, 0);
            public virtual void OnDraw(Canvas c, RecyclerView parent, State state) { }
            public virtual void OnDrawOver(Canvas c, RecyclerView parent, State state) { }
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState) { }
        }

        public class State : Java.Lang.Object
        {
            public int ItemCount { get; internal set; }
        }

        public class ScrollEventArgs : EventArgs
        {
            public ScrollEventArgs(RecyclerView recyclerView, int dx, int dy) { RecyclerView = recyclerView; Dx = dx; Dy = dy; }
            public RecyclerView RecyclerView { get; }
            public int Dx { get; }
            public int Dy { get; }
        }

        public class ScrollStateChangedEventArgs : EventArgs
        {
            public ScrollStateChangedEventArgs(RecyclerView recyclerView, int newState) { RecyclerView = recyclerView; NewState = newState; }
            public RecyclerView RecyclerView { get; }
            public int NewState { get; }
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;
        public const int InvalidOffset = int.MinValue;
        public LinearLayoutManager(Context context) : this(context, Vertical, false) { }
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { Orientation = orientation; ReverseLayout = reverseLayout; }
        protected LinearLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public int Orientation { get; set; }
        public bool ReverseLayout { get; set; }
        public bool StackFromEnd { get; set; }
        public override bool CanScrollVertically() => Orientation == Vertical;
        public override bool CanScrollHorizontally() => Orientation == Horizontal;
        /// <summary>
        /// Every item counts as visible, so the "completely visible" variants return the same
        /// values. The last visible position is always the last item, where AndroidX reports what
        /// is actually on screen.
        /// </summary>
        public int FindFirstVisibleItemPosition() => ItemCount == 0 ? RecyclerView.NoPosition : Math.Min(FirstVisible, ItemCount - 1);
        public int FindFirstCompletelyVisibleItemPosition() => FindFirstVisibleItemPosition();
        public int FindLastVisibleItemPosition() => ItemCount == 0 ? RecyclerView.NoPosition : ItemCount - 1;
        public int FindLastCompletelyVisibleItemPosition() => FindLastVisibleItemPosition();
        /// <summary>
        /// The offset is ignored: only the first visible position changes. AndroidX places the item
        /// that many pixels from the start edge.
        /// </summary>
        public void ScrollToPositionWithOffset(int position, int offset) => ScrollToPosition(position);
    }

    public class PagerSnapHelper : Java.Lang.Object
    {
        public PagerSnapHelper() { }
        public RecyclerView AttachedTo { get; private set; }
        /// <summary>
        /// This only records the view. The real PagerSnapHelper also installs fling and scroll
        /// listeners and snaps to a page.
        /// </summary>
        public void AttachToRecyclerView(RecyclerView recyclerView) => AttachedTo = recyclerView;
        /// <summary>
        /// This returns the first visible item's view. The real helper picks the child closest to
        /// the centre.
        /// </summary>
        public View FindSnapView(RecyclerView.LayoutManager layoutManager) => layoutManager is LinearLayoutManager l ? l.FindViewByPosition(l.FindFirstVisibleItemPosition()) : null;
    }

    public class ItemTouchHelper : RecyclerView.ItemDecoration
    {
        public const int Up = 1;
        public const int Down = 2;
        public const int Left = 4;
        public const int Right = 8;
        public const int Start = 16;
        public const int End = 32;
        public const int ActionStateIdle = 0;
        public const int ActionStateSwipe = 1;
        public const int ActionStateDrag = 2;
        readonly Callback _callback;
        RecyclerView _rv;
        public ItemTouchHelper(Callback callback) => _callback = callback;
        public void AttachToRecyclerView(RecyclerView recyclerView)
        {
            if (_rv == recyclerView) return;
            if (_rv != null) { _rv.RemoveItemDecoration(this); _rv.TouchHelper = null; }
            _rv = recyclerView;
            if (_rv != null) { _rv.AddItemDecoration(this); _rv.TouchHelper = this; }
        }
        /// <summary>
        /// The holder is selected with no check of its drag flags. The real StartDrag refuses a
        /// holder whose movement flags allow no drag.
        /// </summary>
        public void StartDrag(RecyclerView.ViewHolder viewHolder) => _callback.OnSelectedChanged(viewHolder, ActionStateDrag);

        // A user's long-press drag of one row to another position, one step at a time as the finger passes rows.
        public bool Drag(int fromPosition, int toPosition)
        {
            if (_rv == null) return false;
            _rv.LayoutChildren();
            var holder = _rv.FindViewHolderForAdapterPosition(fromPosition);
            if (holder == null || !_callback.IsLongPressDragEnabled) return false;
            var flags = _callback.GetMovementFlags(_rv, holder);
            if (((flags >> (ActionStateDrag * 8)) & 0xff) == 0) return false;
            _callback.OnSelectedChanged(holder, ActionStateDrag);
            var step = toPosition > fromPosition ? 1 : -1;
            for (var p = fromPosition; p != toPosition; p += step)
            {
                _rv.LayoutChildren();
                var target = _rv.FindViewHolderForAdapterPosition(p + step);
                if (target == null || !_callback.OnMove(_rv, holder, target)) break;
                _rv.LayoutChildren();
            }
            _callback.OnSelectedChanged(null, ActionStateIdle);
            _callback.ClearView(_rv, holder);
            return true;
        }

        // A user's swipe of one row.
        public bool Swipe(int position, int direction)
        {
            if (_rv == null) return false;
            _rv.LayoutChildren();
            var holder = _rv.FindViewHolderForAdapterPosition(position);
            if (holder == null || !_callback.IsItemViewSwipeEnabled || ((_callback.GetMovementFlags(_rv, holder) >> (ActionStateSwipe * 8)) & direction) == 0) return false;
            _callback.OnSelectedChanged(holder, ActionStateSwipe);
            _callback.OnSwiped(holder, direction);
            _callback.ClearView(_rv, holder);
            return true;
        }

        public abstract class Callback : Java.Lang.Object
        {
            protected Callback() { }
            protected Callback(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public static int MakeMovementFlags(int dragFlags, int swipeFlags) => MakeFlag(ActionStateIdle, swipeFlags | dragFlags) | MakeFlag(ActionStateSwipe, swipeFlags) | MakeFlag(ActionStateDrag, dragFlags);
            public static int MakeFlag(int actionState, int directions) => directions << (actionState * 8);
            public abstract int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);
            public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);
            public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);
            public virtual bool IsLongPressDragEnabled => true;
            public virtual bool IsItemViewSwipeEnabled => true;
            public virtual void OnSelectedChanged(RecyclerView.ViewHolder viewHolder, int actionState) { }
            public virtual void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder) { }
        }
    }
}
