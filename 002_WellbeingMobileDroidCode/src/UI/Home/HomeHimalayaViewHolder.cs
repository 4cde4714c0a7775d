/*
 * Shows one purifier as a card that switches between normal, off and error layouts according to
 * the bound model's State and WorkMode. Assigning ViewModel moves the PropertyChanged subscription
 * to the new model and redraws everything through DisplayAll. Later property changes are posted to
 * the UI thread of the navigation context, and each one updates only the views tied to it. Text
 * that appears in several layouts is written to every copy at once. After changes that can move
 * views, Dispatch forces a global-layout pass so that OnGlobalLayout can hide the purifier picture
 * when it overlaps the last visible content.
 */
using System.Threading.Tasks;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using MvvmMobile.Core.Mvvm.Api;
using MvvmMobile.Core.Navigation;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.MvvmList;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using System.ComponentModel;
using MvvmMobile.Droid.Navigation;
using AndroidX.AppCompat.App;
using AndroidX.CardView.Widget;
using Com.Airbnb.Lottie;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Droid.Code.Common.Services;
using AView = Android.Views.View;

namespace WellbeingMobile.Droid.Code.UI.Home
{
    public partial class HomeHimalayaViewHolder : WellbeingRecyclerViewHolderBase, IMvvmListViewHolder, ViewTreeObserver.IOnGlobalLayoutListener
    {
        /// <summary>
        /// Holds the model whose PropertyChanged is subscribed; it is replaced only by values of
        /// the matching interface.
        /// </summary>
        private IPureA9ViewModel _viewModel;

        private CardView _cardView;

        private TextView _lblApplianceName;
        private TextView _lblPM25;
        private TextView _txtPM25;
        private TextView _lblPM25Unit;
        private TextView _lblDescription;
        private TextView _lblDescriptionDetail;
        private ImageView _imgHimalaya;
        private AView _layoutErrorIcon;
        private LottieAnimationView _progress;
        /// <summary>
        /// Screen width in pixels, taken once from the system display metrics at construction.
        /// </summary>
        private int _deviceWidth;

        /// <summary>
        /// SetLayoutVisibility makes exactly one of these three Visible, and GetLastView reads
        /// their visibility back to choose the view for the overlap test.
        /// </summary>
        private AView _layoutNormalState;
        private AView _layoutOffState;
        private AView _layoutErrorState;

        private TextView _lblApplianceNameOffState;
        private TextView _lblDescriptionOffState;
        private Button _btnStartRemote;

        private TextView _lblApplianceNameErrorState;
        private AView _layoutErrorIconErrorState;
        private TextView _lblErrorTitle;
        private TextView _lblErrorBody;
        private Button _btnErrorCta;
        private ImageView _imgWifiStrength;

        private int _position;
        /// <summary>
        /// Left margin of the card as inflated from the layout, kept so that positions other than 0
        /// can restore it after a recycled holder was shown at position 0.
        /// </summary>
        private int _defaultCardLeftMargin;

        public IBaseViewModel ViewModel
        {
            get => _viewModel;
            set
            {
                // Unsubscribing first stops a recycled holder from reacting to the item it showed
                // before. If the new value is not an IPureA9ViewModel, the old model stays in the
                // field but no longer drives updates.
                if (_viewModel != null)
                {
                    _viewModel.PropertyChanged -= ViewModel_PropertyChanged;
                }

                if (value is IPureA9ViewModel viewModel)
                {
                    _viewModel = viewModel;

                    _viewModel.PropertyChanged += ViewModel_PropertyChanged;

                    ResetSelectionAnimation();

                    DisplayAll();
                }
            }
        }

        public async System.Threading.Tasks.Task SetSelected()
        {
            // Haptic feedback fires before the selection animation is awaited, so it is not
            // delayed by the animation.
            HapticFeedbackHelper.PlaySelect(ItemView);

            await ShowSelectionAnimation();
        }

        public void Initialize(IBaseViewModel viewModel)
        {
        }

        public LanguageService LanguageService => (LanguageService)Resolver.Resolve<ILanguageService>();

