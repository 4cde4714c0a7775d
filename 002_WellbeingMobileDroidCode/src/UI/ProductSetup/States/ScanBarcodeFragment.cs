/*
 * Runs the barcode-scanning setup step. It sizes its layout to the display, checks camera
 * permission, and then embeds a CustomScannerFragment whose results come back through
 * HandleScanResultAsync. Each non-empty scan pauses analysis, shows a looping progress animation,
 * stores the text as the appliance ID and validates it, checking certificate and hash only for an
 * ID that passes IsValidID. On success the progress loop ends in a success animation whose
 * completion stops the scanner and advances the parent state machine; on failure the covers return
 * and analysis resumes. _currentProgressIndication and _succeededProgressDoneListener are the
 * state shared between the scan handler and the animation callbacks.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Fragment.App;
using ZXing;
using Com.Airbnb.Lottie;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Core.Services;
using System.Threading.Tasks;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using System;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Droid.Code.Common.UI.Listeners;
using WellbeingMobile.Droid.Code.Common.Helpers;
using Xamarin.Essentials;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.States
{
    public class ScanBarcodeFragment : WellbeingFragmentBase<IStateMachineViewModel, IScanBarcodeState>
    {
        private CustomScannerFragment _scanFragment;
        private LottieAnimationView _animation;
        private ImageButton _btnPrev;
        private ImageButton _btnExit;
        private ConstraintLayout _upperLayout;
        private TextView _lblHeading;
        private TextView _lblInstructions;
        private ConstraintLayout _bottomLayout;
        private Button _btnProductId;
        private Button _btnTorch;
        private FrameLayout _successScannerCover;
        private FrameLayout _upperScannerCover;
        private FrameLayout _bottomScannerCover;
        private FrameLayout _progressScannerCover;
        /// <summary>
        /// Last requested indication; ProgressAnimationCompleted reads it at the end of each
        /// progress cycle to decide whether to loop again, hide, or switch to the success
        /// animation.
        /// </summary>
        private ScanBarcodeProgressIndication _currentProgressIndication;
        /// <summary>
        /// Run once the success animation finishes; it is replaced on every
        /// SetScanBarcodeProgressIndication call, so Show and Hide set it back to null.
        /// </summary>
        private Action _succeededProgressDoneListener;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.scan_barcode_fragment, container, false);
            return view;
        }

        /// <summary>
        /// As async void, Android does not wait for this method, so the fragment can be detached by
        /// the time an await resumes; that is why IsAdded is checked again before the scanner
        /// transaction.
        /// </summary>
        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            if (!IsAdded) return;
            ViewModel.ResetData();

            // UI Layout Sizing
            int upperLayoutHeight = (int)(DeviceDisplay.MainDisplayInfo.Height * 0.30);
            _animation = view.FindViewById<LottieAnimationView>(Resource.Id.animation);
            _upperLayout = view.FindViewById<ConstraintLayout>(Resource.Id.upper_layout);
            // Upper and lower panels each take 30% of the display height; for a 2400 px display
            // that is (int)720.0 = 720 px, with the cast truncating any fraction.
            _upperLayout.LayoutParameters.Height = upperLayoutHeight;
            _bottomLayout = view.FindViewById<ConstraintLayout>(Resource.Id.bottom_layout);
            _bottomLayout.LayoutParameters.Height = upperLayoutHeight;

            // The two scanner covers take 11% each; for a 2400 px display that is (int)264.0 = 264
            // px.
            int scanCoverHeight = (int)(DeviceDisplay.MainDisplayInfo.Height * 0.11);
            _upperScannerCover = view.FindViewById<FrameLayout>(Resource.Id.upper_scanner_cover);
            _upperScannerCover.LayoutParameters.Height = scanCoverHeight;
            _bottomScannerCover = view.FindViewById<FrameLayout>(Resource.Id.bottom_scanner_cover);
            _bottomScannerCover.LayoutParameters.Height = scanCoverHeight;

            _progressScannerCover = view.FindViewById<FrameLayout>(Resource.Id.progress_scanner_cover);
            _successScannerCover = view.FindViewById<FrameLayout>(Resource.Id.success_scanner_cover);

            _lblHeading = view.FindViewById<TextView>(Resource.Id.lblHeading);
            _lblHeading.Text = ViewModel.Heading;
            _lblInstructions = view.FindViewById<TextView>(Resource.Id.lblInstructions);
            _lblInstructions.Text = ViewModel.Instructions;

            _btnPrev = view.FindViewById<ImageButton>(Resource.Id.btn_prev);
            // Back and Next share ExecuteState, so GoToPreviousState must be set first to make
            // this a backwards move.
            _btnPrev.Click += (o, arg) =>
            {
                ((IStateViewModel)ViewModel).GoToPreviousState = true;
                ParentViewModel.ExecuteState();
            };

            _btnExit = view.FindViewById<ImageButton>(Resource.Id.btn_exit);
            _btnExit.Click += (o, arg) => ParentViewModel.ExecuteState(exitStateMachine: true);

            _btnProductId = view.FindViewById<Button>(Resource.Id.btn_product_id);
            _btnProductId.Text = LanguageService.GetResourceString(StringKey.ProductSetupEnterIDManuallyButton);
            // The button is labelled for entering the ID by hand; GoToAltNextState makes
            // ExecuteState take that branch instead of the normal next state.
            _btnProductId.Click += async (o, arg) =>
            {
                ((IStateViewModel)ViewModel).GoToAltNextState = true;
                await ParentViewModel.ExecuteState();
            };

            // The buttons above are wired before this check so they work even when permission is
            // refused; the torch and scanner below are set up only when the status is not
            // Unauthorized.
            var permissionStatus = await ViewModel.HandlePermissions.CameraPermissionGranted();
            if (permissionStatus == CameraPermissionStatusTypes.Unauthorized)
            {
                // A refused permission sets GoToAltRightState and hands control back to the state
                // machine, skipping scanner setup.
                ViewModel.GoToAltRightState = true;
                await ParentViewModel.ExecuteState();
                return;
            }

            _btnTorch = view.FindViewById<Button>(Resource.Id.btn_torch);
            _btnTorch.Text = LanguageService.GetResourceString(StringKey.ProductSetupTurnOnFlashlightButton);
            _btnTorch.Click += (o, arg) =>
            {
                _scanFragment?.ToggleTorch();
                // IsTorchOn is read after toggling so the label offers the opposite action; with
                // no scanner yet it falls back to the turn-on text.
                _btnTorch.Text = (_scanFragment?.IsTorchOn ?? false) ?
                                    LanguageService.GetResourceString(StringKey.ProductSetupTurnOffFlashlightButton) :
                                    LanguageService.GetResourceString(StringKey.ProductSetupTurnOnFlashlightButton);
            };

            await System.Threading.Tasks.Task.Delay(100);
            _scanFragment = new CustomScannerFragment { ScanResultHandler = HandleScanResultAsync, UseCustomOverlayView = true };
            var scanner_container = view.FindViewById<View>(Resource.Id.scanner_container);
            // ChildFragmentManager cannot be used on a fragment that is no longer added, so setup
            // stops if it was detached during the awaits.
            if (!IsAdded)
                return;
            // CommitAllowingStateLoss lets the transaction go through even if the activity has
            // saved its state meanwhile.
            ChildFragmentManager?.BeginTransaction()?.Replace(Resource.Id.scanner_container, _scanFragment)?.CommitAllowingStateLoss();

        }

        public override void OnPause()
        {
            base.OnPause();

            // Scanning stops on pause; nothing in this class starts it again on resume.
            _scanFragment?.StopScanning();
        }

        /// <summary>
        /// The scanner may call back off the UI thread, so the work is posted to the activity's UI
        /// thread; with no Activity the result is dropped.
        /// </summary>
        private void HandleScanResultAsync(Result result)
        {
            ((Android.App.Activity)Activity)?.RunOnUiThread(async () =>
            {
                if (result != null && !String.IsNullOrWhiteSpace(result.Text) && ViewModel != null)
                {
                    // Analysis is paused so no further results arrive while this one is being
                    // validated.
                    _scanFragment?.PauseAnalysis();
                    SetScanBarcodeProgressIndication(ScanBarcodeProgressIndication.Show);

                    ViewModel.ApplianceIdStr = result.Text;
                    bool isValidID = ViewModel.IsValidID;
                    // The && short-circuits, so the certificate and hash check runs only for an ID
                    // that passes IsValidID; ConfigureAwait(true) keeps the continuation on the UI
                    // thread for the view updates below.
                    bool validHash = isValidID && await ViewModel.IsCertificateAndHashValid().ConfigureAwait(true);

                    // A pending exit, back or alternate-next flag also counts as success, so such
                    // a request still ends the progress loop and triggers ExecuteState.
                    if (validHash ||
                        ((IStateViewModel)ViewModel).ExitSetup ||
                        ((IStateViewModel)ViewModel).GoToPreviousState ||
                        ((IStateViewModel)ViewModel).GoToAltNextState)
                    {
                        // Succeeded is only stored here: the current progress cycle finishes, the
                        // success animation plays, and only when it ends does this callback run.
                        SetScanBarcodeProgressIndication(ScanBarcodeProgressIndication.Succeeded, () =>
                        {
                            // Do a state transition after the parent container has completed close down.
                            _scanFragment?.StopScanning();
                            ParentViewModel.ExecuteState();
                        });
                    }
                    else
                    {
                        // A rejected ID restores the covers and resumes analysis for the next
                        // scan.
                        SetScanBarcodeProgressIndication(ScanBarcodeProgressIndication.Hide);
                        _scanFragment?.ResumeAnalysis();
                    }


                }
            });
        }

        /// <summary>
        /// Only Show and Hide change views at once; Succeeded is only stored and acted
        /// on when the looping progress animation next completes.
        /// </summary>
        public void SetScanBarcodeProgressIndication(ScanBarcodeProgressIndication indication,
                                                     Action succeededProgressDoneListener = null)
        {
            // Before OnViewCreated finds the animation view, calls change nothing, not even the
            // stored indication.
            if (_animation == null) return;

            _currentProgressIndication = indication;
            _succeededProgressDoneListener = succeededProgressDoneListener;

            if (indication == ScanBarcodeProgressIndication.Show)
            {
                // Start progress animation (loops)
                _animation.CancelAnimation();
                _upperScannerCover.Visibility = ViewStates.Gone;
                _bottomScannerCover.Visibility = ViewStates.Gone;
                _successScannerCover.Visibility = ViewStates.Gone;
                _progressScannerCover.Visibility = ViewStates.Visible;
                _animation.SetAnimation("progress_light.json");
                _animation.RemoveAllAnimatorListeners();
                // The listener's completion callback is ProgressAnimationCompleted, which decides
                // after each cycle whether to loop, hide or succeed.
                _animation.AddAnimatorListener(new AnimatorListener(null, ProgressAnimationCompleted));
                _animation.PlayAndShow();
            }
            else if (indication == ScanBarcodeProgressIndication.Hide)
            {
                // Stop and hide animation
                _animation.RemoveAllAnimatorListeners();
                // Hide removes the listeners first, so no pending progress completion can act on
                // this stop afterwards.
                _upperScannerCover.Visibility = ViewStates.Visible;
                _bottomScannerCover.Visibility = ViewStates.Visible;
                _successScannerCover.Visibility = ViewStates.Gone;
                _progressScannerCover.Visibility = ViewStates.Gone;
                _animation.StopAndHide();
            }
        }

        private void ProgressAnimationCompleted()
        {
            if (_animation == null)
                return;

            if (_currentProgressIndication == ScanBarcodeProgressIndication.Hide)
            {
                _animation.RemoveAllAnimatorListeners();
                _upperScannerCover.Visibility = ViewStates.Visible;
                _bottomScannerCover.Visibility = ViewStates.Visible;
                _successScannerCover.Visibility = ViewStates.Gone;
                _progressScannerCover.Visibility = ViewStates.Gone;
                _animation.StopAndHide();
            }
            else if (_currentProgressIndication == ScanBarcodeProgressIndication.Succeeded)
            {
                // Switches from the looping progress file to the one-shot success file, with
                // SuccessAnimationCompleted as its only listener.
                _animation.CancelAnimation();
                _upperScannerCover.Visibility = ViewStates.Gone;
                _bottomScannerCover.Visibility = ViewStates.Gone;
                _successScannerCover.Visibility = ViewStates.Visible;
                _progressScannerCover.Visibility = ViewStates.Gone;
                _animation.SetAnimation("success_light.json");
                _animation.RemoveAllAnimatorListeners();
                _animation.AddAnimatorListener(new AnimatorListener(null, SuccessAnimationCompleted));
                _animation.PlayAnimation();
            }
            else
            {
                // Still Show, so the progress animation plays again, giving the loop.
                _upperScannerCover.Visibility = ViewStates.Gone;
                _bottomScannerCover.Visibility = ViewStates.Gone;
                _successScannerCover.Visibility = ViewStates.Gone;
                _progressScannerCover.Visibility = ViewStates.Visible;
                _animation.PlayAnimation();
            }
        }

        private void SuccessAnimationCompleted()
        {
            if (_animation == null)
                return;

            _animation.RemoveAllAnimatorListeners();
            _animation.StopAndHide();
            // The indication is reset to Hide before the stored callback runs, so the indicator
            // already counts as finished when the transition starts.
            _currentProgressIndication = ScanBarcodeProgressIndication.Hide;

            // The callback is not cleared here; it stays stored until the next
            // SetScanBarcodeProgressIndication call.
            _succeededProgressDoneListener?.Invoke();
        }
    }
}
