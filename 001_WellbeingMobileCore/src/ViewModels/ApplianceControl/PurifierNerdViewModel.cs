/*
 * Backs a detail screen for one purifier reading. It takes an appliance and a value type from a
 * navigation payload and fills indoor and outdoor chart entry lists for an hour, day or month
 * grouping. Indoor history comes from the value's own view model. Outdoor PM2.5 history comes from
 * the cloud outdoor air quality service; it is averaged into local period buckets and left-joined
 * onto a fixed timeline, so missing periods become -1 entries. Each list is cached per grouping
 * under its own lock, and a finished load is shown only if the grouping is unchanged.
 * InitWithPayload must run before OnActivated, which starts both loads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Microcharts;
using MvvmMobile.Core.Mvvm.Api;
using SkiaSharp;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Models.OutdoorAirQuality;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Analytics.Abstractions;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.ViewModels.ApplianceControl.Abstractions;
using WellbeingMobile.Core.ViewModels.MyAppliances;
using WellbeingMobile.Core.Views;

namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    public class PurifierNerdViewModel : WellbeingBaseViewModel, IPurifierNerdViewModel
    {
        /// <summary>
        /// Number of periods fetched and charted per grouping: 24 hours, 30 days or 12 months. The
        /// indoor loader uses it as the history depth passed to LoadHistoricalValues; the outdoor
        /// loader uses it as the timeline length.
        /// </summary>
        private const int HistoricalHourThreshold = 24;
        private const int HistoricalDayThreshold = 30;
        private const int HistoricalMonthThreshold = 12;

        private readonly IApplianceStateService _applianceStateService;
        private readonly ICloudOutdoorAirQualityService _cloudOutdoorAirQualityService;
        private readonly ILanguageService _languageService;
        private readonly IAnalyticsService _analyticsService;
        private readonly IUnitConversionService _unitConversionService;

        /// <summary>
        /// Per-grouping caches live for the whole view model. Reads and writes happen under the
        /// matching lock.
        /// </summary>
        private readonly Dictionary<PurifierValueGrouping, List<Entry>> _indoorCachedGraphEntries;
        /// <summary>
        /// Outdoor counterpart of the indoor cache. InitWithPayload clears only this one, so indoor
        /// entries from an earlier payload stay cached.
        /// </summary>
        private readonly Dictionary<PurifierValueGrouping, List<Entry>> _outdoorCachedGraphEntries;

        private IPurifierValueViewModel _purifierValueViewModel;
        private IMyApplianceLocationViewModel myApplianceLocationViewModel;

        /// <summary>
        /// Period metadata is written by SetPeriodMetaDataForOAQProcessing before each outdoor
        /// fetch. GetOAQValuesAsync and LoadOutdoorGraphData then read it, so those two calls must
        /// follow it.
        /// </summary>
        private int itemsInPeriod;
        private string lastEntryLabel;
        private DateTime periodStartDateTime;
        private DateTime periodStartDateTimeUtc;
        private readonly object indoorGraphEntriesLock = new object();
        private readonly object outdoorGraphEntriesLock = new object();

        /// <summary>
        /// Per-grouping strategy for the outdoor chart: the cloud aggregation period, how a time is
        /// truncated to its bucket, how to step by whole periods, and how a slot is labelled.
        /// </summary>
        private OaqPeriod oaqAggregationPeriod = null;
        private Func<DateTime, DateTime> roundDateTimeToPeriod = null;
        private Func<DateTime, int, DateTime> shiftPeriod = null;
        private Func<DateTime, string> setEntryLabel = null;

        public IColors Colors { get; }

        private IPurifierBase _appliance;
        public IPurifierBase Appliance
        {
            get
            {
                return this._appliance;
            }
            private set
            {
                this._appliance = value;
                this.NotifyPropertyChanged("Appliance");
            }
        }
        /// <summary>
        /// True only for the PureA5 and PureA7 model types; false when no appliance is loaded.
        /// </summary>
        public bool IsAspen => this.Appliance?.ModelType == ApplianceModel.PureA5 || this.Appliance?.ModelType == ApplianceModel.PureA7;
        
        private bool _loadingIndoorGraphData;
        public bool LoadingIndoorGraphData {
            get { return this._loadingIndoorGraphData; }
            private set { this._loadingIndoorGraphData = value; this.NotifyPropertyChanged("LoadingIndoorGraphData"); }
        }
        
        private bool _loadingOutdoorGraphData;
        public bool LoadingOutdoorGraphData {
            get { return this._loadingOutdoorGraphData; }
            private set { this._loadingOutdoorGraphData = value; this.NotifyPropertyChanged("LoadingOutdoorGraphData"); }
        }
        
        private List<Entry> _indoorGraphEntries;
        public List<Entry> IndoorGraphEntries
        {
            get { return _indoorGraphEntries; }
            private set { _indoorGraphEntries = value; NotifyPropertyChanged("IndoorGraphEntries"); }
        }
        
        private List<Entry> _outdoorGraphEntries;
        public List<Entry> OutdoorGraphEntries
        {
            get { return _outdoorGraphEntries; }
            private set { _outdoorGraphEntries = value; NotifyPropertyChanged("OutdoorGraphEntries"); }
        }
        
        private PurifierValueType _valueType;
        public PurifierValueType ValueType
        {
            get { return _valueType; }
            private set { _valueType = value; NotifyPropertyChanged("ValueType"); }
        }
        
        private PurifierValueGrouping _valueGrouping;
        public PurifierValueGrouping ValueGrouping
        {
            get { return _valueGrouping; }
            // Every assignment tracks an engagement event and restarts both loads, even when the
            // value equals the current grouping. Each load captures the grouping on entry and
            // publishes only if it is still current, so a result for an earlier selection is not
            // shown.
            set
            {
                var engagementAnalyticsEvent = "";

                switch (value)
                {
                    case PurifierValueGrouping.Hour: engagementAnalyticsEvent = Event.EngagementNerdViewHours; break;
                    case PurifierValueGrouping.Day: engagementAnalyticsEvent = Event.EngagementNerdViewDays; break;
                    case PurifierValueGrouping.Month: engagementAnalyticsEvent = Event.EngagementNerdViewMonths; break;
                }

                _analyticsService?.TrackEvent(engagementAnalyticsEvent, new Dictionary<string, string> { { EventProperty.Device, Helper.GetApplianceFriendlyName(DeviceModel) } });

                _valueGrouping = value;
                NotifyPropertyChanged("ValueGrouping");

                // The loads run on background tasks and are not awaited, so the setter returns at
                // once; the Loading flags report progress to the view.
                Task.Factory.StartNew(async () =>
                {
                    await LoadIndoorGraphData();
                });

                Task.Factory.StartNew(async () =>
                {
                    await LoadOutdoorGraphData();
                });
            }
        }
        
        public List<Scale> Scales
        {
            get
            {
                // With no appliance loaded, the scales fall back to the PureOneGIS model.
                return ApplianceValueMapper.GetScales(ValueType , _appliance?.Model ?? PurifierBase.PurifierModel.PureOneGIS);
            }
        }
        
        public StringKey Title
        {
            get
            {
                switch (ValueType)
                {
                    case PurifierValueType.PM1: return StringKey.PM1;
                    case PurifierValueType.PM2_5: return StringKey.PM25;
                    case PurifierValueType.PM10: return StringKey.PM10;
                    case PurifierValueType.Humidity: return StringKey.Humidity;
                    case PurifierValueType.Temp: return StringKey.Temperature;
                    case PurifierValueType.TVOC: return StringKey.TVOC;
                    case PurifierValueType.ECO2: return StringKey.ECO2;
                    default: return StringKey.PlaceholderKey;
                }
            }
        }
        
        public StringKey Header
        {
            get
            {
                switch (ValueType)
                {
                    case PurifierValueType.PM1: return StringKey.AirDimensionPM1Header;
                    case PurifierValueType.PM2_5: return StringKey.AirDimensionPM25Header;
                    case PurifierValueType.PM10: return StringKey.AirDimensionPM10Header;
                    case PurifierValueType.Humidity: return StringKey.AirDimensionHumidityHeader;
                    case PurifierValueType.Temp: return StringKey.AirDimensionTemperatureHeader;
                    case PurifierValueType.TVOC: return StringKey.AirDimensionTVOCHeader;
                    case PurifierValueType.ECO2: return StringKey.AirDimensionECO2Header;
                    default: return StringKey.PlaceholderKey;
                }
            }
        }
        
        public StringKey Description
        {
            get
            {
                switch (ValueType)
                {
                    case PurifierValueType.PM1: return StringKey.AirDimensionPM1Description;
                    case PurifierValueType.PM2_5: return StringKey.AirDimensionPM25Description;
                    case PurifierValueType.PM10: return StringKey.AirDimensionPM10Description;
                    case PurifierValueType.Humidity: return StringKey.AirDimensionHumidityBody;
                    case PurifierValueType.Temp: return StringKey.AirDimensionTemperatureBody;
                    // The body with the note is used only when an appliance is loaded and
                    // explicitly reports no VOC filter; a missing appliance or a present filter
                    // gives the no-note body.
                    case PurifierValueType.TVOC: return _appliance?.HasVocFilter == false ? StringKey.AirDimensionTVOCBody : StringKey.AirDimensionTVOCNoNoteBody;
                    case PurifierValueType.ECO2: return StringKey.AirDimensionECO2Body;
                    default: return StringKey.PlaceholderKey;
                }
            }
        }
        
        public bool DisplayScale
        {
            get
            {
                // Particle readings always show a scale. TVOC shows one only when a loaded
                // appliance has a VOC filter, so a TVOC screen with no appliance shows none.
                return ValueType == PurifierValueType.PM1 || ValueType == PurifierValueType.PM2_5 || ValueType == PurifierValueType.PM10 ||
                       (ValueType == PurifierValueType.TVOC && Appliance != null && Appliance.HasVocFilter);
            }
        }

        /// <summary>
        /// Matches the guard in LoadOutdoorGraphData: outdoor data is loaded only for PM2.5.
        /// </summary>
        public bool DisplayOutdoorAirSource => ValueType == PurifierValueType.PM2_5;

        public IMyApplianceLocationViewModel MyApplianceLocationViewModel
        {
            get { return myApplianceLocationViewModel; }
            set { myApplianceLocationViewModel = value; NotifyPropertyChanged("MyApplianceLocationViewModel"); }
        }

        public event EventHandler ViewModelRefreshed;

        private bool _showTVOCCalibratingUI;

        public bool ShowTVOCCalibratingUI
        {
            get => _showTVOCCalibratingUI;
            set
            {
                _showTVOCCalibratingUI = value;
                NotifyPropertyChanged(nameof(ShowTVOCCalibratingUI));
            }
        }

        /// <summary>
        /// The conversion service supplies a resource key, which the language service turns into
        /// the displayed unit text.
        /// </summary>
        public string TemperatureUnit => _languageService.GetResourceString(_unitConversionService.TemperatureUnit);

        public PurifierNerdViewModel(IWellbeingNavigation navigation,
            IApplianceStateService applianceStateService,
            ICloudOutdoorAirQualityService cloudOutdoorAirQualityService,
            ILanguageService languageService,
            IColors colors,
            IAnalyticsService analyticsService,
            IUnitConversionService unitConversionService) : base(navigation)
        {
            FriendlyName = "Purifier Nerd View";

            _applianceStateService = applianceStateService;
            _cloudOutdoorAirQualityService = cloudOutdoorAirQualityService;
            _languageService = languageService;
            _analyticsService = analyticsService;
            _unitConversionService = unitConversionService;
            Colors = colors;

            // Both caches are created once and kept for the lifetime of the view model, across
            // payloads and activations.
            _indoorCachedGraphEntries = new Dictionary<PurifierValueGrouping, List<Entry>>();
            _outdoorCachedGraphEntries = new Dictionary<PurifierValueGrouping, List<Entry>>();
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            // The backing field is set directly, so the setter's analytics event and reloads are
            // skipped here. The empty lists keep bindings from ever seeing null.
            _valueGrouping = PurifierValueGrouping.Hour;
            IndoorGraphEntries = new List<Entry>();
            OutdoorGraphEntries = new List<Entry>();
        }

        public override void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);

            var payload = LoadPayload<PurifierNerdViewPayload>(payloadId);
            // Without a payload, the appliance and value view model stay unset. Both loaders then
            // return early and leave the charts empty.
            if (payload == null) return;

            Appliance = _applianceStateService.GetPurifierAppliance(payload.ViewModelInterfaceType, payload.ApplianceID);
            DeviceModel = Appliance?.ModelType ?? ApplianceModel.Unknown;
            // Source of indoor history. It is null when the appliance is missing or does not
            // expose this value type, and LoadIndoorGraphData then does nothing.
            _purifierValueViewModel = _appliance?.GetByValueType(payload.ValueType);

            ValueType = payload.ValueType;

            _outdoorCachedGraphEntries.Clear();

            // The calibrating UI is shown only on the TVOC screen, and only while the appliance
            // reports that TVOC is calibrating.
            ShowTVOCCalibratingUI = Appliance?.IsTVOCCalibrating == true && ValueType == PurifierValueType.TVOC;

            // One engagement event per value type, tagged with the friendly name derived from the
            // device model.
            switch (ValueType)
            {
                case PurifierValueType.PM1:
                    _analyticsService?.TrackEvent(Event.EngagementPM1, new Dictionary<string, string> { { EventProperty.Device, Helper.GetApplianceFriendlyName(DeviceModel) } });
                    break;
                case PurifierValueType.PM2_5:
                    _analyticsService?.TrackEvent(Event.EngagementPM25, new Dictionary<string, string> { { EventProperty.Device, Helper.GetApplianceFriendlyName(DeviceModel) } });
                    break;
                case PurifierValueType.PM10:
                    _analyticsService?.TrackEvent(Event.EngagementPM10, new Dictionary<string, string> { { EventProperty.Device, Helper.GetApplianceFriendlyName(DeviceModel) } });
                    break;
                case PurifierValueType.Humidity:
                    _analyticsService?.TrackEvent(Event.EngagementHumidity, new Dictionary<string, string> { { EventProperty.Device, Helper.GetApplianceFriendlyName(DeviceModel) } });
                    break;
                case PurifierValueType.Temp:
                    _analyticsService?.TrackEvent(Event.EngagementTemperature, new Dictionary<string, string> { { EventProperty.Device, Helper.GetApplianceFriendlyName(DeviceModel) } });
                    break;
                case PurifierValueType.TVOC:
                    _analyticsService?.TrackEvent(Event.EngagementTVOC, new Dictionary<string, string> { { EventProperty.Device, Helper.GetApplianceFriendlyName(DeviceModel) } });
                    break;
                case PurifierValueType.ECO2:
                    _analyticsService?.TrackEvent(Event.EngagementECO2, new Dictionary<string, string> { { EventProperty.Device, Helper.GetApplianceFriendlyName(DeviceModel) } });
                    break;
            }
        }

        public override async void OnActivated()
        {
			base.OnActivated();

            // Both loads start on background tasks before the awaits below, so chart loading does
            // not wait for the location update.
            Task.Factory.StartNew(async () =>
            {
                await LoadIndoorGraphData();
            });

            Task.Factory.StartNew(async () =>
            {
                await LoadOutdoorGraphData();
            });

			// Raised again so a reactivated view rebinds even when these values did not change.
			NotifyPropertyChanged("Appliance");
			NotifyPropertyChanged("IndoorGraphEntries");
			NotifyPropertyChanged("OutdoorGraphEntries");

            // Only the PM2.5 screen uses the location child view model. It is resolved on first
            // activation and reused afterwards. Other value types drop it, so the pause and
            // activate forwarding below skips it.
            if (ValueType == PurifierValueType.PM2_5)
            {
                if (MyApplianceLocationViewModel == null)
                    MyApplianceLocationViewModel = Resolver.Resolve<IMyApplianceLocationViewModel>();

                // With no appliance loaded, the location view model gets the default ID.
                MyApplianceLocationViewModel.ApplianceID = this.Appliance?.ItemId ?? default;
                // ConfigureAwait(true) resumes on the captured context, so the child activation
                // and the refresh event run there after the data update.
                await MyApplianceLocationViewModel.UpdateData().ConfigureAwait(true);
            }
            else
            {
                MyApplianceLocationViewModel = null;
            }

            MyApplianceLocationViewModel?.OnActivated();

            // Raised last, after the optional location update has finished.
            ViewModelRefreshed?.Invoke(this, new EventArgs());
        }

        public override void OnPaused()
        {
            base.OnPaused();
            MyApplianceLocationViewModel?.OnPaused();
        }

        public List<int> GetChartScales(List<Entry> entries)
        {
            // The largest entry value is truncated to an int before it is mapped; for example,
            // values 12.7 and 40.9 give 40. An empty list gives 0. The appliance must be loaded,
            // because its model is read directly.
            return ApplianceValueMapper.GetNerdViewScales(ValueType, _appliance.Model, entries.Any() ? (int)entries.Max(e => e.Value) : 0);
        }

        public async Task LoadIndoorGraphData()
        {
            lock (indoorGraphEntriesLock)
            {
                // The chart is blanked first, so a cache miss shows an empty chart rather than the
                // previous grouping's data while loading.
                IndoorGraphEntries = new List<Entry>();
            }

            if (_purifierValueViewModel == null) return;

            // Captured once, so the cache key and the final check refer to the grouping this load
            // was started for.
            var valueGrouping = ValueGrouping;

            lock (indoorGraphEntriesLock)
            {
                // A cache hit publishes the stored list and returns without touching the loading
                // flag.
                if (_indoorCachedGraphEntries.ContainsKey(valueGrouping))
                {
                    IndoorGraphEntries = _indoorCachedGraphEntries[valueGrouping];
                    return;
                }
            }

            LoadingIndoorGraphData = true;

            // The history depth follows the grouping; for example, Day asks for 30 periods and
            // Month for 12.
            var pastIndex = (valueGrouping == PurifierValueGrouping.Hour) ? HistoricalHourThreshold : (valueGrouping == PurifierValueGrouping.Day) ? HistoricalDayThreshold : HistoricalMonthThreshold;
            var data = await _purifierValueViewModel.LoadHistoricalValues(valueGrouping, pastIndex);

            // Negative values mark missing readings. All is also true for an empty list, so an
            // empty or all-missing result is neither cached nor shown, and the next load fetches
            // again.
            if (data.All(d => d.Value < 0))
            {
                LoadingIndoorGraphData = false;
                return;
            }
            
            lock (indoorGraphEntriesLock)
            {
                if (_indoorCachedGraphEntries.ContainsKey(valueGrouping))
                {
                    _indoorCachedGraphEntries[valueGrouping] = data;
                }
                else
                {
                    _indoorCachedGraphEntries.Add(valueGrouping, data);
                }
                
                // Stored under the captured grouping in any case, but shown only if the user has
                // not switched groupings during the await.
                if (valueGrouping == ValueGrouping)
                {
                    IndoorGraphEntries = data;
                }
            }

            LoadingIndoorGraphData = false;
        }

        public async Task LoadOutdoorGraphData()
        {
            // Any value type other than PM2.5, or a missing appliance, returns before the list is
            // cleared. The chart then keeps the empty list set in OnLoaded.
            if (_appliance == null || ValueType != PurifierValueType.PM2_5) return;
            
            lock (outdoorGraphEntriesLock)
            {
                OutdoorGraphEntries = new List<Entry>();
            }

            // The grouping is captured once, as in the indoor loader, so a grouping change during
            // the await does not cache or show data under the newly selected grouping.
            var valueGrouping = ValueGrouping;

            lock (outdoorGraphEntriesLock)
            {
                if (_outdoorCachedGraphEntries.ContainsKey(valueGrouping))
                {
                    OutdoorGraphEntries = _outdoorCachedGraphEntries[valueGrouping];
                    return;
                }
            }

            LoadingOutdoorGraphData = true;

            // Must run before GetOAQValuesAsync, which filters and buckets by the period start and
            // rounding function set here. It reads the ValueGrouping property itself.
            SetPeriodMetaDataForOAQProcessing();

            var oaqValues = await GetOAQValuesAsync().ConfigureAwait(true);

            // Stops without caching when the fetch returned nothing, or when the grouping changed
            // during the await.
            if (oaqValues?.Any() != true || valueGrouping != ValueGrouping)
            {
                LoadingOutdoorGraphData = false;
                return;
            }

            // Timeline slots 1..itemsInPeriod after the period start, so slot 0 is excluded and
            // the current period comes last. For example, Hour grouping at 14:35 rounds to 14:00
            // and starts 24 hours earlier; the slots then run from the next hour up to today's
            // 14:00, 24 in all.
            var chartEntriesTemplate = Enumerable.Range(1, itemsInPeriod).Select(x => shiftPeriod(periodStartDateTime, x));
            var color = SKColor.Parse(Colors.ChartOutdoorAir.ColorString);
            // GroupJoin followed by SelectMany over DefaultIfEmpty acts as a left outer join, so
            // every slot is kept. A slot with no matching bucket has a null value and becomes -1
            // with the primary text colour. Matching uses exact DateTime equality, so buckets must
            // be rounded like the slots, as GetOAQValuesAsync does. Text colour comes from the
            // outdoor scale, with the value rounded half away from zero, so 12.5 maps as 13.
            var chartEntries = chartEntriesTemplate.GroupJoin(oaqValues, c => c, o => o.Timestamp,
               (c, leftJoinOaqValues) => new { c, leftJoinOaqValues })
               .SelectMany(a => a.leftJoinOaqValues.DefaultIfEmpty(), (a, ljo) => new { a, ljo })
               .OrderBy(a => a.a.c)
               .Select(a => new Entry((float)(a.ljo?.Value ?? -1))
               {
                   Label = setEntryLabel(a.a.c),
                   Color = color,
                   TextColor = SKColor.Parse(a.ljo?.Value is double ? GetOutdoorAirColor((int)Math.Round(a.ljo.Value, MidpointRounding.AwayFromZero)) : Colors.Primary.ColorString)
               });

            var data = chartEntries.ToList();

            // Don't show loading spinner; just return empty graph
            if (data?.Any() != true || data.All(d => d.Value < 0))
            {
                LoadingOutdoorGraphData = false;
                return;
            }

            var lastChartEntry = data.Last();
            // The newest slot is relabelled "now", "today" or the current month's short name,
            // instead of its formatted time.
            lastChartEntry.Label = lastEntryLabel;
            
            // If data is -1 that means last data point from oaqValues hasn't updated yet so get the latest value instead
            if (lastChartEntry.Value == -1)
            {
                // The fetched latest value replaces the last entry and keeps its label and bar
                // colour. If no value comes back, the -1 entry stays and is cached as it is.
                var latest = await _cloudOutdoorAirQualityService.GetLatestRelevantOutdoorAirQualityValue(Appliance.ItemId).ConfigureAwait(true);
                if (latest.HasValue)
                {
                    var newLastChartEntry = new Entry(latest.Value)
                    {
                        Label = lastChartEntry.Label,
                        Color = lastChartEntry.Color,
                        TextColor = SKColor.Parse(GetOutdoorAirColor(latest.Value))
                    };
                    data.RemoveAt(data.Count - 1);
                    data.Add(newLastChartEntry);
                }
            }

            lock (outdoorGraphEntriesLock)
            {
                // Stored under the captured grouping, but shown only if that grouping is still
                // selected, as in the indoor loader.
                if (_outdoorCachedGraphEntries.ContainsKey(valueGrouping))
                {
                    _outdoorCachedGraphEntries[valueGrouping] = data;
                }
                else
                {
                    _outdoorCachedGraphEntries.Add(valueGrouping, data);
                }

                if (valueGrouping == ValueGrouping)
                {
                    OutdoorGraphEntries = data;
                }
            }

            LoadingOutdoorGraphData = false;
        }

        private void SetPeriodMetaDataForOAQProcessing()
        {
            // The cloud aggregation period is one step coarser than the chart grouping: hourly
            // bars use Day data, daily bars use Month data, and monthly bars use Year data. Month
            // and any other grouping share the default branch.
            switch (ValueGrouping)
            {
                case PurifierValueGrouping.Hour:
                    oaqAggregationPeriod = OaqPeriods.Day;
                    roundDateTimeToPeriod = dt => new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, 0, 0);
                    shiftPeriod = (dt, i) => dt.AddHours(i);
                    itemsInPeriod = HistoricalHourThreshold;
                    // Hour labels look like "09:00"; day labels, below, look like "07/03".
                    setEntryLabel = dt => dt.ToString("HH:00");
                    lastEntryLabel = _languageService.GetResourceString(StringKey.AirDimensionNow);
                    break;
                case PurifierValueGrouping.Day:
                    oaqAggregationPeriod = OaqPeriods.Month;
                    roundDateTimeToPeriod = dt => new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
                    shiftPeriod = (dt, i) => dt.AddDays(i);
                    itemsInPeriod = HistoricalDayThreshold;
                    setEntryLabel = dt => dt.ToString("dd/MM");
                    lastEntryLabel = _languageService.GetResourceString(StringKey.AirDimensionToday);
                    break;
                case PurifierValueGrouping.Month:
                default:
                    oaqAggregationPeriod = OaqPeriods.Year;
                    roundDateTimeToPeriod = dt => new DateTime(dt.Year, dt.Month, 1, 0, 0, 0);
                    shiftPeriod = (dt, i) => dt.AddMonths(i);
                    itemsInPeriod = HistoricalMonthThreshold;
                    // Month labels come from resource keys built from the two-digit month; for
                    // example, March gives "MonthShort_03". The last label uses the current month
                    // the same way.
                    setEntryLabel = dt => _languageService.GetResourceString(StringKey.Parse("MonthShort_" + dt.Month.ToString().PadLeft(2, '0')));
                    lastEntryLabel = _languageService.GetResourceString(StringKey.Parse("MonthShort_" + DateTime.Now.Month.ToString().PadLeft(2, '0')));
                    break;
            }
            // The current local time is truncated to its period and moved back by the whole
            // window; for example, Day grouping gives midnight today minus 30 days.
            periodStartDateTime = shiftPeriod(roundDateTimeToPeriod(DateTime.Now), -itemsInPeriod); 
            // The UTC copy is compared with the raw cloud timestamps before they are converted to
            // local time for bucketing.
            periodStartDateTimeUtc = periodStartDateTime.ToUniversalTime(); 
        }

        private async Task<IEnumerable<SensorValue>> GetOAQValuesAsync()
        {
            // A failed response or an empty OAQ set gives null instead of an exception path, and
            // the caller treats that as no data.
            var currentDataResponse = await _cloudOutdoorAirQualityService
                .GetOutdoorAirQualityData(Appliance.ItemId, oaqAggregationPeriod, -1, null)
                .ConfigureAwait(true);

            if (!currentDataResponse.Success || currentDataResponse.Data?.OAQ?.Any() != true)
                return null;

            // Create a list of SensorValue (date/hourly averages for each sensorvalue date) from the OAQ dataresponse data
            var oaqValues = currentDataResponse.Data.OAQ
                .SelectMany(x => x.Values)
                .Where(x => x.Timestamp >= periodStartDateTimeUtc)
                .GroupBy(x => roundDateTimeToPeriod(x.Timestamp.ToLocalTime()))
                .Select(x => new SensorValue
                {
                    Timestamp = x.Key,
                    Value = x.Average(y => y.Value)
                })
                .ToList();

            // An empty result is turned into null, so callers only need one check.
            return oaqValues?.Any() == true ? oaqValues : null;
        }

        private string GetOutdoorAirColor(int value)
        {
            // The value is placed on the scale for the current value type and appliance model, and
            // the colour of the matched band is returned. The appliance must be loaded.
            return ApplianceValueMapper.MapValue(value, ValueType, Appliance.Model).Item3.ColorString;
        }
    }
}
