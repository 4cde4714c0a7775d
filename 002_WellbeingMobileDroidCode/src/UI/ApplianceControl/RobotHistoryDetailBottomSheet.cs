/*
 * Shows a bottom sheet with the details of one robot cleaning-history entry: a map drawn on a Skia
 * canvas plus labels for area, start, mode, cleaning time, finish and charge. NewInstance resolves
 * the view model, loads and activates it, and subscribes to its PropertyChanged before the sheet
 * is shown. OnViewCreated then finds the views and passes the robot view model and payload to
 * InitWithPayload. Property changes are marshalled to the UI thread and copied into the cached
 * labels, while a Map change invalidates the canvas so the paint handler draws the map through the
 * robot's appliance. The isViewCreated flag stops notifications from touching views outside the
 * window between OnViewCreated and OnDestroyView.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmMobile.Core.Mvvm;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.ApplianceControl
{
    public class RobotHistoryDetailBottomSheet : CustomBottomSheet
    {
        /// <summary>
        /// True only between OnViewCreated and OnDestroyView; the property handler checks it so it
        /// never writes to labels that have not been found yet or that belong to a destroyed view.
        /// </summary>
        private bool isViewCreated;
        /// <summary>
        /// Kept until OnViewCreated, where both are passed to InitWithPayload; the robot view model
        /// is also how the paint handler reaches the appliance that draws the map.
        /// </summary>
        private IRobotDetailViewModel _robotDetailViewModel;
        private RobotHistoryDetailViewModel.Payload _payload;

        private IRobotHistoryDetailViewModel ViewModel { get; set; }

        private TextView _lblTitle;
        private TextView _lblLastCleanedArea;
        private TextView _lblAreaCleanedValue;
        private TextView _lblStartValue;
        private TextView _lblModeValue;
        private TextView _lblCleaningTimeValue;
        private TextView _lblFinishValue;
        private TextView _lblChargeValue;
        private Com.Airbnb.Lottie.LottieAnimationView _progressMap;
        private SkiaSharp.Views.Android.SKCanvasView _mapCanvas;
        private Button _goToMapsButton;

        /// <summary>
        /// Builds and returns a new sheet rather than configuring this instance, and the returned
        /// sheet owns the freshly resolved view model. The view model is loaded and activated here,
        /// before any view exists, so any notification it raises before OnViewCreated is ignored by
        /// the isViewCreated check.
        /// </summary>
        public RobotHistoryDetailBottomSheet NewInstance(IRobotDetailViewModel robotDetailViewModel, RobotHistoryDetailViewModel.Payload payload)
        {
            IRobotHistoryDetailViewModel viewModel = MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<IRobotHistoryDetailViewModel>();
            viewModel.OnLoaded();
            viewModel.OnActivated();

            RobotHistoryDetailBottomSheet threadDetailBottomSheet = new RobotHistoryDetailBottomSheet()
            {
                ViewModel = viewModel,
                _robotDetailViewModel = robotDetailViewModel,
                _payload = payload
            };

            // Removing before adding leaves exactly one subscription even if the handler were
            // already attached; OnDestroy removes it again.
            viewModel.PropertyChanged -= threadDetailBottomSheet.ViewModel_PropertyChanged;
            viewModel.PropertyChanged += threadDetailBottomSheet.ViewModel_PropertyChanged;

            return threadDetailBottomSheet;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            IsExpandedInitially = true;
            SetStyle((int)DialogFragmentStyle.Normal, Resource.Style.BottomSheetDialogTheme);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // attachToRoot is false because the fragment attaches the returned view to its
            // container itself.
            return inflater.Inflate(Resource.Layout.bottom_sheet_history_robot_detail, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            isViewCreated = true;

            // Views are found and cached before InitWithPayload runs, so any property change that
            // follows finds the labels already assigned.
            SetupUI();
            ViewModel?.InitWithPayload(_robotDetailViewModel, _payload);
        }

        public override void OnDestroyView()
        {
            // Cleared before the base call so that UI-thread updates still queued after the view
            // is torn down return early.
            isViewCreated = false;

            base.OnDestroyView();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (ViewModel == null)
            {
                return;
            }

            // Unsubscribing stops the view model from calling into this sheet after it is
            // destroyed and drops the view model's reference to it through the event.
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;

        }

        /// <summary>
        /// All work is posted to the UI thread through the hosting activity, so the handler works
        /// on whichever thread the view model raises the event; if Activity is null, the update is
        /// skipped. Each property name maps to one label, except Map, which only invalidates the
        /// canvas and leaves the drawing to HistoryMapCanvas_PaintSurface.
        /// </summary>
        protected void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Activity?.RunOnUiThread(() =>
            {
                if (ViewModel == null || !isViewCreated)
                {
                    return;
                }

                if (e.PropertyName == $"{nameof(ViewModel.Map)}")
                {
                    _mapCanvas.Invalidate();
                }

                if (e.PropertyName == $"{nameof(ViewModel.MapName)}")
                {
                    _lblTitle.Text = ViewModel.MapName;
                }

                if (e.PropertyName == $"{nameof(ViewModel.LastCleanedAreaTimstampText)}")
                {
                    _lblLastCleanedArea.Text = ViewModel.LastCleanedAreaTimstampText;
                }

                if (e.PropertyName == $"{nameof(ViewModel.AreaText)}")
                {
                    _lblAreaCleanedValue.Text = ViewModel.AreaText;
                }

                if (e.PropertyName == $"{nameof(ViewModel.StartText)}")
                {
                    _lblStartValue.Text = ViewModel.StartText;
                }

                if (e.PropertyName == $"{nameof(ViewModel.ModeText)}")
                {
                    _lblModeValue.Text = ViewModel.ModeText;
                }

                if (e.PropertyName == $"{nameof(ViewModel.TimeText)}")
                {
                    _lblCleaningTimeValue.Text = ViewModel.TimeText;
                }

                if (e.PropertyName == $"{nameof(ViewModel.FinishText)}")
                {
                    _lblFinishValue.Text = ViewModel.FinishText;
                }

                if (e.PropertyName == $"{nameof(ViewModel.ChargedText)}")
                {
                    _lblChargeValue.Text = ViewModel.ChargedText;
                }

            });
        }

        /// <summary>
        /// Returns without doing anything if no view exists yet. Header labels are localized once
        /// through ILanguageService and are not kept; only the value labels, the progress
        /// animation, the canvas and the map button are cached in fields for later updates.
        /// </summary>
        private void SetupUI()
        {
            if (View == null)
            {
                return;
            }

            ImageButton btnBack = View.FindViewById<ImageButton>(Resource.Id.btnBack);
            // The command is invoked null-conditionally, so a tap does nothing when the view model
            // or its command is missing.
            btnBack.Click += (s, e) => ViewModel?.BackCommand?.Execute();

            ILanguageService languageService = MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<ILanguageService>();
            View.FindViewById<TextView>(Resource.Id.lblAreaCleaned).Text = languageService.GetResourceString(StringKey.SurfaceAreaCleaned);
            View.FindViewById<TextView>(Resource.Id.lblStart).Text = languageService.GetResourceString(StringKey.RVCStartHeader);
            View.FindViewById<TextView>(Resource.Id.lblMode).Text = languageService.GetResourceString(StringKey.RemoteModeTitle);
            View.FindViewById<TextView>(Resource.Id.lblCleaningTime).Text = languageService.GetResourceString(StringKey.RVCCleaningTimeHeader);
            View.FindViewById<TextView>(Resource.Id.lblFinish).Text = languageService.GetResourceString(StringKey.RVCFinishHeader);
            View.FindViewById<TextView>(Resource.Id.lblCharged).Text = languageService.GetResourceString(StringKey.RVCChargedHeader);

            _lblTitle = View.FindViewById<TextView>(Resource.Id.lblTitle);
            _lblLastCleanedArea = View.FindViewById<TextView>(Resource.Id.lblLastCleanedArea);
            _lblAreaCleanedValue = View.FindViewById<TextView>(Resource.Id.lblAreaCleanedValue);
            _lblStartValue = View.FindViewById<TextView>(Resource.Id.lblStartValue);
            _lblModeValue = View.FindViewById<TextView>(Resource.Id.lblModeValue);
            _lblCleaningTimeValue = View.FindViewById<TextView>(Resource.Id.lblCleaningTimeValue);
            _lblFinishValue = View.FindViewById<TextView>(Resource.Id.lblFinishValue);
            _lblChargeValue = View.FindViewById<TextView>(Resource.Id.lblChargeValue);

            _progressMap = View.FindViewById<Com.Airbnb.Lottie.LottieAnimationView>(Resource.Id.progressMap);
            _mapCanvas = View.FindViewById<SkiaSharp.Views.Android.SKCanvasView>(Resource.Id.mapCanvasView);
            // Besides normal layout passes, this handler runs whenever the property handler
            // invalidates the canvas after a Map change.
            _mapCanvas.PaintSurface += HistoryMapCanvas_PaintSurface;

            _goToMapsButton = View.FindViewById<Button>(Resource.Id.goToMapsButton);
            _goToMapsButton.Text = languageService.GetResourceString(StringKey.ButtonEditMap);
            _goToMapsButton.Click += (s, e) => ViewModel?.GoToMapCommand?.Execute();
        }

        /// <summary>
        /// Until the view model has a map, nothing is drawn and the progress animation stays
        /// visible. Once a map exists, the appliance draws it at the surface's pixel size, scaled
        /// by display density and using the small-panel background colour. The progress animation
        /// is then hidden, even when a null robot view model or appliance skips the drawing.
        /// </summary>
        private void HistoryMapCanvas_PaintSurface(object sender, SkiaSharp.Views.Android.SKPaintSurfaceEventArgs e)
        {
            if (ViewModel?.Map == null)
            {
                return;
            }

            IColors colors = MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<IColors>();

            _robotDetailViewModel?.Appliance?.DrawHistoricalMap(ViewModel.Map, e.Surface.Canvas, e.Info.Width, e.Info.Height, Application.Context.Resources.DisplayMetrics.Density, colors.SmallPanelBackground.ColorString);
            _progressMap.Visibility = ViewStates.Gone;
        }

    }
}
