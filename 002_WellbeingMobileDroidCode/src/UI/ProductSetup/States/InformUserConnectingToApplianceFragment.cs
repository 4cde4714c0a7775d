/*
 * Tells the user the phone is about to connect to the appliance, picking purifier or surface texts
 * and icon by IsPurifier. The appliance's SSID is inserted into the instruction text. The next
 * button's label comes from a string key held by the view model rather than a fixed key. The next
 * button, the previous button and the hardware back key set GoToNextState or GoToPreviousState,
 * then call ParentViewModel.ExecuteState(null). Exit calls it with true.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using WellbeingMobile.Core;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.States
{
    public class InformUserConnectingToApplianceFragment : WellbeingFragmentBase<IStateMachineViewModel, IInformUserConnectingToApplianceState>
    {
        private ImageButton _btnPrev;
        private Button _btnNext;
        private ImageButton _btnExit;
        
        private TextView _lblHeading;
        private TextView _lblInstructions;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.ProductSetupInstructions, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            _lblHeading = view.FindViewById<TextView>(Resource.Id.lblHeading);
            _lblInstructions = view.FindViewById<TextView>(Resource.Id.lblInstructions);

            ImageView img = view.FindViewById<ImageView>(Resource.Id.img);

            // A purifier gets the air pairing texts and Wi-Fi icon; every other appliance gets the
            // surface pairing texts and pair image.
            if (ViewModel.IsPurifier)
            {
                _lblHeading.Text = LanguageService.GetResourceString(StringKey.ProductSetupAirPairHeader);
                // ApplianceSSID is passed as an argument to the localized body, so the shown text
                // names the appliance's network.
                _lblInstructions.Text = LanguageService.GetResourceString(StringKey.ProductSetupAirPairBody, ViewModel.ApplianceSSID);
                img.SetImageResource(Resource.Drawable.ic_wifi);
            }
            else
            {
                _lblHeading.Text = LanguageService.GetResourceString(StringKey.ProductSetupSurfacePairHeader);
                // Same SSID argument as the purifier branch; only the string keys and image
                // differ.
                _lblInstructions.Text = LanguageService.GetResourceString(StringKey.ProductSetupSurfacePairBody, ViewModel.ApplianceSSID);
                img.SetImageResource(Resource.Drawable.pair);
            }

            _btnNext = view.FindViewById<Button>(Resource.Id.btnNext);
            // ButtonTitle is a string key resolved through LanguageService here, whereas the other
            // steps pass NextButton directly.
            _btnNext.Text = LanguageService.GetResourceString(ViewModel.ButtonTitle);
            _btnNext.Click += (o, arg) => {
                // The flag is set before the parent runs the state, so the request carries the
                // direction.
                ViewModel.GoToNextState = true;
                ParentViewModel.ExecuteState(null);
            };

            _btnPrev = view.FindViewById<ImageButton>(Resource.Id.btnPrev);
            _btnPrev.Click += (o, arg) => {
                ViewModel.GoToPreviousState = true;
                ParentViewModel.ExecuteState(null);                
            };

            _btnExit = view.FindViewById<ImageButton>(Resource.Id.btnExit);
            _btnExit.Click += (o, arg) => {
                ParentViewModel.ExecuteState(null, true);
            };
        }

        public override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// The hardware back key mirrors the previous button; returning true marks the key as
        /// handled.
        /// </summary>
        public override bool OnBackPressed()
        {
            ViewModel.GoToPreviousState = true;
            ParentViewModel.ExecuteState(null);
            return true;
        }
    }
}
