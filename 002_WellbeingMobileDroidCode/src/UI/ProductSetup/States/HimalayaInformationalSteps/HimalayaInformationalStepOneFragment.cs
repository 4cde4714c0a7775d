/*
 * Shows the first of three swipeable information pages. It fills a shared step layout with
 * localized header and body text, picks an illustration from the appliance model, and wires the
 * exit button to the state machine view model. The pager adapter creates the page through
 * NewInstance, which puts both values into fields that OnViewCreated later reads. Those fields are
 * not saved to a Bundle, so only a fragment built by that factory carries them.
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
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.States.HimalayaInformationalSteps
{
    public class HimalayaInformationalStepOneFragment : Fragment
    {
        /// <summary>
        /// Receives the exit action; the click handler uses a null-conditional call, so a null view
        /// model makes the button do nothing.
        /// </summary>
        private IStateMachineViewModel _stateMachineVM;
        /// <summary>
        /// Read only by the switch in OnViewCreated to choose the illustration.
        /// </summary>
        private ApplianceModel _applianceModel;

        /// <summary>
        /// Resolved from the container on every access and cast with as, so it is null if the
        /// registered ILanguageService is not a LanguageService.
        /// </summary>
        public LanguageService LanguageService => Resolver.Resolve<ILanguageService>() as LanguageService;

        public static HimalayaInformationalStepOneFragment NewInstance(IStateMachineViewModel stateMachineVM, ApplianceModel applianceModel)
        {
            return new HimalayaInformationalStepOneFragment { _stateMachineVM = stateMachineVM, _applianceModel = applianceModel };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.HimalayaInformationalStepOne, null);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Header
            var btnPrev = view.FindViewById<ImageButton>(Resource.Id.btnPrev);
            // Hidden on this page; Invisible keeps the button's layout space, unlike Gone, so the
            // header does not shift.
            btnPrev.Visibility = ViewStates.Invisible;

            var lblHeader = view.FindViewById<TextView>(Resource.Id.lblHeading);
            lblHeader.Text = LanguageService.GetResourceString(StringKey.FinalStepAirHeader);

            // Body
            var lblInstructions = view.FindViewById<TextView>(Resource.Id.lblInstructions);

            var what = LanguageService.GetResourceString(StringKey.FinalStepAirWhatBody);
            var why = LanguageService.GetResourceString(StringKey.FinalStepAirWhyBody);

            // Joins the two paragraphs with a space and two newlines, so "A" and "B" become "A
            // \n\nB", leaving one blank line between them.
            lblInstructions.Text = $"{what} \n\n{why}";

            var imgWhatAir = View.FindViewById<ImageView>(Resource.Id.imgWhatAir);
            // Model A has its own image and models C and D share one; any other model matches no
            // case, so the ImageView keeps whatever the layout gives it.
            switch (_applianceModel)
            {
                case ApplianceModel.AirviteProdA:
                    imgWhatAir.SetImageResource(Resource.Drawable.img_air_learn_1_prod_a);
                    break;
                case ApplianceModel.AirviteProdC:
                case ApplianceModel.AirviteProdD:
                    imgWhatAir.SetImageResource(Resource.Drawable.img_air_learn_1_prod_c_d);
                    break;
            }

            var btnExit = view.FindViewById<ImageButton>(Resource.Id.btnExit);
            // Returns control to the state machine by calling ExecuteState with a null first
            // argument and false.
            btnExit.Click += (sender, e) => { _stateMachineVM?.ExecuteState(null, false); };
        }
    }
}
