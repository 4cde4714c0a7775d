// Stands in for AndroidX.Core, ConstraintLayout, CardView, SwipeRefreshLayout, DrawerLayout, Preference and VectorDrawable.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id, context.Theme).ToArgb();
        public static Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id, context.Theme);
    }
}

namespace AndroidX.Core.Content.Resources
{
    public static class ResourcesCompat
    {
        public static Drawable GetDrawable(Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme) => res.GetDrawable(id, theme);
        public static int GetColor(Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme) => res.GetColor(id, theme).ToArgb();
        public static Typeface GetFont(Context context, int id)
        {
            var name = context.Resources.GetResourceEntryName(id);
            if (context.Resources.GetResourceTypeName(id) != "font") throw new Android.Content.Res.Resources.NotFoundException("Font resource ID #0x" + id.ToString("x"));
            return Typeface.FromResource(name);
        }
    }
}

namespace AndroidX.Core.App
{
    public class NotificationCompat : Java.Lang.Object
    {
        public const int PriorityDefault = 0;
        public const int PriorityHigh = 1;
        public class Builder : Java.Lang.Object
        {
            readonly Notification _n = new Notification();
            public Builder(Context context, string channelId) => _n.ChannelId = channelId;
            public Builder SetContentTitle(string title) { _n.Title = title; return this; }
            public Builder SetContentText(string text) { _n.Text = text; return this; }
            public Builder SetSmallIcon(int icon) { _n.SmallIcon = icon; return this; }
            public Builder SetAutoCancel(bool autoCancel) { _n.AutoCancel = autoCancel; return this; }
            public Builder SetContentIntent(PendingIntent intent) { _n.ContentIntent = intent; return this; }
            /// <summary>
            /// The priority is ignored here and never reaches the built notification, unlike
            /// AndroidX, where it is stored and applied.
            /// </summary>
            public Builder SetPriority(int priority) => this;
            public Notification Build() => _n;
        }
    }

    public class NotificationManagerCompat : Java.Lang.Object
    {
        readonly NotificationManager _manager;
        NotificationManagerCompat(NotificationManager manager) => _manager = manager;
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat((NotificationManager)context.GetSystemService(Context.NotificationService));
        public bool AreNotificationsEnabled() => _manager.AreNotificationsEnabled();
        public void Notify(int id, Notification notification) => _manager.Notify(id, notification);
        public void Cancel(int id) => _manager.Cancel(id);
    }
}

namespace AndroidX.Core.View
{
    public static class GravityCompat
    {
        public const int Start = 8388611;
        public const int End = 8388613;
    }
}

namespace AndroidX.Core.Widget
{
    public static class ImageViewCompat
    {
        public static void SetImageTintList(ImageView view, ColorStateList tintList) => view.ImageTintList = tintList;
        public static ColorStateList GetImageTintList(ImageView view) => view.ImageTintList;
    }

    public class NestedScrollView : FrameLayout
    {
        public NestedScrollView(Context context) : base(context) { }
        public NestedScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public NestedScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected NestedScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// The view jumps straight to the target offset, unlike AndroidX, where SmoothScrollTo and
        /// SmoothScrollBy animate the scroll.
        /// </summary>
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
        public void SmoothScrollBy(int dx, int dy) => ScrollBy(dx, dy);
        /// <summary>
        /// This jumps to the top, or to the first child's height minus the view's height, without
        /// animating and without moving focus; AndroidX animates the scroll and moves focus.
        /// </summary>
        public bool FullScroll(FocusSearchDirection direction) { ScrollTo(ScrollX, direction == FocusSearchDirection.Up ? 0 : Math.Max(0, (GetChildAt(0)?.Height ?? 0) - Height)); return true; }
        /// <summary>
        /// The value is only stored and has no effect on layout in this stub, unlike AndroidX,
        /// where it stretches the child to fill the viewport.
        /// </summary>
        public bool FillViewport { get; set; }
    }
}

