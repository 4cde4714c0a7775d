/*
 * Builds the product-setup step that asks whether the appliance is pairing, and lays it out in one
 * of two shapes depending on ViewModel.ApplianceModel. For any model other than PureA5 it shows
 * three numbered instruction steps, a blinking-light animation and a Yes button. For PureA5 it
 * hides those steps and shows a robot animation with a Try Again button instead. All text comes
 * from the state view model. Every button reports the user's choice by setting one flag on that
 * view model and then calling ParentViewModel.ExecuteState, so the flag has to be set before that
 * call for the parent to see it.
 */
using Android.OS;
using Android.Widget;
using Android.Views;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Core.Common.StateMachine;
using Com.Airbnb.Lottie;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.States
{
    /// <summary>
    /// All finding and wiring of controls happens in OnViewCreated, so these fields are filled only
    /// once a view exists, and each newly created view gets its own handlers.
    /// </summary>
    public class AskUserToPairApplianceFragment : WellbeingFragmentBase<IStateMachineViewModel, IAskUserToPairApplianceState>
    {
        private ImageButton _btnPrev;

        private ImageButton _btnExit;

        private TextView _lblHeading;

        private ImageView _imgInstructionStep1;

        private TextView _lblInstructionStep1;

        private ImageView _imgInstructionStep2;

        private TextView _lblInstructionStep2;

        private LottieAnimationView _animPurifier;

        private TextView _lblInstructionStep3;

        private TextView _lblInstructions;

        private LottieAnimationView _animRobot;

        private Button _btnYes;

        private Button _btnTryAgain;

        private Button _btnNo;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The layout is inflated without attaching it to container (false), and the fragment
            // framework adds the returned view.
            var view = inflater.Inflate(Resource.Layout.AskUserToPairAppliance, container, false);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Button Prev
            _btnPrev = view.FindViewById<ImageButton>(Resource.Id.btnPrev);
            _btnPrev.Click += (o, arg) =>
            {
                ViewModel.GoToPreviousState = true;
                ParentViewModel.ExecuteState();
            };

            // Button Exit
            _btnExit = view.FindViewById<ImageButton>(Resource.Id.btnExit);
            _btnExit.Click += (o, arg) =>
            {
                // Exit sets no flag on this state and relies only on the exitStateMachine argument
                // of ExecuteState.
                ParentViewModel.ExecuteState(exitStateMachine: true);
            };

            // Heading
            _lblHeading = view.FindViewById<TextView>(Resource.Id.lblHeading);
            _lblHeading.Text = ViewModel.Heading;

            // Image instruction 1
            _imgInstructionStep1 = view.FindViewById<ImageView>(Resource.Id.imgInstructionStep1);
            // Label instruction 1
            _lblInstructionStep1 = view.FindViewById<TextView>(Resource.Id.lblInstructionStep1);
            //Image instruction 2
            _imgInstructionStep2 = view.FindViewById<ImageView>(Resource.Id.imgInstructionStep2);
            // Label instruction 2
            _lblInstructionStep2 = view.FindViewById<TextView>(Resource.Id.lblInstructionStep2);
            // Image instruction 4 (Animation Purifier)
            _animPurifier = View.FindViewById<LottieAnimationView>(Resource.Id.animPurifier);
            // Label instruction 3
            _lblInstructionStep3 = view.FindViewById<TextView>(Resource.Id.lblInstructionStep3);

            // Show image / text for each instruction if NOT Aspen
            if (ViewModel.ApplianceModel != ApplianceModel.PureA5)
            {
                // Visibility is set explicitly in both branches of the PureA5 check, so the result
                // does not depend on the layout's initial visibility for these views.
                _imgInstructionStep1.Visibility = ViewStates.Visible;
                _lblInstructionStep1.Visibility = ViewStates.Visible;
                _lblInstructionStep1.Text = ViewModel.InstructionStep1;

                _imgInstructionStep2.Visibility = ViewStates.Visible;
                _lblInstructionStep2.Visibility = ViewStates.Visible;
                _lblInstructionStep2.Text = ViewModel.InstructionStep2;

                _animPurifier.Visibility = ViewStates.Visible;

                // Picks the animation file by model: Purifier uses
                // onboarding_blinking_top_wifi.json, while PurifierLarge and
                // PurifierWaterDispenser share onboarding_blinking_top_wifi_aspen.json. A
                // non-PureA5 model that matches neither case leaves the view visible with no
                // animation set by this code.
                switch (ViewModel.ApplianceModel)
                {
                    case ApplianceModel.Purifier:
                        _animPurifier.SetAnimation("onboarding_blinking_top_wifi.json");
                        break;
                    case ApplianceModel.PurifierLarge:
                    case ApplianceModel.PurifierWaterDispenser:
                        _animPurifier.SetAnimation("onboarding_blinking_top_wifi_aspen.json");
                        break;
                }

                _lblInstructionStep3.Visibility = ViewStates.Visible;
                _lblInstructionStep3.Text = ViewModel.InstructionStep3;
            }
            else
            {
                // Hide images / text if Aspen
                _imgInstructionStep1.Visibility = ViewStates.Gone;
                // The PureA5 path sets all six step views to Gone, so they take no space in the
                // layout.
                _lblInstructionStep1.Visibility = ViewStates.Gone;
                _imgInstructionStep2.Visibility = ViewStates.Gone;
                _lblInstructionStep2.Visibility = ViewStates.Gone;
                _animPurifier.Visibility = ViewStates.Gone;
                _lblInstructionStep3.Visibility = ViewStates.Gone;
            }

            // Instructions General
            _lblInstructions = view.FindViewById<TextView>(Resource.Id.lblInstructions);
            // The general instructions are set for every model, outside the PureA5 checks.
            _lblInstructions.Text = ViewModel.InstructionGeneral;

            // Image instruction 5 (Animation Robot)
            _animRobot = view.FindViewById<LottieAnimationView>(Resource.Id.animRobot);

            // Button Yes
            _btnYes = view.FindViewById<Button>(Resource.Id.btnYes);
            // Button Try again
            _btnTryAgain = view.FindViewById<Button>(Resource.Id.btnTryAgain);

            // Show/hide confirmation button and animations depending on Aspen
            if (ViewModel.ApplianceModel != ApplianceModel.PureA5)
            {
                // Hide Robot animation if NOT Aspen
                _animRobot.Visibility = ViewStates.Gone;

                // Show Button Yes and hide button try again
                _btnYes.Visibility = ViewStates.Visible;
                _btnYes.Text = ViewModel.NextButtonText;
                // Yes here and Try Again in the other branch both show NextButtonText and both set
                // GoToNextState, so the forward transition is the same for every model and only
                // the visible button differs.
                _btnYes.Click += (o, arg) =>
                {
                    ViewModel.GoToNextState = true;
                    ParentViewModel.ExecuteState();
                };

                _btnTryAgain.Visibility = ViewStates.Gone;
            }
            else
            {
                // Show Robot animation if Aspen
                _animRobot.Visibility = ViewStates.Visible;
                // The robot animation file is loaded only for PureA5; for other models the view is
                // Gone and no file is set.
                _animRobot.SetAnimation("turn_robot_upside_down.json");

                // Hide Button Yes and show button try again
                _btnYes.Visibility = ViewStates.Gone;

                _btnTryAgain.Visibility = ViewStates.Visible;
                _btnTryAgain.Text = ViewModel.NextButtonText;
                _btnTryAgain.Click += (o, arg) =>
                {
                    ViewModel.GoToNextState = true;
                    ParentViewModel.ExecuteState();
                };
            }

            // Button No (always shown)
            _btnNo = view.FindViewById<Button>(Resource.Id.btnNo);
            _btnNo.Text = ViewModel.AltNextButtonText;
            // No sets GoToAltNextState, the alternative forward path, and is wired for every
            // model.
            _btnNo.Click += (o, arg) =>
            {
                ViewModel.GoToAltNextState = true;
                ParentViewModel.ExecuteState();
            };
        }
    }
}
