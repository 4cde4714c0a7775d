using System.ComponentModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.Settings;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.Settings
{
    /// <summary>
    /// Settings menu: rows for measurement units, data privacy, open source licences and the legal
    /// texts, each running its view model command, and the app version underneath.
    /// </summary>
    public class SettingsFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, ISettingsViewModel>
    {
        private TextView _measurementUnitsSubtitle;
        private TextView _appVersion;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.fragment_settings, null);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetUpUI();
        }

        private void SetUpUI()
        {
            InitCommonUIElements(LanguageService.GetResourceString(StringKey.SettingsHeader));

            SetOutMenuItem(Resource.Id.measurementUnitsView, out var measurementUnitsView, out var measurementUnitsTitle, out _measurementUnitsSubtitle);
            measurementUnitsTitle.Text = LanguageService.GetResourceString(StringKey.ProfileUnits);
            // The units text is filled once the account preferences have been read, so it may
            // still be null here.
            _measurementUnitsSubtitle.Text = ViewModel?.MeasurementUnitsText;
            measurementUnitsView.Click += (sender, e) => ViewModel?.MeasurementUnitCommand?.Execute();

            SetOutMenuItem(Resource.Id.dataPrivacyView, out var dataPrivacyView, out var dataPrivacyTitle, out var dataPrivacySubtitle);
            dataPrivacyTitle.Text = LanguageService.GetResourceString(StringKey.ProfilePrivacyPolicy);
            dataPrivacySubtitle.Visibility = ViewStates.Gone;
            dataPrivacyView.Click += (sender, e) => ViewModel?.DataPrivacyCommand?.Execute();

            SetOutMenuItem(Resource.Id.openSourceLicensesView, out var openSourceLicensesView, out var openSourceLicensesTitle, out var openSourceLicensesSubtitle);
            openSourceLicensesTitle.Text = LanguageService.GetResourceString(StringKey.ProfileOpenSourceLicences);
            openSourceLicensesSubtitle.Visibility = ViewStates.Gone;
            openSourceLicensesView.Click += (sender, e) => ViewModel?.OpenSourceLicensesCommand?.Execute();

            SetOutMenuItem(Resource.Id.legalView, out var legalView, out var legalTitle, out var legalSubtitle);
            legalTitle.Text = LanguageService.GetResourceString(StringKey.PrivacyAndTermsTitle);
            legalSubtitle.Visibility = ViewStates.Gone;
            legalView.Click += (sender, e) => ViewModel?.ReadLegalCommand?.Execute();

            _appVersion = View.FindViewById<TextView>(Resource.Id.lblAppVersion);
            _appVersion.Text = ViewModel?.AppVersionText;
        }

        /// <summary>
        /// Looks up a row with its title and subtitle and gives it 24 dp of horizontal padding, as
        /// the account rows have.
        /// </summary>
        private void SetOutMenuItem(int resourceId, out View menuItem, out TextView title, out TextView subtitle)
        {
            menuItem = View.FindViewById<View>(resourceId);
            title = menuItem.FindViewById<TextView>(Resource.Id.title);
            subtitle = menuItem.FindViewById<TextView>(Resource.Id.subtitle);
            var padding = (int)(24 * Resources.DisplayMetrics.Density);
            menuItem.SetPadding(padding, 0, padding, 0);
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            // OnActivated sets the units text after an await that may finish off the UI thread,
            // and possibly before the view exists.
            if (e.PropertyName != nameof(ViewModel.MeasurementUnitsText))
            {
                return;
            }

            Activity?.RunOnUiThread(() =>
            {
                if (_measurementUnitsSubtitle != null)
                {
                    _measurementUnitsSubtitle.Text = ViewModel?.MeasurementUnitsText;
                }
            });
        }
    }
}