        public int ViewHolderPosition
        {
            get => _position;
            set
            {
                _position = value;

                // The first card gets a smaller start margin so it lines up with the screen edge;
                // other positions get back the margin from the layout.
                var startSpacing = _defaultCardLeftMargin;
                if (_position == 0)
                {
                    startSpacing = (int)ItemView.Context.Resources.GetDimension(Resource.Dimension.space_layout_s);
                }
                // Only the left margin is replaced; top, right and bottom are written back with
                // their current values, and the params object is changed in place.
                var layoutParams = (ViewGroup.MarginLayoutParams)_cardView.LayoutParameters;
                layoutParams.SetMargins(startSpacing, layoutParams.TopMargin, layoutParams.RightMargin, layoutParams.BottomMargin);
            }
        }

        public HomeHimalayaViewHolder(View itemView) : base(itemView)
        {
            _deviceWidth = Resources.System.DisplayMetrics.WidthPixels;
            var screenSpacing = (int)itemView.Context.Resources.GetDimension(Resource.Dimension.space_layout_m);
            // The card is the screen width minus one medium spacing, e.g. 1080 pixels minus 32
            // gives 1048.
            itemView.LayoutParameters.Width = _deviceWidth - screenSpacing;

            _imgHimalaya = itemView.FindViewById<ImageView>(Resource.Id.imgHimalaya);
            // Removing before adding leaves the holder registered once on the image's observer
            // even if it was already registered; DisplayAll repeats the same pair.
            _imgHimalaya.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
            _imgHimalaya.ViewTreeObserver.AddOnGlobalLayoutListener(this);

            _cardView = itemView.FindViewById<CardView>(Resource.Id.cardview);
            // Children are not clipped to the card's outline, so they may draw past its rounded
            // edges.
            _cardView.ClipToOutline = false;
            // Captured before any ViewHolderPosition assignment can overwrite the margin, so it
            // keeps the layout's value.
            _defaultCardLeftMargin = ((ViewGroup.MarginLayoutParams)_cardView.LayoutParameters).LeftMargin;

            _lblApplianceName = itemView.FindViewById<TextView>(Resource.Id.lblApplianceName);

            _lblPM25 = itemView.FindViewById<TextView>(Resource.Id.lblPM25);
            _lblPM25.Text = LanguageService.GetResourceString(StringKey.PM25);
            _lblPM25Unit = itemView.FindViewById<TextView>(Resource.Id.lblPM25Unit);
            _lblPM25Unit.Text = LanguageService.GetResourceString(StringKey.AirDimensionPMUnit);
            _txtPM25 = itemView.FindViewById<TextView>(Resource.Id.txtPM25);

            _lblDescription = itemView.FindViewById<TextView>(Resource.Id.lblDescription);
            _lblDescriptionDetail = itemView.FindViewById<TextView>(Resource.Id.lblDescriptionDetail);
            _layoutErrorIcon = itemView.FindViewById<View>(Resource.Id.layoutErrorIcon);
            _progress = itemView.FindViewById<LottieAnimationView>(Resource.Id.progressInitialize);

            _layoutNormalState = itemView.FindViewById<View>(Resource.Id.layoutNormalState);
            _layoutOffState = itemView.FindViewById<View>(Resource.Id.layoutOffState);
            _layoutErrorState = itemView.FindViewById<View>(Resource.Id.layoutErrorState);

            _lblApplianceNameOffState = itemView.FindViewById<TextView>(Resource.Id.lblApplianceNameOffState);
            _lblDescriptionOffState = itemView.FindViewById<TextView>(Resource.Id.lblDescriptionOffState);
            _btnStartRemote = itemView.FindViewById<Button>(Resource.Id.btnStartRemote);
            _btnStartRemote.Text = LanguageService.GetResourceString(StringKey.RemoteTurnOn);
            // The turn-on button always requests Auto work mode; the null-conditional calls make
            // the tap do nothing while no model or command is present.
            _btnStartRemote.Click += (sender, e) =>
            {
                HimalayaViewModel?.SetWorkModeCommand?.Execute(PurifierWorkMode.Auto);
            };

            _lblApplianceNameErrorState = itemView.FindViewById<TextView>(Resource.Id.lblApplianceNameErrorState);
            _lblErrorTitle = itemView.FindViewById<TextView>(Resource.Id.lblErrorTitle);
            _lblErrorBody = itemView.FindViewById<TextView>(Resource.Id.lblErrorBody);
            _layoutErrorIconErrorState = itemView.FindViewById<View>(Resource.Id.layoutErrorIconErrorState);
            _btnErrorCta = itemView.FindViewById<Button>(Resource.Id.btnErrorCta);
            // The action is read at tap time, so it belongs to whichever model is bound then.
            _btnErrorCta.Click += (sender, e) => HimalayaViewModel?.ErrorCtaButtonAction?.Invoke();

            _imgWifiStrength = itemView.FindViewById<ImageView>(Resource.Id.imgWifiStrength);
        }

