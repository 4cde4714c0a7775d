/*
 * Shows the setup step that asks the user to close the purifier's panel. Heading and button text
 * are looked up from keys the state view model supplies, and the image is chosen by IsPureA9.
 * Next, Back and Exit each call ExecuteState on the parent state machine; Back first sets
 * GoToPreviousState on the state, and Exit passes exitStateMachine. Changes to IsLoading are moved
 * onto the UI thread of the navigation service's activity to show or remove the progress bar.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmMobile.Core.Mvvm.Api;
using MvvmMobile.Core.Navigation;
using MvvmMobile.Droid.Navigation;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;
using WellbeingMobile.Droid.Code.Common.UI;
using AndroidX.AppCompat.App;
using System.ComponentModel;
using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.States
{
    public class AskUserToClosePanelFragment : WellbeingFragmentBase<IStateMachineViewModel, IAskUserToCloseSidePanelState>
    {
        private ImageButton _btnPrev;
        private Button _btnNext;
        private ImageButton _btnExit;
        private TextView _lblHeading;
        private TextView _lblInstructions;
        private ProgressBar _progress;
        private ImageView _imgPurifier;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.ask_user_to_close_panel_fragment, container, false);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            _progress = view.FindViewById<ProgressBar>(Resource.Id.progress);

            _lblHeading = view.FindViewById<TextView>(Resource.Id.lblHeading);
            // Title is a resource key, not display text, so it is resolved through
            // LanguageService; ButtonTitle below works the same way.
            _lblHeading.Text = LanguageService.GetResourceString(ViewModel.Title);
            _lblInstructions = view.FindViewById<TextView>(Resource.Id.lblInstructions);
            // The instructions label is deliberately left blank for this step.
            _lblInstructions.Text = "";

            _imgPurifier = view.FindViewById<ImageView>(Resource.Id.img_purifier);
            // IsPureA9 selects the image variant with windows; every other model gets the plain
            // door-up image.
            if (ViewModel.IsPureA9)
            {
                _imgPurifier.SetImageResource(Resource.Mipmap.pureflow360_door_up_windows);
            }
            else
            {
                _imgPurifier.SetImageResource(Resource.Mipmap.pureflow360_door_up);
            }

            _btnNext = view.FindViewById<Button>(Resource.Id.btn_next);
            _btnNext.Text = LanguageService.GetResourceString(ViewModel.ButtonTitle);
            _btnNext.Click += (o, arg) => ParentViewModel.ExecuteState();

            _btnPrev = view.FindViewById<ImageButton>(Resource.Id.btn_prev);
            // Back and Next call the same ExecuteState, so setting GoToPreviousState first is the
            // only thing that makes this a backwards move.
            _btnPrev.Click += (o, arg) =>
            {
                ((IStateViewModel)ViewModel).GoToPreviousState = true;
                ParentViewModel.ExecuteState();
            };

            _btnExit = view.FindViewById<ImageButton>(Resource.Id.btn_exit);
            _btnExit.Click += (o, arg) => ParentViewModel.ExecuteState(exitStateMachine: true);
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            AppNavigation appNavigation = Resolver.Resolve<INavigation>() as AppNavigation;
            AppCompatActivity topActivity = appNavigation.GetContext() as AppCompatActivity;
            topActivity.RunOnUiThread(() =>
            {
                // Only IsLoading is handled; Gone rather than Invisible removes the progress bar
                // from the layout when loading ends.
                if (e.PropertyName == nameof(ViewModel.IsLoading))
                    _progress.Visibility = ViewModel.IsLoading ? ViewStates.Visible : ViewStates.Gone;
            });
        }
    }
}
