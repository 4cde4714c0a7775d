/*
 * Shows the connect-to-appliance step with a visible progress bar, a heading, instructions, and a
 * button image chosen by IsPurifier. OnResume drives the work: each time the fragment resumes and
 * the state view model is not busy, it calls ParentViewModel.ExecuteState with no flag set. Prev,
 * Exit and the hardware back press are the only user actions wired here.
 */
using Android.OS;
using Android.Widget;
using Android.Views;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.States
{
    public class ConnectToApplianceStateFragment : WellbeingFragmentBase<IStateMachineViewModel, IConnectToApplianceState>
    {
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
            var view = inflater.Inflate(Resource.Layout.ConnectToAppliance, container, false);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            _progress = view.FindViewById<ProgressBar>(Resource.Id.progress);
            // The progress bar is made visible at creation, and nothing in this fragment hides it
            // again.
            _progress.Visibility = ViewStates.Visible;

            _lblHeading = view.FindViewById<TextView>(Resource.Id.lblHeading);
            _lblInstructions = view.FindViewById<TextView>(Resource.Id.lblInstructions);

            _lblHeading.Text = ViewModel.Heading;
            _lblInstructions.Text = ViewModel.Instructions;

            var imgBtn = view.FindViewById<ImageView>(Resource.Id.imgBtn);
            // IsPurifier picks the image: true gives push_btn_start_main, and false gives
            // push_ui_hold_for_sec_full_img.
            if (ViewModel.IsPurifier)
            {
                imgBtn.SetImageResource(Resource.Drawable.push_btn_start_main);
            }
            else
            {
                imgBtn.SetImageResource(Resource.Drawable.push_ui_hold_for_sec_full_img);
            }

            _btnNext = view.FindViewById<Button>(Resource.Id.btnNext);

            _btnPrev = view.FindViewById<ImageButton>(Resource.Id.btnPrev);
            _btnPrev.Click += (o, arg) =>
            {
                ViewModel.GoToPreviousState = true;
                ParentViewModel.ExecuteState();
            };

            _btnExit = view.FindViewById<ImageButton>(Resource.Id.btnExit);
            _btnExit.Click += (o, arg) =>
            {
                ParentViewModel.ExecuteState(exitStateMachine: true);
            };
        }

        public override void OnResume()
        {
            base.OnResume();

            // A missing view model counts as busy: ViewModel?.IsBusy is null when ViewModel is
            // null, and ?? true turns that into a return. Only a non-null view model that is not
            // busy reaches ExecuteState.
            if (ViewModel?.IsBusy ?? true)
            {
                return;
            }

            ParentViewModel.ExecuteState();
        }
        /// <summary>
        /// The hardware back press takes the same path as btnPrev and returns true.
        /// </summary>
        public override bool OnBackPressed()
        {
            ViewModel.GoToPreviousState = true;
            ParentViewModel.ExecuteState();
            return true;
        }
    }
}
