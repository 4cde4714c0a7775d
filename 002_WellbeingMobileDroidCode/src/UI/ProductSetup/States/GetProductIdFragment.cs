/*
 * Lets the user type a product ID, or switch to scanning, during product setup. Typed text is
 * pushed into ViewModel.ApplianceIdValidatableProperty, and the fragment reacts to the view
 * model's change notifications. ApplianceIdCorrect enables Next, validation results set the
 * field's helper text or error, and IsLoading swaps Next's label for a spinner. Next raises
 * IsLoading around a synchronous ExecuteState call, and Scan takes the alternate path.
 * isViewCreated keeps notifications from touching controls before OnViewCreated has found them.
 */
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using WellbeingMobile.Core.Common.StateMachine;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.Controls;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.States
{
    public class GetProductIdFragment : WellbeingFragmentBase<IStateMachineViewModel, IGetProductIdState>
    {
        private bool isViewCreated = false;

        private View _view;

        private ImageButton _btnPrev;

        private Button _btnNext;

        private ImageButton _btnExit;

        private Button _btnScan;

        private TextView _lblHeading;

        private TextView _lblInstructions;

        private EditTextWithClearButton _txtProductID;

        private TextInputLayout _applianceIdLayout;

        private ProgressBar _spnLoggingIn;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            _view = inflater.Inflate(Resource.Layout.GetProductId, container, false);
            return _view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Instructions
            _lblInstructions = view.FindViewById<TextView>(Resource.Id.lblInstructions);
            // The heading and instruction texts come from LanguageService, not from the state view
            // model.
            _lblInstructions.Text = LanguageService.GetResourceString(StringKey.ProductSetupSurfaceScanBarcodeHintBody);

            // Heading
            _lblHeading = view.FindViewById<TextView>(Resource.Id.lblHeading);
            _lblHeading.Text = LanguageService.GetResourceString(StringKey.ProductSetupSurfaceScanBarcodeHint);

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

            _btnScan = view.FindViewById<Button>(Resource.Id.btnScan);
            _btnScan.Text = LanguageService.GetResourceString(StringKey.ProductSetupScanButton);
            _btnScan.Click += (o, arg) =>
            {
                // Scan sets GoToAltNextState. Next sets no move flag and calls ExecuteState with
                // only IsLoading raised.
                ViewModel.GoToAltNextState = true;
                ParentViewModel.ExecuteState();
            };

            _btnNext = view.FindViewById<Button>(Resource.Id.btnNext);
            // Next starts disabled and is enabled only by a true ApplianceIdCorrect notification
            // or by IsLoading returning to false.
            _btnNext.Enabled = false;
            _btnNext.Text = LanguageService.GetResourceString(StringKey.NextButton);
            _btnNext.Click += (o, arg) =>
            {
                // IsLoading brackets ExecuteState. The true notification disables Prev and Next
                // and shows the spinner, and the false one restores them as soon as the
                // synchronous call returns.
                ViewModel.IsLoading = true;
                ParentViewModel.ExecuteState();
                ViewModel.IsLoading = false;
            };

            _applianceIdLayout = _view.FindViewById<TextInputLayout>(Resource.Id.applianceIdLayout);
            _applianceIdLayout.Hint = LanguageService.GetResourceString(StringKey.ProductSetupScanBarcodeProductID);

            _txtProductID = _view.FindViewById<EditTextWithClearButton>(Resource.Id.txtProductID);
            // Losing focus and every text change both write the current text into the validatable
            // property, so the view model receives the same value either way.
            _txtProductID.FocusChange += (o, arg) =>
            {
                if (!arg.HasFocus)
                {
                    ViewModel.ApplianceIdValidatableProperty.Value = _txtProductID.Text;
                }
            };
            _txtProductID.AfterTextChanged += (o, arg) =>
            {
                ViewModel.ApplianceIdValidatableProperty.Value = _txtProductID.Text;
            };

            _spnLoggingIn = _view.FindViewById<ProgressBar>(Resource.Id.spnLoggingIn);

            isViewCreated = true;
        }

        protected override void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (isViewCreated && ViewModel != null)
            {
                if (e.PropertyName == nameof(ViewModel.ApplianceIdCorrect))
                {
                    _btnNext.Enabled = ViewModel.ApplianceIdCorrect;
                }
                else if (e.PropertyName == nameof(ViewModel.ApplianceIdValidatableProperty))
                {
                    // A new value clears any certificate/hash error and shows the
                    // ProductIDNumberHint helper only while the value is invalid. For example,
                    // valid input leaves both Error and HelperText null.
                    _applianceIdLayout.Error = null;
                    _applianceIdLayout.HelperText = ViewModel.ApplianceIdValidatableProperty.IsValid ?
                        null : LanguageService.GetResourceString(StringKey.ProductIDNumberHint);
                }
                else if (e.PropertyName == nameof(ViewModel.IsApplianceCertAndHashValid))
                {
                    // The cert-and-hash result appears as an error on the same input layout, and a
                    // valid result clears it.
                    _applianceIdLayout.Error = ViewModel.IsApplianceCertAndHashValid ? null :
                        LanguageService.GetResourceString(StringKey.ProductSetupScanBarcodeProductIDNotValid);
                }
                else if (e.PropertyName == nameof(ViewModel.IsLoading))
                {
                    // Both buttons follow IsLoading alone: true disables Prev and Next, and false
                    // enables both.
                    _btnNext.Enabled = _btnPrev.Enabled = !ViewModel.IsLoading;

                    if (ViewModel.IsLoading)
                    {
                        _spnLoggingIn.Visibility = ViewStates.Visible;
                        // Next's label is emptied while the spinner shows and is restored from the
                        // NextButton string afterwards.
                        _btnNext.Text = "";
                    }
                    else
                    {
                        _spnLoggingIn.Visibility = ViewStates.Invisible;
                        _btnNext.Text = LanguageService.GetResourceString(StringKey.NextButton);
                    }
                }
            }
        }
    }
}
