/*
 * Shows the final setup screen, with heading, instructions and button text from the view model.
 * The back button is hidden, so the done button and exit are the only ways out. Done calls
 * ExecuteState(null, false) and exit calls ExecuteState(null, true). Every property change is
 * posted onto the current activity's UI thread. There, IsLoading disables the done button and
 * swaps its label for a spinner.
 */
using System.ComponentModel;
using Android.Content.PM;
using Android.Gms.Common.Util;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using MvvmMobile.Core.Mvvm.Api;
using MvvmMobile.Core.Navigation;
using MvvmMobile.Droid.Navigation;
using WellbeingMobile.Core;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.States
{
    public class RobotDoneFragment : WellbeingFragmentBase<IStateMachineViewModel, IRobotDoneState>
    {
        private TextView _lblHeading;
        private TextView _lblInstructions;

        private Button _btnDone;
        private ProgressBar _progress;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.ProductSetupDone, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Kept as locals rather than fields: the back button is only hidden and exit only
            // needs its click handler.
            ImageButton _btnPrev = view.FindViewById<ImageButton>(Resource.Id.btnPrev);
            // Invisible keeps the button's space in the layout while removing the way back from
            // this last step.
            _btnPrev.Visibility = ViewStates.Invisible;

            _lblHeading = view.FindViewById<TextView>(Resource.Id.lblHeading);
            _lblHeading.Text = ViewModel.Heading;

            _lblInstructions = view.FindViewById<TextView>(Resource.Id.lblInstructions);
            string instructions =  ViewModel.Instructions;
            _lblInstructions.Text = instructions;

            _btnDone = view.FindViewById<Button>(Resource.Id.btnDone);
            _btnDone.Text = ViewModel.ButtonTitle;
            _btnDone.Click += (o, arg) => {
                // false is passed explicitly, as the non-exit counterpart of the exit call below.
                ParentViewModel.ExecuteState(null, false);
            };

            ImageButton _btnExit = view.FindViewById<ImageButton>(Resource.Id.btnExit);
            _btnExit.Click += (o, arg) => {
                ParentViewModel.ExecuteState(null, true);
            };
            _progress = view.FindViewById<ProgressBar>(Resource.Id.progress);
        }
       
        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The activity is reached through the navigation service; this relies on the resolved
            // INavigation being AppNavigation and its context an AppCompatActivity, since each
            // as-cast otherwise yields null.
            AppNavigation app = Resolver.Resolve<INavigation>() as AppNavigation;
            var activity = app.GetContext() as AppCompatActivity;
            // Every change is posted whatever its name; only IsLoading does anything once on the
            // UI thread.
            activity.RunOnUiThread(() =>
            {
                if (e.PropertyName == nameof(ViewModel.IsLoading))
                {
                    _btnDone.Enabled = !ViewModel.IsLoading;
                    // IsLoading true shows the spinner on an empty, disabled button; false hides
                    // it and restores ButtonTitle.
                    if (ViewModel.IsLoading)
                    {
                        _progress.Visibility = ViewStates.Visible;
                        _btnDone.Text = "";
                    }
                    else
                    {
                        _progress.Visibility = ViewStates.Invisible;
                        _btnDone.Text = ViewModel.ButtonTitle;
                    }
                }
            });
        }
    }
}
