/*
 * Hosts the app's main tabbed screen, a bottom navigation bar whose four items swap Home, Tasks,
 * Feed and Profile fragments into one content container. OnCreate wires up the bar, shows Home
 * without a back-stack entry and hands this activity to the resolved navigation object. A tab
 * selection, whether tapped or set through SetCurrentTab, goes through one handler into
 * LoadFragment, which replaces the container's fragment and commits. Icons and titles are kept
 * separately by SetActiveMenuIcon and SetMenuItemTitles, which address the menu by positions 0 to
 * 3, so the menu resource order must match the MenuItem order.
 */
using System;
using AndroidX.AppCompat.Widget;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Google.Android.Material.BottomNavigation;
using MvvmMobile.Core.Mvvm;
using MvvmMobile.Core.Navigation;
using MvvmMobile.Droid.Navigation;
using MvvmMobile.Droid.View;
using WellbeingMobile.Core;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Mvvm.Model;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Droid.Code.Common.Navigation;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.UI.BottomNavigation;
using WellbeingMobile.Droid.Code.UI.Feed;
using WellbeingMobile.Droid.Code.UI.Home;
using WellbeingMobile.Droid.Code.UI.Task;
using WellbeingMobile.Droid.Fragments;
using WellbeingMobile.Droid.Views;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Droid.Code.UI.WellbeingAir;