        protected void ViewModel_PropertyChanged(object aSender, PropertyChangedEventArgs someArgs)
        {
            // The event may arrive on any thread, so the handler posts its work to the UI thread
            // through the activity returned by the navigation service.
            var navigation = Resolver.Resolve<INavigation>() as AppNavigation;
            var parentActivity = navigation.GetContext() as AppCompatActivity;

            parentActivity.RunOnUiThread(() =>
            {
                // The property name is compared with interface member names, and a name matching
                // no branch changes nothing.
                if (someArgs.PropertyName == nameof(IApplianceBase.ApplianceName))
                {
                    _lblApplianceName.Text = _lblApplianceNameOffState.Text = _lblApplianceNameErrorState.Text = HimalayaViewModel.ApplianceName;
                }
                else if (someArgs.PropertyName == nameof(IPurifierBase.StatusText))
                {
                    // One StatusText feeds the normal description, the off description and the
                    // error title. Dispatch follows because new text can change heights and so the
                    // overlap result.
                    _lblDescription.Text = _lblDescriptionOffState.Text = _lblErrorTitle.Text = HimalayaViewModel.StatusText;
                    Dispatch();
                }
                else if (someArgs.PropertyName == nameof(IPurifierBase.StatusDescription))
                {
                    // StatusDescription fills both the normal detail line and the error body,
                    // either of which GetLastView may use for the overlap test.
                    _lblDescriptionDetail.Text = _lblErrorBody.Text = HimalayaViewModel.StatusDescription;
                    Dispatch();
                }
                else if (someArgs.PropertyName == nameof(IPurifierBase.Pm25Color))
                {
                    SetPurifierImage();
                }
                else if (someArgs.PropertyName == nameof(IPurifierBase.Pm25))
                {
                    // The displayed value comes from Pm25Text, although the event checked is Pm25.
                    _txtPM25.Text = HimalayaViewModel.Pm25Text;
                }
                else if (someArgs.PropertyName == nameof(IPurifierBase.ErrorCallToActionAvailable))
                {
                    // Showing or hiding the error button changes which view GetLastView returns,
                    // so the overlap check is rerun.
                    SetErrorCta();
                    Dispatch();
                }
                else if (someArgs.PropertyName == nameof(IPurifierBase.State) || someArgs.PropertyName == nameof(IPurifierBase.WorkMode))
                {
                    // State or WorkMode can switch the visible layout and the progress indicator,
                    // both of which affect UpdateImageVisibility.
                    SetUIElementsVisibility();
                    Dispatch();
                }
                else if (someArgs.PropertyName == nameof(IPurifierBase.SignalStrength))
                {
                    SetWifiStrengthImage();
                }
            });
        }

        private void DisplayAll()
        {
            // The card colour is set only here on binding; no property-change branch updates it.
            _cardView.SetCardBackgroundColor(PurifierHelper.GetPurifierColor(HimalayaViewModel.Information, ApplianceModel.PureA9));

            SetUIElementsVisibility();
            
            _lblApplianceName.Text = _lblApplianceNameOffState.Text = _lblApplianceNameErrorState.Text = HimalayaViewModel.ApplianceName;
            _lblDescription.Text = _lblDescriptionOffState.Text = _lblErrorTitle.Text = HimalayaViewModel.StatusText;
            _txtPM25.Text = HimalayaViewModel.Pm25Text;
            _lblDescriptionDetail.Text = _lblErrorBody.Text = HimalayaViewModel.StatusDescription;

            SetPurifierImage();

            SetErrorCta();

            SetWifiStrengthImage();

            // Re-registering at the end makes the next layout pass, with all new texts and
            // visibilities, run the overlap check again.
            _imgHimalaya.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
            _imgHimalaya.ViewTreeObserver.AddOnGlobalLayoutListener(this);
        }