namespace AndroidX.ConstraintLayout.Widget
{
    public class ConstraintLayout : ViewGroup
    {
        public ConstraintLayout(Context context) : base(context) { }
        public ConstraintLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ConstraintLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public ConstraintLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected ConstraintLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public int MaxHeight { get; set; } = int.MaxValue;
        public int MaxWidth { get; set; } = int.MaxValue;
        public int MinHeight { get; set; }
        public int MinWidth { get; set; }
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            var lp = FillMargins(new LayoutParams(0, 0), attrs);
            if (attrs is XmlAttributeSet a)
            {
                int? R(string name) { var v = a.GetValueByLocalName(name); return v == null ? (int?)null : v == "parent" ? LayoutParams.ParentId : a.Table.ReferenceId(v) ?? -1; }
                lp.TopToTop = R("layout_constraintTop_toTopOf") ?? -1;
                lp.TopToBottom = R("layout_constraintTop_toBottomOf") ?? -1;
                lp.BottomToBottom = R("layout_constraintBottom_toBottomOf") ?? -1;
                lp.BottomToTop = R("layout_constraintBottom_toTopOf") ?? -1;
                lp.LeftToLeft = R("layout_constraintLeft_toLeftOf") ?? -1;
                lp.LeftToRight = R("layout_constraintLeft_toRightOf") ?? -1;
                lp.RightToRight = R("layout_constraintRight_toRightOf") ?? -1;
                lp.RightToLeft = R("layout_constraintRight_toLeftOf") ?? -1;
                lp.StartToStart = R("layout_constraintStart_toStartOf") ?? -1;
                lp.StartToEnd = R("layout_constraintStart_toEndOf") ?? -1;
                lp.EndToEnd = R("layout_constraintEnd_toEndOf") ?? -1;
                lp.EndToStart = R("layout_constraintEnd_toStartOf") ?? -1;
                lp.DimensionRatio = a.GetValueByLocalName("layout_constraintDimensionRatio");
                if (a.GetValueByLocalName("layout_constraintHorizontal_bias") is string hb) lp.HorizontalBias = float.Parse(hb, System.Globalization.CultureInfo.InvariantCulture);
                if (a.GetValueByLocalName("layout_constraintVertical_bias") is string vb) lp.VerticalBias = float.Parse(vb, System.Globalization.CultureInfo.InvariantCulture);
            }
            return lp;
        }
        /// <summary>
        /// Each child takes its position from the first matching rule in a fixed order, measured
        /// against siblings' current bounds, rather than from the constraint solver AndroidX uses.
        /// Start and End are treated as Left and Right, so right-to-left layouts are not mirrored.
        /// </summary>
        protected internal override int ChildPosition(Android.Views.View child, bool horizontal)
        {
            if (!(child.LayoutParameters is LayoutParams lp)) return base.ChildPosition(child, horizontal);
            Android.Views.View Sibling(int id) => id > 0 ? Children.FirstOrDefault(c => c.Id == id) : null;
            if (horizontal)
            {
                var startTo = lp.StartToEnd != LayoutParams.Unset ? lp.StartToEnd : lp.LeftToRight;
                if (Sibling(startTo) is Android.Views.View after) return after.Right + lp.LeftMargin;
                var startToStart = lp.StartToStart != LayoutParams.Unset ? lp.StartToStart : lp.LeftToLeft;
                var endToEnd = lp.EndToEnd != LayoutParams.Unset ? lp.EndToEnd : lp.RightToRight;
                var endToStart = lp.EndToStart != LayoutParams.Unset ? lp.EndToStart : lp.RightToLeft;
                // With the child 100 wide in a 500-wide parent, no padding or margins, and a bias
                // of 0.5, the child's left edge lands at (500 - 100) * 0.5 = 200.
                if (startToStart == LayoutParams.ParentId && endToEnd == LayoutParams.ParentId) return PaddingLeft + lp.LeftMargin + (int)((Width - PaddingLeft - PaddingRight - lp.LeftMargin - lp.RightMargin - child.Width) * lp.HorizontalBias);
                if (Sibling(startToStart) is Android.Views.View alignStart) return alignStart.Left + lp.LeftMargin;
                if (startToStart == LayoutParams.Unset && endToEnd == LayoutParams.ParentId) return Width - PaddingRight - lp.RightMargin - child.Width;
                if (startToStart == LayoutParams.Unset && Sibling(endToStart) is Android.Views.View before) return before.Left - lp.RightMargin - child.Width;
                return PaddingLeft + lp.LeftMargin;
            }
            if (Sibling(lp.TopToBottom) is Android.Views.View below) return below.Bottom + lp.TopMargin;
            if (lp.TopToTop == LayoutParams.ParentId && lp.BottomToBottom == LayoutParams.ParentId) return PaddingTop + lp.TopMargin + (int)((Height - PaddingTop - PaddingBottom - lp.TopMargin - lp.BottomMargin - child.Height) * lp.VerticalBias);
            if (Sibling(lp.TopToTop) is Android.Views.View alignTop) return alignTop.Top + lp.TopMargin;
            if (lp.TopToTop == LayoutParams.Unset && lp.TopToBottom == LayoutParams.Unset)
            {
                if (lp.BottomToBottom == LayoutParams.ParentId) return Height - PaddingBottom - lp.BottomMargin - child.Height;
                if (Sibling(lp.BottomToTop) is Android.Views.View above) return above.Top - lp.BottomMargin - child.Height;
                if (Sibling(lp.BottomToBottom) is Android.Views.View alignBottom) return alignBottom.Bottom - lp.BottomMargin - child.Height;
            }
            return PaddingTop + lp.TopMargin;
        }
        public new class LayoutParams : MarginLayoutParams
        {
            public const int ParentId = 0;
            public const int Unset = -1;
            public const int MatchConstraint = 0;
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public int TopToTop { get; set; } = Unset;
            public int TopToBottom { get; set; } = Unset;
            public int BottomToBottom { get; set; } = Unset;
            public int BottomToTop { get; set; } = Unset;
            public int LeftToLeft { get; set; } = Unset;
            public int LeftToRight { get; set; } = Unset;
            public int RightToRight { get; set; } = Unset;
            public int RightToLeft { get; set; } = Unset;
            public int StartToStart { get; set; } = Unset;
            public int StartToEnd { get; set; } = Unset;
            public int EndToEnd { get; set; } = Unset;
            public int EndToStart { get; set; } = Unset;
            public float HorizontalBias { get; set; } = 0.5f;
            public float VerticalBias { get; set; } = 0.5f;
            public string DimensionRatio { get; set; }
        }
    }

}

