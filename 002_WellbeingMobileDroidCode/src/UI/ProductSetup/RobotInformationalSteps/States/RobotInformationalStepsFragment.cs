/*
 * Shows the robot informational steps as swipeable pages. A RobotInformationalStepsPagerAdapter,
 * built on the child fragment manager and the parent state-machine view model, supplies the pages,
 * and a TabLayout is linked to the ViewPager so its tabs follow the current page.
 */
using Android.Views;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Tabs;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.UI.ProductSetup.States.RobotInformationalSteps;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.RobotInformationalSteps.States
{
    public class RobotInformationalStepsFragment : WellbeingFragmentBase<IStateMachineViewModel, IRobotInformationalStepsState>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.FragmentRobotInformationalSteps, container, false);
        }

        public override void OnViewCreated(View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // ChildFragmentManager is used because the pages are fragments nested inside this
            // fragment.
            var robotInformationalStepsPagerAdapter = new RobotInformationalStepsPagerAdapter(ChildFragmentManager, ParentViewModel);

            var viewPager = View.FindViewById<ViewPager>(Resource.Id.setupViewPager);
            viewPager.OffscreenPageLimit = 5; // by default pager keep just 1 item at off screen position, but we need more to avoid reloading of off-screen item while it's bringing back to on-screen position
            viewPager.Adapter = robotInformationalStepsPagerAdapter;

            var pagerTabLayout = View.FindViewById<TabLayout>(Resource.Id.tabLayout);
            // Called after the adapter is assigned, so the tabs are filled from the adapter's
            // pages straight away.
            pagerTabLayout.SetupWithViewPager(viewPager);
        }
    }
}