        private void SetWifiStrengthImage()
        {
            if (HimalayaViewModel != null)
            {
                // Any strength other than Strong or Weak hides the icon. With no model the icon
                // keeps its previous state.
                switch (HimalayaViewModel.SignalStrength)
                {
                    case WifiStrength.Strong:
                        _imgWifiStrength.Visibility = ViewStates.Visible;
                        _imgWifiStrength.SetImageResource(Resource.Drawable.strong_network_on_icon);
                        break;

                    case WifiStrength.Weak:
                        _imgWifiStrength.Visibility = ViewStates.Visible;
                        _imgWifiStrength.SetImageResource(Resource.Drawable.weak_network_on_icon);
                        break;

                    default:
                        _imgWifiStrength.Visibility = ViewStates.Gone;
                        break;
                }
            }
        }

        private void SetUIElementsVisibility()
        {
            SetLayoutVisibility(HimalayaViewModel.State, HimalayaViewModel.WorkMode);
            SetPurifierImage();
            SetProgressVisibility(HimalayaViewModel.State);
            SetErrorIconVisibility(HimalayaViewModel.State);

            // The PM2.5 label, value and unit are hidden together while the state is TurningOn or
            // Unreachable, and they are shown in every other state.
            switch(HimalayaViewModel.State)
            {
                case PurifierState.TurningOn:
                case PurifierState.Unreachable:
                    _lblPM25.Visibility
                        = _txtPM25.Visibility
                        = _lblPM25Unit.Visibility
                        = ViewStates.Gone;
                    break;

                default:
                    _lblPM25.Visibility
                        = _txtPM25.Visibility
                        = _lblPM25Unit.Visibility
                        = ViewStates.Visible;
                    break;
            }
        }

        /// <summary>
        /// Picks exactly one of the three layouts. Error has priority, then Normal with WorkMode Off
        /// shows the off layout, and every other case shows the normal layout.
        /// </summary>
        private void SetLayoutVisibility(PurifierState state,
            PurifierWorkMode workMode)
        {
            // Range check that depends on the enum order: every state declared from Unavailable to
            // Fault counts as an error.
            if (state >= PurifierState.Unavailable
                && state <= PurifierState.Fault)
            {
                _layoutErrorState.Visibility = ViewStates.Visible;
                _layoutNormalState.Visibility
                    = _layoutOffState.Visibility
                    = ViewStates.Gone;
            }
            else if (state == PurifierState.Normal
                && workMode == PurifierWorkMode.PowerOff)
            {
                // State Normal with WorkMode PowerOff reaches this branch only when the state is
                // outside the error range checked first.
                _layoutOffState.Visibility = ViewStates.Visible;
                _layoutNormalState.Visibility
                    = _layoutErrorState.Visibility
                    = ViewStates.Gone;
            }
            else
            {
                // Reached by Normal with any work mode except PowerOff, and by every other state
                // outside the error range.
                _layoutNormalState.Visibility = ViewStates.Visible;
                _layoutOffState.Visibility
                    = _layoutErrorState.Visibility
                    = ViewStates.Gone;
            }
        }

        private void SetProgressVisibility(PurifierState state)
        {
            // The Lottie progress shows only during TurningOn; UpdateImageVisibility also hides
            // the purifier picture in that state.
            if (state == PurifierState.TurningOn)
            {
                _progress.Visibility = ViewStates.Visible;
            }
            else
            {
                _progress.Visibility = ViewStates.Gone;
            }
        }

        private void SetErrorIconVisibility(PurifierState state)
        {
            if (state == PurifierState.Error
                || state == PurifierState.PmTooHigh
                || state == PurifierState.Fault)
            {
                _layoutErrorIcon.Visibility
                    = _layoutErrorIconErrorState.Visibility
                    = ViewStates.Visible;
            }
            else
            {
                // Invisible rather than Gone keeps the icons' space reserved, so neighbouring
                // views keep their positions whether or not an error icon shows.
                _layoutErrorIcon.Visibility
                    = _layoutErrorIconErrorState.Visibility
                    = ViewStates.Invisible;
            }
        }

