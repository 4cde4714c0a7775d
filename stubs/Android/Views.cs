// Stands in for Android.Views of the Mono.Android API: the view tree, events, layout inflation, menus, windows.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public enum FeedbackConstants { LongPress = 0, VirtualKey = 1, KeyboardTap = 3, ClockTick = 4, ContextClick = 6, Confirm = 16, Reject = 17 }

    public enum FocusSearchDirection { Backward = 1, Forward = 2, Left = 17, Up = 33, Right = 66, Down = 130 }

    public enum MeasureSpecMode { Unspecified = 0, Exactly = 1073741824, AtMost = -2147483648 }

    [Flags]
    public enum StatusBarVisibility { Visible = 0, Hidden = 1 }

    [Flags]
    public enum SystemUiFlags { Visible = 0, LowProfile = 1, HideNavigation = 2, Fullscreen = 4, LayoutStable = 256, LayoutHideNavigation = 512, LayoutFullscreen = 1024, Immersive = 2048, ImmersiveSticky = 4096, LightStatusBar = 8192 }

    [Flags]
    public enum WindowManagerFlags { KeepScreenOn = 128, Fullscreen = 1024, ForceNotFullscreen = 2048, Secure = 8192, LayoutNoLimits = 512, TranslucentStatus = 67108864, TranslucentNavigation = 134217728, DrawsSystemBarBackgrounds = -2147483648 }

    public enum WindowFeatures { NoTitle = 1, ActionBar = 8 }

    [Flags]
    public enum SoftInput { StateUnspecified = 0, StateUnchanged = 1, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5, AdjustUnspecified = 0, AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48 }

    [Flags]
    public enum GravityFlags { NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, Center = 17, CenterHorizontal = 1, CenterVertical = 16, Start = 8388611, End = 8388613, FillHorizontal = 7, FillVertical = 112, Fill = 119 }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6, HoverMove = 7, Scroll = 8, HoverEnter = 9, HoverExit = 10, Mask = 255, PointerIndexMask = 65280 }

    public interface IViewParent : Java.Lang.IJavaObject
    {
        IViewParent Parent { get; }
    }

    public interface IWindowManager : Java.Lang.IJavaObject { }

    public class MotionEvent : Java.Lang.Object
    {
        readonly float[] _x, _y;
        readonly int[] _ids;
        MotionEvent(MotionEventActions action, float[] x, float[] y, int[] ids, long downTime, long eventTime)
        {
            // Raw coordinates start as the view-local x and y, and GetRawX and GetRawY give them
            // too; on Android the raw values are screen coordinates, shifted from GetX and GetY by
            // the view's place on screen.
            Action = action; _x = x; _y = y; _ids = ids; DownTime = downTime; EventTime = eventTime; RawX = x[0]; RawY = y[0];
        }
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) =>
            new MotionEvent(action, new[] { x }, new[] { y }, new[] { 0 }, downTime, eventTime);
        public static MotionEvent ObtainMultiTouch(MotionEventActions action, float[] x, float[] y) =>
            new MotionEvent(action, x, y, Enumerable.Range(0, x.Length).ToArray(), 0, 0);
        public MotionEventActions Action { get; }
        public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;
        public int ActionIndex => ((int)Action & (int)MotionEventActions.PointerIndexMask) >> 8;
        public long DownTime { get; }
        public long EventTime { get; }
        public int PointerCount => _x.Length;
        public float RawX { get; set; }
        public float RawY { get; set; }
        public float GetX() => _x[0];
        public float GetY() => _y[0];
        public float GetX(int pointerIndex) => _x[pointerIndex];
        public float GetY(int pointerIndex) => _y[pointerIndex];
        public float GetRawX(int pointerIndex) => _x[pointerIndex];
        public float GetRawY(int pointerIndex) => _y[pointerIndex];
        public int GetPointerId(int pointerIndex) => _ids[pointerIndex];
        public int FindPointerIndex(int pointerId) => Array.IndexOf(_ids, pointerId);
        /// <summary>
        /// Does nothing here; Android returns the event to its pool, after which it must not be
        /// read.
        /// </summary>
        public void Recycle() { }
    }

    public class View : Java.Lang.Object, IViewParent, Android.Graphics.Drawables.Drawable.ICallback
    {
        public const int NoId = -1;
        static readonly Dictionary<int, View> _noViews = new Dictionary<int, View>();
        ViewStates _visibility = ViewStates.Visible;
        ViewGroup.LayoutParams _layoutParams;
        ViewTreeObserver _observer;
        IOnClickListener _clickListener;
        IOnTouchListener _touchListener;
        IOnScrollChangeListener _scrollListener;
        IOnCreateContextMenuListener _contextMenuListener;
        int _scrollX, _scrollY;
        bool _enabled = true;

        public View(Context context) => Context = context;
        /// <summary>
        /// The attribute set is dropped, so no id, padding or background is read from it; Android's
        /// View constructor reads them from the attributes.
        /// </summary>
        public View(Context context, IAttributeSet attrs) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs) { }
        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) => Context = AndroidHost.CurrentContext;

        public Context Context { get; internal set; }
        public virtual int Id { get; set; } = NoId;
        public IViewParent Parent { get; internal set; }
        public View RootView { get { var v = this; while (v.Parent is View p) v = p; return v; } }
        public Resources Resources => Context?.Resources ?? AndroidHost.Resources;
        public Java.Lang.Object Tag { get; set; }
        readonly Dictionary<int, Java.Lang.Object> _tags = new Dictionary<int, Java.Lang.Object>();
        public Java.Lang.Object GetTag(int key) => _tags.TryGetValue(key, out var v) ? v : null;
        /// <summary>
        /// Any key is taken; Android throws IllegalArgumentException unless the key is an
        /// application resource id.
        /// </summary>
        public void SetTag(int key, Java.Lang.Object tag) => _tags[key] = tag;
        public string ContentDescription { get; set; }

        /// <summary>
        /// OnVisibilityChanged runs on every set, even to the same value, and only on this view;
        /// Android calls it only when the visibility really changes, and tells the descendants as
        /// well.
        /// </summary>
        public virtual ViewStates Visibility { get => _visibility; set { _visibility = value; OnVisibilityChanged(this, value); } }
        protected virtual void OnVisibilityChanged(View changedView, ViewStates visibility) { }
        public bool IsShown { get { View v = this; while (v != null) { if (v.Visibility != ViewStates.Visible) return false; v = v.Parent as View; } return IsAttachedToWindow; } }
        public virtual bool Enabled { get => _enabled; set => _enabled = value; }
        public bool Clickable { get; set; }
        public bool LongClickable { get; set; }
        public bool Focusable { get; set; }
        public bool FocusableInTouchMode { get; set; }
        public virtual bool Selected { get; set; }
        public virtual bool Pressed { get; set; }
        public bool Activated { get; set; }
        public float Alpha { get; set; } = 1f;
        public float Rotation { get; set; }
        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public float TranslationZ { get; set; }
        public float Elevation { get; set; }
        public float PivotX { get; set; }
        public float PivotY { get; set; }
        public virtual float GetX() => Left + TranslationX;
        public virtual float GetY() => Top + TranslationY;
        public void SetX(float x) => TranslationX = x - Left;
        public void SetY(float y) => TranslationY = y - Top;
        public bool ClipToOutline { get; set; }
        public bool NestedScrollingEnabled { get; set; }
        public bool HapticFeedbackEnabled { get; set; } = true;
        public StatusBarVisibility SystemUiVisibility { get; set; }
        /// <summary>
        /// Each read gives a new token object, so two reads never refer to the same object; Android
        /// returns the one token of the window the view is attached to.
        /// </summary>
        public IBinder WindowToken => IsAttachedToWindow ? new Binder() : null;

        public virtual ViewGroup.LayoutParams LayoutParameters { get => _layoutParams; set { _layoutParams = value; RequestLayout(); } }

        public virtual Drawable Background { get; set; }
        public void SetBackgroundColor(Color color) { BackgroundColor = color; Background = new ColorDrawable(color); }
        public void SetBackgroundResource(int resid) { BackgroundResource = resid; Background = resid == 0 ? null : Resources.GetDrawable(resid, null); }
        public void SetBackgroundDrawable(Drawable background) => Background = background;
        public Color? BackgroundColor { get; private set; }
        public int BackgroundResource { get; private set; }
        public Android.Content.Res.ColorStateList BackgroundTintList { get; set; }

        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        /// <summary>
        /// Start is always left and end is always right; Android swaps them in a right-to-left
        /// layout.
        /// </summary>
        public int PaddingStart => PaddingLeft;
        public int PaddingEnd => PaddingRight;
        public virtual void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
        public void SetPaddingRelative(int start, int top, int end, int bottom) => SetPadding(start, top, end, bottom);
        public int MinimumHeight { get; private set; }
        public int MinimumWidth { get; private set; }
        public void SetMinimumHeight(int minHeight) => MinimumHeight = minHeight;
        public void SetMinimumWidth(int minWidth) => MinimumWidth = minWidth;

        // A plain layout model (no real measuring): sizes come from the layout parameters, match_parent takes the
        // parent's room, wrap_content the content's size; positions stack as the parent lays out its children.
        [ThreadStatic] static HashSet<(View, bool)> _measuring;
        int? _heightSpec, _widthSpec;
        int MeasureSize(bool width)
        {
            var spec = width ? _widthSpec : _heightSpec;
            if (spec.HasValue && MeasureSpec.GetMode(spec.Value) == MeasureSpecMode.Exactly) return MeasureSpec.GetSize(spec.Value);
            if (Visibility == ViewStates.Gone) return 0;
            _measuring ??= new HashSet<(View, bool)>();
            // A size that is asked for while the same size of this view is already being worked
            // out comes back as 0. This ends any loop through the tree; Android measures in one
            // pass from the root down and has no such loop.
            if (!_measuring.Add((this, width))) return 0;
            try
            {
                if (spec.HasValue && MeasureSpec.GetMode(spec.Value) == MeasureSpecMode.Unspecified) return ContentSize(width);
                var requested = _layoutParams == null ? (width || Parent == null ? ViewGroup.LayoutParams.MatchParent : ViewGroup.LayoutParams.WrapContent) : width ? _layoutParams.Width : _layoutParams.Height;
                if (requested > 0) return requested;
                if (requested == ViewGroup.LayoutParams.WrapContent) return Math.Max(width ? MinimumWidth : MinimumHeight, ContentSize(width));
                if (Parent is ViewGroup p)
                {
                    if (p.WrapsContent(width)) return Math.Max(width ? MinimumWidth : MinimumHeight, ContentSize(width));
                    var share = p.ChildShare(this, width);
                    if (share.HasValue) return share.Value;
                    var m = _layoutParams as ViewGroup.MarginLayoutParams;
                    var room = width ? p.Width - p.PaddingLeft - p.PaddingRight - (m?.LeftMargin ?? 0) - (m?.RightMargin ?? 0)
                                     : p.Height - p.PaddingTop - p.PaddingBottom - (m?.TopMargin ?? 0) - (m?.BottomMargin ?? 0);
                    return Math.Max(0, room);
                }
                var dm = Resources.DisplayMetrics;
                return width ? dm.WidthPixels : dm.HeightPixels;
            }
            finally { _measuring.Remove((this, width)); }
        }
        internal bool WrapsContent(bool width)
        {
            var spec = width ? _widthSpec : _heightSpec;
            if (spec.HasValue) return MeasureSpec.GetMode(spec.Value) == MeasureSpecMode.Unspecified;
            return _layoutParams != null && (width ? _layoutParams.Width : _layoutParams.Height) == ViewGroup.LayoutParams.WrapContent;
        }
        // The size of the content (wrap_content).
        protected internal virtual int ContentSize(bool width) => width ? PaddingLeft + PaddingRight + AndroidHost.WrapContentHeight : PaddingTop + PaddingBottom + AndroidHost.WrapContentHeight;
        /// <summary>
        /// Worked out from the current tree on every read, as are Left and Top, rather than stored;
        /// on Android, Width is the size from the last layout pass and is 0 before the first one.
        /// </summary>
        public int Width => MeasureSize(true);
        public int Height => MeasureSize(false);
        /// <summary>
        /// The same as Width here; on Android the measured size is the result of the last measure
        /// pass and can differ from the laid-out size.
        /// </summary>
        public int MeasuredWidth => MeasureSize(true);
        public int MeasuredHeight => MeasureSize(false);
        public int Left => Parent is ViewGroup g ? g.ChildPosition(this, true) : 0;
        public int Top => Parent is ViewGroup g ? g.ChildPosition(this, false) : 0;
        public int Right => Left + Width;
        public int Bottom => Top + Height;
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);
        /// <summary>
        /// Keeps the specs for later reads instead of measuring. An exact spec then fixes the size,
        /// an unspecified one gives the content size, and an at-most spec is ignored; Android's
        /// default OnMeasure sets the measured size at once from the specs and the minimum size.
        /// </summary>
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) { _widthSpec = widthMeasureSpec; _heightSpec = heightMeasureSpec; }
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            _widthSpec = MeasureSpec.MakeMeasureSpec(measuredWidth, MeasureSpecMode.Exactly);
            _heightSpec = MeasureSpec.MakeMeasureSpec(measuredHeight, MeasureSpecMode.Exactly);
        }
        /// <summary>
        /// These do nothing, as there is no layout or draw pass, and Layout drops its bounds; on
        /// Android they schedule or run layout and drawing.
        /// </summary>
        public virtual void RequestLayout() { }
        public virtual void Invalidate() { }
        public void PostInvalidate() { }
        public void ForceLayout() { }
        public void Layout(int l, int t, int r, int b) { }
        /// <summary>
        /// Sums each view's position and translation, less its parent's scroll, up to the root.
        /// Scale, rotation and the window's offset are not applied as they are on Android, and
        /// GetLocationInWindow gives the same result.
        /// </summary>
        public void GetLocationOnScreen(int[] location)
        {
            int x = 0, y = 0;
            for (View v = this; v != null; v = v.Parent as View)
            {
                x += v.Left + (int)v.TranslationX;
                y += v.Top + (int)v.TranslationY;
                if (v.Parent is View p) { x -= p.ScrollX; y -= p.ScrollY; }
            }
            location[0] = x; location[1] = y;
        }
        public void GetLocationInWindow(int[] location) => GetLocationOnScreen(location);
        public void GetHitRect(Rect outRect) => outRect.Set(Left + (int)TranslationX, Top + (int)TranslationY, Right + (int)TranslationX, Bottom + (int)TranslationY);
        /// <summary>
        /// The whole view counts as visible whenever it is shown, here and in GetGlobalVisibleRect;
        /// Android clips the rectangle by every ancestor and returns false when nothing is left.
        /// </summary>
        public bool GetLocalVisibleRect(Rect r) { r.Set(0, 0, Width, Height); return IsShown && !r.IsEmpty; }
        public bool GetGlobalVisibleRect(Rect r) { var l = new int[2]; GetLocationOnScreen(l); r.Set(l[0], l[1], l[0] + Width, l[1] + Height); return IsShown && !r.IsEmpty; }
        public void GetDrawingRect(Rect outRect) => outRect.Set(ScrollX, ScrollY, ScrollX + Width, ScrollY + Height);
        public void BringToFront() { if (Parent is ViewGroup g) g.BringChildToFront(this); }

        /// <summary>
        /// Each view gets its own observer; on Android an attached view returns the one observer of
        /// its window, shared by the whole tree.
        /// </summary>
        public ViewTreeObserver ViewTreeObserver => _observer ??= new ViewTreeObserver(this);
        /// <summary>
        /// Every call makes a new animator that schedules itself; Android returns the same animator
        /// for a view each time, so there Animate().Cancel() stops what earlier calls set up, which
        /// it does not do here.
        /// </summary>
        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);
        public Animations.Animation Animation { get; private set; }
        public void StartAnimation(Animations.Animation animation) { Animation = animation; animation?.RunOn(this); }
        public void ClearAnimation() => Animation = null;

        public bool IsAttachedToWindow { get; private set; }
        internal virtual void DispatchAttached(bool attached)
        {
            if (IsAttachedToWindow == attached) return;
            IsAttachedToWindow = attached;
            if (attached) OnAttachedToWindow(); else OnDetachedFromWindow();
        }
        protected virtual void OnAttachedToWindow() { }
        protected virtual void OnDetachedFromWindow() { }

        public virtual View FindViewById(int id) => id == NoId ? null : FindViewTraversal(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        /// <summary>
        /// A null tag returns the first view whose Tag is null; Android's FindViewWithTag returns
        /// null for a null tag.
        /// </summary>
        public View FindViewWithTag(Java.Lang.Object tag) => AllViews().FirstOrDefault(v => Equals(v.Tag, tag));
        internal virtual View FindViewTraversal(int id) => Id == id ? this : null;
        public IEnumerable<View> AllViews() { yield return this; if (this is ViewGroup g) foreach (var c in g.Children.ToList()) foreach (var d in c.AllViews()) yield return d; }

        public bool Post(Action action) { AndroidHost.MainLoop.Post(action, 0, this); return true; }
        public bool Post(Java.Lang.IRunnable action) { AndroidHost.MainLoop.Post(action.Run, 0, this, action); return true; }
        public bool PostDelayed(Action action, long delayMillis) { AndroidHost.MainLoop.Post(action, delayMillis, this); return true; }
        public bool PostDelayed(Java.Lang.IRunnable action, long delayMillis) { AndroidHost.MainLoop.Post(action.Run, delayMillis, this, action); return true; }
        public bool RemoveCallbacks(Java.Lang.IRunnable action) { AndroidHost.MainLoop.Remove(this, action); return true; }

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<ScrollChangeEventArgs> ScrollChange;
        public event EventHandler<KeyEventArgs> KeyPress;
        public void SetOnClickListener(IOnClickListener l) { _clickListener = l; Clickable |= l != null; }
        public void SetOnTouchListener(IOnTouchListener l) => _touchListener = l;
        public void SetOnScrollChangeListener(IOnScrollChangeListener l) => _scrollListener = l;
        public void SetOnCreateContextMenuListener(IOnCreateContextMenuListener l) { _contextMenuListener = l; LongClickable |= l != null; }
        public bool HasOnClickListeners => Click != null || _clickListener != null;
        /// <summary>
        /// Both the listener and the Click handlers run; in Mono.Android the Click event is itself
        /// set through SetOnClickListener, so setting one replaces the other.
        /// </summary>
        public virtual bool PerformClick()
        {
            if (!HasOnClickListeners) return false;
            _clickListener?.OnClick(this);
            Click?.Invoke(this, EventArgs.Empty);
            return true;
        }
        public virtual bool PerformLongClick()
        {
            if (LongClick != null) { var e = new LongClickEventArgs(true); LongClick(this, e); if (e.Handled) return true; }
            if (_contextMenuListener != null) { ShowContextMenu(); return true; }
            return false;
        }
        public bool ShowContextMenu()
        {
            if (_contextMenuListener == null) return false;
            var menu = new StandInMenu(Context);
            _contextMenuListener.OnCreateContextMenu(menu, this, null);
            AndroidHost.ShowContextMenu(menu);
            return true;
        }
        /// <summary>
        /// A ViewGroup uses this same method, so it neither calls OnInterceptTouchEvent nor passes
        /// the event to the child under the touch, both of which Android's ViewGroup does.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (_touchListener != null && Enabled && _touchListener.OnTouch(this, e)) return true;
            if (Touch != null) { var args = new TouchEventArgs(true, e); Touch(this, args); if (args.Handled) return true; }
            return OnTouchEvent(e);
        }
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            // A click follows any Up, with no matching Down and no check that the touch ended
            // inside the view; Android clicks only after a press that began with a Down on this
            // view and stayed within it.
            if (e.ActionMasked == MotionEventActions.Up && Enabled)
            {
                if (FocusableInTouchMode && !IsFocused) RequestFocus();
                if (Clickable || HasOnClickListeners) { PerformClick(); return true; }
            }
            return Clickable || HasOnClickListeners || FocusableInTouchMode;
        }
        /// <summary>
        /// Only KeyPress handlers see the key, and a group does not pass it to its focused child;
        /// Android calls OnKeyDown or OnKeyUp and routes the key down to the focused view.
        /// </summary>
        public virtual bool DispatchKeyEvent(KeyEvent e)
        {
            if (KeyPress == null) return false;
            var args = new KeyEventArgs(true, e.KeyCode, e); KeyPress(this, args); return args.Handled;
        }
        /// <summary>
        /// Only reports the flag, and nothing vibrates; Android's view performs the feedback.
        /// </summary>
        public bool PerformHapticFeedback(FeedbackConstants feedbackConstant) => HapticFeedbackEnabled;

        public bool HasFocus => IsFocused || (this is ViewGroup g && g.Children.Any(c => c.HasFocus));
        public bool IsFocused { get; private set; }
        public View FindFocus() => AllViews().FirstOrDefault(v => v.IsFocused);
        public bool RequestFocus() => RequestFocus(FocusSearchDirection.Down);
        /// <summary>
        /// Any enabled, visible view takes focus, even one that is not focusable, and whichever
        /// view under the root held focus loses it first; Android refuses a view that is not
        /// focusable, or not focusable in touch mode while in touch mode, and returns false.
        /// </summary>
        public bool RequestFocus(FocusSearchDirection direction)
        {
            if (IsFocused) return true;
            if (!Enabled || Visibility != ViewStates.Visible) return false;
            foreach (var other in RootView.AllViews().Where(v => v.IsFocused).ToList()) other.SetFocused(false);
            SetFocused(true);
            return true;
        }
        public void ClearFocus() { if (IsFocused) SetFocused(false); }
        void SetFocused(bool focused)
        {
            IsFocused = focused;
            // Always reports Down and no previous rectangle, whatever direction was asked for;
            // Android passes the real direction.
            OnFocusChanged(focused, FocusSearchDirection.Down, null);
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true, focused));
        }
        protected virtual void OnFocusChanged(bool gainFocus, FocusSearchDirection direction, Rect previouslyFocusedRect) { }

        public int ScrollX { get => _scrollX; set => ScrollTo(value, _scrollY); }
        public int ScrollY { get => _scrollY; set => ScrollTo(_scrollX, value); }
        public virtual void ScrollTo(int x, int y)
        {
            if (x == _scrollX && y == _scrollY) return;
            int oldX = _scrollX, oldY = _scrollY;
            _scrollX = x; _scrollY = y;
            OnScrollChanged(x, y, oldX, oldY);
            _scrollListener?.OnScrollChange(this, x, y, oldX, oldY);
            ScrollChange?.Invoke(this, new ScrollChangeEventArgs(this, x, y, oldX, oldY));
            // Every observer from this view up to the root is told at once; on Android the
            // window's one observer is told before the next draw.
            foreach (var v in AncestorsAndSelf()) v._observer?.DispatchOnScrollChanged();
        }
        public void ScrollBy(int x, int y) => ScrollTo(_scrollX + x, _scrollY + y);
        protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt) { }
        IEnumerable<View> AncestorsAndSelf() { View v = this; while (v != null) { yield return v; v = v.Parent as View; } }

        protected virtual void OnDraw(Canvas canvas) { }
        public virtual void Draw(Canvas canvas) => OnDraw(canvas);
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
        protected virtual void OnFinishInflate() { }
        internal void FinishInflate() => OnFinishInflate();
        protected virtual IParcelable OnSaveInstanceState() => null;
        protected virtual void OnRestoreInstanceState(IParcelable state) { }
        public void InvalidateDrawable(Drawable who) { }
        public void ScheduleDrawable(Drawable who, Java.Lang.IRunnable what, long when) { }
        public void UnscheduleDrawable(Drawable who, Java.Lang.IRunnable what) { }

        public override string ToString() => GetType().Name + (Id != NoId ? "#" + AndroidHost.Resources.NameOf(Id) : "");

        public interface IOnClickListener : Java.Lang.IJavaObject { void OnClick(View v); }
        public interface IOnLongClickListener : Java.Lang.IJavaObject { bool OnLongClick(View v); }
        public interface IOnTouchListener : Java.Lang.IJavaObject { bool OnTouch(View v, MotionEvent e); }
        public interface IOnScrollChangeListener : Java.Lang.IJavaObject { void OnScrollChange(View v, int scrollX, int scrollY, int oldScrollX, int oldScrollY); }
        public interface IOnCreateContextMenuListener : Java.Lang.IJavaObject { void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo); }
        public interface IOnFocusChangeListener : Java.Lang.IJavaObject { void OnFocusChange(View v, bool hasFocus); }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }
        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) => Handled = handled;
            public bool Handled { get; set; }
        }
        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool handled, bool hasFocus) { Handled = handled; HasFocus = hasFocus; }
            public bool Handled { get; set; }
            public bool HasFocus { get; }
        }
        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
            public bool Handled { get; set; }
            public Keycode KeyCode { get; }
            public KeyEvent Event { get; }
        }
        public class ScrollChangeEventArgs : EventArgs
        {
            public ScrollChangeEventArgs(View v, int scrollX, int scrollY, int oldScrollX, int oldScrollY) { V = v; ScrollX = scrollX; ScrollY = scrollY; OldScrollX = oldScrollX; OldScrollY = oldScrollY; }
            public View V { get; }
            public int ScrollX { get; }
            public int ScrollY { get; }
            public int OldScrollX { get; }
            public int OldScrollY { get; }
        }
        public static class MeasureSpec
        {
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3fffffff) | (int)mode;
            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & unchecked((int)0xc0000000));
            public static int GetSize(int measureSpec) => measureSpec & 0x3fffffff;
        }
    }

    public enum Keycode { Unknown = 0, Back = 4, Enter = 66, Del = 67 }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    public enum KeyEventActions { Down = 0, Up = 1, Multiple = 2 }

    class Binder : Java.Lang.Object, IBinder { }

    public class ViewGroup : View
    {
        // Replaced, never changed, on each add or remove: the app changes some views from its worker
        // threads (socket updates), and a walk over the tree on the main thread must not see it change.
        List<View> _children = new List<View>();
        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        internal IReadOnlyList<View> Children => _children;
        public int ChildCount => _children.Count;
        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;
        public int IndexOfChild(View child) => _children.IndexOf(child);
        public bool ClipChildren { get; private set; } = true;
        public bool ClipToPadding { get; private set; } = true;
        public void SetClipChildren(bool clipChildren) => ClipChildren = clipChildren;
        public void SetClipToPadding(bool clipToPadding) => ClipToPadding = clipToPadding;
        public bool DescendantFocusability { get; set; }

        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index) => AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams());
        public virtual void AddView(View child, ViewGroup.LayoutParams @params) => AddView(child, -1, @params);
        public virtual void AddView(View child, int width, int height) => AddView(child, -1, new LayoutParams(width, height));
        public virtual void AddView(View child, int index, ViewGroup.LayoutParams @params)
        {
            if (child.Parent != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            if (@params != null && child.LayoutParameters != @params) child.LayoutParameters = @params;
            var children = new List<View>(_children);
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
            _children = children;
            child.Parent = this;
            OnViewAdded(child);
            if (IsAttachedToWindow) child.DispatchAttached(true);
        }
        protected virtual ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        // Layout parameters from a layout element's layout_* attributes.
        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs) => FillMargins(new MarginLayoutParams(0, 0), attrs);
        protected static T FillMargins<T>(T lp, IAttributeSet attrs) where T : MarginLayoutParams
        {
            if (!(attrs is XmlAttributeSet a)) return lp;
            var t = a.Table;
            lp.Width = t.LayoutSize(a.GetAndroid("layout_width"));
            lp.Height = t.LayoutSize(a.GetAndroid("layout_height"));
            // Takes the named side first, then its start or end form, then the horizontal or
            // vertical margin, then layout_margin. Android goes the other way: layout_margin
            // overrides every side, and the horizontal or vertical margin overrides left, right,
            // start and end. So layout_margin 8dp with layout_marginTop 2dp gives a top of 2dp
            // here and 8dp on Android.
            int M(string name, string alt, string all) { var v = a.GetAndroid(name) ?? (alt == null ? null : a.GetAndroid(alt)) ?? (all == null ? null : a.GetAndroid(all)) ?? a.GetAndroid("layout_margin"); return v == null ? 0 : (int)t.DimensionPixels(v); }
            lp.SetMargins(M("layout_marginLeft", "layout_marginStart", "layout_marginHorizontal"), M("layout_marginTop", null, "layout_marginVertical"),
                M("layout_marginRight", "layout_marginEnd", "layout_marginHorizontal"), M("layout_marginBottom", null, "layout_marginVertical"));
            return lp;
        }
        public virtual void RemoveView(View view)
        {
            if (view == null || !_children.Contains(view)) return;
            _children = _children.Where(c => c != view).ToList();
            view.Parent = null;
            if (view.IsFocused) view.ClearFocus();
            view.DispatchAttached(false);
            OnViewRemoved(view);
        }
        public virtual void RemoveViewAt(int index) => RemoveView(GetChildAt(index));
        public virtual void RemoveAllViews() { foreach (var c in _children.ToList()) RemoveView(c); }
        public void RemoveAllViewsInLayout() => RemoveAllViews();
        public virtual void OnViewAdded(View child) { }
        public virtual void OnViewRemoved(View child) { }
        public virtual void BringChildToFront(View child) { if (_children.Contains(child)) _children = _children.Where(c => c != child).Append(child).ToList(); }
        internal override View FindViewTraversal(int id)
        {
            if (Id == id) return this;
            foreach (var c in _children.ToList()) { var v = c.FindViewTraversal(id); if (v != null) return v; }
            return null;
        }
        internal override void DispatchAttached(bool attached)
        {
            if (IsAttachedToWindow == attached) return;
            base.DispatchAttached(attached);
            foreach (var c in _children.ToList()) c.DispatchAttached(attached);
        }
        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        // The size a weighted (or 0dp) child gets from this group; null when it takes the group's whole room.
        protected internal virtual int? ChildShare(View child, bool width) => null;
        // Where a child sits in this group (frame-like by default: at the padding plus its margin).
        protected internal virtual int ChildPosition(View child, bool horizontal)
        {
            var m = child.LayoutParameters as MarginLayoutParams;
            return horizontal ? PaddingLeft + (m?.LeftMargin ?? 0) : PaddingTop + (m?.TopMargin ?? 0);
        }
        protected internal override int ContentSize(bool width)
        {
            var size = 0;
            foreach (var c in Children)
            {
                if (c.Visibility == ViewStates.Gone) continue;
                var m = c.LayoutParameters as MarginLayoutParams;
                size = Math.Max(size, width ? c.Left + c.Width + (m?.RightMargin ?? 0) : c.Top + c.Height + (m?.BottomMargin ?? 0));
            }
            return size + (width ? PaddingRight : PaddingBottom);
        }
        // Children one after another (vertical or horizontal), as a linear layout or a list lays them out.
        protected int StackedPosition(View child, bool horizontal, bool stackHorizontally)
        {
            var m = child.LayoutParameters as MarginLayoutParams;
            if (horizontal != stackHorizontally) return horizontal ? PaddingLeft + (m?.LeftMargin ?? 0) : PaddingTop + (m?.TopMargin ?? 0);
            var pos = horizontal ? PaddingLeft : PaddingTop;
            foreach (var c in Children)
            {
                var cm = c.LayoutParameters as MarginLayoutParams;
                if (c == child) return pos + (horizontal ? cm?.LeftMargin ?? 0 : cm?.TopMargin ?? 0);
                if (c.Visibility == ViewStates.Gone) continue;
                pos += horizontal ? (cm?.LeftMargin ?? 0) + c.Width + (cm?.RightMargin ?? 0) : (cm?.TopMargin ?? 0) + c.Height + (cm?.BottomMargin ?? 0);
            }
            return pos;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) { Width = source.Width; Height = source.Height; }
            /// <summary>
            /// No attributes are read, so width and height stay 0; Android reads layout_width and
            /// layout_height and throws when either is missing.
            /// </summary>
            public LayoutParams(Context c, IAttributeSet attrs) { }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source)
            {
                if (source is MarginLayoutParams m) { LeftMargin = m.LeftMargin; TopMargin = m.TopMargin; RightMargin = m.RightMargin; BottomMargin = m.BottomMargin; }
            }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            /// <summary>
            /// Start and end are the same fields as left and right; Android keeps them apart and
            /// resolves them by layout direction.
            /// </summary>
            public int MarginStart { get => LeftMargin; set => LeftMargin = value; }
            public int MarginEnd { get => RightMargin; set => RightMargin = value; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }
    }

    public class ViewPropertyAnimator : Java.Lang.Object
    {
        // Animations end at once, as with the animator duration scale set to off.
        readonly View _view;
        readonly List<Action> _changes = new List<Action>();
        Java.Lang.IRunnable _endAction, _startAction;
        Android.Animation.Animator.IAnimatorListener _listener;
        bool _scheduled, _done;
        internal ViewPropertyAnimator(View view) { _view = view; Schedule(); }
        void Schedule() { if (_scheduled) return; _scheduled = true; AndroidHost.MainLoop.Post(Run, 0, _view); }
        void Run()
        {
            if (_done) return;
            _done = true;
            _startAction?.Run();
            // Listeners get a null animator; Android passes the animator that runs the changes.
            _listener?.OnAnimationStart(null);
            foreach (var c in _changes) c();
            _listener?.OnAnimationEnd(null);
            _endAction?.Run();
        }
        ViewPropertyAnimator Add(Action a) { _changes.Add(a); return this; }
        public ViewPropertyAnimator Alpha(float value) => Add(() => _view.Alpha = value);
        public ViewPropertyAnimator AlphaBy(float value) => Add(() => _view.Alpha += value);
        public ViewPropertyAnimator Rotation(float value) => Add(() => _view.Rotation = value);
        public ViewPropertyAnimator RotationBy(float value) => Add(() => _view.Rotation += value);
        public ViewPropertyAnimator ScaleX(float value) => Add(() => _view.ScaleX = value);
        public ViewPropertyAnimator ScaleY(float value) => Add(() => _view.ScaleY = value);
        public ViewPropertyAnimator TranslationX(float value) => Add(() => _view.TranslationX = value);
        public ViewPropertyAnimator TranslationY(float value) => Add(() => _view.TranslationY = value);
        public ViewPropertyAnimator TranslationXBy(float value) => Add(() => _view.TranslationX += value);
        public ViewPropertyAnimator TranslationYBy(float value) => Add(() => _view.TranslationY += value);
        public ViewPropertyAnimator X(float value) => Add(() => _view.SetX(value));
        public ViewPropertyAnimator Y(float value) => Add(() => _view.SetY(value));
        public ViewPropertyAnimator SetDuration(long duration) { Duration = duration; return this; }
        /// <summary>
        /// The delay is dropped, so the changes land on the next main-loop turn; Android waits out
        /// the delay first.
        /// </summary>
        public ViewPropertyAnimator SetStartDelay(long delay) => this;
        public ViewPropertyAnimator SetInterpolator(Android.Animation.ITimeInterpolator interpolator) => this;
        public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable runnable) { _endAction = runnable; return this; }
        public ViewPropertyAnimator WithEndAction(Action action) { _endAction = new Java.Lang.Runnable(action); return this; }
        public ViewPropertyAnimator WithStartAction(Java.Lang.IRunnable runnable) { _startAction = runnable; return this; }
        public ViewPropertyAnimator SetListener(Android.Animation.Animator.IAnimatorListener listener) { _listener = listener; return this; }
        public long Duration { get; private set; } = 300;
        public void Start() => Schedule();
        public void Cancel() => _done = true;
    }

    public sealed class ViewTreeObserver : Java.Lang.Object
    {
        readonly View _owner;
        readonly List<IOnGlobalLayoutListener> _globalLayout = new List<IOnGlobalLayoutListener>();
        readonly List<IOnPreDrawListener> _preDraw = new List<IOnPreDrawListener>();
        readonly List<IOnScrollChangedListener> _scrollChanged = new List<IOnScrollChangedListener>();
        internal ViewTreeObserver(View owner) => _owner = owner;
        public bool IsAlive => true;
        public event EventHandler GlobalLayout;
        // A layout pass follows every change; the stand-in runs one on the main loop after a listener is added.
        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener) { _globalLayout.Add(listener); AndroidHost.MainLoop.Post(DispatchOnGlobalLayout, 0, _owner); }
        public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => _globalLayout.Remove(listener);
        public void RemoveGlobalOnLayoutListener(IOnGlobalLayoutListener listener) => _globalLayout.Remove(listener);
        public void DispatchOnGlobalLayout()
        {
            foreach (var l in _globalLayout.ToList()) if (_globalLayout.Contains(l)) l.OnGlobalLayout();
            GlobalLayout?.Invoke(_owner, EventArgs.Empty);
        }
        /// <summary>
        /// Runs the listeners once, on the next main-loop turn, as there are no frames, and drops
        /// their result; Android asks them before every draw, and a false result cancels that draw.
        /// </summary>
        public void AddOnPreDrawListener(IOnPreDrawListener listener) { _preDraw.Add(listener); AndroidHost.MainLoop.Post(() => DispatchOnPreDraw(), 0, _owner); }
        public void RemoveOnPreDrawListener(IOnPreDrawListener listener) => _preDraw.Remove(listener);
        public bool DispatchOnPreDraw() { var go = true; foreach (var l in _preDraw.ToList()) if (_preDraw.Contains(l)) go &= l.OnPreDraw(); return go; }
        public void AddOnScrollChangedListener(IOnScrollChangedListener listener) => _scrollChanged.Add(listener);
        public void RemoveOnScrollChangedListener(IOnScrollChangedListener listener) => _scrollChanged.Remove(listener);
        internal void DispatchOnScrollChanged() { foreach (var l in _scrollChanged.ToList()) l.OnScrollChanged(); }

        public interface IOnGlobalLayoutListener : Java.Lang.IJavaObject { void OnGlobalLayout(); }
        public interface IOnPreDrawListener : Java.Lang.IJavaObject { bool OnPreDraw(); }
        public interface IOnScrollChangedListener : Java.Lang.IJavaObject { void OnScrollChanged(); }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        protected LayoutInflater(Context context) => Context = context;
        public Context Context { get; }
        public static LayoutInflater From(Context context) => new StandInLayoutInflater(context);
        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
        public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot) => AndroidHost.Inflate(Context, resource, root, attachToRoot);
    }

    sealed class StandInLayoutInflater : LayoutInflater
    {
        public StandInLayoutInflater(Context context) : base(context) { }
    }

    public class MenuInflater : Java.Lang.Object
    {
        readonly Context _context;
        public MenuInflater(Context context) => _context = context;
        public void Inflate(int menuRes, IMenu menu) => AndroidHost.InflateMenu(_context, menuRes, menu);
    }

    public interface IMenu : Java.Lang.IJavaObject
    {
        IMenuItem Add(string title);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem Add(int groupId, int itemId, int order, Java.Lang.ICharSequence title);
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        int Size();
        void Clear();
        void RemoveItem(int id);
        bool HasVisibleItems { get; }
    }

    public interface IContextMenu : IMenu
    {
        IContextMenu SetHeaderTitle(string title);
    }

    public interface IContextMenuContextMenuInfo : Java.Lang.IJavaObject { }

    public interface IMenuItem : Java.Lang.IJavaObject
    {
        int ItemId { get; }
        int GroupId { get; }
        int Order { get; }
        Drawable Icon { get; }
        string Title { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
        bool IsChecked { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        bool IsCheckable { get; }
        IMenuItem SetChecked(bool @checked);
        IMenuItem SetCheckable(bool checkable);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetIcon(Drawable icon);
        IMenuItem SetTitle(string title);
        IMenuItem SetTitle(int titleRes);
        IMenuItem SetTitle(Java.Lang.ICharSequence title);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener listener);
    }

    public interface IMenuItemOnMenuItemClickListener : Java.Lang.IJavaObject { bool OnMenuItemClick(IMenuItem item); }

    // The stand-in's menu (options menus, context menus, navigation menus); the host reads and taps its items.
    public class StandInMenu : Java.Lang.Object, IContextMenu
    {
        readonly List<StandInMenuItem> _items = new List<StandInMenuItem>();
        public StandInMenu(Context context) => Context = context;
        public Context Context { get; }
        public string HeaderTitle { get; private set; }
        public IReadOnlyList<StandInMenuItem> Items => _items;
        public event Action<StandInMenuItem> ItemChecked;
        internal void RaiseChecked(StandInMenuItem item) => ItemChecked?.Invoke(item);
        public IMenuItem Add(string title) => Add(0, 0, 0, title);
        public IMenuItem Add(int groupId, int itemId, int order, Java.Lang.ICharSequence title) => Add(groupId, itemId, order, title?.ToString());
        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new StandInMenuItem(this, groupId, itemId, order, title);
            _items.Add(item);
            return item;
        }
        public IMenuItem FindItem(int id) => _items.FirstOrDefault(i => i.ItemId == id);
        public IMenuItem GetItem(int index) => _items[index];
        public int Size() => _items.Count;
        public void Clear() => _items.Clear();
        public void RemoveItem(int id) => _items.RemoveAll(i => i.ItemId == id);
        public bool HasVisibleItems => _items.Any(i => i.IsVisible);
        public IContextMenu SetHeaderTitle(string title) { HeaderTitle = title; return this; }
        /// <summary>
        /// Runs only the item's own click listener and returns false when there is none; Android's
        /// menu goes on to its callback, such as the activity's OnOptionsItemSelected, when the
        /// listener does not handle the item.
        /// </summary>
        public bool PerformIdentifierAction(int id) { var item = (StandInMenuItem)FindItem(id); return item != null && item.Invoke(); }
    }

    public class StandInMenuItem : Java.Lang.Object, IMenuItem
    {
        readonly StandInMenu _menu;
        IMenuItemOnMenuItemClickListener _listener;
        internal StandInMenuItem(StandInMenu menu, int groupId, int itemId, int order, string title) { _menu = menu; GroupId = groupId; ItemId = itemId; Order = order; Title = title; }
        public int ItemId { get; }
        public int GroupId { get; }
        public int Order { get; }
        public Drawable Icon { get; private set; }
        public int IconResource { get; private set; }
        public string Title { get; private set; }
        public Java.Lang.ICharSequence TitleFormatted => Title == null ? null : new Java.Lang.String(Title);
        public bool IsChecked { get; private set; }
        public bool IsVisible { get; private set; } = true;
        public bool IsEnabled { get; private set; } = true;
        public bool IsCheckable { get; private set; }
        public IMenuItem SetChecked(bool @checked) { IsChecked = @checked; if (@checked) _menu.RaiseChecked(this); return this; }
        public IMenuItem SetCheckable(bool checkable) { IsCheckable = checkable; return this; }
        public IMenuItem SetIcon(int iconRes) { IconResource = iconRes; Icon = iconRes == 0 ? null : AndroidHost.Resources.GetDrawable(iconRes, null); return this; }
        public IMenuItem SetIcon(Drawable icon) { Icon = icon; return this; }
        public IMenuItem SetTitle(string title) { Title = title; return this; }
        public IMenuItem SetTitle(int titleRes) { Title = AndroidHost.Resources.GetString(titleRes); return this; }
        public IMenuItem SetTitle(Java.Lang.ICharSequence title) { Title = title?.ToString(); return this; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
        public IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener listener) { _listener = listener; return this; }
        internal bool Invoke() => _listener != null && _listener.OnMenuItemClick(this);
        public override string ToString() => Title;
    }

    public class Window : Java.Lang.Object
    {
        internal Window(Context context, View decorView) { Context = context; DecorView = decorView; }
        public Context Context { get; }
        public View DecorView { get; }
        public WindowManagerFlags Flags { get; private set; }
        public Color StatusBarColor { get; private set; }
        public Color NavigationBarColor { get; private set; }
        public SoftInput SoftInputMode { get; private set; }
        public Drawable BackgroundDrawable { get; private set; }
        public int LayoutWidth { get; private set; } = ViewGroup.LayoutParams.MatchParent;
        public int LayoutHeight { get; private set; } = ViewGroup.LayoutParams.WrapContent;
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
        public View CurrentFocus => DecorView.FindFocus();
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
        public void SetStatusBarColor(Color color) => StatusBarColor = color;
        public void SetNavigationBarColor(Color color) => NavigationBarColor = color;
        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
        public void SetBackgroundDrawable(Drawable drawable) => BackgroundDrawable = drawable;
        public void SetBackgroundDrawableResource(int resId) => BackgroundDrawable = AndroidHost.Resources.GetDrawable(resId, null);
        public void SetLayout(int width, int height) { LayoutWidth = width; LayoutHeight = height; }
        public View FindViewById(int id) => DecorView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)DecorView.FindViewById(id);
        /// <summary>
        /// Both do nothing and leave Attributes as it is; Android stores the dim amount and gravity
        /// in the window's attributes and applies them.
        /// </summary>
        public void SetDimAmount(float amount) { }
        public void SetGravity(GravityFlags gravity) { }
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent) { }
        public GravityFlags Gravity { get; set; }
        public float DimAmount { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
    }

    public class GestureDetector : Java.Lang.Object
    {
        readonly IOnGestureListener _listener;
        MotionEvent _down, _last;
        public GestureDetector(Context context, IOnGestureListener listener) => _listener = listener;
        public GestureDetector(IOnGestureListener listener) => _listener = listener;
        public bool OnTouchEvent(MotionEvent e)
        {
            switch (e.ActionMasked)
            {
                case MotionEventActions.Down:
                    _down = _last = e;
                    return _listener.OnDown(e);
                case MotionEventActions.Move:
                    if (_down == null) return false;
                    // Every Move scrolls, even one within the slop; Android starts scrolling only
                    // once the finger has moved past the touch slop.
                    var handled = _listener.OnScroll(_down, e, _last.GetX() - e.GetX(), _last.GetY() - e.GetY());
                    _last = e;
                    return handled;
                case MotionEventActions.Up:
                    if (_down == null) return false;
                    // The slop is a fixed 8 pixels, and an Up past it ends with no fling;
                    // Android's slop scales with screen density, and a fast release calls OnFling.
                    var moved = Math.Abs(e.GetX() - _down.GetX()) > 8 || Math.Abs(e.GetY() - _down.GetY()) > 8;
                    _down = null;
                    if (moved) return false;
                    var tap = _listener.OnSingleTapUp(e);
                    // The tap is confirmed at once; Android waits out the double-tap timeout and
                    // confirms only when no second tap follows. OnDoubleTap, OnLongPress and
                    // OnShowPress are never called by this detector, unlike Android's.
                    if (_listener is IOnDoubleTapListener d) tap |= d.OnSingleTapConfirmed(e);
                    return tap;
            }
            return false;
        }

        public interface IOnGestureListener : Java.Lang.IJavaObject
        {
            bool OnDown(MotionEvent e);
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
            void OnLongPress(MotionEvent e);
            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
            void OnShowPress(MotionEvent e);
            bool OnSingleTapUp(MotionEvent e);
        }

        public interface IOnDoubleTapListener : Java.Lang.IJavaObject
        {
            bool OnDoubleTap(MotionEvent e);
            bool OnDoubleTapEvent(MotionEvent e);
            bool OnSingleTapConfirmed(MotionEvent e);
        }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener, IOnDoubleTapListener
        {
            public virtual bool OnDown(MotionEvent e) => false;
            public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
            public virtual void OnLongPress(MotionEvent e) { }
            public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) => false;
            public virtual void OnShowPress(MotionEvent e) { }
            public virtual bool OnSingleTapUp(MotionEvent e) => false;
            public virtual bool OnDoubleTap(MotionEvent e) => false;
            public virtual bool OnDoubleTapEvent(MotionEvent e) => false;
            public virtual bool OnSingleTapConfirmed(MotionEvent e) => false;
        }
    }

    public class ScaleGestureDetector : Java.Lang.Object
    {
        readonly IOnScaleGestureListener _listener;
        float _span;
        bool _inProgress;
        public ScaleGestureDetector(Context context, IOnScaleGestureListener listener) => _listener = listener;
        public float FocusX { get; private set; }
        public float FocusY { get; private set; }
        public float ScaleFactor { get; private set; } = 1f;
        public bool IsInProgress => _inProgress;
        public bool OnTouchEvent(MotionEvent e)
        {
            if (e.PointerCount < 2)
            {
                if (_inProgress && (e.ActionMasked == MotionEventActions.Up || e.ActionMasked == MotionEventActions.PointerUp)) { _inProgress = false; _listener.OnScaleEnd(this); }
                return false;
            }
            // Only pointers 0 and 1 count; Android takes the focus and span over every pointer
            // that is down.
            FocusX = (e.GetX(0) + e.GetX(1)) / 2; FocusY = (e.GetY(0) + e.GetY(1)) / 2;
            var dx = e.GetX(0) - e.GetX(1); var dy = e.GetY(0) - e.GetY(1);
            var span = (float)Math.Sqrt(dx * dx + dy * dy);
            // Begins on the first two-pointer event at any span; Android waits for a minimum span
            // and for a change past its span slop.
            if (!_inProgress) { _span = span; ScaleFactor = 1f; _inProgress = _listener.OnScaleBegin(this); return true; }
            ScaleFactor = _span == 0 ? 1f : span / _span;
            if (_listener.OnScale(this)) _span = span;
            // A PointerUp ends the gesture even when more than two pointers are down; Android ends
            // it and then begins again with the pointers left.
            if (e.ActionMasked == MotionEventActions.PointerUp || e.ActionMasked == MotionEventActions.Up) { _inProgress = false; _listener.OnScaleEnd(this); }
            return true;
        }

        public interface IOnScaleGestureListener : Java.Lang.IJavaObject
        {
            bool OnScale(ScaleGestureDetector detector);
            bool OnScaleBegin(ScaleGestureDetector detector);
            void OnScaleEnd(ScaleGestureDetector detector);
        }

        public class SimpleOnScaleGestureListener : Java.Lang.Object, IOnScaleGestureListener
        {
            public virtual bool OnScale(ScaleGestureDetector detector) => false;
            public virtual bool OnScaleBegin(ScaleGestureDetector detector) => true;
            public virtual void OnScaleEnd(ScaleGestureDetector detector) { }
        }
    }
}

