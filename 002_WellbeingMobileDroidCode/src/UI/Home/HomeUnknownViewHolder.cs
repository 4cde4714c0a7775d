/*
 * Binds an unknown-appliance view model to a home-screen card that shows its name, fixed
 * description texts and an image. The ViewModel setter moves the PropertyChanged subscription and
 * calls DisplayAll; after that only ApplianceName changes are applied. Each refresh registers a
 * global-layout listener on the image, and OnGlobalLayout runs one overlap check and then
 * unregisters it, so the image is checked once after each refresh.
 */
using System.Threading.Tasks;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.CardView.Widget;
using MvvmMobile.Core.Mvvm.Api;
using MvvmMobile.Core.Navigation;
using MvvmMobile.Core.ViewModel;
using MvvmMobile.Droid.Navigation;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.Services;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.MvvmList;
using System.ComponentModel;

namespace WellbeingMobile.Droid.Code.UI.Home
{
    public partial class HomeUnknownViewHolder : WellbeingRecyclerViewHolderBase, IMvvmListViewHolder, ViewTreeObserver.IOnGlobalLayoutListener
    {
        private IUnknownApplianceViewModel _viewModel;
        private readonly View _layoutContent;
        private readonly CardView _cardView;
        private readonly TextView _lblApplianceName;
        private readonly TextView _lblDescription;
        private readonly TextView _lblDescriptionDetail;
        private readonly ImageView _imgUnknown;
        private readonly int _deviceWidth;
        /// <summary>
        /// Left margin the card had from its layout, put back for positions other than the first.
        /// </summary>
        private readonly int _defaultCardLeftMargin;

        /// <summary>
        /// The item width is the screen width minus the all-wifis margin, for example 1080 − 120 =
        /// 960 px; unlike the purifier card, the image height is left to the layout.
        /// </summary>
        public HomeUnknownViewHolder(View itemView) : base(itemView)
        {
            _deviceWidth = Resources.System.DisplayMetrics.WidthPixels;
            int viewAllWifisHorizontalMargin = (int)itemView.Context.Resources.GetDimension(Resource.Dimension.defaultAllWifisHorizontalMargin);
            itemView.LayoutParameters.Width = _deviceWidth - viewAllWifisHorizontalMargin;
            _layoutContent = itemView.FindViewById<View>(Resource.Id.layoutContent);

            _imgUnknown = itemView.FindViewById<ImageView>(Resource.Id.imgUnknown);
            // One-shot registration; OnGlobalLayout removes it after the first check.
            _imgUnknown.ViewTreeObserver.AddOnGlobalLayoutListener(this);
            _cardView = itemView.FindViewById<CardView>(Resource.Id.cardView);
            _cardView.ClipToOutline = false;
            _defaultCardLeftMargin = ((ViewGroup.MarginLayoutParams)_cardView.LayoutParameters).LeftMargin;
            _lblApplianceName = itemView.FindViewById<TextView>(Resource.Id.lblApplianceName);

            _lblDescription = itemView.FindViewById<TextView>(Resource.Id.lblDescription);
            _lblDescriptionDetail = itemView.FindViewById<TextView>(Resource.Id.lblDescriptionDetail);
        }

        public IBaseViewModel ViewModel
        {
            get => _viewModel;
            set
            {
                // Unsubscribes the old view model so a recycled card ignores its former item; a
                // value that is not an IUnknownApplianceViewModel binds nothing new.
                if (_viewModel != null)
                {
                    _viewModel.PropertyChanged -= ViewModel_PropertyChanged;
                }

                if (value is IUnknownApplianceViewModel castedValue)
                {
                    _viewModel = castedValue;
                    _viewModel.PropertyChanged += ViewModel_PropertyChanged;
                    ResetSelectionAnimation();
                    DisplayAll();
                }
            }
        }

        public LanguageService LanguageService => (LanguageService)Resolver.Resolve<ILanguageService>();

        private int _position;

        public int ViewHolderPosition
        {
            get { return _position; }
            set
            {
                _position = value;
                int leftMargin = _defaultCardLeftMargin;
                if (_position == 0)
                {
                    leftMargin = (int)ItemView.Context.Resources.GetDimension(Resource.Dimension.horizontalActivityMargin);
                }
                ViewGroup.MarginLayoutParams marginLayoutParams = (ViewGroup.MarginLayoutParams)_cardView.LayoutParameters;
                marginLayoutParams.SetMargins(leftMargin, marginLayoutParams.TopMargin, marginLayoutParams.RightMargin, marginLayoutParams.BottomMargin);
                // Assigning the parameters back to the view makes it lay out again with the
                // changed margin.
                _cardView.LayoutParameters = marginLayoutParams;
            }
        }

        protected void ViewModel_PropertyChanged(object aSender, PropertyChangedEventArgs someArgs)
        {
            AppNavigation navigation = Resolver.Resolve<INavigation>() as AppNavigation;
            AppCompatActivity activity = navigation.GetContext() as AppCompatActivity;

            activity.RunOnUiThread(() =>
            {
                if (someArgs.PropertyName == nameof(IApplianceBase.ApplianceName))
                {
                    _lblApplianceName.Text = UnknownViewModel.ApplianceName;
                    // A new name can change the text height, so the listener is added again for
                    // one more overlap check.
                    _imgUnknown.ViewTreeObserver.AddOnGlobalLayoutListener(this);
                }
            });
        }

        public async System.Threading.Tasks.Task SetSelected()
        {
            HapticFeedbackHelper.PlaySelect(ItemView);
            await ShowSelectionAnimation();
        }

        public void Initialize(IBaseViewModel viewModel)
        {

        }

        /// <summary>
        /// Removing itself after one run limits the check to the layout pass that follows each
        /// registration.
        /// </summary>
        public void OnGlobalLayout()
        {
            UpdateImageVisibility();
            _imgUnknown.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
        }

        #region Private methods
        /// <summary>
        /// The card color comes from the unknown-appliance entry of the resolved app colors,
        /// converted to an Android color. The two description texts are fixed literals rather than
        /// language-service strings.
        /// </summary>
        private void DisplayAll()
        {
            IColors colors = Resolver.Resolve<IColors>();
            _cardView.SetCardBackgroundColor(Util.ConvertAppColorToAndroidColor(colors.UnknownApplianceBackgroundColor));

            _lblApplianceName.Text = UnknownViewModel.ApplianceName;
            _lblDescription.Text = "Unknown Appliance";
            _lblDescriptionDetail.Text = "This is an appliance that is unknown to us. It is really a mystery.";

            _imgUnknown.ViewTreeObserver.AddOnGlobalLayoutListener(this);
        }

        /// <summary>
        /// Hides the image with Invisible, keeping its space, when its hit rectangle intersects the
        /// content layout's rectangle; otherwise the image is made visible.
        /// </summary>
        private void UpdateImageVisibility()
        {
            Rect imgHimalayaRect = new Rect();
            _imgUnknown.GetHitRect(imgHimalayaRect);
            Rect layoutRect = new Rect();
            _layoutContent.GetHitRect(layoutRect);

            bool isColliding = Rect.Intersects(imgHimalayaRect, layoutRect);

            if (isColliding)
            {
                _imgUnknown.Visibility = ViewStates.Invisible;
            }
            else
            {
                _imgUnknown.Visibility = ViewStates.Visible;
            }
        }
        #endregion
    }
}
