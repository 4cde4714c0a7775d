/*
 * Shows the step where the user confirms the appliance is in pairing mode, with title and
 * instructions from the view model and a Lottie animation chosen by IsPureA9. The next button, the
 * previous button and the hardware back key each set a direction flag on the state view model.
 * Each then calls ParentViewModel.ExecuteState(null), always in that order. Exit calls
 * ExecuteState with true and sets no flag. OnCreate and OnResume only call the base.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Com.Airbnb.Lottie;
using WellbeingMobile.Core;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.States
{
    public class ConfirmPairingModeFragment : WellbeingFragmentBase<IStateMachineViewModel, IConfirmPairingModeState>
    {
        private ImageButton _btnPrev;
        private Button _btnNext;
        private ImageButton _btnExit;
        
        private TextView _lblHeading;
        private TextView _lblInstructions;
        private LottieAnimationView _animPurifier;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.ProductSetupConfirmAccessPointMode, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            _lblHeading = view.FindViewById<TextView>(Resource.Id.lblHeading);
            _lblHeading.Text = ViewModel.Title;
            _lblInstructions = view.FindViewById<TextView>(Resource.Id.lblInstructions);
            _lblInstructions.Text = ViewModel.Instructions;
            // Read through the fragment's View property, not the view parameter; by the time
            // OnViewCreated runs both hold the layout inflated in OnCreateView.
            _animPurifier = View.FindViewById<LottieAnimationView>(Resource.Id.animPurifier);

            // IsPureA9 true loads the first blinking Wi-Fi animation asset, and every other
            // appliance loads the second.
            if (ViewModel.IsPureA9)
            {
                _animPurifier.SetAnimation("onboarding_blinking_wifi.json");
            }
            else
            {
                _animPurifier.SetAnimation("onboarding_blinking_wifi_aspen.json");
            }

            _btnNext = view.FindViewById<Button>(Resource.Id.btnNext);
            _btnNext.Text = LanguageService.GetResourceString(StringKey.NextButton);
            _btnNext.Click += (o, arg) => {
                // The flag is set before the parent is asked to run the state, so the request
                // carries which way to move.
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
        /// Mirrors the previous button, so the hardware back key steps the machine back instead of
        /// leaving the screen; returning true reports the key as handled.
        /// </summary>
        public override bool OnBackPressed()
        {
            ViewModel.GoToPreviousState = true;
            ParentViewModel.ExecuteState(null);
            return true;
        }
    }
}