namespace Android.Views.Animations
{
    public interface IInterpolator : Android.Animation.ITimeInterpolator { }

    public class AccelerateDecelerateInterpolator : Java.Lang.Object, IInterpolator
    {
        public AccelerateDecelerateInterpolator() { }
        public float GetInterpolation(float input) => (float)(Math.Cos((input + 1) * Math.PI) / 2.0 + 0.5);
    }

    public class LinearInterpolator : Java.Lang.Object, IInterpolator
    {
        public float GetInterpolation(float input) => input;
    }

    public class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
        public bool FillAfter { get; set; }
        public IInterpolator Interpolator { get; set; }
        public event EventHandler<AnimationEndEventArgs> AnimationEnd;
        /// <summary>
        /// Posts one step that applies the change and raises AnimationEnd. Duration, FillAfter and
        /// the interpolator are ignored, and no AnimationStart is raised; Android animates over
        /// Duration and raises AnimationStart first.
        /// </summary>
        internal virtual void RunOn(View view) => AndroidHost.MainLoop.Post(() => { Apply(view); AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this)); }, 0, view);
        protected virtual void Apply(View view) { }
        public class AnimationEndEventArgs : EventArgs
        {
            public AnimationEndEventArgs(Animation animation) => Animation = animation;
            public Animation Animation { get; }
        }
    }

    public static class AnimationUtils
    {
        /// <summary>
        /// Gives an empty animation whatever the id; Android loads the animation resource and
        /// throws Resources.NotFoundException for an unknown id.
        /// </summary>
        public static Animation LoadAnimation(Context context, int id) => new Animation();
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    [Flags]
    public enum ShowFlags { Implicit = 1, Forced = 2 }

    public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7 }

    public class InputMethodManager : Java.Lang.Object
    {
        public bool IsSoftInputShown { get; private set; }
        /// <summary>
        /// The token and flags are ignored and the keyboard is always hidden; Android hides it only
        /// when the token belongs to the window that has the keyboard, and ImplicitOnly or
        /// NotAlways can keep it shown.
        /// </summary>
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) { var was = IsSoftInputShown; IsSoftInputShown = false; return was; }
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) => IsSoftInputShown = !IsSoftInputShown;
        /// <summary>
        /// The view is ignored and the keyboard is always reported shown; Android returns false
        /// when the view is not the one the keyboard is serving.
        /// </summary>
        public bool ShowSoftInput(View view, ShowFlags flags) { IsSoftInputShown = true; return true; }
    }
}
