/*
 * Shows a bottom sheet for naming a map zone, with two-way binding between a text field and an
 * IMapZoneNameViewModel. NewInstance subscribes the fragment to PropertyChanged. SetupUI sets the
 * header, the navigation buttons, the name field's hint and helper text, and the next button, and
 * pushes each edit into MapName.Value. While the view exists, changes to NextButtonEnabled,
 * MapName and MapNameHelperText are copied back to the widgets on the UI thread. OnDestroy removes
 * the subscription.
 */
using System.ComponentModel;
using Android.App;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.FloorPlanner;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.Controls;

namespace WellbeingMobile.Droid.Code.UI.FloorPlanner
{
    public class MapZoneNameBottomSheet : CustomBottomSheet
    {
        /// <summary>
        /// True from after SetupUI until OnDestroyView. Callbacks outside that window return before
        /// touching the widget fields.
        /// </summary>
        private bool isViewCreated;
        private TextInputLayout _nameLayout;
        private EditTextWithClearButton _mapNameEditText;
        private Button _nextButton;

        private IMapZoneNameViewModel ViewModel;

        public MapZoneNameBottomSheet NewInstance(IMapZoneNameViewModel viewModel)
        {
            var fragment = new MapZoneNameBottomSheet
            {
                ViewModel = viewModel
            };
            // Removing the handler first keeps a single subscription of it.
            viewModel.PropertyChanged -= fragment.ViewModel_PropertyChanged;
            viewModel.PropertyChanged += fragment.ViewModel_PropertyChanged;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Applies the bottom sheet dialog theme with the normal style in OnCreate, before the
            // dialog is created, which is when the style must be set.
            SetStyle((int)DialogFragmentStyle.Normal, Resource.Style.BottomSheetDialogTheme);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.maps_name_bottom_sheet, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetupUI();
            isViewCreated = true;
        }

        public override void OnDestroyView()
        {
            isViewCreated = false;
            base.OnDestroyView();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (ViewModel == null)
            { return; }

            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
        }

        protected void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The update runs on the UI thread because the event may be raised off it. A detached
            // fragment with no Activity skips the update.
            Activity?.RunOnUiThread(() =>
            {
                if (ViewModel == null ||
                    !isViewCreated)
                { return; }

                if (e.PropertyName == nameof(ViewModel.NextButtonEnabled))
                {
                    _nextButton.Enabled = ViewModel.NextButtonEnabled;
                }
                else if (e.PropertyName == nameof(ViewModel.MapName))
                {
                    // The values are compared first so that text the user just typed, when it
                    // comes back from the view model, is not written again. Rewriting it would
                    // raise AfterTextChanged once more and reset the cursor.
                    if (_mapNameEditText.Text != ViewModel.MapName.Value)
                    {
                        _mapNameEditText.Text = ViewModel.MapName.Value;
                        // After a change made in code, the cursor moves to the end. For a
                        // six-character name, the selection is set to 6.
                        _mapNameEditText.SetSelection(_mapNameEditText.Text.Length);
                    }
                }
                else if (e.PropertyName == nameof(ViewModel.MapNameHelperText))
                {
                    _nameLayout.HelperText = ViewModel.MapNameHelperText;
                }
            });
        }

        private void SetupUI()
        {
            if (View == null)
            { return; }

            var languageService = Resolver.Resolve<ILanguageService>();

            var titleTextView = View.FindViewById<TextView>(Resource.Id.header_title_text_view);
            titleTextView.Text = languageService.GetResourceString(StringKey.MapsNameZoneHeader);

            var backButton = View.FindViewById<ImageButton>(Resource.Id.back_image_button);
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

            _nameLayout = View.FindViewById<TextInputLayout>(Resource.Id.name_layout);
            _nameLayout.Hint = languageService.GetResourceString(StringKey.AccountManagementName);
            // Helper text starts from the view model and later follows MapNameHelperText
            // notifications.
            _nameLayout.HelperText = ViewModel?.MapNameHelperText;

            _mapNameEditText = View.FindViewById<EditTextWithClearButton>(Resource.Id.name_edit_text);
            _mapNameEditText.Text = ViewModel?.MapName?.Value;
            // Every edit is copied into MapName.Value. If the view model then raises MapName, the
            // handler above leaves the field alone because the text already matches.
            _mapNameEditText.AfterTextChanged += (sender, e) =>
            {
                if (ViewModel?.MapName != null)
                {
                    ViewModel.MapName.Value = _mapNameEditText?.Text;
                }
            };

            _nextButton = View.FindViewById<Button>(Resource.Id.next_button);
            _nextButton.Text = ViewModel?.ButtonTitle;
            // Only Enabled is set here, so the button's visibility stays as the layout defines it.
            // Without a view model, the button starts disabled.
            _nextButton.Enabled = ViewModel?.NextButtonEnabled ?? false;
            _nextButton.Click += (s, e) =>
            {
                ViewModel?.NextCommand?.Execute();
            };
        }
    }
}
