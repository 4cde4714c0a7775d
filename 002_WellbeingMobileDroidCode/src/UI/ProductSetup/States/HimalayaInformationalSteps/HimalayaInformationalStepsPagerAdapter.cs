/*
 * Supplies the three information pages to a ViewPager. It stores the parent state machine view
 * model and both models at construction, then passes them on when the pager asks GetItem for a
 * page. Page three is the only page that receives the PurifierModel; pages one and two receive the
 * ApplianceModel.
 */
using Android.Content;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using Java.Lang;
using WellbeingMobile.Droid.Code.Common.UI;
using static WellbeingMobile.Core.ViewModels.ApplianceControl.PurifierBase;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.States.HimalayaInformationalSteps
{
    public class HimalayaInformationalStepsPagerAdapter : FragmentPagerAdapter
    {
        private IStateMachineViewModel _parentVM;
        private PurifierModel _himalayaModel;
        private ApplianceModel _applianceModel;

        /// <summary>
        /// BehaviorResumeOnlyCurrentFragment resumes only the page on screen; pages kept offscreen
        /// stay at the started state.
        /// </summary>
        public HimalayaInformationalStepsPagerAdapter(FragmentManager fm, IStateMachineViewModel parentVM, PurifierModel himalayaModel, ApplianceModel applianceModel) : base(fm, FragmentPagerAdapter.BehaviorResumeOnlyCurrentFragment)
        {
            _parentVM = parentVM;
            _himalayaModel = himalayaModel;
            _applianceModel = applianceModel;
        }

        /// <summary>
        /// Fixed at three; it must match the cases handled in GetItem.
        /// </summary>
        public override int Count => 3;

        /// <summary>
        /// Builds a new page for a position. Position 2 gets the PurifierModel and positions 0 and
        /// 1 get the ApplianceModel. Any other position falls back to page one.
        /// </summary>
        public override Fragment GetItem(int position)
        {
            switch (position)
            {
                case 0:
                    return HimalayaInformationalStepOneFragment.NewInstance(_parentVM, _applianceModel);
                case 1:
                    return HimalayaInformationalStepTwoFragment.NewInstance(_parentVM, _applianceModel);
                case 2:
                    return HimalayaInformationalStepThreeFragment.NewInstance(_parentVM, _himalayaModel);

                default:
                    return HimalayaInformationalStepOneFragment.NewInstance(_parentVM, _applianceModel);
            }
        }
    }
}
