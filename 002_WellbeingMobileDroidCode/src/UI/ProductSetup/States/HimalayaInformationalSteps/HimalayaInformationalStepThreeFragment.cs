/*
 * Shows the last of the three information pages. It sets a localized header and body, picks a
 * chart image from a PurifierModel value, and gives both the exit button and the Done button the
 * same state machine call. Unlike the other two pages, it takes a PurifierModel rather than an
 * ApplianceModel. The adapter passes that value to NewInstance, which stores it in a field that
 * SetChartImage reads. Because the fields live only in memory and not in a Bundle, only an
 * instance built by NewInstance has them.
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
using static WellbeingMobile.Core.ViewModels.ApplianceControl.PurifierBase;
using WellbeingMobile.Core.ViewModels.ProductSetup;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.States.HimalayaInformationalSteps
{
    public class HimalayaInformationalStepThreeFragment : Fragment
    {
        private IStateMachineViewModel _stateMachineVM;
        /// <summary>
        /// Chooses the chart drawable in SetChartImage.
        /// </summary>
        private PurifierModel _himalayaModel;

        /// <summary>
        /// Resolved on every access; the as cast yields null if the registered service is some
        /// other ILanguageService implementation.
        /// </summary>
        public LanguageService LanguageService => Resolver.Resolve<ILanguageService>() as LanguageService;

        public static HimalayaInformationalStepThreeFragment NewInstance(IStateMachineViewModel stateMachineVM, PurifierModel model)
        {
            return new HimalayaInformationalStepThreeFragment { _stateMachineVM = stateMachineVM, _himalayaModel = model };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.HimalayaInformationalStepThree, null);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Header
            var btnPrev = view.FindViewById<ImageButton>(Resource.Id.btnPrev);
            // Kept invisible rather than gone, so the header keeps its layout.
            btnPrev.Visibility = ViewStates.Invisible;

            var lblHeader = view.FindViewById<TextView>(Resource.Id.lblHeading);
            lblHeader.Text = LanguageService.GetResourceString(StringKey.InterstitialCompareAirHeader);

            // Body
            var lblInstructions = view.FindViewById<TextView>(Resource.Id.lblInstructions);
            lblInstructions.Text = LanguageService.GetResourceString(StringKey.InterstitialCompareAirBody);

            var imgChart = view.FindViewById<ImageView>(Resource.Id.imgChart);
            
            // Uses the factory-supplied model rather than reading any view model.
            SetChartImage(imgChart, _himalayaModel);

            var btnExit = view.FindViewById<ImageButton>(Resource.Id.btnExit);
            btnExit.Click += (sender, e) => { _stateMachineVM?.ExecuteState(null, false); };

            var btnNext = view.FindViewById<Button>(Resource.Id.btnNext);
            btnNext.Text = LanguageService.GetResourceString(StringKey.DoneButton);
            // Done runs exactly what exit runs, so finishing the pages and leaving early reach the
            // state machine the same way.
            btnNext.Click += (sender, e) => { _stateMachineVM?.ExecuteState(null, false); };
        }

        /// <summary>
        /// Maps the two listed PurifierModel values to their drawables. Any other value leaves the
        /// ImageView unchanged, so its image comes from the layout, if the layout sets one.
        /// </summary>
        private void SetChartImage(ImageView imgChart, PurifierModel model)
        {
            switch (model)
            {
                case PurifierModel.PM2_5Plus:
                    imgChart.SetImageResource(Resource.Drawable.interstitial_compare_px4);
                    break;
                case PurifierModel.PMPlus:
                    imgChart.SetImageResource(Resource.Drawable.interstitial_compare_legend);
                    break;
            }
        }
    }
}
