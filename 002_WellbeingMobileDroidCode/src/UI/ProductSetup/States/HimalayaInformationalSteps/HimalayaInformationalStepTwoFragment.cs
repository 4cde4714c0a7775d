/*
 * Shows the middle page of the three-page information pager. It fills the step layout with
 * localized header and body text, chooses an image from the appliance model, and wires the exit
 * button to the state machine. NewInstance sets the view model and model fields, and OnViewCreated
 * reads them. Nothing else assigns the fields.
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
    public class HimalayaInformationalStepTwoFragment : Fragment
    {
        /// <summary>
        /// May be null; the exit handler guards with a null-conditional call.
        /// </summary>
        private IStateMachineViewModel _stateMachineVM;
        /// <summary>
        /// Decides the image shown in OnViewCreated.
        /// </summary>
        private ApplianceModel _applianceModel;

        /// <summary>
        /// Looked up on each access; the as cast gives null if the registered implementation is not
        /// LanguageService.
        /// </summary>
        public LanguageService LanguageService => Resolver.Resolve<ILanguageService>() as LanguageService;

        public static HimalayaInformationalStepTwoFragment NewInstance(IStateMachineViewModel stateMachineVM, ApplianceModel applianceModel)
        {
            return new HimalayaInformationalStepTwoFragment { _stateMachineVM = stateMachineVM, _applianceModel = applianceModel };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.HimalayaInformationalStepTwo, null);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Header
            var btnPrev = view.FindViewById<ImageButton>(Resource.Id.btnPrev);
            // Invisible keeps the button's space, so the header layout matches the other pages.
            btnPrev.Visibility = ViewStates.Invisible;

            var lblHeader = view.FindViewById<TextView>(Resource.Id.lblHeading);
            lblHeader.Text = LanguageService.GetResourceString(StringKey.InterstitialMaintainPurifierHeader);

            // Body
            var lblInstructions = view.FindViewById<TextView>(Resource.Id.lblInstructions);
            lblInstructions.Text = LanguageService.GetResourceString(StringKey.InterstitialMaintainPurifierBody);

            var imgChoose = View.FindViewById<ImageView>(Resource.Id.imgChoose);
            // Model A gets its own image and models C and D share one; any other model leaves the
            // ImageView as the layout defines it.
            switch (_applianceModel)
            {
                case ApplianceModel.AirviteProdA:
                    imgChoose.SetImageResource(Resource.Drawable.img_replace_setup_1_prod_a);
                    break;
                case ApplianceModel.AirviteProdC:
                case ApplianceModel.AirviteProdD:
                    imgChoose.SetImageResource(Resource.Drawable.img_replace_setup_1_prod_c_d);
                    break;
            }

            var btnExit = view.FindViewById<ImageButton>(Resource.Id.btnExit);
            // Passes a null first argument and false to ExecuteState, the same call used on the
            // other two pages.
            btnExit.Click += (sender, e) => { _stateMachineVM?.ExecuteState(null, false); };
        }
    }
}
