/*
 * Lets the user edit an appliance's name and save it. SetUpUI fills the field from
 * ProductName.Value and copies every text change back into it, while the save button executes
 * SaveCommand. ViewModel_PropertyChanged runs each notification on the UI thread of the activity
 * it gets from the navigation service. There it toggles the field, button and spinner around
 * IsConnectingToServer, refreshes the helper text for ProductName, and re-reads
 * SaveCommand.CanExecute after any notification. OnResume focuses the field and opens the
 * keyboard, and OnPause hides it.
 */
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using MvvmMobile.Core.Mvvm;
using MvvmMobile.Core.Navigation;
using MvvmMobile.Droid.Navigation;
using System;
using System.ComponentModel;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.MyAppliances;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.Controls;
using WellbeingMobile.Droid.Code.Fragments;
using Google.Android.Material.TextField;
using WellbeingMobile.Core.AnalyticsSender;
using Plugin.CurrentActivity;

namespace WellbeingMobile.Droid.Code.UI.MyAppliances
{
    public class MyApplianceRenameProductFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IMyApplianceRenameProductViewModel>
    {
        private Button _saveButton;
        private EditTextWithClearButton _nameBox;
        private TextInputLayout _nameLayout;
        private ProgressBar _spnSaving;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.fragment_product_name, null);
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetUpUI();
        }

        private void SetUpUI()
        {
            InitCommonUIElements(LanguageService.GetResourceString(StringKey.ProfileApplianceRename));
            _nameLayout = this.View.FindViewById<TextInputLayout>(Resource.Id.tilNameField);
            _nameLayout.Hint = LanguageService.GetResourceString(StringKey.ApplianceName);
            _nameBox = this.View.FindViewById<EditTextWithClearButton>(Resource.Id.etxtName);
            // Null-conditionals leave the field empty when the view model or name is missing.
            // Setting Text can itself raise TextChanged, which writes the same value back.
            _nameBox.Text = ViewModel?.ProductName?.Value;
            _nameBox.TextChanged += delegate (object o, Android.Text.TextChangedEventArgs arg)
            {
                // Each keystroke copies the whole field text into ProductName.Value, keeping the
                // view model in step with the field.
                ViewModel.ProductName.Value = _nameBox.Text;
            };

            _saveButton = this.View.FindViewById<Button>(Resource.Id.btnSave);
            _saveButton.Text = LanguageService.GetResourceString(StringKey.SaveButton);
            // Sets the initial enabled state only. From then on, every property notification
            // recalculates it.
            _saveButton.Enabled = ViewModel.SaveCommand.CanExecute(null);
            // Starts the save, then moves focus back to the name field if it does not already have
            // it.
            _saveButton.Click += (object sender, EventArgs e) => {
                ViewModel.SaveCommand?.Execute(null);
                if (!_nameBox.HasFocus)
                {
                      _nameBox.RequestFocus();
                }
            };
            // The spinner shown while saving is the view with the spnSplash id.
            _spnSaving = this.View.FindViewById<ProgressBar>(Resource.Id.spnSplash);
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The activity used for RunOnUiThread comes from the navigation service resolved here,
            // not from this fragment. This keeps view updates on the UI thread even when a
            // notification is raised elsewhere.
            var _navigation = MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<INavigation>() as AppNavigation;
            var _context = _navigation.GetContext() as AppCompatActivity;

            _context.RunOnUiThread(() =>
            {
                if (e.PropertyName == nameof(this.ViewModel.IsConnectingToServer))
                {
                    _nameBox.Enabled = !this.ViewModel.IsConnectingToServer;
                    _saveButton.Enabled = !this.ViewModel.IsConnectingToServer;
                    // While connecting, the button text is blanked so the spinner shows in its
                    // place. Afterwards the spinner is set to Invisible rather than Gone, so it
                    // keeps its space in the layout.
                    if (this.ViewModel.IsConnectingToServer)
                    {
                        _spnSaving.Visibility = ViewStates.Visible;
                        _saveButton.Text = "";
                    }
                    else
                    {
                        _spnSaving.Visibility = ViewStates.Invisible;
                        _saveButton.Text = LanguageService.GetResourceString(StringKey.SaveButton);
                    }
                }
                if (e.PropertyName == nameof(this.ViewModel.ProductName))
                {
                    if (this.ViewModel.ProductName.IsValid)
                    {
                        // A valid name of 15 or more characters still gets the
                        // AccountManagementNameError helper text, while a shorter valid name
                        // clears it. For example, "Living room air" has 15 characters and gets the
                        // error text. An invalid name shows ProductSetupNameBody instead.
                        _nameLayout.HelperText = (this.ViewModel.ProductName.Value.Length >= 15) ? LanguageService.GetResourceString(StringKey.AccountManagementNameError) : "";
                    }
                    else
                    {
                        _nameLayout.HelperText = LanguageService.GetResourceString(StringKey.ProductSetupNameBody);
                    }
                }
                // Runs for every property name, not just the two above, and comes last. It
                // therefore overrides the enabled value set from IsConnectingToServer. A missing
                // view model or command gives null, which counts as false and disables the button.
                bool? canExecute = this.ViewModel?.SaveCommand?.CanExecute(null);
                if (canExecute == true)
                {
                    _saveButton.Enabled = true;
                }
                else
                {
                    _saveButton.Enabled = false;
                }
            });
        }

        public override void OnResume()
        {
            base.OnResume();

            (ParentActivity as BottomNavigationActivity)?.HideBottomNavMenu();
            // Focus and keyboard are requested on every resume, so coming back to this screen
            // reopens the keyboard.
            Util.FocusAndOpenKeyboard(_nameBox);
        }

        public override void OnPause()
        {
            base.OnPause();
            // Closes the keyboard that OnResume opened whenever the fragment pauses.
            Util.HideKeyboard(View);
        }
    }
}