namespace AndroidX.CardView.Widget
{
    public class CardView : FrameLayout
    {
        public CardView(Context context) : base(context) { }
        public CardView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public CardView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected CardView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public ColorStateList CardBackgroundColor { get; private set; }
        public void SetCardBackgroundColor(Color color) => CardBackgroundColor = ColorStateList.ValueOf(color);
        public void SetCardBackgroundColor(int color) => CardBackgroundColor = ColorStateList.ValueOf(color);
        public void SetCardBackgroundColor(ColorStateList color) => CardBackgroundColor = color;
        /// <summary>
        /// Radius, the elevations, UseCompatPadding and PreventCornerOverlap are only stored here
        /// and change no drawing or padding, unlike AndroidX.
        /// </summary>
        public float Radius { get; set; }
        public float CardElevation { get; set; }
        public float MaxCardElevation { get; set; }
        public bool UseCompatPadding { get; set; }
        public bool PreventCornerOverlap { get; set; } = true;
        public void SetContentPadding(int left, int top, int right, int bottom) => SetPadding(left, top, right, bottom);
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        IOnRefreshListener _listener;
        public SwipeRefreshLayout(Context context) : base(context) { }
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected SwipeRefreshLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public event EventHandler Refresh;
        public bool Refreshing { get; set; }
        public void SetOnRefreshListener(IOnRefreshListener listener) => _listener = listener;
        /// <summary>
        /// Both color setters have empty bodies here, so the spinner colors are never recorded,
        /// unlike AndroidX.
        /// </summary>
        public void SetColorSchemeColors(params int[] colors) { }
        public void SetColorSchemeResources(params int[] colorResIds) { }
        // The user's pull-down gesture.
        public bool PullToRefresh()
        {
            if (!Enabled || Refreshing) return false;
            Refreshing = true;
            _listener?.OnRefresh();
            Refresh?.Invoke(this, EventArgs.Empty);
            return true;
        }
        public interface IOnRefreshListener : Java.Lang.IJavaObject { void OnRefresh(); }
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    public class DrawerLayout : ViewGroup
    {
        readonly HashSet<int> _open = new HashSet<int>();
        public DrawerLayout(Context context) : base(context) { }
        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public DrawerLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected DrawerLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public event EventHandler<DrawerOpenedEventArgs> DrawerOpened;
        public event EventHandler<DrawerClosedEventArgs> DrawerClosed;
        /// <summary>
        /// Any gravity other than left or start counts as the end side, including 0 from an
        /// unrecognized layout_gravity.
        /// </summary>
        static int Side(int gravity) => gravity == (int)GravityFlags.Left || gravity == 8388611 ? 8388611 : 8388613;
        Android.Views.View DrawerView(int side) => Children.FirstOrDefault(c => c.LayoutParameters is LayoutParams lp && Side(lp.Gravity) == side);
        /// <summary>
        /// The drawer is marked open and DrawerOpened fires at once, with no animation. If no child
        /// has that gravity, the event carries a null view; AndroidX throws when no drawer is
        /// found.
        /// </summary>
        public void OpenDrawer(int gravity)
        {
            var side = Side(gravity);
            if (!_open.Add(side)) return;
            DrawerOpened?.Invoke(this, new DrawerOpenedEventArgs(DrawerView(side)));
        }
        public void OpenDrawer(Android.Views.View drawerView) => OpenDrawer(((LayoutParams)drawerView.LayoutParameters).Gravity);
        public void CloseDrawer(int gravity)
        {
            var side = Side(gravity);
            if (!_open.Remove(side)) return;
            DrawerClosed?.Invoke(this, new DrawerClosedEventArgs(DrawerView(side)));
        }
        public void CloseDrawer(Android.Views.View drawerView) => CloseDrawer(((LayoutParams)drawerView.LayoutParameters).Gravity);
        public void CloseDrawers() { foreach (var side in _open.ToList()) CloseDrawer(side); }
        public bool IsDrawerOpen(int gravity) => _open.Contains(Side(gravity));
        public bool IsDrawerOpen(Android.Views.View drawerView) => IsDrawerOpen(((LayoutParams)drawerView.LayoutParameters).Gravity);
        /// <summary>
        /// The lock mode is ignored, so a locked drawer still opens here, unlike AndroidX.
        /// </summary>
        public void SetDrawerLockMode(int lockMode) { }
        public const int LockModeUnlocked = 0;
        public const int LockModeLockedClosed = 1;
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            var lp = FillMargins(new LayoutParams(0, 0), attrs);
            var g = (attrs as XmlAttributeSet)?.GetAndroid("layout_gravity");
            if (g != null) lp.Gravity = g == "start" || g == "left" ? 8388611 : g == "end" || g == "right" ? 8388613 : 0;
            return lp;
        }
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, int gravity) : base(width, height) => Gravity = gravity;
            public int Gravity { get; set; }
        }
        public class DrawerOpenedEventArgs : EventArgs
        {
            public DrawerOpenedEventArgs(Android.Views.View drawerView) => DrawerView = drawerView;
            public Android.Views.View DrawerView { get; }
        }
        public class DrawerClosedEventArgs : EventArgs
        {
            public DrawerClosedEventArgs(Android.Views.View drawerView) => DrawerView = drawerView;
            public Android.Views.View DrawerView { get; }
        }
    }
}

namespace AndroidX.Preference
{
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => context.GetSharedPreferences(context.PackageName + "_preferences", FileCreationMode.Private);
    }
}

namespace AndroidX.VectorDrawable.Graphics.Drawable
{
    public class VectorDrawableCompat : Android.Graphics.Drawables.Drawable
    {
        public static VectorDrawableCompat Create(Android.Content.Res.Resources res, int resId, Android.Content.Res.Resources.Theme theme)
        {
            var d = res.GetDrawable(resId, theme);
            return new VectorDrawableCompat { ResourceId = d.ResourceId, ResourceName = d.ResourceName, IntrinsicWidth = d.IntrinsicWidth, IntrinsicHeight = d.IntrinsicHeight };
        }
    }
}
