/*
 * Shows the map's rename and delete options in an expanded bottom sheet. NewInstance is called on
 * an existing sheet but builds and returns a separate new one, with the view model set and its
 * PropertyChanged handler attached; OnDestroy detaches that handler. The view is filled once in
 * OnViewCreated. Later title changes reach the header only while isViewCreated is true, since the
 * subscription lasts longer than the view.
 */
using System.ComponentModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.BottomSheet;
using WellbeingMobile.Core.ViewModels.FloorPlanner;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.RecyclerViewAdapter;

namespace WellbeingMobile.Droid.Code.UI.FloorPlanner
{
    /// <summary>
    /// Bottom sheet with the map's own options, rename and delete, as a menu; each row runs the
    /// matching floor planner command, which replaces or closes this panel itself.
    /// </summary>
    public class RobotMapMeatballBottomSheet : CustomBottomSheet
    {
        /// <summary>
        /// True from OnViewCreated to OnDestroyView, the span in which View and the header text
        /// view exist.
        /// </summary>
        private bool isViewCreated;
        private RecyclerView _recyclerView;

        /// <summary>
        /// Set only through NewInstance; a sheet made any other way has null here, so SetupUI shows
        /// empty titles and the rows do nothing.
        /// </summary>
        private IFloorPlannerMapViewModel ViewModel;

        public RobotMapMeatballBottomSheet NewInstance(IFloorPlannerMapViewModel viewModel)
        {
            var fragment = new RobotMapMeatballBottomSheet
            {
                ViewModel = viewModel
            };
            // Removing first keeps at most one subscription of this handler on the view model.
            viewModel.PropertyChanged -= fragment.ViewModel_PropertyChanged;
            viewModel.PropertyChanged += fragment.ViewModel_PropertyChanged;
            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // attachToRoot is false because the dialog fragment adds the returned view to its
            // dialog itself.
            var v = inflater.Inflate(Resource.Layout.maps_category_bottom_sheet, container, false);
            return v;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetupUI();
            isViewCreated = true;
        }

        public override void OnResume()
        {
            base.OnResume();
            // The design_bottom_sheet frame comes from the Material dialog, so the sheet is
            // expanded here, once the dialog exists.
            var bottomSheet = (FrameLayout)Dialog.FindViewById(Google.Android.Material.Resource.Id.design_bottom_sheet);
            BottomSheetBehavior.From(bottomSheet).State = BottomSheetBehavior.StateExpanded;
        }

        public override void OnDestroyView()
        {
            // Cleared before base so that updates already queued on the UI thread find it false
            // and skip the header instead of reading a View that is gone.
            isViewCreated = false;
            base.OnDestroyView();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (ViewModel == null)
            { return; }

            // Detaching here drops the view model's reference to this handler, so a destroyed
            // sheet gets no more updates.
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
        }

        protected void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // PropertyChanged may be raised off the UI thread, so the header is set on it; once
            // the sheet has no activity, Activity is null and the change is dropped.
            Activity?.RunOnUiThread(() =>
            {
                if (ViewModel == null ||
                    !isViewCreated)
                { return; }

                // A rename while the sheet is open shows the new map name in its header.
                if (e.PropertyName == nameof(ViewModel.Title))
                {
                    View.FindViewById<TextView>(Resource.Id.header_title_text_view).Text = ViewModel.Title;
                }
            });
        }

        private void SetupUI()
        {
            if (View == null)
            { return; }

            var titleTextView = View.FindViewById<TextView>(Resource.Id.header_title_text_view);
            titleTextView.Text = ViewModel?.Title;

            var backButton = View.FindViewById<ImageButton>(Resource.Id.back_image_button);
            backButton.Visibility = ViewStates.Gone;

            var cancelButton = View.FindViewById<ImageButton>(Resource.Id.cancel_image_button);
            cancelButton.Visibility = ViewStates.Visible;
            // Closes the sheet without running either command.
            cancelButton.Click += (s, e) =>
            {
                Dismiss();
            };

            // Both options take effect at once, so the sheet has no next step.
            var nextButton = View.FindViewById<Button>(Resource.Id.next_button);
            nextButton.Visibility = ViewStates.Gone;

            _recyclerView = View.FindViewById<RecyclerView>(Resource.Id.recycleView);
            _recyclerView.CreateMenu(Activity,
                new MenuItem
                {
                    IsMenuInPanel = true,
                    Title = ViewModel?.RenameMapMeatballOption,
                    SelectedListener = (menuItem) => ViewModel?.RenameMapCommand?.Execute()
                },
                new MenuItem
                {
                    IsMenuInPanel = true,
                    Title = ViewModel?.DeleteMapMeatballOption,
                    SelectedListener = (menuItem) => ViewModel?.DeleteMapCommand?.Execute()
                });
        }
    }
}
