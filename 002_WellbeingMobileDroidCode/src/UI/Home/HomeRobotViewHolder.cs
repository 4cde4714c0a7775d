/*
 * Renders one robot appliance card bound to an IRobotViewModel. The constructor sizes the card to
 * the screen width minus a double margin and the robot image to a third of that width, finds the
 * child views and wires both call-to-action buttons. Assigning ViewModel moves the PropertyChanged
 * subscription to the new model and redraws everything through Display. Later changes arrive in
 * ViewModel_PropertyChanged, which updates only the affected views on the UI thread. After any
 * change that can move content, a global-layout pass hides the robot image while it overlaps the
 * bottom-most visible element.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.CardView.Widget;
using Com.Airbnb.Lottie;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.Services;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.MvvmList;
using MvvmMobile.Core.Mvvm.Api;
using MvvmMobile.Core.Navigation;
using MvvmMobile.Core.ViewModel;
using MvvmMobile.Droid.Navigation;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using Math = System.Math;
using Object = Java.Lang.Object;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Droid.Code.UI.Home
{
    public class HomeRobotViewHolder : WellbeingRecyclerViewHolderBase, IMvvmListViewHolder, ViewTreeObserver.IOnGlobalLayoutListener
    {
        /// <summary>
        /// The bound model; the ViewModel setter keeps this holder subscribed only to the model
        /// stored here.
        /// </summary>
        private IRobotViewModel _viewModel;

        private CardView _cardView;
        private TextView _lblApplianceName;
        private TextView _lblStatusValue;
        private TextView _lblUnit;
        private TextView _lblDescription;
        private TextView _lblDescriptionDetail;
        private ImageView _imgRobot;
        private View _layoutErrorIcon;
        /// <summary>
        /// Full display width in pixels, read once at construction rather than the parent's width.
        /// </summary>
        private int _deviceWidth;

        private LottieAnimationView _progress;

        private Button _btnNormalCta;
        private View _layoutNormalState;
        private View _layoutErrorState;
        private TextView _lblErrorTitle;
        private TextView _lblErrorBody;
        private Button _btnErrorCta;
        private TextView _lblApplianceNameErrorState;
        private View _layoutErrorIconErrorState;

        private int _position;
        /// <summary>
        /// Left margin from the layout, captured on the first position set so the position-0
        /// override can be undone when the holder is recycled.
        /// </summary>
        private int? _defaultLeftMargin;

        public int ViewHolderPosition
        {
            get => _position;
            set
            {
                // Only the first card gets a left margin of general_margin; other positions get back
                // the left margin the layout gave them.
                _position = value;
                var layoutParams = (ViewGroup.MarginLayoutParams) _cardView.LayoutParameters;
                // Captured only once, otherwise a holder that was at position 0 would record the
                // overridden margin as its default.
                if (!_defaultLeftMargin.HasValue)
                {
                    _defaultLeftMargin = layoutParams.LeftMargin;
                }
                // Example: layout margin 8px and general_margin 16px give 16px at position 0; if
                // the holder is later bound at position 3 it gets 8px again instead of keeping
                // 16px.
                int leftMargin = _position == 0
                    ? (int) ItemView.Context.Resources.GetDimension(Resource.Dimension.general_margin)
                    : _defaultLeftMargin.Value;
                layoutParams.SetMargins(
                    leftMargin,
                    layoutParams.TopMargin,
                    layoutParams.RightMargin,
                    layoutParams.BottomMargin);
            }
        }

        public IBaseViewModel ViewModel
        {
            get => _viewModel;
            set
            {
                // Runs before the type check, so a recycled holder stops reacting to its previous
                // item; removing a handler that is not attached to a C# event does nothing.
                if (_viewModel != null)
                {
                    _viewModel.PropertyChanged -= ViewModel_PropertyChanged;
                }

                if (value is IRobotViewModel robotViewModel)
                {
                    _viewModel = robotViewModel;
                    _viewModel.PropertyChanged += ViewModel_PropertyChanged;
                    ResetSelectionAnimation();
                    // Display redraws every view from the new model, since no earlier change
                    // events apply to it.
                    Display();
                }
            }
        }

        public async System.Threading.Tasks.Task SetSelected()
        {
            // Haptic feedback plays first; the returned task completes only once
            // ShowSelectionAnimation's task does.
            HapticFeedbackHelper.PlaySelect(this.ItemView);
            await ShowSelectionAnimation();
        }

        public void Initialize(IBaseViewModel viewModel)
        {
        }

        /// <summary>
        /// Null until a robot view model is assigned; Display and the click handlers dereference
        /// it.
        /// </summary>
        public IRobotViewModel RobotViewModel => ViewModel as IRobotViewModel;
        public LanguageService LanguageService =>
            (LanguageService)Resolver.Resolve<ILanguageService>();

        public HomeRobotViewHolder(View itemView) : base(itemView)
        {
            _deviceWidth = Android.Content.Res.Resources.System.DisplayMetrics.WidthPixels;
            var width = (int)itemView.Context.Resources.GetDimension(Resource.Dimension.general_double_margin);
            // Example: a 1080px-wide display with a 32px double margin gives a 1048px card; the
            // image below then gets 1048 / 3 = 349px height through integer division.
            itemView.LayoutParameters.Width = _deviceWidth - width;

            _imgRobot = itemView.FindViewById<ImageView>(Resource.Id.iv_robot);
            // Removing before adding keeps this holder registered only once as layout listener;
            // Display repeats the same pair on every bind.
            _imgRobot.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
            _imgRobot.ViewTreeObserver.AddOnGlobalLayoutListener(this);
            _imgRobot.LayoutParameters.Height = itemView.LayoutParameters.Width / 3;

            _cardView = itemView.FindViewById<CardView>(Resource.Id.cv_robots);
            _cardView.ClipToOutline = false;

            _lblApplianceName = itemView.FindViewById<TextView>(Resource.Id.lbl_appliance_name);
            _lblApplianceNameErrorState =
                itemView.FindViewById<TextView>(Resource.Id.lbl_appliance_name_error_state);

            _lblStatusValue = itemView.FindViewById<TextView>(Resource.Id.lbl_status_value);
            _lblUnit = itemView.FindViewById<TextView>(Resource.Id.lbl_unit);
            _lblDescription = itemView.FindViewById<TextView>(Resource.Id.lbl_description);
            _lblDescriptionDetail = itemView.FindViewById<TextView>(Resource.Id.lbl_description_detail);
            _layoutErrorIcon = itemView.FindViewById<View>(Resource.Id.layout_error_icon);
            _layoutErrorIconErrorState =
                itemView.FindViewById<View>(Resource.Id.layout_error_icon_error_state);

            _progress = itemView.FindViewById<LottieAnimationView>(Resource.Id.progress);

            _layoutNormalState = itemView.FindViewById<View>(Resource.Id.layout_normal_state);
            _layoutErrorState = itemView.FindViewById<View>(Resource.Id.layout_error_state);
            _lblErrorTitle = itemView.FindViewById<TextView>(Resource.Id.lbl_error_title);
            _lblErrorBody = itemView.FindViewById<TextView>(Resource.Id.lbl_error_body);
            _btnErrorCta = itemView.FindViewById<Button>(Resource.Id.btn_error_cta);
            _btnErrorCta.Click += (sender, e) =>
            {
                // Both buttons run the same error action, and only while the model reports it
                // available; a click after the flag turns false does nothing.
                if (RobotViewModel.ErrorCallToActionAvailable)
                {
                    this.RobotViewModel?.ErrorCtaButtonAction?.Invoke();
                }
            };
            _btnNormalCta = itemView.FindViewById<Button>(Resource.Id.btn_normal_cta);
            _btnNormalCta.Click += (sender, e) =>
            {
                if (RobotViewModel.ErrorCallToActionAvailable)
                {
                    this.RobotViewModel?.ErrorCtaButtonAction?.Invoke();
                }
            };
        }

        protected void ViewModel_PropertyChanged(object aSender, PropertyChangedEventArgs someArgs)
        {
            // When the navigation or its context is not of the expected type, the change is
            // dropped and the views catch up only on the next Display.
            if (!(Resolver.Resolve<INavigation>() is AppNavigation appNavigation))
            {
                return;
            }

            if (!(appNavigation.GetContext() is AppCompatActivity mainActivity))
            {
                return;
            }

            mainActivity.RunOnUiThread(() =>
            {
                // Both the card colour and the robot image are redrawn from this one property
                // name, the image from RobotColor.
                if (someArgs.PropertyName == nameof(IRobotViewModel.RobotColorHex))
                {
                    _cardView.SetCardBackgroundColor((Color)Util.ConvertAppColorToAndroidColor(RobotViewModel.RobotColorHex));
                    _imgRobot.SetImageResource(RobotHelper.GetRobotImageResource(RobotViewModel.RobotColor));
                }
                else if (someArgs.PropertyName == nameof(IRobotViewModel.ApplianceName))
                {
                    // The normal and error layouts each have their own label, so both are written
                    // and whichever is shown later is already current.
                    _lblApplianceName.Text = _lblApplianceNameErrorState.Text = RobotViewModel.ApplianceName;
                }
                else if (someArgs.PropertyName == nameof(IRobotViewModel.StatusText))
                {
                    _lblDescription.Text = _lblErrorTitle.Text = RobotViewModel.StatusText;
                    // Text changes can change view heights, so the overlap check runs again at
                    // once.
                    Dispatch();
                }
                else if (someArgs.PropertyName == nameof(IRobotViewModel.StatusDescription))
                {
                    _lblDescriptionDetail.Text = _lblErrorBody.Text = RobotViewModel.StatusDescription;
                    Dispatch();
                }
                else if (someArgs.PropertyName == nameof(IRobotViewModel.StatusValue))
                {
                    _lblStatusValue.Text = RobotViewModel.StatusValue;
                }
                else if (someArgs.PropertyName == nameof(IRobotViewModel.StatusValueUnit))
                {
                    _lblUnit.Text = RobotViewModel.StatusValueUnit;
                }
                else if (someArgs.PropertyName == nameof(IRobotViewModel.State))
                {
                    SetUIElementsVisibility(RobotViewModel.State);
                    Dispatch();
                }
                else if (someArgs.PropertyName == nameof(IRobotViewModel.ErrorCallToActionAvailable))
                {
                    SetErrorCta();
                    Dispatch();
                }
            });
        }

        /// <summary>
        /// Copies every displayed value from the model, then re-registers the layout listener so
        /// the next layout pass checks the image against the new content.
        /// </summary>
        private void Display()
        {
            _cardView.SetCardBackgroundColor((Color)Util.ConvertAppColorToAndroidColor(RobotViewModel.RobotColorHex));
            _imgRobot.SetImageResource(RobotHelper.GetRobotImageResource(RobotViewModel.RobotColor));
            _lblApplianceName.Text = _lblApplianceNameErrorState.Text = RobotViewModel.ApplianceName;
            _lblDescription.Text = _lblErrorTitle.Text = RobotViewModel.StatusText;
            _lblDescriptionDetail.Text = _lblErrorBody.Text = RobotViewModel.StatusDescription;
            _lblStatusValue.Text = RobotViewModel.StatusValue;
            _lblUnit.Text = RobotViewModel.StatusValueUnit;
            SetUIElementsVisibility(RobotViewModel.State);
            SetErrorCta();
            _imgRobot.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
            _imgRobot.ViewTreeObserver.AddOnGlobalLayoutListener(this);
        }

        public void OnGlobalLayout()
        {
            // Invoked by Android after layout passes of the tree and directly by Dispatch.
            CheckIfImageOverlapsContent();
        }

        private void CheckIfImageOverlapsContent()
        {
            var rectForImage = new Rect();
            _imgRobot.GetHitRect(rectForImage);

            var rectForContent = new Rect();
            var lastView = GetLastView();
            lastView.GetHitRect(rectForContent);

            // An empty rect has zero or negative width or height, meaning the view is not laid out
            // yet, so the image is left as it is.
            if (rectForImage.IsEmpty || rectForContent.IsEmpty)
            {
                return;
            }

            // GetHitRect fills each rect with the view's bounds in its parent's coordinates.
            bool isOverlap = Rect.Intersects(rectForImage, rectForContent);

            // In Unknown state the image is hidden even without overlap, while the progress
            // animation is shown.
            if (isOverlap || RobotViewModel.State == RobotState.Unknown)
            {
                // Invisible keeps the image's space, so toggling it does not move the views this
                // check measures.
                _imgRobot.Visibility = ViewStates.Invisible;
            }
            else
            {
                _imgRobot.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Returns the bottom-most element of whichever layout is visible: its CTA button when
        /// shown, else its body text.
        /// </summary>
        private View GetLastView()
        {
            if (_layoutNormalState.Visibility == ViewStates.Visible)
            {
                if (_btnNormalCta.Visibility == ViewStates.Visible)
                {
                    return _btnNormalCta;
                }

                return _lblDescriptionDetail;
            }

            if (_btnErrorCta.Visibility == ViewStates.Visible)
            {
                return _btnErrorCta;
            }

            return _lblErrorBody;
        }


        private void SetUIElementsVisibility(RobotState robotState)
        {
            SetLayoutVisibility(robotState);
            SetProgressVisibility(robotState);
            SetErrorIconVisibility(robotState);

            // States missing from both lists, such as Error and ConnectionNeeded, leave the status
            // value and unit with the visibility from before.
            switch (robotState)
            {
                case RobotState.Washing:
                case RobotState.TankEmpty:
                case RobotState.WaterEmpty:
                case RobotState.Dry:
                case RobotState.AssociationReq:
                    _lblStatusValue.Visibility = _lblUnit.Visibility = ViewStates.Visible;
                    break;
                case RobotState.Unknown:
                case RobotState.WashingFinished:
                case RobotState.Pause:
                case RobotState.ChargingError:
                case RobotState.ErrorMotor:
                case RobotState.WheelsBlocked:
                case RobotState.ErrorWifi:
                case RobotState.FatalError:
                case RobotState.Idle:
                case RobotState.WizardPort:
                case RobotState.WatchWizard:
                    // Invisible rather than Gone keeps their space, so the card layout does not
                    // shift between states.
                    _lblStatusValue.Visibility = _lblUnit.Visibility = ViewStates.Invisible;
                    break;
            }
        }

        private void SetLayoutVisibility(RobotState robotState)
        {
            // Only these two states switch to the error layout; WizardPort keeps the normal layout
            // but still shows the error icon.
            if (robotState == RobotState.Error || robotState == RobotState.ConnectionNeeded)
            {
                _layoutNormalState.Visibility = ViewStates.Gone;
                _layoutErrorState.Visibility = ViewStates.Visible;
            }
            else
            {
                _layoutNormalState.Visibility = ViewStates.Visible;
                _layoutErrorState.Visibility = ViewStates.Gone;
            }
        }

        private void SetProgressVisibility(RobotState robotState)
        {
            // The progress animation shows only while the state is Unknown.
            _progress.Visibility = robotState == RobotState.Unknown ? ViewStates.Visible : ViewStates.Gone;
        }

        private void SetErrorIconVisibility(RobotState robotState)
        {
            if (robotState == RobotState.WizardPort || robotState == RobotState.Error ||
                robotState == RobotState.ConnectionNeeded)
            {
                // Each layout has its own icon, so both are set to match.
                _layoutErrorIcon.Visibility = _layoutErrorIconErrorState.Visibility = ViewStates.Visible;
            }
            else
            {
                _layoutErrorIcon.Visibility = _layoutErrorIconErrorState.Visibility = ViewStates.Invisible;
            }
        }

        private void SetErrorCta()
        {
            if (RobotViewModel.ErrorCallToActionAvailable)
            {
                // Both buttons follow the same flag; only the one in the visible layout is seen.
                _btnErrorCta.Visibility = _btnNormalCta.Visibility = ViewStates.Visible;
                // The model supplies a string key and the language service turns it into the shown
                // text.
                _btnErrorCta.Text = _btnNormalCta.Text = LanguageService.GetResourceString(RobotViewModel?.ErrorCtaButtonText);
            }
            else
            {
                _btnErrorCta.Visibility = _btnNormalCta.Visibility = ViewStates.Gone;
            }
        }

        private void Dispatch()
        {
            try {
                // Runs the registered global-layout listeners now instead of on the next layout
                // pass; an IllegalStateException from the observer is ignored, leaving the image
                // as it was.
                _imgRobot?.ViewTreeObserver?.DispatchOnGlobalLayout();
            }
            catch (Java.Lang.IllegalStateException) {}
        }
    }
}
