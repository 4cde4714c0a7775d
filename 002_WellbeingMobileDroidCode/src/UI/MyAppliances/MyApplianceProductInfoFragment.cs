/*
 * Lists the appliance's product information in a vertical RecyclerView. SetUpUI, run from
 * OnViewCreated, sets up the list and attaches whatever adapter already exists. Each Values change
 * from the view model builds a new ProductInfoListAdapter and attaches it if the list is already
 * there.
 */
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using System.ComponentModel;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.MyAppliances;
using WellbeingMobile.Droid.Code.Common.UI;
using AndroidX.CardView.Widget;

namespace WellbeingMobile.Droid.Code.UI.MyAppliances
{
    public class MyApplianceProductInfoFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IMyApplianceProductInfoViewModel>
    {
        private RecyclerView _rclProductInfo;
        private LinearLayoutManager _linearLayoutManager;
        /// <summary>
        /// Null until the first Values notification. If SetUpUI attaches null, the list stays empty
        /// until one arrives.
        /// </summary>
        private ProductInfoListAdapter _adapter;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.fragment_product_info, null);
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetUpUI();
        }

        private void SetUpUI()
        {
            InitCommonUIElements(LanguageService.GetResourceString(StringKey.ProfileApplianceApplianceInformation));

            _rclProductInfo = this.View.FindViewById<RecyclerView>(Resource.Id.rclProductInfo);
            _linearLayoutManager = new LinearLayoutManager(this.Activity) { Orientation = RecyclerView.Vertical };
            _rclProductInfo.SetLayoutManager(_linearLayoutManager);
            // Tells RecyclerView that changes to the adapter's content do not change the list's
            // own size, so it can skip relayout of itself.
            _rclProductInfo.HasFixedSize = true;
            _rclProductInfo.SetAdapter(_adapter);
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.Values))
            {
                // A fresh adapter is built for each new Values list instead of updating the old
                // one. If Values arrives before the view exists, it is attached once SetUpUI
                // runs.
                _adapter = new ProductInfoListAdapter(this.ViewModel.Values, LanguageService);
                _rclProductInfo?.SetAdapter(_adapter);
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            (ParentActivity as BottomNavigationActivity)?.HideBottomNavMenu();
        }
    }
}
