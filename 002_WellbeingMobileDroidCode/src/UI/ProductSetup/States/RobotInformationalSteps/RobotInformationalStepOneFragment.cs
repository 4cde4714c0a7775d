/*
 * Shows the first of three robot information pages. It sets a localized header and body on the
 * shared step layout and hides the previous button. Its exit button calls ExecuteState on the
 * state machine view model with no arguments. NewInstance is the only place that sets the view
 * model field.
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
    public class RobotInformationalStepOneFragment : Fragment
    {
        /// <summary>
        /// Set by NewInstance; if it is null, the exit handler does nothing.
        /// </summary>
        private IStateMachineViewModel _stateMachineVM;

        /// <summary>
        /// Resolved on every access; the as cast gives null if the registered ILanguageService is
        /// not a LanguageService.
        /// </summary>
        public LanguageService LanguageService => Resolver.Resolve<ILanguageService>() as LanguageService;

        public static RobotInformationalStepOneFragment NewInstance(IStateMachineViewModel stateMachineVM)
        {
            return new RobotInformationalStepOneFragment { _stateMachineVM = stateMachineVM };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.RobotInformationalStepOne, null);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Header
            var btnPrev = view.FindViewById<ImageButton>(Resource.Id.btnPrev);
            // Invisible keeps the button's space so the header lines up with the other pages.
            btnPrev.Visibility = ViewStates.Invisible;

            var lblHeader = view.FindViewById<TextView>(Resource.Id.lblHeading);
            lblHeader.Text = LanguageService.GetResourceString(StringKey.StayConnectedHeader);

            // Body
            var lblInstructions = view.FindViewById<TextView>(Resource.Id.lblInstructions);
            lblInstructions.Text = LanguageService.GetResourceString(StringKey.StayConnectedBody);

            var btnExit = view.FindViewById<ImageButton>(Resource.Id.btnExit);
            // Calls ExecuteState with no arguments, unlike the purifier pages, which pass null and
            // false.
            btnExit.Click +=  (sender, e) => { _stateMachineVM?.ExecuteState(); };
        }
    }
}
