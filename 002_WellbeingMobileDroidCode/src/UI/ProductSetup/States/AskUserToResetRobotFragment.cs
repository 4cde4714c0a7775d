/*
 * One step of the product-setup state machine, asking the user to reset the robot. It shows the
 * step view model's heading, instructions and start-over button title. Each of its three buttons
 * hands control to the parent state machine through ExecuteState with a null first argument.
 */
using Android.Views;
using Android.Widget;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.States
{
    public class AskUserToResetRobotFragment : WellbeingFragmentBase<IStateMachineViewModel, IAskUserToResetRobotState>
    {
        private ImageButton _btnPrev;
        private ImageButton _btnExit;
        private TextView _lblHeading;
        private TextView _lblInstructions;
        private Button _btnStartOver;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.FragmentAskUserToResetRobot, container, false);
        }

        public override void OnViewCreated(View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            _lblHeading = view.FindViewById<TextView>(Resource.Id.lblHeader);
            _lblHeading.Text = ViewModel?.Heading;

            _lblInstructions = view.FindViewById<TextView>(Resource.Id.lblInstructions);
            _lblInstructions.Text = ViewModel?.Instructions;

            _btnPrev = view.FindViewById<ImageButton>(Resource.Id.btnBack);
            _btnPrev.Click += (o, arg) =>
                              {
                                  // Set before ExecuteState so the direction flag is already in
                                  // place when the parent state machine runs.
                                  ViewModel.GoToPreviousState = true;
                                  ParentViewModel?.ExecuteState(null, false);
                              };

            _btnExit = view.FindViewById<ImageButton>(Resource.Id.btnExit);
            _btnExit.Click += (o, arg) =>
                              {
                                  // Unlike the other two buttons, exit sets no flag on the step
                                  // and passes true as ExecuteState's second argument.
                                  ParentViewModel?.ExecuteState(null, true);
                              };

            // The start-over button is the layout's continue button, and it sets GoToNextState
            // rather than a separate restart flag.
            _btnStartOver = view.FindViewById<Button>(Resource.Id.btnContinue);
            _btnStartOver.Text = ViewModel?.StartOverButtonTitle;
            _btnStartOver.Click += (o, arg) =>
                                   {
                                       ViewModel.GoToNextState = true;
                                       ParentViewModel?.ExecuteState(null, false);
                                   };
        }
    }
}
