/*
 * Shows the finished-map screen for an IRobotMappingCompletedViewModel. OnViewCreated runs
 * SetUpUI, which caches each view, fills it from the view model and wires the buttons to the view
 * model's commands; later PropertyChanged notifications update those cached views one property at
 * a time. The map is not stored here: the SkiaSharp canvas asks the view model to draw on each
 * paint, and a FloorPlannerMap change only invalidates the canvas. The hardware back press, the
 * back button and the close button all run the same cancel command.
 */
using System.ComponentModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using SkiaSharp.Views.Android;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.FloorPlanner;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.FloorPlanner
{
    /// <summary>
    /// Screen shown when the robot has finished a map, or when an unsaved map is opened from the
    /// map list: the robot's name, the map drawn by the view model, an explanation, and buttons to
    /// save the map or let the robot keep learning. Back and close both run CancelCommand, which
    /// reports a closed interstitial before leaving.
    /// </summary>
    public class RobotMappingCompletedFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IRobotMappingCompletedViewModel>
    {
        #region -- Private members --

        /// <summary>
        /// Pixels per dp, passed to the drawing code.
        /// </summary>
        private float pxPerDp = Android.App.Application.Context.Resources.DisplayMetrics.Density;
        /// <summary>
        /// Cached by SetUpUI and read by the property handler; they are null until the view has
        /// been created.
        /// </summary>
        private TextView title;
        private TextView descriptionTitle;
        private TextView description;
        private SKCanvasView mapView;
        private ImageButton backButton;
        private ImageButton closeButton;
        private Button saveMapButton;
        private Button keepLearningButton;
        #endregion

        #region -- Overrides --

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated with no parent, so the root's layout parameters are not resolved against a
            // container.
            return inflater.Inflate(Resource.Layout.fragment_robot_mapping_completed, null);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetUpUI();
        }

        public override bool OnBackPressed()
        {
            ViewModel?.CancelCommand?.Execute();

            // Returning true reports the press as handled; leaving the screen is up to
            // CancelCommand.
            return true;
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            // Skips updates that arrive while no view exists, because the cached views would then
            // be unset or belong to a destroyed view.
            if (View == null)
                return;

            switch (e.PropertyName)
            {
                case nameof(IRobotMappingCompletedViewModel.Title):
                    title.Text = ViewModel.Title;
                    break;
                case nameof(IRobotMappingCompletedViewModel.DescriptionTitle):
                    descriptionTitle.Text = ViewModel.DescriptionTitle;
                    break;
                case nameof(IRobotMappingCompletedViewModel.Description):
                    description.Text = ViewModel.Description;
                    break;
                case nameof(IRobotMappingCompletedViewModel.SaveMapButtonTitle):
                    saveMapButton.Text = ViewModel.SaveMapButtonTitle;
                    break;
                case nameof(IRobotMappingCompletedViewModel.KeepLearningButtonTitle):
                    keepLearningButton.Text = ViewModel.KeepLearningButtonTitle;
                    break;
                case nameof(IRobotMappingCompletedViewModel.ShowKeepLearning):
                    // Gone, so the hidden button takes no space in the layout.
                    keepLearningButton.Visibility = ViewModel.ShowKeepLearning ? ViewStates.Visible : ViewStates.Gone;
                    break;
                case nameof(IRobotMappingCompletedViewModel.BackButtonVisible):
                    // Back and close are set together, so one change of BackButtonVisible flips
                    // both.
                    SetNavigationButtons();
                    break;
                case nameof(IRobotMappingCompletedViewModel.FloorPlannerMap):
                    // The map arrives after its cloud request; drawing happens on the next paint.
                    mapView.Invalidate();
                    break;
            }
        }

        #endregion

        #region -- Private methods --

        private void SetUpUI()
        {
            title = View.FindViewById<TextView>(Resource.Id.txtTitle);
            title.Text = ViewModel?.Title;

            backButton = View.FindViewById<ImageButton>(Resource.Id.img_back);
            backButton.Click += (sender, e) =>
            {
                ViewModel?.CancelCommand?.Execute();
            };

            closeButton = View.FindViewById<ImageButton>(Resource.Id.ib_close);
            closeButton.Click += (sender, e) =>
            {
                ViewModel?.CancelCommand?.Execute();
            };
            // Runs after both buttons are found, since it sets the visibility of each.
            SetNavigationButtons();

            mapView = View.FindViewById<SKCanvasView>(Resource.Id.mapView);
            // Each repaint of the canvas calls MapCanvas_PaintSurface, which hands the drawing to
            // the view model.
            mapView.PaintSurface += MapCanvas_PaintSurface;

            descriptionTitle = View.FindViewById<TextView>(Resource.Id.txtDescriptionTitle);
            descriptionTitle.Text = ViewModel?.DescriptionTitle;

            description = View.FindViewById<TextView>(Resource.Id.txtDescription);
            description.Text = ViewModel?.Description;

            saveMapButton = View.FindViewById<Button>(Resource.Id.btnSaveMap);
            saveMapButton.Text = ViewModel?.SaveMapButtonTitle;
            saveMapButton.Click += (sender, e) =>
            {
                ViewModel?.SaveMapCommand?.Execute();
            };

            keepLearningButton = View.FindViewById<Button>(Resource.Id.btnKeepLearning);
            keepLearningButton.Text = ViewModel?.KeepLearningButtonTitle;
            // Compared with true so that a null view model, or a false flag, hides the button.
            keepLearningButton.Visibility = ViewModel?.ShowKeepLearning == true ? ViewStates.Visible : ViewStates.Gone;
            keepLearningButton.Click += (sender, e) =>
            {
                ViewModel?.KeepLearningCommand?.Execute();
            };
        }

        /// <summary>
        /// From the map list the screen offers back; from the interstitial it offers close.
        /// </summary>
        private void SetNavigationButtons()
        {
            var backVisible = ViewModel?.BackButtonVisible == true;
            // Invisible rather than Gone keeps the hidden button's space in the layout. For
            // example, BackButtonVisible false, or a null view model, gives an invisible back
            // button and a visible close button; true gives the reverse.
            backButton.Visibility = backVisible ? ViewStates.Visible : ViewStates.Invisible;
            closeButton.Visibility = backVisible ? ViewStates.Invisible : ViewStates.Visible;
        }

        private void MapCanvas_PaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            // Passes the surface's pixel width and height together with the density, so the view
            // model can scale dp sizes to pixels; a canvas with no map yet is left to the view
            // model to handle.
            ViewModel?.DrawMapIfCan(e.Surface.Canvas, e.Info.Width, e.Info.Height, pxPerDp);
        }

        #endregion
    }
}
