/*
 * Lets the user pick one surface, temperature and distance unit and saves each choice to the
 * account straight away. Activation fetches the account preferences, stores them in InitialUnits,
 * which also seeds the three Selected* properties, and then builds a flat Units list of headers
 * and selectable rows whose listener points back to UpdateMeasurementUnit. A row selection updates
 * the flags within its group, sets the matching Selected* value and runs
 * UpdateMeasurementsCommand. That command sends all three current selections and copies them into
 * the app data service only when the server accepts them.
 */
using System.Collections.Generic;
using System.Linq;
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
    public class UnitSettingsViewModel : WellbeingBaseViewModel, IUnitSettingsViewModel
    {
        private readonly ILanguageService _languageService;
        private readonly ICloudAuthorizationService _cloudAuthorizationService;
        private readonly IAppDataService _appDataService;

        /// <summary>
        /// Holds the units last loaded from the account, used to decide which rows start selected.
        /// </summary>
        private MeasurementUnits _initialUnits;
        private MeasurementUnits InitialUnits
        {
            // Returns a default instance while nothing has been loaded, so readers never get null.
            get => _initialUnits ?? new MeasurementUnits();
            set
            {
                // The setter reads from the assigned value, so it must not be null; OnActivated
                // always passes a non-null object through its fallback.
                _initialUnits = value;
                // Seeding the selections here means a save before any tap sends the loaded values,
                // not enum defaults.
                SelectedDistanceUnit = _initialUnits.DistanceMeasurementUnit;
                SelectedSurfaceUnit = _initialUnits.SurfaceMeasurementUnit;
                SelectedTemperatureUnit = _initialUnits.TempMeasurementUnit;
            }
        }


        private List<UnitItem> _units;
        /// <summary>
        /// Flat list of nine items: a header followed by its two options, for the surface,
        /// temperature and distance groups in that order.
        /// </summary>
        public List<UnitItem> Units
        {
            get => _units;
            private set
            {
                _units = value;
                NotifyPropertyChanged();
            }
        }

        private SurfaceMeasurementUnitType _selectedSurfaceUnit;
        public SurfaceMeasurementUnitType SelectedSurfaceUnit
        {
            get => _selectedSurfaceUnit;
            private set
            {
                _selectedSurfaceUnit = value;
                NotifyPropertyChanged();
            }
        }

        private DistanceMeasurementUnitType _selectedDistanceUnit;
        public DistanceMeasurementUnitType SelectedDistanceUnit
        {
            get => _selectedDistanceUnit;
            private set
            {
                _selectedDistanceUnit = value;
                NotifyPropertyChanged();
            }
        }

        private TempMeasurementUnitType _selectedTemperatureUnit;
        public TempMeasurementUnitType SelectedTemperatureUnit
        {
            get => _selectedTemperatureUnit;
            private set
            {
                _selectedTemperatureUnit = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Saves the current selections. UpdateMeasurementUnit invokes it after every choice, so
        /// there is no separate save step.
        /// </summary>
        public RelayCommandAsync UpdateMeasurementsCommand { get; }
        public UnitSettingsViewModel(ICloudAuthorizationService cloudAuthorizationService, IAppDataService appDataService,
            ILanguageService languageService, IWellbeingNavigation navigation) : base(navigation)
        {
            _cloudAuthorizationService = cloudAuthorizationService;
            _appDataService = appDataService;
            _languageService = languageService;
            UpdateMeasurementsCommand = new RelayCommandAsync(UpdateMeasurementUnits, false);
        }

        /// <summary>
        /// Sends all three Selected* values together, so a change in one group also resends the
        /// other two unchanged values.
        /// </summary>
        private async Task UpdateMeasurementUnits()
        {
            MeasurementUnits measurementUnits = new MeasurementUnits
            {
                DistanceMeasurementUnit = SelectedDistanceUnit,
                SurfaceMeasurementUnit = SelectedSurfaceUnit,
                TempMeasurementUnit = SelectedTemperatureUnit
            };

            // ConfigureAwait(true) resumes on the captured context, so the app data update below
            // runs there.
            var res = await _cloudAuthorizationService.UpdateAccountPreferences(
                new AccountPreferences {MeasurementUnits = measurementUnits}).ConfigureAwait(true);
            // On failure the local copy keeps its old units while the on-screen selection keeps
            // the new choice; nothing is rolled back.
            if (res.Success)
            {
                _appDataService.MeasurementUnits = measurementUnits;
            }

        }

        /// <summary>
        /// The progress indicator wraps only the fetch and is hidden whether or not the call
        /// succeeded.
        /// </summary>
        public override async void OnActivated()
        {
            base.OnActivated();
            ProgressIndication = ViewModelProgressIndication.Show;
            ApiResponse<AccountPreferences> accountPreferences =
                await _cloudAuthorizationService.GetAccountPreferences().ConfigureAwait(true);
            ProgressIndication = ViewModelProgressIndication.Hide;
            // On failure Units is left as it was, which is null on the first activation, so the
            // list stays empty.
            if (accountPreferences.Success)
            {
                // Must be set before Units is built, because each row's IsSelected reads
                // InitialUnits.
                InitialUnits =
                    accountPreferences?.Data?.MeasurementUnits ?? new MeasurementUnits();
                // Headers carry no measurement or listener; each option row gets
                // UpdateMeasurementUnit as its listener and starts selected when it equals the
                // loaded unit.
                Units = new List<UnitItem>
                {
                    new UnitItem
                    {
                        UnitText = _languageService.GetResourceString(StringKey.ProfileUnitsAreaHeader),
                        IsHeader = true,
                        UnitGrouping = UnitItem.Grouping.Surface
                    },
                    new UnitItem
                    {
                        UnitMeasurement = UnitItem.Measurement.SurfaceMeter,
                        UnitGrouping = UnitItem.Grouping.Surface,
                        UnitText = _languageService.GetResourceString(StringKey.ProfileUnitsMeters),
                        IsSelected = InitialUnits.SurfaceMeasurementUnit ==
                                     SurfaceMeasurementUnitType.SquareMeter,
                        SelectedUnitListener = UpdateMeasurementUnit
                    },
                    new UnitItem
                    {
                        UnitMeasurement = UnitItem.Measurement.SurfaceFeet,
                        UnitGrouping = UnitItem.Grouping.Surface,
                        UnitText = _languageService.GetResourceString(StringKey.ProfileUnitsFeet),
                        IsSelected = InitialUnits.SurfaceMeasurementUnit ==
                                     SurfaceMeasurementUnitType.SquareFeet,
                        SelectedUnitListener = UpdateMeasurementUnit
                    },
                    new UnitItem
                    {
                        UnitText = _languageService.GetResourceString(StringKey.ProfileUnitsTemperatureHeader),
                        IsHeader = true,
                        UnitGrouping = UnitItem.Grouping.Temperature
                    },
                    new UnitItem
                    {
                        UnitMeasurement = UnitItem.Measurement.TempCelsius,
                        UnitGrouping = UnitItem.Grouping.Temperature,
                        UnitText = _languageService.GetResourceString(StringKey.ProfileUnitsCelsius),
                        IsSelected = InitialUnits.TempMeasurementUnit ==
                                     TempMeasurementUnitType.Celsius,
                        SelectedUnitListener = UpdateMeasurementUnit
                    },
                    new UnitItem
                    {
                        UnitMeasurement = UnitItem.Measurement.Tempfahrenheit,
                        UnitGrouping = UnitItem.Grouping.Temperature,
                        UnitText = _languageService.GetResourceString(StringKey.ProfileUnitsFahrenheit),
                        IsSelected = InitialUnits.TempMeasurementUnit ==
                                     TempMeasurementUnitType.Fahrenheit,
                        SelectedUnitListener = UpdateMeasurementUnit
                    },
                    new UnitItem
                    {
                        UnitText = _languageService.GetResourceString(StringKey.ProfileUnitsDistanceHeader),
                        IsHeader = true,
                        UnitGrouping = UnitItem.Grouping.Distance
                    },
                    new UnitItem
                    {
                        UnitMeasurement = UnitItem.Measurement.DistanceKilometer,
                        UnitGrouping = UnitItem.Grouping.Distance,
                        UnitText = _languageService.GetResourceString(StringKey.DistanceUnitKilometer),
                        IsSelected = InitialUnits.DistanceMeasurementUnit ==
                                     DistanceMeasurementUnitType.KiloMeter,
                        SelectedUnitListener = UpdateMeasurementUnit
                    },
                    new UnitItem
                    {
                        UnitMeasurement = UnitItem.Measurement.DistanceMiles,
                        UnitGrouping = UnitItem.Grouping.Distance,
                        UnitText = _languageService.GetResourceString(StringKey.DistanceUnitMiles),
                        IsSelected = InitialUnits.DistanceMeasurementUnit ==
                                     DistanceMeasurementUnitType.Miles,
                        SelectedUnitListener = UpdateMeasurementUnit
                    },
                };
            }
        }

        /// <summary>
        /// Applies a row choice. It relies on each group holding exactly two non-header rows. For
        /// example, choosing Tempfahrenheit in Temperature filters that group to the Celsius and
        /// Fahrenheit rows, marks Fahrenheit selected and Celsius not, sets SelectedTemperatureUnit
        /// to Fahrenheit, and saves.
        /// </summary>
        public void UpdateMeasurementUnit(UnitItem.Measurement selectedMeasurement, UnitItem.Grouping selectedGrouping)
        {
            // Headers are excluded, since they share the group value but have no real measurement.
            var selectedGroupList = Units.Where(unit => !unit.IsHeader && unit.UnitGrouping == selectedGrouping);
            // Single throws unless exactly one row in the group has this measurement, and Units
            // must already be built, or the filter fails on null.
            var selectedUnit = selectedGroupList.Single(unit => unit.UnitMeasurement == selectedMeasurement);
            selectedUnit.IsSelected = true;

            // With two options, the other row is the one whose measurement differs; a third option
            // in a group would make Single throw here.
            var notSelectedUnit = selectedGroupList.Single(unit => unit.UnitMeasurement != selectedMeasurement);
            notSelectedUnit.IsSelected = false;

            // Translates the row's measurement into the account's unit enum; only the Selected*
            // property for the chosen group changes.
            switch (selectedMeasurement)
            {
                case UnitItem.Measurement.SurfaceMeter:
                    SelectedSurfaceUnit = SurfaceMeasurementUnitType.SquareMeter;
                    break;
                case UnitItem.Measurement.SurfaceFeet:
                    SelectedSurfaceUnit = SurfaceMeasurementUnitType.SquareFeet;
                    break;
                case UnitItem.Measurement.DistanceKilometer:
                    SelectedDistanceUnit = DistanceMeasurementUnitType.KiloMeter;
                    break;
                case UnitItem.Measurement.DistanceMiles:
                    SelectedDistanceUnit = DistanceMeasurementUnitType.Miles;
                    break;
                case UnitItem.Measurement.TempCelsius:
                    SelectedTemperatureUnit = TempMeasurementUnitType.Celsius;
                    break;
                case UnitItem.Measurement.Tempfahrenheit:
                    SelectedTemperatureUnit = TempMeasurementUnitType.Fahrenheit;
                    break;
            }
            // Saves immediately after every selection; the null check skips saving if the command
            // does not exist yet.
            UpdateMeasurementsCommand?.Execute();
        }
    }

    /// <summary>
    /// One row of the unit list, either a group header (IsHeader) or a selectable option.
    /// </summary>
    public class UnitItem
    {
        public enum Grouping
        {
            Surface,
            Temperature,
            Distance
        }

        /// <summary>
        /// Each member belongs to exactly one Grouping, two per group, which UpdateMeasurementUnit
        /// depends on.
        /// </summary>
        public enum Measurement
        {
            SurfaceMeter,
            SurfaceFeet,
            TempCelsius,
            Tempfahrenheit,
            DistanceKilometer,
            DistanceMiles
        }

        public Grouping UnitGrouping { get; set; }
        public Measurement UnitMeasurement { get; set; }
        public string UnitText { get; set; }

        public bool IsHeader { get; set; }
        public bool IsSelected { get; set; }
        /// <summary>
        /// Called with the row's measurement and group; header rows leave it null.
        /// </summary>
        public System.Action<Measurement, Grouping> SelectedUnitListener { get; set; }
    }
}
