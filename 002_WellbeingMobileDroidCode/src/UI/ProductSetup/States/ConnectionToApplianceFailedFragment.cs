/*
 * Shows the screen for a failed connection to the appliance during setup. Heading, instructions
 * and both button labels come straight from the state's view model. An illustration is chosen by
 * appliance model: a Lottie blinking-Wi-Fi animation for non-Classic models, and a static scan
 * image for Classic. Each button sets one direction flag on the view model and then calls the
 * parent's ExecuteState, which moves the state machine.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Com.Airbnb.Lottie;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.States
{
    public class ConnectionToApplianceFailedFragment : WellbeingFragmentBase<IStateMachineViewModel, IConnectionToApplianceFailedState>
    {
        private ImageButton _btnPrev;
        private ImageButton _btnExit;
        private TextView _lblHeading;
        private TextView _lblInstructions;
        private Button _btnNext;
        private Button _btnAltNext;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.connectiontoappliancefailed, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            _btnPrev = view.FindViewById<ImageButton>(Resource.Id.btnPrev);
            _btnPrev.Click += (o, arg) =>
            {
                ViewModel.GoToPreviousState = true;
                ParentViewModel.ExecuteState(null);
            };

            _btnExit = view.FindViewById<ImageButton>(Resource.Id.btnClose);
            _btnExit.Click += (o, arg) =>
            {
                ParentViewModel.ExecuteState(null, true);
            };

            _lblHeading = view.FindViewById<TextView>(Resource.Id.lblHeader);
            _lblHeading.Text = ViewModel.Heading;

            _lblInstructions = view.FindViewById<TextView>(Resource.Id.lblInstruction);
            _lblInstructions.Text = ViewModel.Instructions;

            LottieAnimationView lottieAnimationView = View.FindViewById<LottieAnimationView>(Resource.Id.lottieBlinking);
            ImageView scanNetwork = View.FindViewById<ImageView>(Resource.Id.imgScan);
            // Only one of the two views is visible at a time. The Lottie view is used for every
            // model except Classic, and the scan image only for Classic.
            if (ViewModel.ApplianceModel != ApplianceModel.Classic)
            {
                lottieAnimationView.Visibility = ViewStates.Visible;
                // Essential gets one animation file, while PureA5 and Birch share another. Any
                // other non-Classic model shows the animation view without a SetAnimation call
                // here.
                switch (ViewModel.ApplianceModel)
                {
                    case ApplianceModel.Essential:
                        lottieAnimationView.SetAnimation("onboarding_blinking_wifi.json");
                        break;
                    case ApplianceModel.PureA5:
                    case ApplianceModel.Birch:
                        lottieAnimationView.SetAnimation("onboarding_blinking_wifi_aspen.json");
                        break;
                }
                scanNetwork.Visibility = ViewStates.Gone;
            }
            else
            {
                lottieAnimationView.Visibility = ViewStates.Gone;
                scanNetwork.Visibility = ViewStates.Visible;
            }

            _btnNext = view.FindViewById<Button>(Resource.Id.btnNext);
            _btnNext.Text = ViewModel.NextButtonText;
            _btnNext.Click += (o, arg) =>
            {
                // Next and retry set different flags, GoToNextState and GoToAltNextState, before
                // the same ExecuteState call. The flag alone tells the parent which way to go.
                ViewModel.GoToNextState = true;
                ParentViewModel.ExecuteState(null);
            };
            _btnAltNext = view.FindViewById<Button>(Resource.Id.btnRetry);
            _btnAltNext.Text = ViewModel.AltNextButtonText;
            _btnAltNext.Click += (o, arg) =>
            {
                ViewModel.GoToAltNextState = true;
                ParentViewModel.ExecuteState(null);
            };
        }
    }
}
