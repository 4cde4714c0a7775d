/*
 * Shows the product-setup step where the user names the appliance, choosing heading and body text
 * by whether the state view model reports a purifier. Text typed into the field is copied into
 * ViewModel.ApplianceName on every edit and again when the field loses focus. The Next button
 * advances the parent state machine only when that name reports itself valid. View-model property
 * changes are moved onto the UI thread of the activity taken from the navigation service, where
 * they set Next's enabled state and swap its label for a progress bar while loading.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using MvvmMobile.Core.Mvvm.Api;
using MvvmMobile.Core.Navigation;
using MvvmMobile.Droid.Navigation;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.Controls;
using Xamarin.Essentials;
using AndroidX.AppCompat.App;
using MvvmMobile.Droid;
using System.ComponentModel;
using WellbeingMobile.Core.Common.StateMachine;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.States
{
    /// <summary>
    /// ParentViewModel runs the state machine through ExecuteState, while ViewModel is the current
    /// naming state that holds the name and flags.
    /// </summary>
    public class AskUserForApplianceNameFragment : WellbeingFragmentBase<IStateMachineViewModel, IAskUserForApplianceNameState>
    {
        private ImageButton _btnPrev;
        private Button _btnNext;
        private ImageButton _btnExit;
        private TextView _lblHeading;
        private TextView _lblInstructions;
        private EditTextWithClearButton _applianceName;
        private TextInputLayout _applianceNameLayout;
        private ProgressBar _progress;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.ask_user_for_appliance_name_fragment, container, false);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            _progress = view.FindViewById<ProgressBar>(Resource.Id.progress);

            _lblHeading = view.FindViewById<TextView>(Resource.Id.lblHeading);
            _lblInstructions = view.FindViewById<TextView>(Resource.Id.lblInstructions);

            if (ViewModel.IsPurifier)
            {
                _lblHeading.Text = LanguageService.GetResourceString(Core.Models.StringKey.ProductSetupAirGiveNameHeader);
                _lblInstructions.Text = LanguageService.GetResourceString(Core.Models.StringKey.ProductSetupAirGiveNameBody);
            }
            else
            {
                _lblHeading.Text = LanguageService.GetResourceString(Core.Models.StringKey.ProductSetupSurfaceGiveNameHeader);
                _lblInstructions.Text = LanguageService.GetResourceString(Core.Models.StringKey.ProductSetupSurfaceGiveNameBody);
            }

            _btnNext = view.FindViewById<Button>(Resource.Id.btn_next);
            _btnNext.Text = LanguageService.GetResourceString(Core.Models.StringKey.DoneButton);
            // Sets the starting enabled state, because the PropertyChanged handler only reacts to
            // later changes; _btnNext must already be assigned or SetNextButtonEnabled returns
            // without doing anything.
            SetNextButtonEnabled();
            _btnNext.Click += (o, arg) =>
            {
                // This handler never calls ExecuteState with an invalid name, even if the button
                // happened to be enabled.
                if (ViewModel.ApplianceName.IsValid)
                {
                    ParentViewModel.ExecuteState();
                }
            };

            _btnPrev = view.FindViewById<ImageButton>(Resource.Id.btn_prev);
            // Invisible rather than Gone keeps the back button's space in the layout; no click
            // handler is attached to it.
            _btnPrev.Visibility = ViewStates.Invisible;
            _btnExit = view.FindViewById<ImageButton>(Resource.Id.btn_exit);
            // exitStateMachine: true asks the state machine to leave setup instead of moving to
            // the next state.
            _btnExit.Click += (o, arg) => ParentViewModel.ExecuteState(exitStateMachine: true);

            _applianceNameLayout = view.FindViewById<TextInputLayout>(Resource.Id.appliance_setup_appliance_name);
            _applianceNameLayout.Hint = ViewModel.ApplianceNamePlaceholder;

            _applianceName = view.FindViewById<EditTextWithClearButton>(Resource.Id.appliance_setup_appliance_name_edittext);
            // The null-conditional chain leaves the field empty when there is no view model or no
            // name yet.
            _applianceName.Text = ViewModel?.ApplianceName?.Value;
            // Writes the text again when focus leaves; AfterTextChanged below already writes it on
            // each edit, so this repeats the same value.
            _applianceName.FocusChange += (o, arg) =>
            {
                if (!arg.HasFocus)
                {
                    ViewModel.ApplianceName.Value = _applianceName.Text;
                }
            };
            _applianceName.AfterTextChanged += (o, arg) =>
            {
                ViewModel.ApplianceName.Value = _applianceName.Text;
            };
        }

        public override void OnResume()
        {
            base.OnResume();

            _applianceName.RequestFocus();
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The activity comes from the navigation service rather than this fragment's Activity;
            // if it is not an AppCompatActivity, the null-conditional call skips the update.
            AppNavigation appNavigation = Resolver.Resolve<INavigation>() as AppNavigation;
            AppCompatActivity topActivity = appNavigation.GetContext() as AppCompatActivity;
            topActivity?.RunOnUiThread(() =>
            {
                if (e.PropertyName == nameof(ViewModel.GoToNextCommandEnabled))
                {
                    SetNextButtonEnabled();
                }
                else if (e.PropertyName == nameof(ViewModel.IsLoading))
                {
                    // Enabled follows IsLoading alone here, while GoToNextCommandEnabled changes
                    // go through SetNextButtonEnabled.
                    _btnNext.Enabled = !ViewModel.IsLoading;

                    if (ViewModel.IsLoading)
                    {
                        _progress.Visibility = ViewStates.Visible;
                        // The label is blanked so the progress bar is the only thing shown over
                        // the button while loading.
                        _btnNext.Text = "";
                    }
                    else
                    {
                        _progress.Visibility = ViewStates.Invisible;
                        // When loading ends, the label becomes the Next text, replacing the Done
                        // text set in OnViewCreated.
                        _btnNext.Text = LanguageService.GetResourceString(Core.Models.StringKey.NextButton);
                    }
                }
            });
        }

        private void SetNextButtonEnabled()
        {
            if (_btnNext == null)
                return;

            // Comparing with == true treats a null view model as disabled.
            _btnNext.Enabled = ViewModel?.GoToNextCommandEnabled == true;
        }
    }
}
