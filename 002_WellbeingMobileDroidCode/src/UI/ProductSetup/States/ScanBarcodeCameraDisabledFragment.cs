/*
 * Shows the barcode-scan step when camera access is off. It offers three routes onward: grant the
 * camera permission, enter the product ID by hand, or go back. It can also exit. Each route sets a
 * flag on this state's view model, or passes arguments, and then calls ExecuteState on the parent
 * state machine view model. The heading and instructions depend on whether the view model reports
 * a purifier.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;
using WellbeingMobile.Core.ViewModels.ProductSetup;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.States
{
    public class ScanBarcodeCameraDisabledFragment : WellbeingFragmentBase<IStateMachineViewModel, IScanBarcodeCameraDisabledState>
    {
        private ImageButton _btnPrev;
        private ImageButton _btnExit;
        private Button _btnProductId;
        private TextView _lblHeading;
        private TextView _lblInstructions;
        private TextView _lblPermissions;
        private Button _btnPermissions;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.ScanBarcodeCameraDisabled, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            _lblHeading = view.FindViewById<TextView>(Resource.Id.lblHeading);
            _lblInstructions = view.FindViewById<TextView>(Resource.Id.lblInstructions);

            // IsPurifier selects the air strings; every other product gets the surface strings.
            if (ViewModel.IsPurifier)
            {
                _lblHeading.Text = LanguageService.GetResourceString(StringKey.ProductSetupAirScanBarcodeHeader);
                _lblInstructions.Text = LanguageService.GetResourceString(StringKey.ProductSetupAirScanBarcodeBody);
            }
            else
            {
                _lblHeading.Text = LanguageService.GetResourceString(StringKey.ProductSetupSurfaceScanBarcodeHeader);
                _lblInstructions.Text = LanguageService.GetResourceString(StringKey.ProductSetupSurfaceScanBarcodeBody);
            }

            _lblPermissions = view.FindViewById<TextView>(Resource.Id.lblPermissions);
            _lblPermissions.Text = LanguageService.GetResourceString(StringKey.EnableCameraBody);

            _btnPermissions = view.FindViewById<Button>(Resource.Id.btnPermissions);
            _btnPermissions.Text = LanguageService.GetResourceString(StringKey.EnableCameraButton);
            // Asks the view model's permission handler for the camera status and advances only
            // when it reports Authorized. Any other status leaves the user on this screen without
            // calling the state machine.
            _btnPermissions.Click +=  async (s, e) =>
            {
                var checkCameraPermission = await ViewModel.HandlePermissions.CameraPermissionGranted();
                if (checkCameraPermission == Core.Services.CameraPermissionStatusTypes.Authorized)
                {
                    // The flag is set before ExecuteState, so it is already in place when the
                    // state machine runs.
                    ViewModel.GoToNextState = true;
                    await ParentViewModel.ExecuteState();
                }
            };

            // Header
            _btnPrev = view.FindViewById<ImageButton>(Resource.Id.btnPrev);
            _btnPrev.Click += (o, arg) =>
            {
                // Raises the back flag first, then runs the state machine, in the same order as
                // the other buttons.
                ViewModel.GoToPreviousState = true;
                ParentViewModel.ExecuteState();
            };

            _btnExit = view.FindViewById<ImageButton>(Resource.Id.btnExit);
            _btnExit.Click += (o, arg) =>
            {
                // Exit passes null and true, unlike the information pages, which pass null and
                // false.
                ParentViewModel.ExecuteState(null, true);
            };

            // Footer
            _btnProductId = view.FindViewById<Button>(Resource.Id.btnProductId);
            _btnProductId.Text = LanguageService.GetResourceString(StringKey.ProductSetupEnterIDManuallyButton);
            _btnProductId.Click +=  async (o, arg) =>
            {
                // Marks the manual-entry route and then awaits the state machine, so pressing the
                // button moves to the alternate next state rather than the normal one.
                ViewModel.GoToAltNextState = true;
                await ParentViewModel.ExecuteState();
            };
        }
    }
}
