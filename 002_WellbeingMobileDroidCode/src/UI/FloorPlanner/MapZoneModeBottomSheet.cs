/*
 * Shows a bottom sheet, opened expanded, for choosing a power mode for a map zone from an
 * IMapZoneModeViewModel. Unlike the other sheets, it does not subscribe to PropertyChanged. The
 * title, description, mode rows and save button therefore show the view model only as it was when
 * the view was created. AddZones inflates one row per mode, keeps the radio buttons mutually
 * exclusive by hand and sends each new choice to SetSelectedModeCommand. The save button runs
 * SaveCommand.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using Google.Android.Material.BottomSheet;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.FloorPlanner;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.FloorPlanner
{
    public class MapZoneModeBottomSheet : CustomBottomSheet
    {
        private bool isViewCreated;

        private IMapZoneModeViewModel ViewModel;

        public MapZoneModeBottomSheet NewInstance(IMapZoneModeViewModel viewModel)
        {
            var fragment = new MapZoneModeBottomSheet
            {
                ViewModel =  viewModel
            };
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // A flag on the base class, set during OnCreate so that it is in place before the
            // dialog and its view are created.
            IsExpandedInitially = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.maps_mode_bottom_sheet, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetupUI();
            isViewCreated = true;
        }

        private void SetupUI()
        {
            if (View == null)
            { return; }

            var titleTextView = View.FindViewById<TextView>(Resource.Id.title_text_view);
            titleTextView.Text = ViewModel?.Title;

            var descriptionTextView = View.FindViewById<TextView>(Resource.Id.description_text_view);
            descriptionTextView.Text = ViewModel?.Description;

            // Rows are added before the buttons are wired. With no view model, both arguments are
            // null and no rows are added.
            AddZones(ViewModel?.Items, ViewModel?.SelectedMode);

            var backButton = View.FindViewById<ImageButton>(Resource.Id.back_image_button);
            backButton.Visibility = ViewModel?.EnabledNavigationDirection == Directions.Back ? ViewStates.Visible : ViewStates.Gone;
            backButton.Click += (s, e) =>
            {
                ViewModel?.BackCommand?.Execute();
            };

            var saveButton = View.FindViewById<Button>(Resource.Id.save_button);
            saveButton.Text = ViewModel?.ButtonTitle;
            // The ?? operator binds tighter than ?:, so this reads (SaveButtonVisible ?? false) ?
            // Visible : Gone. The button is hidden when there is no view model.
            saveButton.Visibility = ViewModel?.SaveButtonVisible ?? false ? ViewStates.Visible : ViewStates.Gone;
            saveButton.Enabled = ViewModel?.SaveButtonEnabled ?? false;
            saveButton.Click += (sender, e) =>
            {
                ViewModel?.SaveCommand?.Execute();
            };
        }

        public override void OnDestroyView()
        {
            isViewCreated = false;
            base.OnDestroyView();
        }

        /// <summary>
        /// Each row is inflated on its own, not inside a RadioGroup. The radioButtons list, shared
        /// by every row's handler, is what lets one selection clear the others.
        /// </summary>
        private void AddZones(List<MapZoneModeItem> modes, RobotPowerModes? initialMode)
        {
            if (modes == null)
            { return; }

            var radioButtons = new List<RadioButton>();
            var zoneItemParent = View.FindViewById<ViewGroup>(Resource.Id.items_linear_layout);
            for (int i = 0; i < modes.Count; i++)
            {
                var mode = modes[i];
                var view = LayoutInflater.Inflate(Resource.Layout.maps_mode_row_view, zoneItemParent, false);

                var titleTextView = view.FindViewById<TextView>(Resource.Id.header_title_text_view);
                titleTextView.Text = mode.Title;

                var descriptionTextView = view.FindViewById<TextView>(Resource.Id.description_text_view);
                descriptionTextView.Text = mode.Description;

                var viewBottomLIne = view.FindViewById<View>(Resource.Id.view_bottom_line);
                // The divider is hidden on the last row but still keeps its space. With three
                // modes, rows 0 and 1 show it and row 2 does not.
                viewBottomLIne.Visibility = i == modes.Count - 1 ? ViewStates.Invisible : ViewStates.Visible;

                var radioMode = view.FindViewById<RadioButton>(Resource.Id.radio_button);
                radioButtons.Add(radioMode);
                // Checked is set before the handler is attached, so the initial selection does not
                // call SetSelectedModeCommand.
                radioMode.Checked = mode.Mode == initialMode;
                radioMode.CheckedChange += (sender, e) =>
                {
                    // Unchecking the other buttons fires this handler again with IsChecked false,
                    // which does nothing. Only the newly checked row reaches the view model.
                    if (e.IsChecked)
                    {
                        foreach (var r in radioButtons)
                        {
                            if (r != sender)
                            {
                                r.Checked = false;
                            }
                        }
                        ViewModel?.SetSelectedModeCommand?.Execute(mode.Mode);
                    }
                };
                // Tapping anywhere on the row checks its radio button. If the button is already
                // checked, the state does not change and no command is sent.
                view.FindViewById<View>(Resource.Id.root_view).Click += (sender, e) =>
                {
                    radioMode.Checked = true;
                };

                zoneItemParent.AddView(view);
            }
        }
    }
}
