/*
 * Hosts the three information pages for the current setup state. It inflates a layout holding a
 * ViewPager and a TabLayout, builds the pager adapter from the parent state machine view model and
 * the two models exposed by this state's view model, and links the tabs to the pager so they act
 * as a page indicator.
 */
using Android.OS;
using Android.Views;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;
using Google.Android.Material.Tabs;
using AndroidX.ViewPager.Widget;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.States.HimalayaInformationalSteps
{
    public class HimalayaInformationalStepsFragment : WellbeingFragmentBase<IStateMachineViewModel, IHimalayaInformationalStepsState>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.HimalayaInformationalSteps, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // ChildFragmentManager makes this fragment own the pages, so their lifecycle follows
            // this fragment's.
            var adapter = new HimalayaInformationalStepsPagerAdapter(ChildFragmentManager, ParentViewModel, ViewModel.HimalayaModel, ViewModel.ApplianceModel);

            var viewPager = View.FindViewById<ViewPager>(Resource.Id.viewPagerSteps);
            // A limit of 5 is above the adapter's page count of 3, so once loaded every page stays
            // created while the user swipes.
            viewPager.OffscreenPageLimit = 5;
            viewPager.Adapter = adapter;

            var tabLayout = View.FindViewById<TabLayout>(Resource.Id.tabStepsIndicator);
            // Creates one tab per adapter page and keeps the selected tab in step with the current
            // page.
            tabLayout.SetupWithViewPager(viewPager);
        }
    }
}
