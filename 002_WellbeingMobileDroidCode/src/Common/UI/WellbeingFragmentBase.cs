/*
 * Serves as the base for fragments bound to a sub view model, with a parent view model resolved in
 * OnCreate. OnResume subscribes to user notifications and colours the status bar. OnPause removes
 * any progress overlay and unsubscribes. Changes to ProgressIndication drive a full-screen overlay
 * held in _progressView and added to the activity's content root: Show adds it, Hide removes it,
 * and Failed switches it to its failed state. Subclasses call InitCommonUIElements once their view
 * exists to set up the toolbars.
 */
using System.ComponentModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.DrawerLayout.Widget;
using Google.Android.Material.BottomNavigation;
using Google.Android.Material.Snackbar;
using MvvmMobile.Core.Mvvm.Api;
using MvvmMobile.Droid.View;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.Services;
using WellbeingMobile.Droid.Code.Common.UI.Controls;
using Resource = WellbeingMobile.Droid.Resource;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace WellbeingMobile.Droid.Code.Common.UI
{
    public class WellbeingFragmentBase <ParentT, T> : FragmentBase<T>, IWellbeingFragmentBase
        where ParentT : class, IWellbeingBaseViewModel
        where T : class, ISubViewModel
    {
        /// <summary>
        /// These services are resolved again on every access and are not cached.
        /// </summary>
        protected IAnalyticsService AnalyticsService => Resolver.Resolve<IAnalyticsService>();
        public IPlatformService PlatformService => Resolver.Resolve<IPlatformService>();
        /// <summary>
        /// The cast fails if the registered ILanguageService is not a LanguageService.
        /// </summary>
        public LanguageService LanguageService => (LanguageService)Resolver.Resolve<ILanguageService>();
        public ISharedServices SharedServices => Resolver.Resolve<ISharedServices>();

        protected ParentT ParentViewModel { get; private set; }

        protected View SnackbarParent { private get; set; }

        private ProgressView _progressView;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ParentViewModel = Resolver.Resolve<ParentT>();
        }

        protected DrawerLayout DrawerLayout { private get; set; }
        public override void OnResume()
        {
            base.OnResume();
            // Removing the handler before adding it keeps one subscription across repeated
            // resumes.
            ViewModel.NotificationToUser -= ViewModel_NotificationToUser;
            ViewModel.NotificationToUser += ViewModel_NotificationToUser;

            Util.SetStatusBarColor(Activity, Util.GetColor(Activity, Resource.Color.wellbeing_toolbar_background));
        }

        public override void OnPause()
        {
            base.OnPause();
            // Removes the overlay so it does not stay over the activity after the fragment pauses.
            StopProgress();

            ViewModel.NotificationToUser -= ViewModel_NotificationToUser;
        }

        /// <summary>
        /// Needs View to exist. If both toolbars are present, both are set up, and the menu toolbar
        /// is set last, so it becomes the support action bar.
        /// </summary>
        protected void InitCommonUIElements(string title = "", int colorResourceId = 0)
        {
            SnackbarParent = View.FindViewById(Resource.Id.drawer_user_profile);
            var toolbar = View.FindViewById(Resource.Id.toolbar) as Toolbar;
            if (toolbar != null)
            {
                SetupToolbar(toolbar, title, colorResourceId);
            }

            var toolbarWithMenu = View.FindViewById<Toolbar>(Resource.Id.toolbar_with_menu);
            if (toolbarWithMenu != null)
            {
                SetupToolbar(toolbarWithMenu, title, colorResourceId, true);
            }
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);
            if (e.PropertyName == nameof(ViewModel.ProgressIndication))
            {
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
        }

        protected virtual void ViewModel_NotificationToUser(object aSender, NotificationToUser aNote)
        { }

        private void SetupToolbar(Toolbar aToolbar, string aTitle = "", int colorResourceId = 0, bool aShowMenuFlag = false)
        {
            aToolbar.Title = aTitle;
            ((AndroidX.AppCompat.App.AppCompatActivity)Activity).SetSupportActionBar(aToolbar);
            var actionBar = ((AndroidX.AppCompat.App.AppCompatActivity)Activity).SupportActionBar;
            actionBar.SetDisplayHomeAsUpEnabled(true);
            actionBar.SetDisplayShowHomeEnabled(true);
            aToolbar.SetNavigationIcon(Resource.Drawable.arrow_back_white);

            // A colour resource of zero or less falls back to the general text colour.
            if (colorResourceId > 0)
            {
                aToolbar.NavigationIcon.SetColorFilterSafe(Util.GetColor(Context, colorResourceId));
            }
            else
            {
                aToolbar.NavigationIcon.SetColorFilterSafe(Util.GetColor(Context, Resource.Color.general_text));
            }

            if (aShowMenuFlag)
            {
                // The menu toolbar keeps the drawer and shows a hamburger icon in place of the
                // back arrow.
                DrawerLayout = View.FindViewById<DrawerLayout>(Resource.Id.drawer_user_profile);
                ((AndroidX.AppCompat.App.AppCompatActivity)Activity)?.SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_hamburger_menu);
            }
        }

        private void StartProgress()
        {
            try
            {
                // An overlay that is running or failing is kept, so repeated Show notices do not
                // stack overlays.
                if (_progressView != null)
                {
                    if (_progressView.IsInProgress || _progressView.IsInFailing)
                    {
                        return;
                    }
                }

                // Clears any leftover overlay before a new one is built.
                StopProgress();
                var rootLayout = Activity?.FindViewById<ViewGroup>(Android.Resource.Id.Content);

                if (rootLayout == null)
                {
                    return;
                }

                var bottomNavView = Activity?.FindViewById<BottomNavigationView>(Resource.Id.bottom_navigation_bar);
                RelativeLayout.LayoutParams layoutParams = null;
                // Keeps the bottom navigation uncovered, e.g. a visible 56 px bar gives a 56 px
                // bottom margin.
                if (bottomNavView != null && bottomNavView.Visibility != ViewStates.Gone)
                {
                    layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
                    {
                        BottomMargin = bottomNavView.Height
                    };
                }

                // StopProgress is given to the view as its callback.
                _progressView = new ProgressView(Context, ProgressViewColor.Normal, StopProgress)
                {
                    LayoutParameters = layoutParams ?? new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
                };
                rootLayout.AddView(_progressView);
                _progressView.BringToFront();
            }
            catch
            {
                // On any failure the reference is dropped, so the next Show builds a new overlay.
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

                var rootLayout = Activity?.FindViewById<ViewGroup>(Android.Resource.Id.Content);

                // If the activity or its root is gone, the reference is kept.
                if (rootLayout == null)
                {
                    return;
                }

                rootLayout.RemoveView(_progressView);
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
                // The failed state applies only to an overlay that is running and not already
                // failing; StopProgress is passed in to be called afterwards.
                if (_progressView == null || !_progressView.IsInProgress || _progressView.IsInFailing)
                {
                    return;
                }

                _progressView.ShowFailed(StopProgress);
            }
            catch
            {
                _progressView = null;
            }
        }
    }
}