        /// <summary>
        /// Colour picture only while running, or in Error with the PM-too-high flag set; every other
        /// state uses the gray picture.
        /// </summary>
        private void SetPurifierImage()
        {
            // && binds tighter than ||, so this reads as (Normal and not PowerOff) or (Error and
            // PM-too-high).
            if (HimalayaViewModel.State == PurifierState.Normal && HimalayaViewModel.WorkMode != PurifierWorkMode.PowerOff
                || HimalayaViewModel.State == PurifierState.Error && HimalayaViewModel.HasPMTooHighError)
            {
                _imgHimalaya.SetImageResource(PurifierHelper
                    .GetPurifierImageResourceForPmColor(HimalayaViewModel.Pm25Color, HimalayaViewModel.Information, ApplianceModel.PureA9));
            }
            else
            {
                // Gray is passed in place of the model's PM2.5 colour, so the same helper supplies
                // the inactive picture.
                _imgHimalaya.SetImageResource(PurifierHelper
                    .GetPurifierImageResourceForPmColor(PurifierPm25Colors.Gray, HimalayaViewModel.Information, ApplianceModel.PureA9));
            }
        }

        private void SetErrorCta()
        {
            if (HimalayaViewModel.ErrorCallToActionAvailable)
            {
                _btnErrorCta.Visibility = ViewStates.Visible;
                // The caption is looked up through the language service from ErrorCtaButtonText
                // each time the flag is true.
                _btnErrorCta.Text = LanguageService.GetResourceString(HimalayaViewModel?.ErrorCtaButtonText);
            }
            else
            {
                _btnErrorCta.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Runs after each layout pass of the image's view tree, and also on demand through
        /// Dispatch.
        /// </summary>
        public void OnGlobalLayout()
        {
            UpdateImageVisibility();
        }

        private void UpdateImageVisibility()
        {
            Rect imgHimalayaRect = new Rect();
            // GetHitRect gives each view's bounds in its own parent's coordinates, and the two
            // rectangles are compared directly.
            _imgHimalaya.GetHitRect(imgHimalayaRect);

            Rect viewFittingRect = new Rect();
            AView lastView = GetLastView();
            lastView.GetHitRect(viewFittingRect);

            // An empty rectangle, e.g. before the view is measured, leaves the picture's
            // visibility as it was.
            if (imgHimalayaRect.IsEmpty || viewFittingRect.IsEmpty)
            {
                return;
            }

            bool doesIntersect = Rect.Intersects(imgHimalayaRect, viewFittingRect);

            // If the last text or button reaches into the picture's area, the picture turns
            // Invisible instead of drawing over it. Invisible keeps its bounds, so a later pass
            // can show it again once the overlap is gone.
            if (doesIntersect || HimalayaViewModel.State == PurifierState.TurningOn)
            {
                _imgHimalaya.Visibility = ViewStates.Invisible;
            }
            else
            {
                _imgHimalaya.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// The normal layout is checked first, then the off layout. In the error layout, the button
        /// is used when shown, otherwise the error body.
        /// </summary>
        private AView GetLastView()
        {
            if (_layoutNormalState.Visibility == ViewStates.Visible)
            {
                return _lblDescriptionDetail;
            }

            if (_layoutOffState.Visibility == ViewStates.Visible)
            {
                return _btnStartRemote;
            }

            if (_btnErrorCta.Visibility == ViewStates.Visible)
            {
                return _btnErrorCta;
            }

            return _lblErrorBody;
        }

        private void Dispatch()
        {
            try
            {
                // Forces OnGlobalLayout now instead of waiting for the next layout pass.
                _imgHimalaya?.ViewTreeObserver?.DispatchOnGlobalLayout();
            }
            catch (Java.Lang.IllegalStateException)
            {
                // An IllegalStateException from the observer is swallowed, and the overlap update
                // is skipped for that change.
                return;
            }
        }
    }
}
