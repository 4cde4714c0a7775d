/*
 * Shows the last robot information page. It sets a localized header and body and labels the next
 * button Done. Both the Done and exit buttons call ExecuteState with no arguments on the state
 * machine view model that NewInstance stored. Because the two buttons share one call, finishing
 * the pages and leaving early reach the same state machine entry.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using SkiaSharp.Views.Android;
using AndroidX.Fragment.App;
using Microcharts.Droid;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Droid.Code.Common.Services;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.ProductSetup;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.States.RobotInformationalSteps
{
    public class RobotInformationalStepThreeFragment : Fragment
    {
        /// <summary>
        /// Only NewInstance assigns this field; both click handlers use a null-conditional call on
        /// it.
        /// </summary>
        private IStateMachineViewModel _stateMachineVM;

        /// <summary>
        /// Looked up on each access; the as cast gives null if the registered implementation is a
        /// different type.
        /// </summary>
        public LanguageService LanguageService => Resolver.Resolve<ILanguageService>() as LanguageService;

        public static RobotInformationalStepThreeFragment NewInstance(IStateMachineViewModel stateMachineVM)
        {
            return new RobotInformationalStepThreeFragment { _stateMachineVM = stateMachineVM };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.RobotInformationalStepThree, null);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Header
            var btnPrev = view.FindViewById<ImageButton>(Resource.Id.btnPrev);
            // Invisible rather than Gone, so the header layout stays the same on all three pages.
            btnPrev.Visibility = ViewStates.Invisible;

            var lblHeader = view.FindViewById<TextView>(Resource.Id.lblHeading);
            lblHeader.Text = LanguageService.GetResourceString(StringKey.AutomateCleaningHeader);

            // Body
            var lblInstructions = view.FindViewById<TextView>(Resource.Id.lblInstructions);
            lblInstructions.Text = LanguageService.GetResourceString(StringKey.AutomateCleaningBody);

            var btnExit = view.FindViewById<ImageButton>(Resource.Id.btnExit);
            btnExit.Click += (sender, e) => { _stateMachineVM?.ExecuteState(); };

            var btnNext = view.FindViewById<Button>(Resource.Id.btnNext);
            // The next button's label is replaced with the Done string on this final page.
            btnNext.Text = LanguageService.GetResourceString(StringKey.DoneButton);
            // Same call as the exit button, so Done and exit lead to the same state machine step.
            btnNext.Click += (sender, e) => { _stateMachineVM?.ExecuteState(); };
        }
    }
}