namespace WellbeingMobile.Droid.Code.UI
{
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, 
        ScreenOrientation = ScreenOrientation.Portrait,
        HardwareAccelerated = true)]
    public class BottomNavigationActivity : WellbeingActivityBase<IBottomNavigationViewModel>
    {
        /// <summary>
        /// Only chooses which icon and title branch runs. SetCurrentTab uses the separate Tabs type
        /// instead.
        /// </summary>
        public enum MenuItem
        {
            Home,
            Tasks,
            Feed,
            Profile
        }

        private BottomNavigationView _bottomNavigationView;
        private Toolbar _toolbar;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_bottom_navigation);
            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            // The toolbar is optional in the layout. When it is present it becomes the action bar,
            // with the up/home button hidden and disabled.
            if (_toolbar != null)
            {
                SetSupportActionBar(_toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(false);
                SupportActionBar.SetHomeButtonEnabled(false);
            }

            InitCommonUIElements();
            _bottomNavigationView = FindViewById<BottomNavigationView>(Resource.Id.navigation);
            _bottomNavigationView.NavigationItemSelected += BottomNavigation_NavigationItemSelected;

            // Sets the starting state directly rather than through SetActiveMenuIcon. Only item
            // 0's icon is switched to active and only Home gets a title; the other icons stay as
            // the menu resource defines them.
            _bottomNavigationView?.Menu?.GetItem(0).SetIcon(Resource.Drawable.Ic_home_active);
            SetMenuItemTitles(MenuItem.Home);

            // The first Home fragment is committed without a back-stack entry, so Back cannot pop
            // it and leave the container empty. Later tab switches do add entries.
            LoadFragment(HomeFragment.GetInstance(), false);
            // This is a hard cast, so the resolved IWellbeingNavigation must be a
            // WellbeingNavigation or it throws InvalidCastException.
            var navigation = (WellbeingNavigation)Resolver.Resolve<IWellbeingNavigation>();
            navigation.BottomNavigationActivity = this;


            // Push registration is requested on every creation of this activity, after the first
            // fragment has been loaded.
            Resolver.Resolve<IApplianceStateService>().RegisterPushNotification();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Reapplies the container id on each resume. It is the same content id that
            // LoadFragment replaces into and writes to AppNavigation.
            FragmentContainerId = Resource.Id.content;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unsubscribes before dropping the references, so the view's event no longer holds a
            // delegate to this activity.
            if (_bottomNavigationView != null)
            {
                _bottomNavigationView.NavigationItemSelected -= BottomNavigation_NavigationItemSelected;
            }

            _bottomNavigationView = null;
            _toolbar = null;
        }

        public void SetCurrentTab(Tabs tab)
        {
            // Setting SelectedItemId makes the Material bar select that item and raise
            // NavigationItemSelected. That highlights the tab and also loads its fragment through
            // the handler below, with a back-stack entry. Any Tabs value other than Home, Tasks or
            // Feed falls through to Profile.
            _bottomNavigationView.SelectedItemId = tab switch
            {
                Tabs.Home => Resource.Id.navigation_home,
                Tabs.Tasks => Resource.Id.navigation_tasks,
                Tabs.Feed => Resource.Id.navigation_feed,
                _ => Resource.Id.navigation_profile
            };
        }

        /// <summary>
        /// A null event or item leaves id null, and then nothing happens; an id outside the four
        /// cases is ignored. Every switch adds a back-stack entry, so Back walks through earlier
        /// tabs. This handler changes no icons or titles.
        /// </summary>
        private void BottomNavigation_NavigationItemSelected(object sender, BottomNavigationView.NavigationItemSelectedEventArgs e)
        {
            var id = e?.Item?.ItemId;
            if (id.HasValue)
            {
                switch (id)
                {
                    case Resource.Id.navigation_home:
                        LoadFragment(HomeFragment.GetInstance(), true);
                        break;
                    case Resource.Id.navigation_tasks:
                        LoadFragment(AllTasksFragment.GetInstance(), true);
                        break;
                    case Resource.Id.navigation_feed:
                        LoadFragment(FeedFragment.GetInstance(), true);
                        break;
                    case Resource.Id.navigation_profile:
                        LoadFragment(ProfileFragment.GetInstance(), true);
                        break;
                }
            }
        }

        // Replace fragment in container
        private void LoadFragment(FragmentBase fragment, bool addToBackStack = true)
        {
            if (fragment == null)
            {
                return;
            }

            // The as cast gives null when the resolved INavigation is not an AppNavigation, and
            // then only the transaction below runs.
            var nav = Resolver.Resolve<INavigation>() as AppNavigation;

            if (nav != null)
            {
                nav.FragmentContainerId = Resource.Id.content;
            }

            // Replace removes whatever fragment is in the content container before it adds the new
            // one.
            var transaction = SupportFragmentManager.BeginTransaction().Replace(Resource.Id.content, fragment);

            if (addToBackStack)
            {
                transaction.AddToBackStack("");
            }

            // CommitAllowingStateLoss does not throw after the activity's state has been saved,
            // but such a transaction can be lost if the activity is restored from that state.
            transaction.CommitAllowingStateLoss();
        }

        /// <summary>
        /// Home behaves like Back. Search and profile return false, which leaves the event
        /// unconsumed so fragments can handle it. Everything else goes to the base class.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;
                case Resource.Id.action_search:
                    return false;
                case Resource.Id.action_profile:
                    return false;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Gone removes the bar from the layout. In this class only SetActiveMenuIcon makes it
        /// visible again.
        /// </summary>
        public void HideBottomNavMenu()
        {
            _bottomNavigationView.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Also re-shows the bar, which undoes HideBottomNavMenu. Profile has its own active
        /// drawable, Ic_home_account, while the other cases leave item 3 on Ic_account. SetChecked
        /// moves the selection highlight to the same position.
        /// </summary>
        public void SetActiveMenuIcon(MenuItem activeMenuItem)
        {
            _bottomNavigationView.Visibility = ViewStates.Visible;
            // Each case resets all four icons so exactly one shows as active.
            switch (activeMenuItem)
            {
                case MenuItem.Home:
                    _bottomNavigationView?.Menu?.GetItem(0)?.SetIcon(Resource.Drawable.Ic_home_active);
                    _bottomNavigationView?.Menu?.GetItem(1)?.SetIcon(Resource.Drawable.Ic_list_tasks_inactive);
                    _bottomNavigationView?.Menu?.GetItem(2)?.SetIcon(Resource.Drawable.Ic_feed_inactive);
                    _bottomNavigationView?.Menu?.GetItem(3)?.SetIcon(Resource.Drawable.Ic_account);
                    _bottomNavigationView?.Menu?.GetItem(0)?.SetChecked(true);
                    SetMenuItemTitles(MenuItem.Home);
                    break;
                case MenuItem.Tasks:
                    _bottomNavigationView?.Menu?.GetItem(0)?.SetIcon(Resource.Drawable.Ic_home_inactive);
                    _bottomNavigationView?.Menu?.GetItem(1)?.SetIcon(Resource.Drawable.Ic_list_tasks_active);
                    _bottomNavigationView?.Menu?.GetItem(2)?.SetIcon(Resource.Drawable.Ic_feed_inactive);
                    _bottomNavigationView?.Menu?.GetItem(3)?.SetIcon(Resource.Drawable.Ic_account);
                    _bottomNavigationView?.Menu?.GetItem(1)?.SetChecked(true);
                    SetMenuItemTitles(MenuItem.Tasks);
                    break;
                case MenuItem.Feed:
                    _bottomNavigationView?.Menu?.GetItem(0)?.SetIcon(Resource.Drawable.Ic_home_inactive);
                    _bottomNavigationView?.Menu?.GetItem(1)?.SetIcon(Resource.Drawable.Ic_list_tasks_inactive);
                    _bottomNavigationView?.Menu?.GetItem(2)?.SetIcon(Resource.Drawable.Ic_feed_active);
                    _bottomNavigationView?.Menu?.GetItem(3)?.SetIcon(Resource.Drawable.Ic_account);
                    _bottomNavigationView?.Menu?.GetItem(2)?.SetChecked(true);
                    SetMenuItemTitles(MenuItem.Feed);
                    break;
                case MenuItem.Profile:
                    _bottomNavigationView?.Menu?.GetItem(0)?.SetIcon(Resource.Drawable.Ic_home_inactive);
                    _bottomNavigationView?.Menu?.GetItem(1)?.SetIcon(Resource.Drawable.Ic_list_tasks_inactive);
                    _bottomNavigationView?.Menu?.GetItem(2)?.SetIcon(Resource.Drawable.Ic_feed_inactive);
                    _bottomNavigationView?.Menu?.GetItem(3)?.SetIcon(Resource.Drawable.Ic_home_account);
                    _bottomNavigationView?.Menu?.GetItem(3)?.SetChecked(true);
                    SetMenuItemTitles(MenuItem.Profile);
                    break;
            }
        }

        /// <summary>
        /// Only the active item gets a label, its localized string in upper case, and the other
        /// three titles are cleared. For example, MenuItem.Feed labels position 2 with the
        /// upper-cased HomeFeed string and clears positions 0, 1 and 3.
        /// </summary>
        private void SetMenuItemTitles(MenuItem activeMenuItem)
        {
            switch (activeMenuItem)
            {
                case MenuItem.Home:
                    _bottomNavigationView?.Menu?.GetItem(0)?.SetTitle(LanguageService.GetResourceString(Core.Models.StringKey.HomeHome).ToUpper());
                    _bottomNavigationView?.Menu?.GetItem(1)?.SetTitle("");
                    _bottomNavigationView?.Menu?.GetItem(2)?.SetTitle("");
                    _bottomNavigationView?.Menu?.GetItem(3)?.SetTitle("");
                    break;
                case MenuItem.Tasks:
                    _bottomNavigationView?.Menu?.GetItem(0)?.SetTitle("");
                    _bottomNavigationView?.Menu?.GetItem(1)?.SetTitle(LanguageService.GetResourceString(Core.Models.StringKey.HomeTasks).ToUpper());
                    _bottomNavigationView?.Menu?.GetItem(2)?.SetTitle("");
                    _bottomNavigationView?.Menu?.GetItem(3)?.SetTitle("");
                    break;
                case MenuItem.Feed:
                    _bottomNavigationView?.Menu?.GetItem(0)?.SetTitle("");
                    _bottomNavigationView?.Menu?.GetItem(1)?.SetTitle("");
                    _bottomNavigationView?.Menu?.GetItem(2)?.SetTitle(LanguageService.GetResourceString(Core.Models.StringKey.HomeFeed).ToUpper());
                    _bottomNavigationView?.Menu?.GetItem(3)?.SetTitle("");
                    break;
                case MenuItem.Profile:
                    _bottomNavigationView?.Menu?.GetItem(0)?.SetTitle("");
                    _bottomNavigationView?.Menu?.GetItem(1)?.SetTitle("");
                    _bottomNavigationView?.Menu?.GetItem(2)?.SetTitle("");
                    _bottomNavigationView?.Menu?.GetItem(3)?.SetTitle(LanguageService.GetResourceString(Core.Models.StringKey.AccountManagementProfile).ToUpper());
                    break;
            }
        }
    }
}
