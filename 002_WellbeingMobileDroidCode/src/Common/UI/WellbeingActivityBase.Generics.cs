/*
 * Generic activity base that links a view model of type T to shared Android UI. It covers toolbars
 * with a back arrow or drawer menu, per-view context menu callbacks, a full-screen progress
 * overlay driven by the view model's ProgressIndication, and forwarding of permission results.
 * Subclasses call InitCommonUIElements after their layout is set, so the toolbars and root
 * container can be found. OnResume subscribes to NotificationToUser, and OnPause unsubscribes and
 * removes any progress overlay.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using Android.App;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.DrawerLayout.Widget;
using Google.Android.Material.BottomNavigation;
using Google.Android.Material.Snackbar;
using MvvmMobile.Droid.View;
using Xamarin.Essentials;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Droid.Code.Common.Services;
using WellbeingMobile.Droid.Code.Common.UI.Controls;
using AndroidX.Core.Content;
using AndroidX.Core.View;
using Plugin.Permissions;
using Android.Runtime;
using RelativeLayout = Android.Widget.RelativeLayout;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Resolver = MvvmMobile.Core.Mvvm.Api.Resolver;
using WellbeingMobile.Core;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Droid.Code.Common.Helpers;
using R = WellbeingMobile.Droid.Resource;

namespace WellbeingMobile.Droid.Code.Common.UI
{
    public class WellbeingActivityBase<T> : ActivityBase<T> where T : class, IWellbeingBaseViewModel
    {
        /// <summary>
        /// Maps each view to the callback that fills its context menu. It is created in OnCreate,
        /// and RegisterForContextMenu locks on it, so registration must happen after OnCreate.
        /// </summary>
        private ConcurrentDictionary<View, Action<IContextMenu, View, IContextMenuContextMenuInfo>> _contextMenues;
        /// <summary>
        /// Holds the overlay currently attached to the content view, or null when none is attached.
        /// </summary>
        private ProgressView _progressView;

        protected IAnalyticsService AnalyticsService => Resolver.Resolve<IAnalyticsService>();
        
        public IPlatformService PlatformService => Resolver.Resolve<IPlatformService>();

        public LanguageService LanguageService => (LanguageService)Resolver.Resolve<ILanguageService>();
        
        protected View SnackbarParent { private get; set; }

        /// <summary>
        /// Set only when a horizontal toolbar is set up. A non-null value turns the Home button
        /// into a drawer opener.
        /// </summary>
        protected DrawerLayout DrawerLayout { private get; set; }

        protected Snackbar SnackBar { get; set; }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Without a drawer, the Home button falls through to the base handling.
            if (DrawerLayout != null)
            {
                var id = item.ItemId;
                if (id == Android.Resource.Id.Home)
                {
                    DrawerLayout?.OpenDrawer(GravityCompat.Start);
                    return true;
                }
            }

            return base.OnOptionsItemSelected(item);
        }
        
        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            // A view with no registered callback gets the default context menu handling.
            if (_contextMenues != null && _contextMenues.ContainsKey(v))
            {
                _contextMenues?[v]?.Invoke(menu, v, menuInfo);
            }
            else
            {
                base.OnCreateContextMenu(menu, v, menuInfo);
            }
        }

        /// <summary>
        /// A second registration for the same view is ignored, so the first callback is kept. The
        /// platform overload is then called so that a long press on the view opens the menu.
        /// </summary>
        public void RegisterForContextMenu(View view, Action<IContextMenu, View, IContextMenuContextMenuInfo> createMenuListener)
        {
            lock (_contextMenues)
            {
                if (_contextMenues == null || _contextMenues.ContainsKey(view))
                {
                    return;
                }
                
                _contextMenues?.TryAdd(view, createMenuListener);
                RegisterForContextMenu(view);
            }
        }
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Initialises Xamarin.Essentials with this activity and its saved state.
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            _contextMenues = new ConcurrentDictionary<View, Action<IContextMenu, View, IContextMenuContextMenuInfo>>();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Removing the handler before adding it keeps exactly one subscription, even if
            // OnResume runs again without an OnPause in between.
            ViewModel.NotificationToUser -= this.ViewModel_NotificationToUser;
            ViewModel.NotificationToUser += this.ViewModel_NotificationToUser;
            
            Helpers.Util.SetStatusBarColor(this, Helpers.Util.GetColor(this, R.Color.black_bg));
        }
        
        protected override void OnPause()
        {
            base.OnPause();
            // The overlay is removed when the activity leaves the foreground. A Show state still
            // held by the view model is not re-applied until ProgressIndication changes again.
            StopProgress();
            ViewModel.NotificationToUser -= this.ViewModel_NotificationToUser;
        }        
        
        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            if (e.PropertyName == nameof(ViewModel.ProgressIndication))
            {
                // Only these three values are handled; any other value leaves the overlay as it
                // is.
                switch (ViewModel.ProgressIndication)
                {
                    case ViewModelProgressIndication.Show:
                        StartProgress();
                        break;
                    case ViewModelProgressIndication.Hide:
                        StopProgress();
                        break;
                    case ViewModelProgressIndication.Failed:
                        FailProgress();
                        break;
                }
            }

            if (e.PropertyName == nameof(ViewModel.BackButtonEnabled))
            {
                // Copies the view model's flag onto the activity's BackButtonEnabled.
                this.BackButtonEnabled = ViewModel.BackButtonEnabled;
            }
        }
        
        /// <summary>
        /// When both toolbars exist, the horizontal one is set up second, so it ends up as the
        /// support action bar.
        /// </summary>
        protected void InitCommonUIElements(int? themeColor = null, string title = "")
        {
            this.Title = title;
            SnackbarParent = FindViewById(Resource.Id.root_container);
            var toolbarVertical = FindViewById<Toolbar>(Resource.Id.toolbar_vertical);
            if(toolbarVertical != null)
            {
                SetupToolbar(toolbarVertical, title, false, themeColor);
            }

            var toolbarHorizontal = FindViewById<Toolbar>(Resource.Id.toolbar_horizontal);
            if (toolbarHorizontal != null)
            {
                SetupToolbar(toolbarHorizontal, title, true, themeColor);
            }
        }

        /// <summary>
        /// Empty hook that subclasses override to react to view model notifications while resumed.
        /// </summary>
        protected virtual void ViewModel_NotificationToUser(object aSender, NotificationToUser aNote)
        {
        }
        
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Plugin.Permissions receives the result first, so its pending permission requests can
            // complete before the base handling runs.
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
        
        private void SetupToolbar(Toolbar toolbar, string title = "", bool showMenuFlag = false, int? themeColor = null)
        {
            toolbar.Title = title;
            SetSupportActionBar(toolbar);

            var actionBar = SupportActionBar;
            // Shows the back arrow, tinted with themeColor or, if none is given, grey_icon_bg.
            actionBar.SetDisplayHomeAsUpEnabled(true);
            actionBar.SetDisplayShowHomeEnabled(true);
            toolbar.SetNavigationIcon(Resource.Drawable.ic_arrow_back_white);
            toolbar.NavigationIcon.SetColorFilterSafe(Helpers.Util.GetColor(this, themeColor ?? R.Color.grey_icon_bg));
            
            if (showMenuFlag)
            {
                // The root_container is treated as a DrawerLayout and the icon becomes a menu
                // icon. OnOptionsItemSelected then opens the drawer instead of going back.
                DrawerLayout = FindViewById<DrawerLayout>(R.Id.root_container);
                SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_menu);
            }
        }

        private void StartProgress()
        {
            try
            {
                // An overlay that is already showing progress or failure is kept, so repeated Show
                // values do not restart it.
                if (_progressView != null)
                {
                    if (_progressView.IsInProgress || _progressView.IsInFailing)
                    {
                        return;
                    }
                }
                
                // Removes an idle overlay left over from before, so at most one overlay is
                // attached.
                StopProgress();

                // Android.Resource.Id.Content is the activity's content root, so the overlay
                // covers the whole layout.
                var mainView = FindViewById<ViewGroup>(Android.Resource.Id.Content);
                if (mainView == null)
                {
                    return;
                }

                var bottomNavigation = FindViewById<BottomNavigationView>(Resource.Id.navigation);
                RelativeLayout.LayoutParams progressLayoutParams = null;
                // If the bottom navigation is not Gone, the overlay's bottom margin equals the
                // navigation's height, leaving the navigation uncovered. For example, a 168-pixel
                // bar gives a 168-pixel margin.
                if (bottomNavigation != null && bottomNavigation.Visibility != ViewStates.Gone)
                {
                    // content adjust by bottom navigation height, max (56.dp)
                    progressLayoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
                    {
                        BottomMargin = bottomNavigation.Height
                    };
                }
                
                // StopProgress is handed to the new view as its callback. Without
                // bottom-navigation params, the overlay fills the parent.
                _progressView = new ProgressView(this, ProgressViewColor.Normal, StopProgress){LayoutParameters = progressLayoutParams ?? new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) };
                mainView.AddView(_progressView);
                // Places the overlay above the content view's other children.
                _progressView.BringToFront();
            }
            catch
            {
                // Any failure clears the reference, so the next Show tries to build a new overlay.
                _progressView = null;
            }
        }
        
        private void StopProgress()
        {
            try
            {
                if (_progressView == null)
                {
                    return;
                }

                var mainView = FindViewById<ViewGroup>(Android.Resource.Id.Content);
                if (mainView == null)
                {
                    return;
                }

                // The view is detached from the content view before it is disposed, and only then
                // is the reference cleared.
                mainView.RemoveView(_progressView);
                _progressView?.Dispose();
                _progressView = null;
            }
            catch
            {
                _progressView = null;
            }
        }
        
        private void FailProgress()
        {
            try
            {
                // Only an overlay that is in progress and not already failing switches to the
                // failed state. A Failed value without an earlier Show does nothing.
                if(_progressView == null || !_progressView.IsInProgress || _progressView.IsInFailing)
                {
                    return;
                }

                // StopProgress is passed as the callback that runs after the failure display.
                _progressView.ShowFailed(StopProgress);
            }
            catch
            {
                _progressView = null;
            }
        }
    }
}
