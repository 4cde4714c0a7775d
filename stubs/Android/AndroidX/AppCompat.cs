// Stands in for AndroidX.AppCompat (AppCompatActivity, ActionBar, Toolbar, SwitchCompat, AppCompat dialogs).
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace AndroidX.AppCompat.App
{
    /// <summary>
    /// AppCompat activity, action bar and toolbar reduced to plain state in this stub.
    /// SetSupportActionBar wraps a Toolbar in an ActionBar. A tap on the toolbar's up button
    /// becomes a Home options item, which the activity and then its fragments may handle before
    /// OnSupportNavigateUp runs. Nothing is drawn: titles, icons and colours are only stored.
    /// </summary>
    public class AppCompatActivity : FragmentActivity
    {
        ActionBar _actionBar;
        public AppCompatActivity() { }
        protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public ActionBar SupportActionBar => _actionBar;
        public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar)
        {
            _actionBar = toolbar == null ? null : new ActionBar(this, toolbar);
            if (toolbar != null) toolbar.Title = Title;
            InvalidateOptionsMenu();
        }
        internal override void OnTitleChanged(string title) { if (_actionBar != null) _actionBar.Title = title; }
        /// <summary>
        /// Always goes back and returns true, whereas AppCompat first looks for a parent activity
        /// and returns false when there is none.
        /// </summary>
        public virtual bool OnSupportNavigateUp() { OnBackPressed(); return true; }
        public void SupportInvalidateOptionsMenu() => InvalidateOptionsMenu();
        public override MenuInflater MenuInflater => new MenuInflater(this);
        // The toolbar's up button: an options item with the framework Home id, as on a phone.
        internal void NavigateUp()
        {
            var item = new StandInMenu(this).Add(0, Android.Resource.Id.Home, 0, "Navigate up");
            if (!OnOptionsItemSelected(item) && !SupportFragmentManager.DispatchOptionsItemSelected(item) && (_actionBar?.DisplayHomeAsUp ?? false)) OnSupportNavigateUp();
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        readonly AppCompatActivity _activity;
        readonly AndroidX.AppCompat.Widget.Toolbar _toolbar;
        internal ActionBar(AppCompatActivity activity, AndroidX.AppCompat.Widget.Toolbar toolbar)
        {
            _activity = activity;
            _toolbar = toolbar;
            toolbar.ActionBarOwner = activity;
        }
        public bool DisplayHomeAsUp { get; private set; }
        public bool DisplayShowHome { get; private set; }
        public bool DisplayShowTitle { get; private set; } = true;
        public bool HomeButtonEnabled { get; private set; }
        public Drawable HomeAsUpIndicator { get; private set; }
        public bool IsShowing => _toolbar.Visibility == ViewStates.Visible;
        public string Title { get => _toolbar.Title; set => _toolbar.Title = value; }
        /// <summary>
        /// Kept only here and not passed to the toolbar, unlike AppCompat's toolbar action bar,
        /// which sets the toolbar's subtitle.
        /// </summary>
        public string Subtitle { get; set; }
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { DisplayHomeAsUp = showHomeAsUp; if (showHomeAsUp && _toolbar.NavigationIcon == null) _toolbar.SetNavigationIcon(HomeAsUpIndicator ?? new Drawable()); if (!showHomeAsUp) _toolbar.SetNavigationIcon(null); }
        public void SetDisplayShowHomeEnabled(bool showHome) => DisplayShowHome = showHome;
        public void SetDisplayShowTitleEnabled(bool showTitle) => DisplayShowTitle = showTitle;
        public void SetHomeButtonEnabled(bool enabled) => HomeButtonEnabled = enabled;
        public void SetHomeAsUpIndicator(Drawable indicator) { HomeAsUpIndicator = indicator; if (DisplayHomeAsUp) _toolbar.SetNavigationIcon(indicator); }
        public void SetHomeAsUpIndicator(int resId) => SetHomeAsUpIndicator(resId == 0 ? null : _activity.Resources.GetDrawable(resId, null));
        public void Show() => _toolbar.Visibility = ViewStates.Visible;
        public void Hide() => _toolbar.Visibility = ViewStates.Gone;
    }

    public class AppCompatDialog : Dialog
    {
        public AppCompatDialog(Context context) : base(context) { }
        public AppCompatDialog(Context context, int theme) : base(context, theme) { }
        protected AppCompatDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatDialogFragment : DialogFragment
    {
        public AppCompatDialogFragment() { }
        protected AppCompatDialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public override Dialog OnCreateDialog(Bundle savedInstanceState) => new AppCompatDialog(RequireContext(), Theme);
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        string _title;
        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Toolbar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected Toolbar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        internal AndroidX.AppCompat.App.AppCompatActivity ActionBarOwner { get; set; }
        public event EventHandler<NavigationClickEventArgs> NavigationClick;
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public string Title { get => _title; set => _title = value; }
        public Java.Lang.ICharSequence TitleFormatted { get => _title == null ? null : new Java.Lang.String(_title); set => _title = value?.ToString(); }
        public string Subtitle { get; set; }
        public Color TitleTextColor { get; private set; }
        public void SetTitleTextColor(Color color) => TitleTextColor = color;
        public void SetTitleTextColor(int color) => TitleTextColor = new Color(color);
        public Drawable NavigationIcon { get; set; }
        public void SetNavigationIcon(Drawable icon) => NavigationIcon = icon;
        public void SetNavigationIcon(int resId) => NavigationIcon = resId == 0 ? null : Resources.GetDrawable(resId, null);
        public Drawable Logo { get; set; }
        StandInMenu _menu;
        public IMenu Menu => _menu ??= new StandInMenu(Context);
        public void InflateMenu(int resId) => new MenuInflater(Context).Inflate(resId, Menu);
        public void SetNavigationOnClickListener(View.IOnClickListener listener) => _navigationListener = listener;
        View.IOnClickListener _navigationListener;
        // A tap on the navigation (up) button of the toolbar.
        public bool PerformNavigationClick()
        {
            if (NavigationIcon == null) return false;
            // The event is tried before the listener, while on Android both share one listener
            // slot and the last one set wins.
            if (NavigationClick != null) { NavigationClick(this, new NavigationClickEventArgs()); return true; }
            if (_navigationListener != null) { _navigationListener.OnClick(this); return true; }
            if (ActionBarOwner != null) { ActionBarOwner.NavigateUp(); return true; }
            return false;
        }
        public class NavigationClickEventArgs : EventArgs { }
        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, IMenuItem item) { Handled = handled; Item = item; }
            public bool Handled { get; set; }
            public IMenuItem Item { get; }
        }
    }

    public class SwitchCompat : CompoundButton
    {
        public SwitchCompat(Context context) : base(context) { }
        public SwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public SwitchCompat(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected SwitchCompat(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
