/*
 * Shows instructions before a barcode scan. For a Himalaya appliance it shows the open-door
 * heading with the appliance image; otherwise it shows the surface scan header and body and hides
 * the image. The next button, the previous button and the hardware back key set a direction flag
 * on the state view model and call ParentViewModel.ExecuteState(null). Exit passes true. While
 * IsLoading is true, next and previous are disabled and the next label gives way to a spinner. The
 * isViewCreated flag keeps that handler idle until OnViewCreated has bound the views.
 */
using System.ComponentModel;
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
    public class ScanBarcodeInstructionsFragment : WellbeingFragmentBase<IStateMachineViewModel, IScanBarcodeInstructionsState>
    {
        /// <summary>
        /// Set only at the end of OnViewCreated; until then the property handler would find the
        /// button and spinner fields null, so it checks this first.
        /// </summary>
        private bool isViewCreated;
        private ImageButton _btnPrev;
        private Button _btnNext;
        private ImageButton _btnExit;
        
        private TextView _lblHeading;
        private TextView _lblInstructions;
        private ImageView _imgAppliance;
        private ProgressBar _progress;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.ProductSetupQrCodeInstructions, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            _progress = view.FindViewById<ProgressBar>(Resource.Id.progress);

            _lblHeading = view.FindViewById<TextView>(Resource.Id.lblHeading);
            _lblInstructions = view.FindViewById<TextView>(Resource.Id.lblInstructions);
            _imgAppliance = view.FindViewById<ImageView>(Resource.Id.imgAppliance);

            // IsHimalaya true shows only the open-door heading and keeps the appliance image
            // visible; every other appliance gets the surface scan texts with the image hidden.
            if (ViewModel.IsHimalaya)
            {
                _lblHeading.Text = LanguageService.GetResourceString(StringKey.ProductSetupAirOpenDoor);
                _lblInstructions.Text = "";
            }
            else
            {
                _lblHeading.Text = LanguageService.GetResourceString(StringKey.ProductSetupSurfaceScanBarcodeHeader);
                _lblInstructions.Text = LanguageService.GetResourceString(StringKey.ProductSetupSurfaceScanBarcodeBody);
                // Invisible rather than Gone, so the image still holds its space and the rest of
                // the layout does not move.
                _imgAppliance.Visibility = ViewStates.Invisible;
            }


            _btnNext = view.FindViewById<Button>(Resource.Id.btnNext);
            _btnNext.Text = LanguageService.GetResourceString(StringKey.NextButton);
            _btnNext.Click += (o, arg) => {
                // The flag is set before the parent runs the state, the same order the previous
                // button and back key keep.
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

            // Set last, after every field the property handler reads has been assigned.
            isViewCreated = true;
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

        protected override void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Runs the base handler first, then acts on IsLoading once the views exist and a view
            // model is present.
            base.ViewModel_PropertyChanged(sender, e);
            if (isViewCreated && ViewModel != null && e.PropertyName == nameof(ViewModel.IsLoading))
            {
                // Chained assignment gives both buttons the same value: IsLoading true disables
                // next and previous, while exit stays usable.
                _btnNext.Enabled = _btnPrev.Enabled = !ViewModel.IsLoading;
                if (ViewModel.IsLoading)
                {
                    _progress.Visibility = ViewStates.Visible;
                    // The label is emptied while the spinner shows and gets the localized next
                    // text back when loading ends.
                    _btnNext.Text = "";
                }
                else
                {
                    _progress.Visibility = ViewStates.Invisible;
                    _btnNext.Text = LanguageService.GetResourceString(StringKey.NextButton);
                }
            }
        }
    }
}
