/*
 * Edits the map name held by an IRobotMappingCompletedViewModel in a bottom sheet. NewInstance
 * creates a new fragment and subscribes it to the view model's PropertyChanged, and OnDestroy
 * removes that subscription. OnViewCreated fills the header, hint, text field and save button from
 * the view model, then sets isViewCreated so that later property changes, posted to the UI thread,
 * start updating those views; OnDestroyView clears the flag again. Typing writes the field into
 * MapName.Value, and the resulting MapName change refreshes whether the save button is enabled.
 */
using System.ComponentModel;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.FloorPlanner;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.Controls;

namespace WellbeingMobile.Droid.Code.UI.FloorPlanner
{
    /// <summary>
    /// Bottom sheet for naming a newly saved map or renaming one, with two-way sync between the
    /// text field and MapName.Value; the save button follows SaveMapNameCommand's can-execute
    /// check.
    /// </summary>
    public class RobotMapNameBottomSheet : CustomBottomSheet
    {
        /// <summary>
        /// True only between OnViewCreated and OnDestroyView; property changes outside that window
        /// are ignored, because the cached views below are unset before SetupUI or belong to a
        /// destroyed view afterwards.
        /// </summary>
        private bool isViewCreated;
        private TextInputLayout _nameLayout;
        private EditTextWithClearButton _mapNameEditText;
        private Button _saveButton;

        /// <summary>
        /// Assigned only through the object initializer in NewInstance; on a fragment built any
        /// other way the property handler and OnDestroy return early and SetupUI fills the views
        /// with nulls.
        /// </summary>
        private IRobotMappingCompletedViewModel ViewModel;

        /// <summary>
        /// Called on an existing instance but returns a new fragment; the caller must show the
        /// returned one, since only it holds the view model and the subscription.
        /// </summary>
        public RobotMapNameBottomSheet NewInstance(IRobotMappingCompletedViewModel viewModel)
        {
            var fragment = new RobotMapNameBottomSheet
            {
                ViewModel = viewModel
            };
            // Removing first stops a duplicate subscription on the same view model.
            viewModel.PropertyChanged -= fragment.ViewModel_PropertyChanged;
            viewModel.PropertyChanged += fragment.ViewModel_PropertyChanged;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // SetStyle must run in OnCreate, before the dialog is created.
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

            // Pairs with the subscription made in NewInstance, so the view model stops calling
            // into this fragment once it is destroyed.
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
        }

        protected void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // View work is posted to the UI thread; when the fragment has no activity the change
            // is dropped.
            Activity?.RunOnUiThread(() =>
            {
                // Checked inside the posted action because the view can be destroyed between
                // posting and running.
                if (ViewModel == null ||
                    !isViewCreated)
                { return; }

                if (e.PropertyName == nameof(ViewModel.MapName))
                {
                    // The rename flow fills the name after its map request, so the field is
                    // written only when it differs; the text field writes back in
                    // AfterTextChanged, which raises MapName again.
                    if (_mapNameEditText.Text != ViewModel.MapName.Value)
                    {
                        _mapNameEditText.Text = ViewModel.MapName.Value;
                        // Puts the cursor after the last character of the name just written in, so
                        // typing continues at its end.
                        _mapNameEditText.SetSelection(_mapNameEditText.Text.Length);
                    }
                    // A null command leaves the button disabled.
                    _saveButton.Enabled = ViewModel.SaveMapNameCommand?.CanExecute() ?? false;
                }
                else if (e.PropertyName == nameof(ViewModel.MapNameTitle))
                {
                    View.FindViewById<TextView>(Resource.Id.header_title_text_view).Text = ViewModel.MapNameTitle;
                }
                else if (e.PropertyName == nameof(ViewModel.MapNameSaveButtonTitle))
                {
                    _saveButton.Text = ViewModel.MapNameSaveButtonTitle;
                }
                else if (e.PropertyName == nameof(ViewModel.PersistentMapId) ||
                         e.PropertyName == nameof(ViewModel.Appliance))
                {
                    // These properties also feed the save command's can-execute check, so the
                    // button state is read again.
                    _saveButton.Enabled = ViewModel.SaveMapNameCommand?.CanExecute() ?? false;
                }
            });
        }

        private void SetupUI()
        {
            if (View == null)
            { return; }

            // Used only to translate MapNameInputLabel, which is passed to it as a resource key.
            var languageService = Resolver.Resolve<ILanguageService>();

            var titleTextView = View.FindViewById<TextView>(Resource.Id.header_title_text_view);
            titleTextView.Text = ViewModel?.MapNameTitle;

            // There is no previous step, so only the cancel button shows; it just closes the
            // sheet.
            var backButton = View.FindViewById<ImageButton>(Resource.Id.back_image_button);
            backButton.Visibility = ViewStates.Gone;

            var cancelButton = View.FindViewById<ImageButton>(Resource.Id.cancel_image_button);
            cancelButton.Visibility = ViewStates.Visible;
            cancelButton.Click += (s, e) =>
            {
                Dismiss();
            };

            _nameLayout = View.FindViewById<TextInputLayout>(Resource.Id.name_layout);
            if (ViewModel?.MapNameInputLabel != null)
            {
                _nameLayout.Hint = languageService.GetResourceString(ViewModel.MapNameInputLabel);
            }

            _mapNameEditText = View.FindViewById<EditTextWithClearButton>(Resource.Id.name_edit_text);
            // Filled before the AfterTextChanged handler is attached, so this first write does not
            // go back into MapName.
            _mapNameEditText.Text = ViewModel?.MapName?.Value;
            _mapNameEditText.AfterTextChanged += (sender, e) =>
            {
                if (ViewModel?.MapName != null)
                {
                    // When this raises MapName, the handler above finds the text already equal and
                    // only refreshes the save button.
                    ViewModel.MapName.Value = _mapNameEditText?.Text;
                }
            };

            // The layout's generic next button serves as the save button here.
            _saveButton = View.FindViewById<Button>(Resource.Id.next_button);
            _saveButton.Text = ViewModel?.MapNameSaveButtonTitle;
            // Disabled until the name is not blank and the map is known.
            _saveButton.Enabled = ViewModel?.SaveMapNameCommand?.CanExecute() ?? false;
            _saveButton.Click += (s, e) =>
            {
                // Execute is called without its own CanExecute check; the button's Enabled state
                // is what keeps it from running early.
                ViewModel?.SaveMapNameCommand?.Execute();
            };
        }
    }
}
