/*
 * Supplies the three robot information pages to a ViewPager. Each page is created fresh in GetItem
 * and given the same parent state machine view model.
 */
using Android.Content;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using Java.Lang;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.States.RobotInformationalSteps
{
    public class RobotInformationalStepsPagerAdapter : FragmentPagerAdapter
    {
        private IStateMachineViewModel _parentVM;

        /// <summary>
        /// With BehaviorResumeOnlyCurrentFragment, only the visible page is resumed.
        /// </summary>
        public RobotInformationalStepsPagerAdapter(FragmentManager fm, IStateMachineViewModel parentVM) : base(fm, FragmentPagerAdapter.BehaviorResumeOnlyCurrentFragment)
        {
            _parentVM = parentVM;
        }

        /// <summary>
        /// Must agree with the positions handled by GetItem.
        /// </summary>
        public override int Count => 3;

        /// <summary>
        /// Positions 0, 1 and 2 map to pages one, two and three; any other position returns page
        /// one.
        /// </summary>
        public override Fragment GetItem(int position)
        {
            switch (position)
            {
                case 0:
                    return RobotInformationalStepOneFragment.NewInstance(_parentVM);
                case 1:
                    return RobotInformationalStepTwoFragment.NewInstance(_parentVM);
                case 2:
                    return RobotInformationalStepThreeFragment.NewInstance(_parentVM);
         
                default:
                    return RobotInformationalStepOneFragment.NewInstance(_parentVM);
            }
        }
    }
}
