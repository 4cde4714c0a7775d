/*
 * Shows a bottom sheet of purifier options with switches for child lock and ionizer. NewInstance
 * attaches the view model and subscribes to its PropertyChanged, and OnDestroy unsubscribes.
 * SetupUI fills in the localized labels, hides every ionizer control when the device has none, and
 * turns switch taps into view model toggle commands. ViewModel_PropertyChanged copies confirmed
 * Ionizer and SafetyLock values back into the switches on the UI thread.
 */
using System.ComponentModel;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Droid.Code.Common.Services;
using WellbeingMobile.Droid.Code.Common.UI;


namespace WellbeingMobile.Droid.Code.UI.ApplianceControl
{
    public class PurifierSettingsBottomSheet : CustomBottomSheet
    {
        IPurifierBase ViewModel;

        private Switch _toggleIonizer;
        private Switch _toggleChildLock;
        private TextView _txtIonizerAlwaysOn;

        public LanguageService LanguageService => (LanguageService)MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<WellbeingMobile.Core.Services.ILanguageService>();

        /// <summary>
        /// Creates a new fragment instead of changing this one. Only sheets built here receive a
        /// ViewModel and a PropertyChanged subscription.
        /// </summary>
        public PurifierSettingsBottomSheet NewInstance(IPurifierBase viewModel)
        {
            var frag = new PurifierSettingsBottomSheet() { ViewModel = viewModel };
            viewModel.PropertyChanged += frag.ViewModel_PropertyChanged;
            return frag;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Sheets created without NewInstance have no ViewModel and no subscription to remove.
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }
        }

        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.PurifierSettingsBottomSheet, container, false);
        }

        public override void OnViewCreated(View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetupUI(view);
        }

        private void SetupUI(View view)
        {
            var lblRemoteOptions = view.FindViewById<TextView>(Resource.Id.lblRemoteOptions);
            lblRemoteOptions.Text = LanguageService.GetResourceString(StringKey.RemoteOptions);

            var lblChildLock = view.FindViewById<TextView>(Resource.Id.lblChildLock);
            lblChildLock.Text = LanguageService.GetResourceString(StringKey.RemoteChildLock);

            var lblChildLockDescription = view.FindViewById<TextView>(Resource.Id.lblChildLockDescription);
            lblChildLockDescription.Text = LanguageService.GetResourceString(StringKey.RemoteChildLockDescription);

            var lblIonizer = view.FindViewById<TextView>(Resource.Id.lblIonizer);
            lblIonizer.Text = LanguageService.GetResourceString(StringKey.RemoteIonizer);
            // The ?? operator binds tighter than ?:, so a missing view model or no ionizer hides
            // the control.
            lblIonizer.Visibility = ViewModel?.HasIonizer ?? false ? ViewStates.Visible : ViewStates.Gone;

            var lblIonizerDescription = view.FindViewById<TextView>(Resource.Id.lblIonizerDescription);
            lblIonizerDescription.Text = LanguageService.GetResourceString(StringKey.RemoteIonizerDescription);
            lblIonizerDescription.Visibility = ViewModel?.HasIonizer ?? false ? ViewStates.Visible : ViewStates.Gone;


            _txtIonizerAlwaysOn = view.FindViewById<TextView>(Resource.Id.txtIonizerAlwaysOn);
            _txtIonizerAlwaysOn.Text = LanguageService.GetResourceString(StringKey.RemoteIonizerAlwaysOnBody);
            // The always-on notice appears only when the device has an ionizer and reports it as
            // always on.
            _txtIonizerAlwaysOn.Visibility = (ViewModel?.HasIonizer ?? false) && (ViewModel?.IsIonizerAlwaysOn ?? false)  ? ViewStates.Visible : ViewStates.Gone;

            _toggleIonizer = view.FindViewById<Switch>(Resource.Id.toggleIonizer);
            _toggleIonizer.Visibility = ViewModel?.HasIonizer ?? false ? ViewStates.Visible : ViewStates.Gone;
            // Click handlers fire only on user taps. Setting Checked in ViewModel_PropertyChanged
            // therefore does not send the command again.
            _toggleIonizer.Click += (sender, e) =>
            {
                ViewModel?.ToggleIonizerCommand?.Execute();
            };

            var line = view.FindViewById<View>(Resource.Id.view3);
            // The view3 element is hidden along with the ionizer controls.
            line.Visibility = ViewModel?.HasIonizer ?? false ? ViewStates.Visible : ViewStates.Gone;

            _toggleChildLock = view.FindViewById<Switch>(Resource.Id.toggleChildLock);
            _toggleChildLock.Click += (sender, e) =>
            {
                ViewModel?.ToggleChildLockCommand?.Execute();
            };

            // The switch is enabled only when IsIonizerAlwaysOn is exactly false and the device is
            // not off. A null view model gives null == false, which is false, so the switch stays
            // disabled.
            _toggleIonizer.Enabled = ViewModel?.IsIonizerAlwaysOn == false && ViewModel?.WorkMode != PurifierWorkMode.PowerOff;  
            _toggleIonizer.Checked = ViewModel?.Ionizer ?? false;
            _toggleChildLock.Checked = ViewModel?.SafetyLock ?? false;
        }

        /// <summary>
        /// The UI thread is reached through the activity that the navigation service reports, not
        /// through this fragment's Activity.
        /// </summary>
        protected void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var app = Resolver.Resolve<MvvmMobile.Core.Navigation.INavigation>() as MvvmMobile.Droid.Navigation.AppNavigation;
            var context = app.GetContext();
            var ctx = context as AppCompatActivity;

            ctx.RunOnUiThread(() =>
            {
                // The switch fields are checked for null because the view model can raise changes
                // before SetupUI has run.
                if (e.PropertyName == nameof(ViewModel.Ionizer) && _toggleIonizer != null)
                {
                    _toggleIonizer.Checked = ViewModel.Ionizer;
                }
                else if (e.PropertyName == nameof(ViewModel.SafetyLock) && _toggleChildLock != null)
                {
                    _toggleChildLock.Checked = ViewModel.SafetyLock;
                }
            });
            
        }
    }
}
