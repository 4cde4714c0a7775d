/*
 * Shows the home screen: a heading, a horizontally paging list of appliance cards, and a cloud
 * error panel with a refresh button, all driven by an IHomeViewModel. OnViewCreated looks up the
 * views and wires the list adapter through SetupUI. ViewModel_PropertyChanged starts changing
 * views only after that, because it reads fields that SetupUI fills. Each Items change rebinds the
 * adapter to the new list, an error switches to the error panel, and every later property change
 * syncs the refresh spinner and button with IsRefreshingAppliances.
 */
using System.ComponentModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Java.Lang;
using MvvmMobile.Core.Mvvm;
using WellbeingMobile.Core.Common.UI;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Core.ViewModels.Home;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.MvvmList;
using static Java.Util.Jar.Attributes;
using static Xamarin.Essentials.Permissions;
using MvvmListAdapter = WellbeingMobile.Droid.Code.Common.UI.MvvmList.MvvmListAdapter;
using Resolver = MvvmMobile.Core.Mvvm.Api.Resolver;

namespace WellbeingMobile.Droid.Code.UI.Home
{
    public class HomeFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IHomeViewModel>
    {
        /// <summary>
        /// Becomes true once SetupUI has filled the view fields. Until then, property changes are
        /// ignored so they never touch null views.
        /// </summary>
        bool isViewCreated;

        private View _layoutAppliances;
        private View _layoutCloudError;
        private Button _refreshBtn;
        private ProgressBar _spnRefreshing;
        RecyclerView _recyclerView;
        MvvmListAdapter _mvvmListAdaptor;
        LinearLayoutManager _linearLayoutManager;

        private TextView _lblHeading;

        public static HomeFragment GetInstance()
        {
            var fragment = new HomeFragment();
            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The layout is inflated with no parent, so the container's layout params are not
            // applied to the root view.
            return inflater.Inflate(Resource.Layout.fragment_home, null);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetupUI();
            isViewCreated = true;
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            if (isViewCreated && ViewModel != null)
            {
                // The appliance layout comes back only here. An Items change while
                // ErrorFetchingAppliances is false hides the error panel. If the error is still
                // set, visibility is left as it was and only the list is rebound.
                if (e.PropertyName == nameof(ViewModel.Items))
                {
                    if (!ViewModel.ErrorFetchingAppliances)
                    {
                        _layoutAppliances.Visibility = ViewStates.Visible;

                        _layoutCloudError.Visibility = ViewStates.Gone;
                    }

                    SetupRecyclerView();
                }
                else if (e.PropertyName == nameof(ViewModel.ErrorFetchingAppliances))
                {
                    // Only a change to true is handled here. A change to false leaves the error
                    // panel showing until the next Items change.
                    if (ViewModel.ErrorFetchingAppliances)
                    {
                        _layoutAppliances.Visibility = ViewStates.Gone;

                        _layoutCloudError.Visibility = ViewStates.Visible;
                    }
                }

                // This runs for every property change, not only refresh ones, so the button always
                // matches the current IsRefreshingAppliances. While refreshing, the button is
                // disabled and its text is cleared as the spinner shows.
                if (ViewModel.IsRefreshingAppliances)
                {
                    _spnRefreshing.Visibility = ViewStates.Visible;
                    _refreshBtn.Enabled = false;
                    _refreshBtn.Text = "";
                }
                else
                {
                    _spnRefreshing.Visibility = ViewStates.Invisible;
                    _refreshBtn.Enabled = true;
                    _refreshBtn.Text = LanguageService.GetResourceString(StringKey.RefreshButton);
                }
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            (ParentActivity as BottomNavigationActivity)?.SetActiveMenuIcon(BottomNavigationActivity.MenuItem.Home);
        }

        private void SetupUI()
        {
            _layoutAppliances = View.FindViewById<View>(Resource.Id.layoutAppliances);
            _layoutCloudError = View.FindViewById<View>(Resource.Id.layoutCloudError);
            _spnRefreshing = View.FindViewById<ProgressBar>(Resource.Id.spnRefreshingAppliances);
            var lblErrorTitleText = View.FindViewById<TextView>(Resource.Id.lblErrorTitleText);
            lblErrorTitleText.Text = LanguageService.GetResourceString(StringKey.ErrorSomethingWentWrongTitle);
            var lblErrorBodyText = View.FindViewById<TextView>(Resource.Id.lblErrorBodyText);
            lblErrorBodyText.Text = LanguageService.GetResourceString(StringKey.ErrorTryAgainBody);
            _refreshBtn = View.FindViewById<Button>(Resource.Id.btnRefresh);
            _refreshBtn.Text = LanguageService.GetResourceString(StringKey.RefreshButton);

            _refreshBtn.Click += delegate
            {
                ViewModel.RefreshAppliances();
            };

            _lblHeading = View.FindViewById<TextView>(Resource.Id.lblHeading);
            _lblHeading.Text = ViewModel.Heading;

            _recyclerView = View.FindViewById<RecyclerView>(Resource.Id.rclHomeAppliances);

            // The horizontal layout plus a PagerSnapHelper makes the cards scroll sideways and
            // settle one card at a time.
            _linearLayoutManager = new LinearLayoutManager(Context) { Orientation = LinearLayoutManager.Horizontal };
            _recyclerView.SetLayoutManager(_linearLayoutManager);

            var HomeAppliancesSnapHelper = new PagerSnapHelper();
            HomeAppliancesSnapHelper.AttachToRecyclerView(_recyclerView);

            // The resolved adapter is kept in a field so SetupRecyclerView can later assign
            // ViewModel.Items to it and attach it to the list.
            _mvvmListAdaptor = Resolver.Resolve<IMvvmListAdapter>() as MvvmListAdapter;
            _mvvmListAdaptor.CanSelectRowListener = delegate (MvvmListItem item)
            {
                // Comparing with true treats a missing view model or command as not selectable. A
                // row that cannot be opened plays the error haptic, except the add-device card,
                // which gets no haptic.
                var enabled = ViewModel?.ViewDetailsCommand?.CanExecute(item.ViewModel as IApplianceBase) == true;
                if (!enabled && !(item.ViewModel is IHomeAddDeviceViewModel))
                {
                    HapticFeedbackHelper.PlayError();
                }
                return enabled;
            };

            _mvvmListAdaptor.RowSelectedListener = delegate (MvvmListItem item)
            {
                // An item whose view model is not an IApplianceBase is passed to the command as
                // null.
                ViewModel.ViewDetailsCommand.Execute(item.ViewModel as IApplianceBase);
            };

            SetupRecyclerView();
        }

        private void SetupRecyclerView()
        {
            // Binds each new Items list (a refresh replaces it). A null adapter skips the block.
            if (_mvvmListAdaptor != null)
            {
                _mvvmListAdaptor.List = ViewModel.Items;
                _recyclerView?.SetAdapter(_mvvmListAdaptor);
            }
        }
    }
}
