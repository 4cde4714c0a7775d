/*
 * Shows the success screen after the phone reaches the appliance, choosing heading, body text and
 * image by whether the appliance is a purifier. Next and previous set GoToNextState or
 * GoToPreviousState on the state view model, then call ParentViewModel.ExecuteState(null). Exit
 * passes true instead. The hardware back key takes the same path as the previous button. While the
 * view model reports IsLoading, next and previous are disabled and the next label is replaced by a
 * progress spinner. The isViewCreated flag keeps that handler idle until the views are bound.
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
    public class ConnectionToApplianceSuccessfulFragment : WellbeingFragmentBase<IStateMachineViewModel, IConnectionToApplianceSuccessfulState>
    {
        /// <summary>
        /// Set only at the end of OnViewCreated; before that the button and spinner fields are
        /// still null, so ViewModel_PropertyChanged must skip its work.
        /// </summary>
        private bool isViewCreated;
        private ImageButton _btnPrev;
        private Button _btnNext;
        private ImageButton _btnExit;
        
        private TextView _lblHeading;
        private TextView _lblInstructions;
        private ProgressBar _progress;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.ProductSetupConnected, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            _progress = view.FindViewById<ProgressBar>(Resource.Id.progress);

            _lblHeading = view.FindViewById<TextView>(Resource.Id.lblHeading);
            _lblInstructions = view.FindViewById<TextView>(Resource.Id.lblInstructions);

            ImageView img = view.FindViewById<ImageView>(Resource.Id.img);

            // A purifier gets the air pairing success texts and the power switch image; every
            // other appliance gets the surface texts and the charging image.
            if (ViewModel.IsPurifier)
            {
                _lblHeading.Text = LanguageService.GetResourceString(StringKey.ProductSetupAirPairSuccessHeader);
                _lblInstructions.Text = LanguageService.GetResourceString(StringKey.ProductSetupAirPairSuccessBody);
                img.SetImageResource(Resource.Drawable.ic_power_switch_on_a7_a9);
            }
            else
            {
                _lblHeading.Text = LanguageService.GetResourceString(StringKey.ProductSetupSurfaceConnectionSuccessfullHeader);
                _lblInstructions.Text = LanguageService.GetResourceString(StringKey.ProductSetupSurfaceConnectionSuccessfullBody);
                img.SetImageResource(Resource.Drawable.cleanBotCharging);
            }

            _btnNext = view.FindViewById<Button>(Resource.Id.btnNext);
            _btnNext.Text = LanguageService.GetResourceString(StringKey.NextButton);
            _btnNext.Click += (o, arg) => {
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

        public override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// Same effect as the previous button: flag first, then the state run; true marks the key
        /// as handled.
        /// </summary>
        public override bool OnBackPressed()
        {
            ViewModel.GoToPreviousState = true;
            ParentViewModel.ExecuteState(null);
            return true;
        }

        /// <summary>
        /// Acts only on IsLoading, only once the views exist and a view model is present; other
        /// property names are ignored.
        /// </summary>
        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (isViewCreated && ViewModel != null && e.PropertyName == nameof(ViewModel.IsLoading))
            {
                // Chained assignment gives both buttons the same value: IsLoading true leaves next
                // and previous disabled, while exit stays usable.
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
