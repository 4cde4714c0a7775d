/*
 * Binds one Pure A7 purifier view model to a home-screen card and keeps the card in step with it.
 * Setting ViewModel moves the PropertyChanged subscription and calls DisplayAll, which fills every
 * label and picks which of the three control layouts (normal, off, error) is shown. Later property
 * changes are routed onto the UI thread and refresh only the views tied to that property. A
 * global-layout listener on the purifier image runs UpdateImageVisibility after layout passes,
 * hiding the image where it would overlap the last visible text or button, and Dispatch forces
 * that check after changes that can move those views.
 */
using System;
using System.Threading.Tasks;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.CardView.Widget;
using Com.Airbnb.Lottie;
using MvvmMobile.Core.Mvvm.Api;
using MvvmMobile.Core.Navigation;
using MvvmMobile.Core.ViewModel;
using MvvmMobile.Droid.Navigation;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.Services;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.MvvmList;
using System.ComponentModel;

namespace WellbeingMobile.Droid.Code.UI.Home
{
    public partial class HomePureA7ViewHolder : WellbeingRecyclerViewHolderBase, IMvvmListViewHolder, ViewTreeObserver.IOnGlobalLayoutListener
    {
        #region Private members
        /// <summary>
        /// Currently bound view model; the ViewModel setter replaces it and moves the
        /// PropertyChanged subscription with it.
        /// </summary>
        private IPureA7ViewModel _viewModel;
        private readonly CardView _cardView;
        private readonly TextView _lblApplianceName;
        private readonly TextView _lblPM25;
        private readonly TextView _txtPM25;
        private readonly TextView _lblPM25Unit;
        private readonly TextView _lblDescription;
        private readonly TextView _lblDescriptionDetail;
        private readonly ImageView _imgHimalaya;
        private readonly View _layoutErrorIcon;
        private readonly LottieAnimationView _progress;
        /// <summary>
        /// Screen width in pixels, read once in the constructor; the item width and, from it, the
        /// image height are derived from this value.
        /// </summary>
        private readonly int _deviceWidth;
        /// <summary>
        /// Left margin the card had from its layout at inflation, put back for every position
        /// except the first.
        /// </summary>
        private readonly int _defaultCardLeftMargin;

        // Normal State Layout
        private readonly View _layoutNormalState;

        // Off State Layout
        private readonly View _layoutOffState;
        /// <summary>
        /// Root of the error-state controls; SetLayoutVisibility makes exactly one of the normal,
        /// off and error roots visible and sets the other two to Gone.
        /// </summary>
        private readonly View _layoutErrorState;
        private readonly TextView _lblApplianceNameOffState;
        private readonly TextView _lblDescriptionOffState;
        /// <summary>
        /// In the off state this button is the lowest view, so GetLastView returns it for the image
        /// overlap check.
        /// </summary>
        private readonly Button _btnStartRemote;

        // Error State Layout
        private readonly TextView _lblApplianceNameErrorState;
        private readonly View _layoutErrorIconErrorState;
        private readonly TextView _lblErrorTitle;
        private readonly TextView _lblErrorBody;
        private readonly Button _btnErrorCta;
        private readonly ImageView _imgWifiStrength;
        #endregion

        public IBaseViewModel ViewModel
        {
            get => _viewModel;
            // Unsubscribes from the previous view model first so a recycled holder stops reacting
            // to the item it showed before. Only an IPureA7ViewModel is bound; any other value
            // leaves _viewModel and the views as they were, with the old subscription already
            // removed.
            set
            {
                if (_viewModel != null)
                {
                    _viewModel.PropertyChanged -= ViewModel_PropertyChanged;
                }

                if (value is IPureA7ViewModel castedValue)
                {
                    _viewModel = castedValue;
                    _viewModel.PropertyChanged += ViewModel_PropertyChanged;
                    // Clears any selection animation left over from the previous binding before
                    // redrawing the card.
                    ResetSelectionAnimation();
                    DisplayAll();
                }
            }
        }

        /// <summary>
        /// Plays the selection haptic on the card, then awaits the base class selection animation.
        /// </summary>
        public async System.Threading.Tasks.Task SetSelected()
        {
            HapticFeedbackHelper.PlaySelect(ItemView);
            await ShowSelectionAnimation();
        }

