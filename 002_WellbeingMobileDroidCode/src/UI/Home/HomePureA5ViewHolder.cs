/*
 * Renders one air-purifier card in a scrolling home list and keeps it in step with a purifier view
 * model. Assigning ViewModel subscribes to its PropertyChanged and calls DisplayAll, which fills
 * every label and picks the visible layout. Later changes arrive through
 * ViewModel_PropertyChanged, which updates only the affected views on the UI thread. The card has
 * three alternative layouts (normal, off, error) that share the same header image. After anything
 * that can move the layout, Dispatch forces a global-layout pass so that OnGlobalLayout can hide
 * the image when it overlaps the lowest visible text or button.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.CardView.Widget;
using Com.Airbnb.Lottie;
using FFImageLoading;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.Services;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.MvvmList;
using MvvmMobile.Core.Mvvm;
using MvvmMobile.Core.Navigation;
using MvvmMobile.Core.ViewModel;
using MvvmMobile.Droid.Navigation;

namespace WellbeingMobile.Droid.Code.UI.Home
{
    public partial class HomePureA5ViewHolder : WellbeingRecyclerViewHolderBase, IMvvmListViewHolder, ViewTreeObserver.IOnGlobalLayoutListener
    {
        /// <summary>
        /// Set only through the ViewModel setter, which also moves the PropertyChanged subscription
        /// from the old view model to the new one.
        /// </summary>
        private IPureA5ViewModel _viewModel;
        
        private CardView _cardView;
        private TextView _lblApplianceName, _lblPM25, _txtPM25, _lblPM25Unit, _lblDescription, _lblDescriptionDetail;
        private ImageView _imgHimalaya;
        private View _layoutErrorIcon;
        private LottieAnimationView _progress;
        /// <summary>
        /// Screen width in pixels, read once in the constructor and used to size the card to nearly
        /// the full screen.
        /// </summary>
        private int _deviceWidth;
        /// <summary>
        /// Left margin the layout gave the card, captured before any change so that
        /// ViewHolderPosition can restore it when a reused holder moves away from position 0.
        /// </summary>
        private int _defaultCardLeftMargin;
        private View _layoutNormalState, _layoutOffState, _layoutErrorState;
        private TextView _lblApplianceNameOffState, _lblDescriptionOffState;
        private Button _btnStartRemote;
        private TextView _lblApplianceNameErrorState;

        private View _layoutErrorIconErrorState;
        private TextView _lblErrorTitle;
        private TextView _lblErrorBody;
        private Button _btnErrorCta;
        private ImageView _imgWifiStrength;

        public IBaseViewModel ViewModel
        {
            get { return _viewModel; }
            // A recycled holder can be handed a new view model, so the old handler is removed
            // first; otherwise the old view model would keep writing into this card.
            set
            {
                if (_viewModel != null)
                {
                    _viewModel.PropertyChanged -= ViewModel_PropertyChanged;
                }

                // Only an IPureA5ViewModel is taken; for any other value nothing is subscribed,
                // displayed or reset.
                if (value is IPureA5ViewModel viewModel)
                {
                    _viewModel = viewModel;
                    _viewModel.PropertyChanged += ViewModel_PropertyChanged;
                    // The selection animation is reset before the full redraw so that a recycled
                    // card does not show the previous item's selected state.
                    ResetSelectionAnimation();
                    DisplayAll();
                }
            }
        }

        /// <summary>
        /// Gives haptic feedback on the item view first, then completes when the selection
        /// animation has finished.
        /// </summary>
        public async System.Threading.Tasks.Task SetSelected()
        {
            HapticFeedbackHelper.PlaySelect(this.ItemView);
            await this.ShowSelectionAnimation();
        }

        public void Initialize(IBaseViewModel viewModel)
        {

        }

        /// <summary>
        /// Resolved from the container on every access rather than stored.
        /// </summary>
        public LanguageService LanguageService => (LanguageService)MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<ILanguageService>();
        private int _position;
        public int ViewHolderPosition
        {
            get { return _position; }
            set
            {
                _position = value;
                // Only the first card gets the extra left margin. Positions other than 0 get back
                // the left margin the layout gave them.
                int leftMargin = _defaultCardLeftMargin;
                if (_position == 0)
                {
                    // Example: at position 0 the card's left margin becomes the list's top/bottom
                    // margin dimension; at position 3 it becomes _defaultCardLeftMargin again.
                    leftMargin = (int)ItemView.Context.Resources.GetDimension(Resource.Dimension.purifiers_list_card_top_bottom_margin);
                }
                var layoutParams = (ViewGroup.MarginLayoutParams)_cardView.LayoutParameters;
                // Only the left margin changes; the top, right and bottom margins are passed back
                // unchanged.
                layoutParams.SetMargins(leftMargin, layoutParams.TopMargin, layoutParams.RightMargin, layoutParams.BottomMargin);
            }
        }

        public HomePureA5ViewHolder(View itemView) : base(itemView)
        {
            //Set width of Card
            _deviceWidth = Resources.System.DisplayMetrics.WidthPixels;
            // The card is the screen width minus the left-and-right margin dimension; for a 1080
            // px screen and a 48 px margin, the card is 1032 px wide.
            int margin = (int)itemView.Context.Resources.GetDimension(Resource.Dimension.purifiers_list_card_left_and_right_margin);
            itemView.LayoutParameters.Width = (_deviceWidth) - margin; //Width of card
            _imgHimalaya = itemView.FindViewById<ImageView>(Resource.Id.imgHimalaya);
            // The listener is removed before it is added so that the holder is never registered
            // twice on the same observer; DisplayAll repeats the same pair.
            _imgHimalaya.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
            _imgHimalaya.ViewTreeObserver.AddOnGlobalLayoutListener(this);
            // The image height follows the card width at a 2.4:1 ratio; with a 1032 px card,
            // (int)(1032 / 2.4) gives 430 px.
            _imgHimalaya.LayoutParameters.Height = (int)(itemView.LayoutParameters.Width / 2.4);

            _cardView = itemView.FindViewById<CardView>(Resource.Id.cardView);
            _cardView.ClipToOutline = false;
            // Read before ViewHolderPosition can change it, so it holds the margin from the
            // layout.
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
            _progress = itemView.FindViewById<LottieAnimationView>(Resource.Id.progress);

            //NEW LAYOUTS
            _layoutNormalState = itemView.FindViewById<View>(Resource.Id.layoutNormalState);
            _layoutOffState = itemView.FindViewById<View>(Resource.Id.layoutOffState);
            _layoutErrorState = itemView.FindViewById<View>(Resource.Id.layoutErrorState);

            _lblApplianceNameOffState = itemView.FindViewById<TextView>(Resource.Id.lblApplianceNameOffState);
            _lblDescriptionOffState = itemView.FindViewById<TextView>(Resource.Id.lblDescriptionOffState);

            _btnStartRemote = itemView.FindViewById<Button>(Resource.Id.btnStartRemote);
            _btnStartRemote.Text = LanguageService.GetResourceString(StringKey.RemoteTurnOn);
            // Turning the purifier on from the off layout always asks for Auto work mode; a
            // missing view model or command makes the click do nothing.
            _btnStartRemote.Click += (sender, e) =>
            {
                PureA5ViewModel?.SetWorkModeCommand?.Execute(PurifierWorkMode.Auto);
            };

            _lblApplianceNameErrorState = itemView.FindViewById<TextView>(Resource.Id.lblApplianceNameErrorState);

            _lblErrorTitle = itemView.FindViewById<TextView>(Resource.Id.lblErrorTitle);
            _lblErrorBody = itemView.FindViewById<TextView>(Resource.Id.lblErrorBody);
            _layoutErrorIconErrorState = itemView.FindViewById<View>(Resource.Id.layoutErrorIconErrorState);
            _btnErrorCta = itemView.FindViewById<Button>(Resource.Id.btnErrorCta);
            // The action behind the error button comes from the view model, so the same button
            // serves whatever error is currently shown.
            _btnErrorCta.Click += (sender, e) =>
            {
                this.PureA5ViewModel?.ErrorCtaButtonAction?.Invoke();
            };

            _imgWifiStrength = itemView.FindViewById<ImageView>(Resource.Id.imgWifiStrength);
        }

        protected void ViewModel_PropertyChanged(object aSender, System.ComponentModel.PropertyChangedEventArgs someArgs)
        {
            // The activity comes from the app's navigation service because the view model may
            // raise PropertyChanged off the UI thread, and views can only be changed on the UI
            // thread.
            var navigation = MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<INavigation>() as AppNavigation;
            var activity = navigation.GetContext() as AppCompatActivity;

            activity.RunOnUiThread(() =>
            {
                switch (someArgs.PropertyName)
                {
                    case nameof(this.PureA5ViewModel.ApplianceName):
                        string name;
                        // The name is written to the headers of all three layouts, so whichever
                        // layout becomes visible later already shows the current name.
                        _lblApplianceName.Text = name = _lblApplianceNameOffState.Text = _lblApplianceNameErrorState.Text = ((IApplianceBase)PureA5ViewModel).ApplianceName;
                        break;

                    case nameof(PureA5ViewModel.StatusText):
                        string text;
                        // The status text is shown as the normal description, the off-state
                        // description and the error title at once.
                        _lblDescription.Text = text = _lblDescriptionOffState.Text = _lblErrorTitle.Text = PureA5ViewModel.StatusText;
                        // Text changes can change label heights, so the overlap check between the
                        // image and the lowest view is run again.
                        Dispatch();
                        break;

                    case nameof(PureA5ViewModel.StatusDescription):
                        string textStatus;
                        // The status description serves as both the normal detail line and the
                        // error body, the views that GetLastView uses for normal and error
                        // layouts.
                        _lblDescriptionDetail.Text = textStatus = _lblErrorBody.Text = PureA5ViewModel.StatusDescription;
                        Dispatch();
                        break;

                    case nameof(PureA5ViewModel.Pm25Color):
                        SetPurifierImage();
                        break;

                    case nameof(PureA5ViewModel.Pm25):
                        // The change is keyed on Pm25, but the formatted Pm25Text is what gets
                        // shown.
                        _txtPM25.Text = PureA5ViewModel.Pm25Text;
                        break;

                    case nameof(PureA5ViewModel.ErrorCallToActionAvailable):
                        SetErrorCta();
                        Dispatch();
                        break;

                    // State and WorkMode together pick the layout, so a change to either one
                    // recomputes all visibility and then the image overlap.
                    case nameof(PureA5ViewModel.State):
                    case nameof(PureA5ViewModel.WorkMode):
                        SetUIElementsVisibility();
                        Dispatch();
                        break;

                    //NEW PROPERTIES
                    case nameof(PureA5ViewModel.SignalStrength):
                        SetWifiStrengthImage();
                        break;

                    default:
                        break;
                }
            });
        }

        /// <summary>
        /// Fills the whole card from the current view model. The ViewModel setter calls it after
        /// every assignment, and it does not depend on any earlier property change having been
        /// handled.
        /// </summary>
        private void DisplayAll()
        {
            // The card's background colour comes only from the purifier's Information and model,
            // so it is set here and no property change updates it.
            _cardView.SetCardBackgroundColor(PurifierHelper.GetPurifierColor(PureA5ViewModel.Information, ApplianceModel.PureA5));
            // Visibility is set before the texts so that the layouts match the state first;
            // SetPurifierImage runs inside it and again below.
            SetUIElementsVisibility();
            string name;
            _lblApplianceName.Text = name = _lblApplianceNameOffState.Text = _lblApplianceNameErrorState.Text = ((IApplianceBase)PureA5ViewModel).ApplianceName;
            // The chained assignments reuse the local name only as a pass-through; each line
            // writes one value to several labels.
            _lblDescription.Text  = name = _lblDescriptionOffState.Text = _lblErrorTitle.Text = PureA5ViewModel.StatusText;
            _txtPM25.Text = PureA5ViewModel.Pm25Text;
            _lblDescriptionDetail.Text = name = _lblErrorBody.Text = PureA5ViewModel.StatusDescription;
            SetPurifierImage();
            SetErrorCta();

            //NEW UI
            SetWifiStrengthImage();

            // The listener is registered again here so that a recycled holder still reacts to
            // layout passes.
            _imgHimalaya.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
            _imgHimalaya.ViewTreeObserver.AddOnGlobalLayoutListener(this);
        }

        private void SetWifiStrengthImage()
        {
            // With no view model the wifi icon keeps whatever it showed before.
            if (PureA5ViewModel != null)
            {
                switch (PureA5ViewModel.SignalStrength)
                {
                    case WifiStrength.High:
                        {
                            _imgWifiStrength.Visibility = ViewStates.Visible;
                            _imgWifiStrength.SetImageResource(Resource.Drawable.wifi_high);
                            break;
                        }
                    case WifiStrength.Medium:
                        {
                            _imgWifiStrength.Visibility = ViewStates.Visible;
                            _imgWifiStrength.SetImageResource(Resource.Drawable.wifi_medium);
                            break;
                        }
                    // Every strength other than High or Medium hides the icon completely (Gone),
                    // so it takes no space.
                    default:
                        {
                            _imgWifiStrength.Visibility = ViewStates.Gone;
                            break;
                        }
                }
            }
        }

        private void SetUIElementsVisibility()
        {
            // Order matters: the layouts are chosen first, and the image, progress and error icons
            // then follow the same State.
            SetLayoutVisibility(PureA5ViewModel.State, PureA5ViewModel.WorkMode);
            SetPurifierImage();
            SetProgressVisibility(PureA5ViewModel.State);
            SetErrorIconVisibility(PureA5ViewModel.State);

            switch (PureA5ViewModel.State)
            {
                case PurifierState.Loading:
                case PurifierState.NoSignal:
                    // While loading or with no signal the PM2.5 label, value and unit are all
                    // removed, so no stale reading is shown.
                    _lblPM25.Visibility = _txtPM25.Visibility = _lblPM25Unit.Visibility = ViewStates.Gone;
                    break;
                default:
                    _lblPM25.Visibility = _txtPM25.Visibility = _lblPM25Unit.Visibility = ViewStates.Visible;
                    break;
            }
        }

        private void SetLayoutVisibility(PurifierState state, PurifierWorkMode workMode)
        {
            // Every listed error state shows the error layout. Normal shows the off layout only
            // when WorkMode is Off, and every other state shows the normal layout.
            switch (state)
            {
                case PurifierState.Failure:
                case PurifierState.Error:
                case PurifierState.Unavailable:
                case PurifierState.ConnectionAfterOnboardingTimeout:
                case PurifierState.ErrorRestricted:
                case PurifierState.ErrorUnknown:
                    // Example: State Unavailable shows only the error layout whatever the work
                    // mode, while State Normal with PowerOff shows only the off layout.
                    _layoutErrorState.Visibility = ViewStates.Visible;
                    _layoutNormalState.Visibility = _layoutOffState.Visibility = ViewStates.Gone;
                    break;
                case PurifierState.Normal:
                    //OFF
                    if (workMode == PurifierWorkMode.PowerOff)
                    {
                        _layoutOffState.Visibility = ViewStates.Visible;
                        _layoutNormalState.Visibility = _layoutErrorState.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        _layoutNormalState.Visibility = ViewStates.Visible;
                        _layoutOffState.Visibility = _layoutErrorState.Visibility = ViewStates.Gone;
                    }
                    break;
                default:
                    // Loading, NoSignal and any other unlisted state fall through to the normal
                    // layout; the progress and PM visibility set elsewhere tell these states
                    // apart.
                    _layoutNormalState.Visibility = ViewStates.Visible;
                    _layoutOffState.Visibility = _layoutErrorState.Visibility = ViewStates.Gone;
                    break;
            }
        }

        private void SetProgressVisibility(PurifierState state)
        {
            // The Lottie progress view is shown only for Loading and removed for every other
            // state.
            if (state == PurifierState.Loading)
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
            // Only Failure, Error and ErrorRestricted show the icon; Unavailable and the other
            // error states show the error layout without it.
            if (state == PurifierState.Failure || state == PurifierState.Error || state == PurifierState.ErrorRestricted)
            {
                _layoutErrorIcon.Visibility = _layoutErrorIconErrorState.Visibility = ViewStates.Visible;
            }
            else
            {
                // Invisible rather than Gone keeps the icon's space, so text beside it does not
                // shift when the icon toggles.
                _layoutErrorIcon.Visibility = _layoutErrorIconErrorState.Visibility = ViewStates.Invisible;
            }
        }

        private void SetPurifierImage()
        {
            // The picture is tinted with the PM2.5 colour only in Normal while not Off, or when
            // the PM-too-high error is actually flagged. Every other case uses the Blue picture.
            if ((PureA5ViewModel.State == PurifierState.Normal && PureA5ViewModel.WorkMode != PurifierWorkMode.PowerOff) || (PureA5ViewModel.State == PurifierState.Error && PureA5ViewModel.HasPMTooHighError))
            {
                _imgHimalaya.SetImageResource(PurifierHelper.GetPurifierImageResourceForPmColor(PureA5ViewModel.Pm25Color, PureA5ViewModel.Information, ApplianceModel.PureA5));
            }
            else
            {
                _imgHimalaya.SetImageResource(PurifierHelper.GetPurifierImageResourceForPmColor(PurifierPm25Colors.Blue, PureA5ViewModel.Information, ApplianceModel.PureA5));
            }
        }

        private void SetErrorCta()
        {
            if (PureA5ViewModel.ErrorCallToActionAvailable)
            {
                _btnErrorCta.Visibility = ViewStates.Visible;
                // ErrorCtaButtonText is a string key that is looked up in the language service,
                // not text shown as is.
                _btnErrorCta.Text = LanguageService.GetResourceString(this.PureA5ViewModel?.ErrorCtaButtonText);
            }
            else
            {
                _btnErrorCta.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Called on every global layout pass of the image's view tree and also directly through
        /// Dispatch.
        /// </summary>
        public void OnGlobalLayout()
        {
            UpdateImageVisibility();
        }

        private void UpdateImageVisibility()
        {
            var himalayaRect = new Rect();
            // GetHitRect gives each view's rectangle in its parent's coordinates; these two
            // rectangles are compared below.
            _imgHimalaya.GetHitRect(himalayaRect);

            var viewRect = new Rect();
            var view = GetLastView();
            view.GetHitRect(viewRect);

            // An empty rectangle means a view has not been laid out yet, so the image visibility
            // is left as it is until a later pass.
            if (himalayaRect.IsEmpty || viewRect.IsEmpty) return;

            var intesected = Rect.Intersects(himalayaRect, viewRect);

            // The image is hidden when it overlaps the lowest visible content, and always while
            // loading, so text or buttons are never drawn over it.
            if (intesected || PureA5ViewModel.State == PurifierState.Loading)
            {
                _imgHimalaya.Visibility = ViewStates.Invisible;
            }
            else
            {
                _imgHimalaya.Visibility = ViewStates.Visible;
            }
        }
        
        /// <summary>
        /// Returns the view at the bottom of whichever layout is visible, checking normal, then
        /// off, then the error layout, where the CTA button counts only when it is visible.
        /// </summary>
        private View GetLastView()
        {
            if(_layoutNormalState.Visibility == ViewStates.Visible)
            {
                return _lblDescriptionDetail;
            }
            else if(_layoutOffState.Visibility == ViewStates.Visible)
            {
                return _btnStartRemote;
            }
            else if(_btnErrorCta.Visibility == ViewStates.Visible)
            {
                return _btnErrorCta;
            }
            else
            {
                // Reached when neither the normal nor the off layout is visible, and the error CTA
                // is hidden.
                return _lblErrorBody;
            }
        }

        /// <summary>
        /// DispatchOnGlobalLayout calls the registered listeners, this holder included, at once, so
        /// the overlap check runs against the current layout without waiting for a new pass.
        /// </summary>
        private void Dispatch()
        {
            try
            {
                // The null-conditional calls make this a no-op before the image is found.
                _imgHimalaya?.ViewTreeObserver?.DispatchOnGlobalLayout();
            }
            catch (Java.Lang.IllegalStateException)
            {
                //This occasionally is driven by the lazylist and here we ignore that exception...
            }
        }
    }
}
