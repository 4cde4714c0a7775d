/*
 * Shows a bottom sheet where the user picks a room category for a map zone, bound to an
 * IMapZoneCategoryViewModel. NewInstance builds the fragment and subscribes it to the view model's
 * PropertyChanged. The Android lifecycle then inflates the layout, SetupUI wires the header, back,
 * cancel and next buttons and fills the list, and isViewCreated is set so later updates may reach
 * the views. Changes to the next button's enabled and visible state and to Items are posted to the
 * UI thread and applied to the live views. Tapping a row sends its category to the view model, and
 * OnDestroy removes the subscription.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.BottomSheet;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.FloorPlanner;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.RecyclerViewAdapter;

namespace WellbeingMobile.Droid.Code.UI.FloorPlanner
{
    public class MapZoneCategoryBottomSheet : CustomBottomSheet
    {
        /// <summary>
        /// True only between OnViewCreated and OnDestroyView. Property-change callbacks check it,
        /// so they never touch views that are not inflated yet or are already torn down.
        /// </summary>
        private bool isViewCreated;
        private RecyclerView _recyclerView;
        private Button _nextButton;

        private IMapZoneCategoryViewModel ViewModel;

        /// <summary>
        /// Called on an existing instance but returns a separate new fragment. The subscription is
        /// made before any view exists, so early notifications are dropped by the isViewCreated
        /// check, and SetupUI reads the current state instead.
        /// </summary>
        public MapZoneCategoryBottomSheet NewInstance(IMapZoneCategoryViewModel viewModel)
        {
            var fragment = new MapZoneCategoryBottomSheet
            {
                ViewModel = viewModel
            };
            // Removing the handler before adding it keeps at most one subscription of this
            // fragment's handler on the view model.
            viewModel.PropertyChanged -= fragment.ViewModel_PropertyChanged;
            viewModel.PropertyChanged += fragment.ViewModel_PropertyChanged;
            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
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
            // Forces the sheet fully open each time the fragment resumes. The frame is looked up
            // by the Material library's standard bottom sheet container id.
            var bottomSheet = (FrameLayout)Dialog.FindViewById(Google.Android.Material.Resource.Id.design_bottom_sheet);
            BottomSheetBehavior.From(bottomSheet).State = BottomSheetBehavior.StateExpanded;
        }

        public override void OnDestroyView()
        {
            // Cleared before the base call, so a callback already queued on the UI thread returns
            // early instead of using released views.
            isViewCreated = false;
            base.OnDestroyView();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (ViewModel == null)
            { return; }

            // Unsubscribing here stops the view model from holding a reference to this fragment
            // and calling into it after it is destroyed.
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
        }

        protected void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // View updates are posted to the UI thread because the event may be raised from
            // another thread. If the fragment is detached and Activity is null, the update is
            // skipped.
            Activity?.RunOnUiThread(() =>
            {
                if (ViewModel == null ||
                    !isViewCreated)
                { return; }

                if (e.PropertyName == nameof(ViewModel.NextButtonEnabled))
                {
                    _nextButton.Enabled = ViewModel.NextButtonEnabled;
                }
                else if (e.PropertyName == nameof(ViewModel.NextButtonVisible))
                {
                    _nextButton.Visibility = ViewModel.NextButtonVisible ? ViewStates.Visible : ViewStates.Gone;
                }
                else if (e.PropertyName == nameof(ViewModel.Items))
                {
                    CreateMenu();
                }
            });
        }

        private void SetupUI()
        {
            if (View == null)
            { return; }

            var languageService = Resolver.Resolve<ILanguageService>();

            var titleTextView = View.FindViewById<TextView>(Resource.Id.header_title_text_view);
            titleTextView.Text = languageService.GetResourceString(StringKey.MapsRoomTypeHeader);

            var backButton = View.FindViewById<ImageButton>(Resource.Id.back_image_button);
            // At most one of back and cancel is shown, chosen by EnabledNavigationDirection. With
            // no view model, both comparisons are false and both buttons are hidden.
            backButton.Visibility = ViewModel?.EnabledNavigationDirection == Directions.Back ? ViewStates.Visible : ViewStates.Gone;
            backButton.Click += (s, e) =>
            {
                ViewModel?.BackCommand?.Execute();
            };

            var cancelButton = View.FindViewById<ImageButton>(Resource.Id.cancel_image_button);
            cancelButton.Visibility = ViewModel?.EnabledNavigationDirection == Directions.Cancel ? ViewStates.Visible : ViewStates.Gone;
            cancelButton.Click += (s, e) =>
            {
                ViewModel?.CancelCommand?.Execute();
            };

            _recyclerView = View.FindViewById<RecyclerView>(Resource.Id.recycleView);
            // Called right after the recycler is found, because CreateMenu returns early while
            // _recyclerView is null.
            CreateMenu();

            _nextButton = View.FindViewById<Button>(Resource.Id.next_button);
            _nextButton.Text = ViewModel?.ButtonTitle;
            // A missing view model yields false, so the next button starts hidden and disabled.
            _nextButton.Visibility = (ViewModel?.NextButtonVisible ?? false) ? ViewStates.Visible : ViewStates.Gone;
            _nextButton.Enabled = ViewModel?.NextButtonEnabled ?? false;
            _nextButton.Click += (s, e) =>
            {
                ViewModel?.NextCommand?.Execute();
            };
        }

        private void SelectCategory(Core.Models.Cloud.Appliances.RobotInteractiveMaps.ZoneRoomCategoryTypes itemType)
        {
            ViewModel?.SetSelectedTypeCommand?.Execute(itemType);
        }

        private void CreateMenu()
        {
            if (ViewModel?.Items == null)
            { return; }

            if (_recyclerView == null)
            { return; }

            // Rebuilds the whole list from Items. Rows whose type equals SelectedType get the
            // check mark. The handler only calls this when Items is raised, so a selection change
            // alone does not redraw the checks here.
            _recyclerView.CreateMenu(Activity, ViewModel.Items.Select(i => new MenuItem
            {
                IsMenuInPanel = true,
                Tag = i.Type,
                Title = i.Title,
                IsSelected = ViewModel.SelectedType == i.Type,
                SelectedListener = new Action<MenuItem>((menuItem) =>
                {
                    // Each listener captures its own item, so the tapped row's type goes through
                    // SelectCategory to SetSelectedTypeCommand.
                    SelectCategory(i.Type);
                }),
                Accessory = MenuAccessory.CheckMark,
            }).ToArray());
        }
    }
}
