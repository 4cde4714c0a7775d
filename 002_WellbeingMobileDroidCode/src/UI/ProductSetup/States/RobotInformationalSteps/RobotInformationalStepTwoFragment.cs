/*
 * Shows the middle robot information page. It sets a localized header and body, hides the previous
 * button, and wires exit to a no-argument ExecuteState on the state machine view model. That view
 * model comes only from NewInstance.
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
    public class RobotInformationalStepTwoFragment : Fragment
    {
        /// <summary>
        /// Assigned only by NewInstance; the exit handler tolerates null.
        /// </summary>
        private IStateMachineViewModel _stateMachineVM;

        /// <summary>
        /// Resolved on every access; the as cast gives null if the registered service is not a
        /// LanguageService.
        /// </summary>
        public LanguageService LanguageService => Resolver.Resolve<ILanguageService>() as LanguageService;

        public static RobotInformationalStepTwoFragment NewInstance(IStateMachineViewModel stateMachineVM)
        {
            return new RobotInformationalStepTwoFragment { _stateMachineVM = stateMachineVM };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.RobotInformationalStepTwo, null);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Header
            var btnPrev = view.FindViewById<ImageButton>(Resource.Id.btnPrev);
            // Invisible keeps the button's layout space, matching the other pages.
            btnPrev.Visibility = ViewStates.Invisible;

            var lblHeader = view.FindViewById<TextView>(Resource.Id.lblHeading);
            lblHeader.Text = LanguageService.GetResourceString(StringKey.InfoLearnHeader);

            // Body
            var lblInstructions = view.FindViewById<TextView>(Resource.Id.lblInstructions);
            lblInstructions.Text = LanguageService.GetResourceString(StringKey.InfoLearnBody);

            var btnExit = view.FindViewById<ImageButton>(Resource.Id.btnExit);
            // Uses the no-argument ExecuteState call, the same one as the other robot pages.
            btnExit.Click +=  (sender, e) => { _stateMachineVM?.ExecuteState(); };
        }
    }
}
