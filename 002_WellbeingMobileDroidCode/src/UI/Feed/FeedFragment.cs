/*
 * Shows the home feed: a titled ScrollView that holds a non-scrolling RecyclerView, plus an
 * empty-state layout. The rows come from the view model's Items through a resolved sectioned
 * adapter. That adapter is created and wired in OnViewCreated. It is bound to Items there if items
 * already exist, or later when the view model raises a change for Items. The ScrollView position
 * is saved on pause and restored after each rebind.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmMobile.Core.Mvvm.Api;
using System;
using System.ComponentModel;
using WellbeingMobile.Core.Common.UI;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.Feed;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.MvvmList;

namespace WellbeingMobile.Droid.Code.UI.Feed
{
    public class FeedFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IFeedViewModel>
    {
        public static FeedFragment GetInstance()
        {
            FeedFragment myFragment = new FeedFragment();
            return myFragment;
        }

        /// <summary>
        /// The base call's return value is discarded. The layout is inflated without a parent, so
        /// the container's layout parameters do not apply to its root.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = inflater.Inflate(Resource.Layout.fragment_feed, null);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetupUI();
            // Set after SetupUI, so any Items change that arrives earlier is ignored instead of
            // reaching views that have not been looked up yet.
            isViewCreated = true;
            if (ViewModel?.Items.Count > 0)
            {
                SetupRecyclerView();
            }
        }

        /// <summary>
        /// An empty Items list shows the empty-state layout and leaves the adapter as it was. A
        /// non-empty list hides that layout and rebinds the adapter, which also restores the saved
        /// scroll.
        /// </summary>
        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);
            if (isViewCreated && ViewModel != null)
            {
                if (e.PropertyName == nameof(ViewModel.Items))
                {
                    if (ViewModel.Items.Count == 0)
                    {
                        _layoutEmptyFeed.Visibility = ViewStates.Visible;
                        return;
                    }
                    else
                    {
                        _layoutEmptyFeed.Visibility = ViewStates.Gone;
                        SetupRecyclerView();
                    }
                }
            }
        }

        private void SetupUI()
        {
            View.FindViewById<TextView>(Resource.Id.lblTitle).Text = LanguageService.GetResourceString(StringKey.HomeFeed);
            View.FindViewById<TextView>(Resource.Id.lblEmptyStateHeader).Text = LanguageService.GetResourceString(StringKey.FeedEmptyStateHeader);
            View.FindViewById<TextView>(Resource.Id.lblEmptyStateBody).Text = LanguageService.GetResourceString(StringKey.FeedEmptyStateBody);

            _scrollView = View.FindViewById<ScrollView>(Resource.Id.scroll_container);
            _layoutEmptyFeed = View.FindViewById<View>(Resource.Id.layout_empty_feed);
            _recyclerView = View.FindViewById<RecyclerView>(Resource.Id.rv_feed);
            // Scrolling is done by the outer ScrollView, so the list's nested scrolling is off and
            // the position kept in _scrollPosition is the ScrollView's.
            _recyclerView.NestedScrollingEnabled = false;
            var layoutManager = new LinearLayoutManager(this.Context)
            {
                Orientation = LinearLayoutManager.Vertical
            };
            _recyclerView.SetLayoutManager(layoutManager);

            _mvvmListAdaptor = Resolver.Resolve<IMvvmListAdapterWithSections>() as MvvmListAdapterWithSections;
            // Every row may be selected, and a selected row is passed to ViewItemCommand.
            _mvvmListAdaptor.CanSelectRowListener = (item) => true;
            _mvvmListAdaptor.RowSelectedListener = item => ViewModel.ViewItemCommand.Execute(item);
        }

        private void SetupRecyclerView()
        {
            // Adapter items and the adapter itself are set again on each call, so this serves both
            // first view creation and every later Items change.
            _mvvmListAdaptor.Items = ViewModel.Items;
            _recyclerView?.SetAdapter(_mvvmListAdaptor);
            ScrollToPreviousPosition();
        }

        public override void OnResume()
        {
            base.OnResume();
            (ParentActivity as BottomNavigationActivity)?.SetActiveMenuIcon(BottomNavigationActivity.MenuItem.Feed);
        }

        /// <summary>
        /// Saves how far the ScrollView was scrolled, so ScrollToPreviousPosition can return there
        /// the next time the list is bound.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            _scrollPosition = _scrollView.ScrollY;
        }

        private void ScrollToPreviousPosition()
        {
            // Zero means there is nothing to restore. The scroll is posted to the main looper with
            // a 10 ms delay instead of running directly, so it happens only after the current call
            // has returned.
            if (_scrollPosition > 0)
            {
                Handler handler = new Handler(Looper.MainLooper);
                Action runnableCode = () =>
                {
                    _scrollView.SmoothScrollTo(0, _scrollPosition);
                };
                handler.PostDelayed(runnableCode, 10);
            }
            return;
        }

        /// <summary>
        /// Pixel offset of the ScrollView; it stays 0 until the first pause.
        /// </summary>
        private int _scrollPosition = 0;
        private bool isViewCreated = false;
        private ScrollView _scrollView;
        private RecyclerView _recyclerView;
        private MvvmListAdapterWithSections _mvvmListAdaptor;
        private View _layoutEmptyFeed;
    }
}
