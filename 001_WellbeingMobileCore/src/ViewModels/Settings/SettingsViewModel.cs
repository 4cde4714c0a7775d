/*
 * Drives the settings menu: it shows the app version, a short summary of the account's measurement
 * units, and commands that open the unit, data privacy and licence screens or the terms and
 * conditions. The version text is built once when the object is constructed. The units summary is
 * rebuilt on every activation from account preferences fetched through the cloud authorisation
 * service, and it changes only when that call reports success. Each unit type is turned into a
 * short localised label, and the three labels are joined in a fixed order: surface, temperature,
 * distance.
 */
using System.Threading.Tasks;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Account;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;
using MvvmMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels.Settings
{
    public class SettingsViewModel : WellbeingBaseViewModel, ISettingsViewModel
    {
        private readonly ICloudAuthorizationService _cloudAuthorizationService;
        private readonly ILanguageService _languageService;
        private string _measurementUnitsText;

        public SettingsViewModel(ICloudAuthorizationService cloudAuthorizationService, IWellbeingNavigation navigation,
            IPlatformService platformService, ISharedServices sharedServices, ILanguageService languageService, IAppDataService appDataService) : base(navigation)
        {
            FriendlyName = "Settings Menu";
            _cloudAuthorizationService = cloudAuthorizationService;
            _languageService = languageService;
            // The version is inserted into the localised AppVersion format string; it is not
            // refreshed later.
            AppVersionText =
                languageService.GetResourceString(StringKey.AppVersion, platformService.GetAppVersion());
            MeasurementUnitCommand = new RelayCommand(() => navigation.NavigateTo<IUnitSettingsViewModel>());
            DataPrivacyCommand = new RelayCommand(() => navigation.NavigateTo<IDataPrivacyViewModel>());
            OpenSourceLicensesCommand = new RelayCommand(() => navigation.NavigateTo<IApplianceOpenSourceLicensesViewModel>());
            // Terms and conditions are chosen by the user's country code, read when the command
            // runs rather than at construction.
            ReadLegalCommand = new RelayCommand(() => sharedServices.TermsAndConditionsCommand.Execute(appDataService.UserCountryCode));
        }

        public string AppVersionText { get; }

        public string MeasurementUnitsText
        {
            get => _measurementUnitsText;
            set
            {
                _measurementUnitsText = value;
                NotifyPropertyChanged();
            }
        }

        public RelayCommand MeasurementUnitCommand { get; }
        public RelayCommand DataPrivacyCommand { get; }
        public RelayCommand OpenSourceLicensesCommand { get; }
        public RelayCommand ReadLegalCommand { get; }

        /// <summary>
        /// Runs on every activation, so returning from the unit settings screen refetches the
        /// preferences and refreshes the summary.
        /// </summary>
        public override async void OnActivated()
        {
            base.OnActivated();
            ApiResponse<AccountPreferences> accountPreferences =
                await _cloudAuthorizationService.GetAccountPreferences().ConfigureAwait(false);
            // On a failed response MeasurementUnitsText keeps its previous value, which is null
            // before the first success.
            if (accountPreferences.Success)
            {
                // Missing data falls back to a default MeasurementUnits so the switches below
                // always have a value to read.
                MeasurementUnits units =
                    accountPreferences?.Data?.MeasurementUnits ?? new MeasurementUnits();

                string unitsText = "";

                switch (units.SurfaceMeasurementUnit)
                {
                    case SurfaceMeasurementUnitType.SquareMeter:
                        unitsText += _languageService.GetResourceString(StringKey.ProfileUnitsMetersShort);
                        break;
                    case SurfaceMeasurementUnitType.SquareFeet:
                        unitsText += _languageService.GetResourceString(StringKey.ProfileUnitsFeetShort);
                        break;
                }

                // Separators are added whatever the switches matched. For example SquareFeet,
                // Celsius and Miles give "<feet>, <celsius>, <miles>", while a surface value
                // matching neither case gives ", <celsius>, <miles>".
                unitsText += ", ";

                switch (units.TempMeasurementUnit)
                {
                    case TempMeasurementUnitType.Celsius:
                        unitsText += _languageService.GetResourceString(StringKey.ProfileUnitsCelsiusShort);
                        break;
                    case TempMeasurementUnitType.Fahrenheit:
                        unitsText += _languageService.GetResourceString(StringKey.ProfileUnitsFahrenheitShort);
                        break;
                }

                unitsText += ", ";

                switch (units.DistanceMeasurementUnit)
                {
                    case DistanceMeasurementUnitType.KiloMeter:
                        unitsText += _languageService.GetResourceString(StringKey.DistanceUnitKilometerShort);
                        break;
                    case DistanceMeasurementUnitType.Miles:
                        unitsText += _languageService.GetResourceString(StringKey.DistanceUnitMilesShort);
                        break;
                }

                // Assigned once after the full text is built, so the view gets one change
                // notification with the complete summary.
                MeasurementUnitsText = unitsText;
            }
        }
    }
}
