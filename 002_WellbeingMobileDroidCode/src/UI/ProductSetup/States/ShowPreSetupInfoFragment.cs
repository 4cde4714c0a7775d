/*
 * Shows the pre-setup information step and adapts its picture to ViewModel.ApplianceModel. The
 * three purifier models get a static appliance image and trigger
 * ParentViewModel.GetLocationInvoke, PureA5 gets the turn animation, and other models get neither.
 * Controls are wired directly in OnViewCreated, which then sets isViewCreated so that later
 * IsLoading notifications only touch controls already found. While IsLoading is true, Prev and
 * Next are disabled and the progress bar replaces Next's label.
 */
using System;
using Android.OS;
using Android.Widget;
using Android.Views;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;
using WellbeingMobile.Droid.Code.Common.UI;
using Com.Airbnb.Lottie;
using System.ComponentModel;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.States
{
    public class ShowPreSetupInfoFragment : WellbeingFragmentBase<IStateMachineViewModel, IShowPreSetupInfoState>
    {
        private bool isViewCreated = false;

        private ImageButton _btnPrev;

        private Button _btnNext;

        private ImageButton _btnExit;

        private TextView _lblHeading;

        private TextView _lblInstructions;

        private ImageView _imgAppliance;

        private ProgressBar _progress;

        private LottieAnimationView _animTurn;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.PreSetup_Info, container, false);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            //Button Prev
            _btnPrev = view.FindViewById<ImageButton>(Resource.Id.btnPrev);
            _btnPrev.Click += (o, arg) =>
            {
                ViewModel.GoToPreviousState = true;
                ParentViewModel.ExecuteState();
            };

            //Button Exit
            _btnExit = view.FindViewById<ImageButton>(Resource.Id.btnExit);
            _btnExit.Click += (o, arg) =>
            {
                ParentViewModel.ExecuteState(exitStateMachine: true);
            };

            // Heading
            _lblHeading = view.FindViewById<TextView>(Resource.Id.lblHeading);
            _lblHeading.Text = ViewModel.Heading;
            // Instructions
            _lblInstructions = view.FindViewById<TextView>(Resource.Id.lblInstructions);
            _lblInstructions.Text = ViewModel.Instructions;
            // Show the Image of Appliance (If needed)
            if (ViewModel.ApplianceModel == ApplianceModel.Purifier || ViewModel.ApplianceModel == ApplianceModel.PurifierLarge
                || ViewModel.ApplianceModel == ApplianceModel.PurifierWaterDispenser)
            {
                // Purifier, PurifierLarge and PurifierWaterDispenser all take this branch. The
                // image view is looked up only here, so _imgAppliance stays null for other models.
                _imgAppliance = view.FindViewById<ImageView>(Resource.Id.imgAppliance);
                _imgAppliance.Visibility = ViewStates.Visible;

                // GetLocationInvoke is called during view creation, before any button is pressed,
                // and only for these three models.
                ParentViewModel.GetLocationInvoke();

                // Purifier gets icon_pairing_top_purifier; PurifierLarge and
                // PurifierWaterDispenser both fall to the else and get icon_pairing_top_aspen.
                if (ViewModel.ApplianceModel == ApplianceModel.Purifier)
                {
                    _imgAppliance.SetImageResource(Resource.Drawable.icon_pairing_top_purifier);
                }
                else
                {
                    _imgAppliance.SetImageResource(Resource.Drawable.icon_pairing_top_aspen);
                }
            }
            else if (ViewModel.ApplianceModel == ApplianceModel.PureA5)
            {
                // Only PureA5 looks up and shows the turn animation, so _animTurn is null for
                // every other model.
                _animTurn = view.FindViewById<LottieAnimationView>(Resource.Id.animTurn);
                _animTurn.Visibility = ViewStates.Visible;
            }

            // Next Button
            _btnNext = view.FindViewById<Button>(Resource.Id.btnNext);
            _btnNext.Text = LanguageService.GetResourceString(StringKey.NextButton);
            _btnNext.Click += (o, arg) =>
            {
                ViewModel.GoToNextState = true;
                ParentViewModel.ExecuteState();
            };

            // Progress Bar
            _progress = view.FindViewById<ProgressBar>(Resource.Id.progress);

            // Set last, after every control field used by ViewModel_PropertyChanged has been
            // assigned.
            isViewCreated = true;
        }

        public override bool OnBackPressed()
        {
            ViewModel.GoToPreviousState = true;
            ParentViewModel.ExecuteState();
            return true;
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (isViewCreated && ViewModel != null)
            {
                if (e.PropertyName == nameof(ViewModel.IsLoading))
                {
                    _btnPrev.Enabled = _btnNext.Enabled = !ViewModel.IsLoading;

                    if (ViewModel.IsLoading)
                    {
                        _progress.Visibility = ViewStates.Visible;
                        // Next's label is blanked while the progress bar is visible.
                        _btnNext.Text = "";
                    }
                    else
                    {
                        _progress.Visibility = ViewStates.Invisible;
                        // When loading ends, the label is taken from ViewModel.NextButtonTitle,
                        // while at creation it came from the NextButton language string.
                        _btnNext.Text = ViewModel.NextButtonTitle;
                    }
                }
            }
        }
    }
}
