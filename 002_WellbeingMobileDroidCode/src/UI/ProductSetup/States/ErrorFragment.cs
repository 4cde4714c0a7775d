/*
 * Shows one shared error screen for every setup error state. Each empty subclass binds one
 * error-state interface to the generic ErrorFragment<T>. The generic fragment reads title, body
 * with its arguments, button labels and visibility flags from the view model, and resolves each
 * text through LanguageService. Navigation buttons disable all buttons, set a direction flag, and
 * then call the parent's ExecuteState.
 */
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.States
{
    /// <summary>
    /// Each empty subclass only fixes T to one error-state interface. All behaviour comes from
    /// ErrorFragment&lt;T&gt;.
    /// </summary>
    public class SendTimeZoneToApplianceErrorFragment : ErrorFragment<ISendTimeZoneToApplianceErrorState>
    {
    }

    public class RequestCertificateDataFromApplianceErrorFragment : ErrorFragment<IRequestCertificateDataFromApplianceErrorState>
    {
    }

    public class RequestNetworkListFromApplianceErrorFragment : ErrorFragment<IRequestNetworkListFromApplianceErrorState>
    {
    }

    public class SendWiFiInfoToApplianceErrorFragment : ErrorFragment<ISendWiFiInfoToApplianceErrorState>
    {
    }

    public class GenerateAndSendCloudPasswordToApplianceErrorFragment : ErrorFragment<IGenerateAndSendCloudPasswordToApplianceErrorState>
    {
    }

    public class UnknownErrorStateFragment : ErrorFragment<IUnknownErrorState>
    {
    }

    public class SetupFailedErrorFragment : ErrorFragment<ISetupFailedErrorState>
    {
    }


    /// <summary>
    /// T must be a class implementing IErrorToUserState, which supplies the text keys, flags and
    /// navigation properties read below.
    /// </summary>
    public class ErrorFragment<T> : WellbeingFragmentBase<IStateMachineViewModel, T> where T : class, IErrorToUserState
    {
        private View _view;
        private ImageButton _btnPrev;
        private Button _btnNext;
        private Button _btnCta;
        private Button _btnContactUs;
        private ImageButton _btnExit;
        private TextView _lblHeading;
        private TextView _lblInstructions;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            _view = inflater.Inflate(Resource.Layout.errorfragment, container, false);
            return _view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            _lblHeading = view.FindViewById<TextView>(Resource.Id.lblHeader);
            _lblHeading.Text = LanguageService.GetResourceString(ViewModel.Title);

            _lblInstructions = view.FindViewById<TextView>(Resource.Id.lblInstruction);
            // BodyArgs are passed along with the body key, so the body string can include values
            // from the view model.
            _lblInstructions.Text = LanguageService.GetResourceString(ViewModel.Body, ViewModel.BodyArgs);

            _btnNext = view.FindViewById<Button>(Resource.Id.btnNext);
            _btnNext.Text = LanguageService.GetResourceString(ViewModel.NextButtonText);
            // Gone rather than Invisible, so a hidden button takes no space in the layout.
            _btnNext.Visibility = ViewModel.ShowNextButton ? ViewStates.Visible : ViewStates.Gone;
            _btnNext.Click += (o, arg) =>
            {
                // All buttons are disabled before the transition starts, so a second tap cannot
                // start another transition. They are not re-enabled on this path.
                ChangeButtonsState(false);
                ViewModel.GoToNextState = true;
                ParentViewModel.ExecuteState(null);
            };

            _btnCta = view.FindViewById<Button>(Resource.Id.btnCta);
            _btnCta.Text = LanguageService.GetResourceString(ViewModel.CtaButtonText);
            _btnCta.Visibility = ViewModel.ShowCtaButton ? ViewStates.Visible : ViewStates.Gone;
            _btnCta.Click += (o, arg) =>
            {
                ChangeButtonsState(false);
                ViewModel.GoToAltNextState = true;
                ParentViewModel.ExecuteState(null);
            };

            _btnContactUs = view.FindViewById<Button>(Resource.Id.btnContactUs);
            // The restyle applies only when both Next and Contact Us are shown. It gives Contact
            // Us the link colour and shape background next to Next. Otherwise it keeps the
            // layout's own style.
            if (ViewModel.ShowNextButton && ViewModel.ShowContactButton)
            {
                _btnContactUs.SetTextColor(new Color(ContextCompat.GetColor(Context, Resource.Color.colorBlueLink)));
                _btnContactUs.SetBackgroundResource(Resource.Drawable.shape);
            }
            _btnContactUs.Text = LanguageService.GetResourceString(ViewModel.ContactButtonText);
            _btnContactUs.Visibility = ViewModel.ShowContactButton ? ViewStates.Visible : ViewStates.Gone;
            _btnContactUs.Click += (o, arg) =>
            {
                ChangeButtonsState(false);
                // Contact Us does not navigate, so the buttons are enabled again once the support
                // command has run.
                SharedServices.SupportCommand.Execute();
                ChangeButtonsState(true);
            };


            _btnPrev = view.FindViewById<ImageButton>(Resource.Id.btnPrev);
            _btnPrev.Click += (o, arg) =>
            {
                ChangeButtonsState(false);
                ViewModel.GoToPreviousState = true;
                ParentViewModel.ExecuteState(null);
            };

            _btnExit = view.FindViewById<ImageButton>(Resource.Id.btnClose);
            _btnExit.Click += (o, arg) =>
            {
                ChangeButtonsState(false);
                // Exit here sets ExitSetup and calls ExecuteState(null). The other setup screens
                // use ExecuteState(null, true) instead.
                ViewModel.ExitSetup = true;
                ParentViewModel.ExecuteState(null);
            };
        }

        /// <summary>
        /// Toggles back, next, CTA and Contact Us together. The close button is not in this set, so
        /// it stays enabled.
        /// </summary>
        private void ChangeButtonsState(bool enable)
        {
            _btnPrev.Enabled = enable;
            _btnNext.Enabled = enable;
            _btnCta.Enabled = enable;
            _btnContactUs.Enabled = enable;
        }
    }
}
