/*
 * Builds a monthly bar chart of the cleaned surface area of one robot, plus a list of the cleaning
 * sessions in a selected month. Init stores the robot detail view model and then runs
 * LoadGraphData. LoadGraphData fetches the cleaned-area records, groups them by calendar month,
 * sums and unit-converts each month, and fills gaps with zero bars. It ends by selecting the
 * latest month with data. Selecting a month filters the stored records into CleaningSessions, and
 * choosing a session swaps this panel for the history detail panel. When the fetch fails or
 * returns nothing, the chart shows zero bars for January through the current month instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microcharts;
using MvvmMobile.Core.Common;
using SkiaSharp;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Account;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Analytics.Abstractions;
using WellbeingMobile.Core.Services.Cloud;

namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    public class RobotHistoryNerdViewModel : WellbeingBaseViewModel, IRobotHistoryNerdViewModel
    {
        /// <summary>
        /// Chart entry that also carries the first day of its month, so bars can be sorted and gap
        /// months detected after the entries are built.
        /// </summary>
        public class CustomEntry : Entry
        {
            public CustomEntry(float value) : base(value)
            {
            }

            public DateTime Timestamp { get; set; }
        }
        
        /// <summary>
        /// One display row for the session list: Date and Area are already localized strings, and
        /// CleanedArea is the source record handed to ShowHistoryDetailsCommand.
        /// </summary>
        public class CleaningSession
        {
            public string Date { get; set; }
            public string Area { get; set; }
            
            public RobotCleanedArea CleanedArea { get; set; }
        }

        private readonly IWellbeingNavigation _navigation;
        private readonly IAnalyticsService _analyticsService;
        private readonly ILanguageService _languageService;
        private readonly IUnitConversionService _unitConversionService;
        private readonly IAppDataService _appDataService;
        private readonly ICloudRvcService _cloudRvcService;
        
        /// <summary>
        /// Set in Init and read by LoadGraphData, the back command and the detail navigation, so
        /// Init must run before loading.
        /// </summary>
        private IRobotDetailViewModel _robotDetailViewModel;
        
        private int _selectedYear;
        private int _selectedMonth;
        private bool _loadingGraphData;
        private List<Entry> _graphEntries;
        private List<CleaningSession> _cleaningSessions;

        public RobotHistoryNerdViewModel(IWellbeingNavigation navigation, IColors colors, IAnalyticsService analyticsService, 
            ILanguageService languageService, IUnitConversionService unitConversionService, IAppDataService appDataService, ICloudRvcService cloudRvcService)
            : base(navigation)
        {
            _navigation = navigation;
            _analyticsService = analyticsService;
            _languageService = languageService;
            _unitConversionService = unitConversionService;
            _appDataService = appDataService;
            _cloudRvcService = cloudRvcService;
            Colors = colors;

            SetCurrentYearAndMonthCommand = new RelayCommand<DateTime>(ExecuteSetCurrentYearAndMonthCommand);
            ShowHistoryDetailsCommand = new RelayCommand<RobotCleanedArea>(ExecuteShowHistoryDetailsCommand);
            
            // Back closes this panel first and then asks the robot detail view model to show its
            // history view again.
            BackCommand = new RelayCommandAsync(async () =>
            {
                navigation?.DismissPanel();
                await _robotDetailViewModel?.ShowRobotHistoryCommand?.Execute();
            }, false);
        }

        /// <summary>
        /// Stores the detail view model before loading, because LoadGraphData dereferences its
        /// Appliance to get the item id.
        /// </summary>
        public async Task Init(IRobotDetailViewModel robotDetailViewModel)
        {
            _robotDetailViewModel = robotDetailViewModel;
            await LoadGraphData();
        }

        public StringKey Title => StringKey.RvcCleaningLifetimeHeader;
        
        public int SelectedYear
        {
            get => _selectedYear;
            private set
            {
                _selectedYear = value;
                NotifyPropertyChanged();
            }
        }
        
        /// <summary>
        /// Before the first selection this is 0, which GetMonthName maps to the December key.
        /// </summary>
        public int SelectedMonth
        {
            get => _selectedMonth;
            private set
            {
                _selectedMonth = value;
                NotifyPropertyChanged();
                // SelectedMonthName is computed from SelectedMonth, so bindings to it must be told
                // to refresh whenever the month changes.
                NotifyPropertyChanged(nameof(SelectedMonthName));
            }
        }
        
        public StringKey SelectedMonthName => GetMonthName(SelectedMonth);
        
        public StringKey SurfaceUnit => _unitConversionService.SurfaceUnit;
        
        public bool LoadingGraphData
        {
            get => _loadingGraphData;
            private set
            {
                _loadingGraphData = value;
                NotifyPropertyChanged();
            }
        }

        public List<Entry> GraphEntries
        {
            get => _graphEntries;
            private set
            {
                _graphEntries = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Square meters give 1000; any other unit, or missing app data or measurement units, gives
        /// 10000.
        /// </summary>
        public int MaxScale => _appDataService?.MeasurementUnits?.SurfaceMeasurementUnit == SurfaceMeasurementUnitType.SquareMeter ? 1000 : 10000;
        
        public List<int> HorizontalScale => ApplianceValueMapper.DivideNumber(MaxScale);
        
        public List<CleaningSession> CleaningSessions
        {
            get => _cleaningSessions;
            private set
            {
                _cleaningSessions = value;
                NotifyPropertyChanged();
            }
        }
        
        public IColors Colors { get; }
        
        public RelayCommand<DateTime> SetCurrentYearAndMonthCommand { get; }
        
        public RelayCommand<RobotCleanedArea> ShowHistoryDetailsCommand { get; }
        
        public RelayCommandAsync BackCommand { get; }

        /// <summary>
        /// Raw records from the last successful load; it starts empty, so a month selection before
        /// loading produces an empty session list.
        /// </summary>
        private List<RobotCleanedArea> _cleanedAreas = new List<RobotCleanedArea>();
        
        private async Task LoadGraphData()
        {
            LoadingGraphData = true;
            
            var result = new List<CustomEntry>();
            
            var response = await _cloudRvcService.GetHistoryCleanedAreas(_robotDetailViewModel.Appliance.ItemId);

            // A null payload or unsuccessful response shows the placeholder chart and the current
            // year, and leaves SelectedMonth and CleaningSessions untouched.
            if (response?.Data == null || !response.Success)
            {
                GraphEntries = CreateEmptyGraphEntries();
                SelectedYear = DateTime.Now.Year;
                
                LoadingGraphData = false;
                
                return;
            }

            _cleanedAreas = response.Data;
            
            // Sorting before grouping matters: GroupBy keeps first-appearance order, so the groups
            // come out chronologically and the first group's first record is the earliest one.
            var orderedAreas = _cleanedAreas?.OrderBy(ca => ca.TimeStamp).GroupBy(c => $"{c?.TimeStamp.Year}-{c?.TimeStamp.Month}");
            // Null when there are no records, which sends the code to the placeholder chart below.
            var firstTimeStamp = orderedAreas?.FirstOrDefault()?.FirstOrDefault()?.TimeStamp;

            if (!firstTimeStamp.HasValue)
            {
                GraphEntries = CreateEmptyGraphEntries();
                SelectedYear = DateTime.Now.Year;
                
                LoadingGraphData = false;
                
                return;
            }
            
            // Seeded with the first month and overwritten by each group in turn; since groups are
            // chronological, it ends as the latest month that has data.
            var lastMonth = new DateTime(firstTimeStamp.Value.Year, firstTimeStamp.Value.Month, 1);
            
            foreach (var cleanedAreasByMonth in orderedAreas)
            {
                var firstTime = cleanedAreasByMonth?.FirstOrDefault()?.TimeStamp;

                if (!firstTime.HasValue) continue;
                
                var timestamp = new DateTime(firstTime.Value.Year, firstTime.Value.Month, 1);
                
                // Sums CleanedArea over the month (the nullable Sum skips null values), falls back
                // to 0, and converts to the user's surface unit.
                var sum = _unitConversionService.ConvertSurface(cleanedAreasByMonth?.Select(a => a)?.Sum(ca => ca?.CleanedArea) ?? 0);

                // Negative converted sums are clamped to a zero bar.
                result.Add(new CustomEntry(sum <= 0 ? 0 : sum)
                {
                    Label = _languageService.GetResourceString(GetMonthShortName(timestamp.Month)),
                    ValueLabel = string.Empty,
                    TextColor = SKColor.Parse(Colors.BodyText.ColorString),
                    Color = SKColor.Parse(Colors.ChartBarColor.ColorString),
                    
                    Timestamp = timestamp
                });
                
                lastMonth = timestamp;
            }
            
            // Walks from the first month up to, but not including, lastMonth, adding a zero bar
            // for each month without records. For example, data in months 1 and 4 adds zero bars
            // for months 2 and 3. These are appended after the real bars, so the list is out of
            // order until sorted below.
            var currentMonth = new DateTime(firstTimeStamp.Value.Year, firstTimeStamp.Value.Month, 1);

            while (currentMonth < lastMonth)
            {
                var existing = result.FirstOrDefault(r => r.Timestamp.Year == currentMonth.Year && r.Timestamp.Month == currentMonth.Month);

                if (existing == null)
                {
                    result.Add(new CustomEntry(0)
                    {
                        Label = _languageService.GetResourceString(GetMonthShortName(currentMonth.Month)),
                        ValueLabel = string.Empty,
                        TextColor = SKColor.Parse(Colors.BodyText.ColorString),
                        Color = SKColor.Parse(Colors.ChartBarColor.ColorString),
                    
                        Timestamp = currentMonth
                    });
                }

                currentMonth = currentMonth.AddMonths(1);
            }

            if (!result.Any())
            {
                GraphEntries = CreateEmptyGraphEntries();
                SelectedYear = DateTime.Now.Year;
                    
                LoadingGraphData = false;
                    
                return;
            }
            
            // Sorts by the month timestamp so the appended gap months fall between the real bars,
            // then upcasts for the chart.
            GraphEntries = result.OrderBy(r => r.Timestamp).Select(r => (Entry)r).ToList();
            
            LoadingGraphData = false;
            
            // Selecting the latest data month fills the session list for it; this happens after
            // the loading flag is cleared.
            ExecuteSetCurrentYearAndMonthCommand(lastMonth);
        }
        
        /// <summary>
        /// Also used as the month-bar command, so the year and month are set first; the Date text
        /// below reads SelectedMonthName from them.
        /// </summary>
        private void ExecuteSetCurrentYearAndMonthCommand(DateTime timestamp)
        {
            SelectedYear = timestamp.Year;
            SelectedMonth = timestamp.Month;

            // Keeps the records of that year and month, newest session start first. Date uses the
            // session start day, or the record's own timestamp day if the session is missing. Area
            // is the converted surface followed by the localized unit.
            var cleaningSessions = _cleanedAreas?.Where(ca => ca?.TimeStamp.Year == timestamp.Year && ca?.TimeStamp.Month == timestamp.Month)
                ?.RemoveNulls()
                ?.OrderByDescending(ca => ca?.CleaningSession?.StartTime)
                ?.Select(ca => new CleaningSession
                {
                    Date = $"{_languageService.GetResourceString(SelectedMonthName)} {ca?.CleaningSession?.StartTime.Day ?? ca?.TimeStamp.Day}",
                    Area = $"{_unitConversionService.ConvertSurface(ca?.CleanedArea ?? 0)} {_languageService.GetResourceString(_unitConversionService.SurfaceUnit)}",
                    CleanedArea = ca
                })?.ToList();

            CleaningSessions = cleaningSessions;
        }
        
        /// <summary>
        /// Dismisses this panel before showing the details panel, and tags the payload with the
        /// HistoryNerd referer.
        /// </summary>
        private void ExecuteShowHistoryDetailsCommand(RobotCleanedArea cleanedArea)
        {
            _navigation.DismissPanel();
            
            var payload = new RobotHistoryDetailViewModel.Payload
            {
                MapName = cleanedArea.MapName,
                CleanedArea = cleanedArea,
                Referer = RobotHistoryDetailViewModel.Payload.RefererTypes.HistoryNerd
            };

            _analyticsService?.TrackEvent(Event.EngagementRvcHistoryMap);
            
            _navigation.ShowPanel(PanelTypes.RobotHistoryDetails, _robotDetailViewModel, payload);
        }
        
        /// <summary>
        /// Placeholder chart of zero bars from January through the current month of the current
        /// year. For example, in month 4 it produces four entries.
        /// </summary>
        private List<Entry> CreateEmptyGraphEntries()
        {
            var result = new List<CustomEntry>();
            var currentTimestamp = DateTime.Now;

            for (var i = 1; i <= currentTimestamp.Month; i++)
            {
                result.Add(new CustomEntry(0)
                {
                    Label = _languageService.GetResourceString(GetMonthShortName(i)),
                    ValueLabel = string.Empty,
                    TextColor = SKColor.Parse(Colors.BodyText.ColorString),
                    Color = SKColor.Parse(Colors.ChartBarColor.ColorString),
                    
                    Timestamp = new DateTime(currentTimestamp.Year, i, 1)
                });
            }

            return result.Select(r => (Entry)r).ToList();
        }
        
        /// <summary>
        /// Any value outside 1–11, including 0, falls through to the December key.
        /// </summary>
        private StringKey GetMonthShortName(int month)
        {
            return month switch
            {
                1 => StringKey.MonthShort01,
                2 => StringKey.MonthShort02,
                3 => StringKey.MonthShort03,
                4 => StringKey.MonthShort04,
                5 => StringKey.MonthShort05,
                6 => StringKey.MonthShort06,
                7 => StringKey.MonthShort07,
                8 => StringKey.MonthShort08,
                9 => StringKey.MonthShort09,
                10 => StringKey.MonthShort10,
                11 => StringKey.MonthShort11,
                _ => StringKey.MonthShort12
            };
        }
        
        /// <summary>
        /// Same mapping as GetMonthShortName but with nominative full names, so unset or invalid
        /// months also yield December.
        /// </summary>
        private StringKey GetMonthName(int month)
        {
            return month switch
            {
                1 => StringKey.MonthNominative01,
                2 => StringKey.MonthNominative02,
                3 => StringKey.MonthNominative03,
                4 => StringKey.MonthNominative04,
                5 => StringKey.MonthNominative05,
                6 => StringKey.MonthNominative06,
                7 => StringKey.MonthNominative07,
                8 => StringKey.MonthNominative08,
                9 => StringKey.MonthNominative09,
                10 => StringKey.MonthNominative10,
                11 => StringKey.MonthNominative11,
                _ => StringKey.MonthNominative12
            };
        }
    }
}