        public void Initialize(IBaseViewModel viewModel)
        {

        }

        private int _position;

        public LanguageService LanguageService => (LanguageService)Resolver.Resolve<ILanguageService>();
        public int ViewHolderPosition
        {
            get { return _position; }
            set
            {
                _position = value;
                // Only the first card in the list gets the activity margin on its left side; other
                // positions get back the left margin the layout gave them.
                int leftMargin = _defaultCardLeftMargin;
                if (_position == 0)
                {
                    // GetDimension returns pixels as a float and the cast truncates it, so for
                    // example 16.5 px becomes 16.
                    leftMargin = (int)ItemView.Context.Resources.GetDimension(Resource.Dimension.horizontalActivityMargin);
                }
                ViewGroup.MarginLayoutParams marginLayoutParams = (ViewGroup.MarginLayoutParams)_cardView.LayoutParameters;
                // Only the left margin changes; top, right and bottom keep their current values.
                marginLayoutParams.SetMargins(leftMargin, marginLayoutParams.TopMargin, marginLayoutParams.RightMargin, marginLayoutParams.BottomMargin);
            }
        }

        /// <summary>
        /// Sizes the card and image from the screen width, caches the views of all three state
        /// layouts and wires both button clicks. Example: on a 1080 px wide screen with a 120 px
        /// all-wifis margin the item is 960 px wide and the image 960 / 2.4 = 400 px high.
        /// </summary>
        public HomePureA7ViewHolder(View itemView) : base(itemView)
        {
            _deviceWidth = Resources.System.DisplayMetrics.WidthPixels;
            int viewAllWifisHorizontalMargin = (int)itemView.Context.Resources.GetDimension(Resource.Dimension.defaultAllWifisHorizontalMargin);
            itemView.LayoutParameters.Width = _deviceWidth - viewAllWifisHorizontalMargin;
            _imgHimalaya = itemView.FindViewById<ImageView>(Resource.Id.imgHimalaya);
            // Removing before adding keeps a single registration of this holder on the image's
            // observer; DisplayAll repeats the same pair on every bind.
            _imgHimalaya.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
            _imgHimalaya.ViewTreeObserver.AddOnGlobalLayoutListener(this);
            _imgHimalaya.LayoutParameters.Height = (int)(itemView.LayoutParameters.Width / 2.4);
            _cardView = itemView.FindViewById<CardView>(Resource.Id.cardView);
            // Lets the card's content draw outside its outline instead of being clipped to it.
            _cardView.ClipToOutline = false;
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
            _progress = itemView.FindViewById<LottieAnimationView>(Resource.Id.lottieDeviceProgress);

            _layoutNormalState = itemView.FindViewById<View>(Resource.Id.layoutControlsNormalState);
            _layoutOffState = itemView.FindViewById<View>(Resource.Id.layoutControlsOffState);
            _layoutErrorState = itemView.FindViewById<View>(Resource.Id.layoutControlsErrorState);

            _lblApplianceNameOffState = itemView.FindViewById<TextView>(Resource.Id.lblApplianceNameOffState);
            _lblDescriptionOffState = itemView.FindViewById<TextView>(Resource.Id.lblDescriptionOffState);
            _btnStartRemote = itemView.FindViewById<Button>(Resource.Id.btnStartRemote);
            _btnStartRemote.Text = LanguageService.GetResourceString(StringKey.RemoteTurnOn);
            // Turns a switched-off purifier on in Auto work mode; the null-conditional calls make
            // a tap do nothing when no view model or command is present.
            _btnStartRemote.Click += (sender, e) =>
            {
                PureA7ViewModel?.SetWorkModeCommand?.Execute(PurifierWorkMode.Auto);
            };

            _lblApplianceNameErrorState = itemView.FindViewById<TextView>(Resource.Id.lblApplianceNameErrorState);
            _lblErrorTitle = itemView.FindViewById<TextView>(Resource.Id.lblErrorTitle);
            _lblErrorBody = itemView.FindViewById<TextView>(Resource.Id.lblErrorBody);
            _layoutErrorIconErrorState = itemView.FindViewById<View>(Resource.Id.layoutErrorIconErrorState);
            _btnErrorCta = itemView.FindViewById<Button>(Resource.Id.btnErrorCta);
            // Runs whatever action the view model exposes for the current error; does nothing when
            // no action is set.
            _btnErrorCta.Click += (sender, e) =>
            {
                PureA7ViewModel?.ErrorCtaButtonAction?.Invoke();
            };

            _imgWifiStrength = itemView.FindViewById<ImageView>(Resource.Id.imgWifiStrength);
        }

