/*
 * Lets the user edit their display name. Every edit in the text field is written into the view
 * model's UserName. The view model's property-change notifications then drive the helper text and
 * whether the save button is enabled. Resuming the screen hides the bottom navigation and opens
 * the keyboard on the field; pausing hides the keyboard.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.Account;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.Controls;

namespace WellbeingMobile.Droid.Code.UI
{
    public class ChangeNameFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IChangeNameViewModel>
    {
        private TextInputLayout _nameLayout;
        private EditTextWithClearButton _nameInputText;
        private Button _saveChangesButton;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.fragment_account_change_name, null);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetUpUI();
        }

        private void SetUpUI()
        {
            InitCommonUIElements(LanguageService.GetResourceString(StringKey.AccountManagementEditName));

            _nameLayout = View.FindViewById<TextInputLayout>(Resource.Id.nameLayout);
            _nameInputText = View.FindViewById<EditTextWithClearButton>(Resource.Id.nameInputText);
            _nameLayout.Hint = LanguageService.GetResourceString(StringKey.AccountManagementName);
            // The field starts with the current name; each later edit is pushed to UserName.Value,
            // which raises the change handled in ViewModel_PropertyChanged.
            _nameInputText.Text = ViewModel.UserName.Value;
            _nameInputText.AfterTextChanged += (sender, e) => ViewModel.UserName.Value = _nameInputText.Text;

            _saveChangesButton = View.FindViewById<Button>(Resource.Id.saveChangesButton);
            _saveChangesButton.Text = LanguageService.GetResourceString(StringKey.SaveButton);
            _saveChangesButton.Click += async (sender, e) => await ViewModel?.SaveChangesCommand?.Execute();
        }

        /// <summary>
        /// Chooses helper text from UserName. A valid name of 15 or more characters gets the name
        /// error, and a valid shorter one clears the text. An invalid one gets the entry
        /// instruction. For example, a valid 14-character name shows nothing and a 15-character one
        /// shows the error.
        /// </summary>
        private void RefreshNameHelperText()
        {
            if (ViewModel.UserName.IsValid)
            {
                if (ViewModel.UserName.Value.Length >= 15)
                {
                    _nameLayout.HelperText = LanguageService.GetResourceString(StringKey.AccountManagementNameError);
                }
                else
                {
                    _nameLayout.HelperText = "";
                }
            }
            else
            {
                _nameLayout.HelperText = LanguageService.GetResourceString(StringKey.AccountManagementEnterNameInstruction);
            }
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ViewModel.UserName):
                    RefreshNameHelperText();
                    break;
            }

            // The save button's enabled state is recomputed from CanExecute on every property
            // change, whatever its name.
            if (ViewModel?.SaveChangesCommand?.CanExecute() == true)
            {
                _saveChangesButton.Enabled = true;
            }
            else
            {
                _saveChangesButton.Enabled = false;
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            (ParentActivity as BottomNavigationActivity)?.HideBottomNavMenu();
            // Each resume moves focus to the name field and opens the keyboard.
            Util.FocusAndOpenKeyboard(_nameInputText);
        }

        public override void OnPause()
        {
            base.OnPause();
            Util.HideKeyboard(View);
        }
    }
}
