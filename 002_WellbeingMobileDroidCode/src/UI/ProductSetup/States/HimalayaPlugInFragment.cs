/*
 * Shows the step that asks the user to plug in the appliance, with a localized heading, an empty
 * instructions label and the picture from the ProductSetupPlugInImage layout. The next button, the
 * previous button and the hardware back key each set the matching direction flag on the state view
 * model. Each then calls ParentViewModel.ExecuteState(null). Exit calls it with true. The screen
 * does not handle view model property changes, so it stays as built.
 */
using Android.Content.PM;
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
    public class HimalayaPlugInFragment : WellbeingFragmentBase<IStateMachineViewModel, IHimalayaPlugInState>
    {
        private ImageButton _btnPrev;
        private Button _btnNext;
        private ImageButton _btnExit;
        
        private TextView _lblHeading;
        private TextView _lblInstructions;
        private ImageView _imgAppliance;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
             return inflater.Inflate(Resource.Layout.ProductSetupPlugInImage, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            _lblHeading = view.FindViewById<TextView>(Resource.Id.lblHeading);
            _lblInstructions = view.FindViewById<TextView>(Resource.Id.lblInstructions);
            _imgAppliance = view.FindViewById<ImageView>(Resource.Id.imgAppliance);

            // The heading comes from a fixed string key; nothing here depends on the appliance
            // type.
            _lblHeading.Text = LanguageService.GetResourceString(StringKey.ProductSetupAirPlugHeader);
            // Only the heading carries text on this step; the instructions label is set empty.
            _lblInstructions.Text = "";

            _btnNext = view.FindViewById<Button>(Resource.Id.btnNext);
            _btnNext.Text = LanguageService.GetResourceString(StringKey.NextButton);
            _btnNext.Click += (o, arg) => {
                // The flag is set before the parent runs the state, the same order every step here
                // keeps.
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
                // The true argument is the exit form of the call; no direction flag is set for it.
                ParentViewModel.ExecuteState(null, true);
            };

        }

        public override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// The hardware back key takes the same path as the previous button; returning true marks
        /// the key as handled.
        /// </summary>
        public override bool OnBackPressed()
        {
            ViewModel.GoToPreviousState = true;
            ParentViewModel.ExecuteState(null);
            return true;
        }
    }
}