        /// <summary>
        /// Resolves the current activity through app navigation so the view updates run on the UI
        /// thread whatever thread raised the event. Changes that alter text or layout visibility
        /// then call Dispatch so the image overlap check runs again with the new view sizes.
        /// </summary>
        protected void ViewModel_PropertyChanged(object aSender, PropertyChangedEventArgs someArgs)
        {
            AppNavigation navigation = Resolver.Resolve<INavigation>() as AppNavigation;
            AppCompatActivity activity = navigation.GetContext() as AppCompatActivity;

            activity.RunOnUiThread(() =>
            {
                if (someArgs.PropertyName == nameof(IApplianceBase.ApplianceName))
                {
                    string name = PureA7ViewModel.ApplianceName;
                    // The name goes to the label in each of the three layouts, so it shows
                    // whichever layout is visible.
                    _lblApplianceName.Text = _lblApplianceNameOffState.Text = _lblApplianceNameErrorState.Text = name;
                }
                else if (someArgs.PropertyName == nameof(IPurifierBase.StatusText))
                {
                    string description = PureA7ViewModel.StatusText;
                    // StatusText is the description in the normal and off layouts and the title in
                    // the error layout.
                    _lblDescription.Text = _lblDescriptionOffState.Text = _lblErrorTitle.Text = description;
                    Dispatch();
                }
                else if (someArgs.PropertyName == nameof(IPurifierBase.StatusDescription))
                {
                    string descriptionDetail = PureA7ViewModel.StatusDescription;
                    _lblDescriptionDetail.Text = _lblErrorBody.Text = descriptionDetail;
                    Dispatch();
                }
                else if (someArgs.PropertyName == nameof(IPurifierBase.Pm25Color))
                {
                    SetPurifierImage();
                }
                else if (someArgs.PropertyName == nameof(IPurifierBase.Pm25))
                {
                    // Shows the view model's formatted Pm25Text, not the raw Pm25 value whose
                    // change triggered this branch.
                    _txtPM25.Text = PureA7ViewModel.Pm25Text;
                }
                else if (someArgs.PropertyName == nameof(IPurifierBase.ErrorCallToActionAvailable))
                {
                    SetErrorCta();
                    Dispatch();
                }
                else if (someArgs.PropertyName == nameof(IPurifierBase.State) || someArgs.PropertyName == nameof(IPurifierBase.WorkMode))
                {
                    // State and WorkMode together decide the layout, so a change to either one
                    // re-evaluates all visibility.
                    SetUIElementsVisibility();
                    Dispatch();
                }
                else if (someArgs.PropertyName == nameof(IPurifierBase.SignalStrength))
                {
                    SetWifiStrengthImage();
                }
            });
        }

        /// <summary>
        /// Full refresh run on every bind: card color from the appliance information, layout
        /// visibility, all texts, image, error button and wifi icon. Visibility is set before the
        /// texts, and the layout listener is registered again last so the next layout pass checks
        /// the overlap against the filled views.
        /// </summary>
        private void DisplayAll()
        {
            _cardView.SetCardBackgroundColor(PurifierHelper.GetPurifierColor(PureA7ViewModel.Information, ApplianceModel.PureA7));
            SetUIElementsVisibility();

            string name = PureA7ViewModel.ApplianceName;
            _lblApplianceName.Text = _lblApplianceNameOffState.Text = _lblApplianceNameErrorState.Text = name;
            string description = PureA7ViewModel.StatusText;
            _lblDescription.Text = _lblDescriptionOffState.Text = _lblErrorTitle.Text = description;
            _txtPM25.Text = PureA7ViewModel.Pm25Text;
            string descriptionDetail = PureA7ViewModel.StatusDescription;
            _lblDescriptionDetail.Text = _lblErrorBody.Text = descriptionDetail;
            SetPurifierImage();

            SetErrorCta();
            SetWifiStrengthImage();

            _imgHimalaya.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
            _imgHimalaya.ViewTreeObserver.AddOnGlobalLayoutListener(this);
        }

