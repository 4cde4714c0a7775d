/*
 * Lists the Wi-Fi networks the appliance reports and lets the user pick one during product setup.
 * OnCreateView turns ViewModel.ApplianceWiFis into WifiItem rows in a vertical RecyclerView. A tap
 * stores the row position as the selected index and advances the state machine. Pull-to-refresh
 * asks the state to fetch the list again and rebuilds the adapter from the view model. The back
 * and close buttons use the same ExecuteState calls as the other setup steps.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.States
{
    public class AskUserToSelectWiFiFromListFragment : WellbeingFragmentBase<IStateMachineViewModel, IAskUserToSelectWiFiFromListState>
    {
        private ImageButton _btnPrev;
        private ImageButton _btnExit;
        private TextView _lblHeading;
        private TextView _lblInstructions;
        private RecyclerView _wifiRecyclerView;
        private View _rootView;
        private SelectWifiFromListAdapter _adapter;
        private LinearLayoutManager _linearLayoutManager;
        private SwipeRefreshLayout _swipeRefreshLayout;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            _rootView = inflater.Inflate(Resource.Layout.askusertoselectwififromlist, container, false);
            _wifiRecyclerView = _rootView.FindViewById<RecyclerView>(Resource.Id.wifiRecyclerView);
            _linearLayoutManager = new LinearLayoutManager(Activity)
            {
                Orientation = RecyclerView.Vertical,
            };
            _wifiRecyclerView.SetLayoutManager(_linearLayoutManager);

            //needed to improve performance and is neutral to rebind items - docs.
            _wifiRecyclerView.HasFixedSize = true;

            // Read once at creation. Later list updates reach the screen only through
            // SwipeRefreshLayout_Refresh.
            List<string> data = ViewModel.ApplianceWiFis;
            List<WifiItem> items = GetItems(data);

            _adapter = new SelectWifiFromListAdapter(items);
            _adapter.ItemClick += OnItemClick;
            _wifiRecyclerView.SetAdapter(_adapter);

            return _rootView;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            _lblHeading = view.FindViewById<TextView>(Resource.Id.lblHeader);
            _lblInstructions = view.FindViewById<TextView>(Resource.Id.lblInstruction);

            // Only the header differs by appliance type. Both branches use the same body string.
            if (ViewModel.IsPurifier)
            {
                _lblHeading.Text = LanguageService.GetResourceString(Core.Models.StringKey.ProductSetupAirConnectHeader);
                _lblInstructions.Text = LanguageService.GetResourceString(Core.Models.StringKey.ProductSetupConnectBody);
            }
            else
            {
                _lblHeading.Text = LanguageService.GetResourceString(Core.Models.StringKey.ProductSetupSurfaceConnectHeader);
                _lblInstructions.Text = LanguageService.GetResourceString(Core.Models.StringKey.ProductSetupConnectBody);
            }
            

            _btnPrev = view.FindViewById<ImageButton>(Resource.Id.btnPrev);
            _btnPrev.Click += (o, arg) =>
            {
                ViewModel.GoToPreviousState = true;
                ParentViewModel.ExecuteState(null);
            };

            _btnExit = view.FindViewById<ImageButton>(Resource.Id.btnClose);
            _btnExit.Click += (o, arg) =>
            {
                ParentViewModel.ExecuteState(null, true);
            };

            _swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
            _swipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;
        }

        /// <summary>
        /// ForceListRefresh is set before the awaited ExecuteState, so the state can fetch again
        /// instead of reusing its list. The adapter is cleared and refilled only after that call
        /// finishes, so the rows show the list the view model holds afterwards. The spinner is
        /// stopped last.
        /// </summary>
        private async void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            ViewModel.ForceListRefresh = true;
            await ParentViewModel.ExecuteState(null);
            _adapter.Clear();

            List<string> data = ViewModel.ApplianceWiFis;
            List<WifiItem> items = GetItems(data);
            _adapter.AddAll(items);
            _swipeRefreshLayout.Refreshing = false;
        }

        /// <summary>
        /// A null or empty list gives an empty list, so the adapter never receives null. Order and
        /// duplicates are kept: ["Home","Guest"] becomes two items at positions 0 and 1. Each
        /// position therefore matches an index in ApplianceWiFis.
        /// </summary>
        private List<WifiItem> GetItems(List<string> wifiData)
        {
            var items = new List<WifiItem>();
            if (wifiData != null && wifiData.Any())
            {
                foreach (var item in wifiData)
                {
                    var wifiItem = new WifiItem { wifiName = item };
                    items.Add(wifiItem);
                }
            }
            return items;
        }

        private void OnItemClick(object sender, int position)
        {
            // The adapter position is used directly as the index into ApplianceWiFis. This relies
            // on GetItems keeping the list order.
            ViewModel.SelectedIndex = position;
            ParentViewModel.ExecuteState(null);
        }
    }
}