        /// <summary>
        /// Shows an icon only for Low and Medium strength; any other value hides it with Gone. Does
        /// nothing while no view model is bound.
        /// </summary>
        private void SetWifiStrengthImage()
        {
            if (PureA7ViewModel != null)
            {
                switch (PureA7ViewModel.SignalStrength)
                {
                    case WifiStrength.Low:
                        _imgWifiStrength.Visibility = ViewStates.Visible;
                        _imgWifiStrength.SetImageResource(Resource.Drawable.ic_wifi_low);
                        break;
                    case WifiStrength.Medium:
                        _imgWifiStrength.Visibility = ViewStates.Visible;
                        _imgWifiStrength.SetImageResource(Resource.Drawable.ic_wifi_medium);
                        break;
                    default:
                        _imgWifiStrength.Visibility = ViewStates.Gone;
                        break;
                }
            }
        }

        /// <summary>
        /// Applies the state to the layouts, image, progress animation and error icon. The PM2.5
        /// label, value and unit are hidden while Loading or Off and shown in every other state,
        /// errors included.
        /// </summary>
        private void SetUIElementsVisibility()
        {
            SetLayoutVisibility(PureA7ViewModel.State, PureA7ViewModel.WorkMode);
            SetPurifierImage();
            SetProgressVisibility(PureA7ViewModel.State);
            SetErrorIconVisibility(PureA7ViewModel.State);
            
            if (PureA7ViewModel.State == PurifierState.Loading || PureA7ViewModel.State == PurifierState.Off)
            {
                _lblPM25.Visibility = _txtPM25.Visibility = _lblPM25Unit.Visibility = ViewStates.Gone;
            }
            else
            {
                _lblPM25.Visibility = _txtPM25.Visibility = _lblPM25Unit.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// The error-like states Error, Unavailable, ConnectionAfterOnboardingTimeout, ErrorAPF and
        /// APFOnLifeRemained show the error layout. In Normal, PowerOff picks the off layout and
        /// any other work mode picks the normal layout. Every remaining state, including Loading
        /// and Off, falls to the normal layout.
        /// </summary>
        private void SetLayoutVisibility(PurifierState state, PurifierWorkMode workMode)
        {
            switch (state)
            {
                case PurifierState.Error:
                /* fallthrough */
                case PurifierState.Unavailable:
                /* fallthrough */
                case PurifierState.ConnectionAfterOnboardingTimeout:
                /* fallthrough */
                case PurifierState.ErrorAPF:
                /* fallthrough */
                case PurifierState.APFOnLifeRemained:
                    _layoutErrorState.Visibility = ViewStates.Visible;
                    _layoutNormalState.Visibility = _layoutOffState.Visibility = ViewStates.Gone;
                    break;
                case PurifierState.Normal:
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
                    _layoutNormalState.Visibility = ViewStates.Visible;
                    _layoutOffState.Visibility = _layoutErrorState.Visibility = ViewStates.Gone;
                    break;
            }
        }

        /// <summary>
        /// The Lottie progress view is visible only in Loading.
        /// </summary>
        private void SetProgressVisibility(PurifierState state)
        {
            if (state == PurifierState.Loading)
            {
                _progress.Visibility = ViewStates.Visible;
            }
            else
            {
                _progress.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Only ErrorAPF, Unavailable and Error show the icon, in both layouts;
        /// ConnectionAfterOnboardingTimeout and APFOnLifeRemained use the error layout without it.
        /// Invisible rather than Gone keeps the icon's space, so the views around it do not shift.
        /// </summary>
        private void SetErrorIconVisibility(PurifierState state)
        {
            if (state == PurifierState.ErrorAPF ||
                state == PurifierState.Unavailable ||
                state == PurifierState.Error)
            {
                _layoutErrorIcon.Visibility = _layoutErrorIconErrorState.Visibility = ViewStates.Visible;
            }
            else
            {
                _layoutErrorIcon.Visibility = _layoutErrorIconErrorState.Visibility = ViewStates.Invisible;
            }
        }

        /// <summary>
        /// The image takes the PM2.5 color when the purifier is running (Normal and not PowerOff)
        /// or when it is in Error with a PM-too-high error; otherwise the Off variant is used.
        /// Example: Normal with PowerOff gets the Off image.
        /// </summary>
        private void SetPurifierImage()
        {
            if ((PureA7ViewModel.State == PurifierState.Normal && PureA7ViewModel.WorkMode != PurifierWorkMode.PowerOff) ||
                (PureA7ViewModel.State == PurifierState.Error && PureA7ViewModel.HasPMTooHighError))
            {
                _imgHimalaya.SetImageResource(PurifierHelper.GetPurifierImageResourceForPmColor(PureA7ViewModel.Pm25Color, PureA7ViewModel.Information, ApplianceModel.PureA7));
            }
            else
            {
                _imgHimalaya.SetImageResource(PurifierHelper.GetPurifierImageResourceForPmColor(PurifierPm25Colors.Off, PureA7ViewModel.Information, ApplianceModel.PureA7));
            }
        }

        /// <summary>
        /// The button text is looked up from a string key supplied by the view model. Hiding the
        /// button with Gone changes what GetLastView returns in the error state.
        /// </summary>
        private void SetErrorCta()
        {
            if (PureA7ViewModel.ErrorCallToActionAvailable)
            {
                _btnErrorCta.Visibility = ViewStates.Visible;
                _btnErrorCta.Text = LanguageService.GetResourceString(PureA7ViewModel?.ErrorCtaButtonText);
            }
            else
            {
                _btnErrorCta.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Called on layout passes of the image's tree for as long as the listener stays
        /// registered.
        /// </summary>
        public void OnGlobalLayout()
        {
            UpdateImageVisibility();
        }

        /// <summary>
        /// Compares the hit rectangles of the image and of the lowest visible content view, each in
        /// its own parent's coordinates. An empty rectangle means layout has not produced sizes
        /// yet, so the current visibility is kept. The image becomes Invisible, keeping its space,
        /// when the rectangles overlap or while loading.
        /// </summary>
        private void UpdateImageVisibility()
        {
            Rect imgHimalayaRect = new Rect();
            _imgHimalaya.GetHitRect(imgHimalayaRect);
            Rect lastViewRect = new Rect();
            View lastView = GetLastView();
            lastView.GetHitRect(lastViewRect);

            if (imgHimalayaRect.IsEmpty || lastViewRect.IsEmpty)
            {
                return;
            }

            bool isColliding = Rect.Intersects(imgHimalayaRect, lastViewRect);

            if (isColliding || PureA7ViewModel.State == PurifierState.Loading)
            {
                _imgHimalaya.Visibility = ViewStates.Invisible;
            }
            else
            {
                _imgHimalaya.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Picks the view that ends the visible content, checked in this order: normal layout, off
        /// layout, error button, and finally the error body as the fallback.
        /// </summary>
        private View GetLastView()
        {
            if (_layoutNormalState.Visibility == ViewStates.Visible)
            {
                // Normal State
                return _lblDescriptionDetail;
            }
            if (_layoutOffState.Visibility == ViewStates.Visible)
            {
                // Off State
                return _btnStartRemote;
            }
            if (_btnErrorCta.Visibility == ViewStates.Visible)
            {
                // Error State but there is a button
                return _btnErrorCta;
            }

            // Error State and there is no button
            return _lblErrorBody;
        }

        /// <summary>
        /// Makes the observer deliver a global layout event now, which calls OnGlobalLayout and so
        /// runs the overlap check again.
        /// </summary>
        private void Dispatch()
        {
            try
            {
                _imgHimalaya?.ViewTreeObserver?.DispatchOnGlobalLayout();
            }
            catch (Java.Lang.IllegalStateException) { /* If View hierarchy isn't attached yet, dispatch will crash */ }
        }
    }
}
