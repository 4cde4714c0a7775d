/*
 * Backs one purifier reading: it holds the raw value for the chosen PurifierValueType, turns it
 * into display text, status and color, and builds chart entries from cloud telemetry. The owning
 * view model is passed in through SetParentViewModel. Its state, work mode, model and VOC filter
 * flag decide whether the reading shows as empty and how it is colored. Temperature is stored raw
 * and converted by the unit conversion service whenever it is read or charted.
 * LoadHistoricalValues queries aggregated history, fits it into a fixed row of time slots and, for
 * hourly charts, swaps the newest slot for the live value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using SkiaSharp;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;
using Microcharts;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Common.Extensions;
namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    public class Scale
    {
        public StringKey Description { get; set; }
        public string Range { get; set; }
        public string Color { get; set; }
    }
    public class PurifierValueViewModel : WellbeingBaseViewModel, IPurifierValueViewModel
    {
        /// <summary>
        /// Set through SetParentViewModel. LoadHistoricalValues returns an empty list while it is
        /// null, but GetMappedValues dereferences it with !, so it must be set before Color is
        /// read, and before Status is read for any non-empty value.
        /// </summary>
        private IPurifierBase? _parentViewModel;
        private readonly ICloudTelemetryService _cloudTelemetryService;
        private StringKey _title;
        /// <summary>
        /// Raw reading as received, with -1 meaning no value; the constructor starts it at -1.
        /// Temperature stays in source units here and is converted only when read.
        /// </summary>
        private int _value;
        private readonly ILanguageService _languageService;
        private readonly IUnitConversionService _unitConversionService;

        public void SetParentViewModel(IPurifierBase aParentViewModel)
        {
            _parentViewModel = aParentViewModel;
        }

        /// <summary>
        /// Builds exactly pastIndex entries, ordered oldest to newest, one per hour, day or month.
        /// Cloud datapoints are matched to slots by label text, and gaps become -1 placeholder
        /// bars. The newest slot is relabeled Now, Today or the current month, and for hourly
        /// charts it is replaced by the live reading. pastIndex must be at least 1: with zero,
        /// populated stays empty and First throws.
        /// </summary>
        public async Task<List<Entry>> LoadHistoricalValues(PurifierValueGrouping grouping = PurifierValueGrouping.Hour, int pastIndex = 7)
        {
            if(_parentViewModel == null)
            {
                return new List<Entry>();
            }
            // SetEntryLabel formats with the invariant culture. The "HH:00" and "dd/MM" labels
            // below then match between cloud and local times, because the "/" separator does not
            // follow the user's culture.
            // Goes back pastIndex - 1 units so that the current unit is the last of pastIndex
            // slots. For example, Hour with 7 at 14:35 gives 08:35.
            DateTime oldest = grouping switch
            {
                PurifierValueGrouping.Hour => DateTime.Now.AddHours(-(pastIndex - 1)),
                PurifierValueGrouping.Day => DateTime.Now.AddDays(-(pastIndex - 1)),
                PurifierValueGrouping.Month => DateTime.Now.AddMonths(-(pastIndex - 1)),
                _ => DateTime.Now.AddMonths(-(pastIndex - 1))
            };
            // Truncates to the start of the unit so the query begins on a boundary: 08:35 becomes
            // 08:00 for Hour, midnight for Day, and the 1st of the month for Month.
            oldest = grouping switch
            {
                PurifierValueGrouping.Hour => new DateTime(oldest.Year, oldest.Month, oldest.Day, oldest.Hour, 0, 0, DateTimeKind.Local),
                PurifierValueGrouping.Day => new DateTime(oldest.Year, oldest.Month, oldest.Day, 0, 0, 0, DateTimeKind.Local),
                PurifierValueGrouping.Month => new DateTime(oldest.Year, oldest.Month, 1, 0, 0, 0, DateTimeKind.Local),
                _ => new DateTime(oldest.Year, oldest.Month, 1, 0, 0, 0, DateTimeKind.Local)
            };
            // The telemetry property is named by the enum text of ValueType.
            var stat = new QueryRequest
            {
                ApplianceId = _parentViewModel.ItemId,
                StartDateTime = oldest,
                Properties = new List<string> { ValueType.ToString() }
            };
            // Groupings other than these three never call SetAggregateLevel.
            switch (grouping)
            {
                case PurifierValueGrouping.Hour:
                    stat.SetAggregateLevel(QueryRequestAggregateLevel.Hour);
                    break;
                case PurifierValueGrouping.Day:
                    stat.SetAggregateLevel(QueryRequestAggregateLevel.Day);
                    break;
                case PurifierValueGrouping.Month:
                    stat.SetAggregateLevel(QueryRequestAggregateLevel.Month);
                    break;
            }
            var historicalData = await _cloudTelemetryService.Query<double>(stat);
            List<Entry> chartInHours = new List<Entry>();
            // If the query fails or returns no datapoints, chartInHours stays empty and every slot
            // below becomes a placeholder.
            if (historicalData.Success && historicalData.Data?.Datapoints is not null)
            {
                // Each datapoint reads its first property's value, or 0 if there is none. The
                // value label converts temperature from raw units. The color takes the value
                // truncated to int, so 12.7 is colored as 12.
                chartInHours = historicalData.Data.Datapoints.RemoveNulls()?.Select(s => new Entry(SetChartValue(s.Properties?.FirstOrDefault()?.Value ?? 0))
                {
                    Label = SetEntryLabel(s.StartDateTime, grouping),
                    ValueLabel = SetChartValueLabel(s.Properties?.FirstOrDefault()?.Value ?? 0, true),
                    Color = SetChartValueColor((int)(s.Properties?.FirstOrDefault()?.Value ?? 0)),
                    TextColor = SKColor.Parse(Colors.BodyText.ColorString)
                }).ToList() ?? new List<Entry>();
            }
            List<Entry> populated = new List<Entry>();
            // Taken once so every slot label is computed from the same instant.
            var time = DateTime.Now;
            // i = 0 is the current unit and i = pastIndex - 1 the oldest, so populated is filled
            // newest first.
            for (int i = 0; i <= pastIndex - 1; i++)
            {
                // The anonymous object only carries the label string for this slot.
                var filter = grouping switch
                {
                    PurifierValueGrouping.Hour => new
                    {
                        time = SetEntryLabel(time.AddHours(-i), grouping)
                    },
                    PurifierValueGrouping.Day => new
                    {
                        time = SetEntryLabel(time.AddDays(-i), grouping),
                    },
                    PurifierValueGrouping.Month => new
                    {
                        time = SetEntryLabel(time.AddMonths(-i), grouping)
                    },
                    _ => new
                    {
                        time = SetEntryLabel(time.AddMonths(-i), grouping)
                    },
                };
                // Slots and datapoints are joined by label text alone. Labels carry no year, and
                // Hour labels carry no date, so when several datapoints share a label the first
                // one in chartInHours is used.
                var entry = chartInHours.FirstOrDefault(e => e.Label == filter.time);
                if (entry is null)
                {
                    // A -1 value with an empty value label keeps the slot visible as an empty bar
                    // in the primary color.
                    populated.Add(new Entry(-1)
                    {
                        Label = filter.time,
                        ValueLabel = "",
                        TextColor = SKColor.Parse(Colors.BodyText.ColorString),
                        Color = SKColor.Parse(Colors.Primary.ColorString)
                    });
                    continue;
                }
                populated.Add(entry);
            }
            var currentEntry = populated.First();
            // The current slot gets a friendlier label. For Month the key is built from
            // DateTime.Now the same way SetEntryLabel built it for i = 0, so the text stays the
            // same.
            currentEntry.Label = grouping switch
            {
                PurifierValueGrouping.Hour => _languageService.GetResourceString(StringKey.AirDimensionNow),
                PurifierValueGrouping.Day => _languageService.GetResourceString(StringKey.AirDimensionToday),
                _ => _languageService.GetResourceString(StringKey.Parse("MonthShort_" + DateTime.Now.Month.ToString().PadLeft(2, '0')))
            };
            // Reversed so the oldest slot comes first and the current one last, which is the slot
            // the hourly branch replaces.
            populated.Reverse();
            if (grouping == PurifierValueGrouping.Hour)
            {
                // For Hour, the current slot's aggregate is swapped for the live ChartValue under
                // the same label. The value label is built with shouldConvertUnit false because
                // Value has already converted temperature. An empty reading appears as -1.
                var old = populated.Last();
                var latest = new Entry(this.ChartValue)
                {
                    Label = old.Label,
                    ValueLabel = SetChartValueLabel(this.ChartValue, false),
                    Color = SetChartValueColor(this.ChartValue),
                    TextColor = old.TextColor
                };
                populated.Remove(old);
                populated.Add(latest);
            }

            return populated;
        }

        /// <summary>
        /// Formats one slot label. At 14:35 the Hour label is 14:00, and 5 March gives 05/03 for
        /// Day. For Month the month number is padded to two digits, so March becomes the key
        /// MonthShort_03, which is then translated. DateTime arguments convert implicitly to
        /// DateTimeOffset.
        /// </summary>
        private string SetEntryLabel(DateTimeOffset time, PurifierValueGrouping valueGrouping)
        {
            return valueGrouping switch
            {
                PurifierValueGrouping.Hour => time.ToString("HH:00", CultureInfo.InvariantCulture),
                PurifierValueGrouping.Day => time.ToString("dd/MM", CultureInfo.InvariantCulture),
                _ => _languageService.GetResourceString(StringKey.Parse("MonthShort_" + time.Month.ToString().PadLeft(2, '0')))
            };
        }

        public StringKey Title
        {
            get
            {
                return _title;
            }
            // Description and Unit are derived from Title, so their notifications are raised
            // together with it.
            set
            {
                _title = value;
                NotifyPropertyChanged(nameof(Title));
                NotifyPropertyChanged(nameof(Description));
                NotifyPropertyChanged(nameof(Unit));
            }
        }

        /// <summary>
        /// Maps the title key to its description key. Any title not listed falls back to
        /// PlaceholderKey.
        /// </summary>
        public StringKey Description
        {
            get
            {
                if (Title == StringKey.PM1)
                {
                    return StringKey.AirDimensionPM1Description;
                }
                else if (Title == StringKey.PM25)
                {
                    return StringKey.AirDimensionPM25Description;
                }
                else if (Title == StringKey.PM10)
                {
                    return StringKey.AirDimensionPM10Description;
                }
                else if (Title == StringKey.CO2)
                {
                    return StringKey.AirDimensionCarbonDioxide;
                }
                else if (Title == StringKey.TVOC)
                {
                    return StringKey.AirDimensionCarbonDioxide;
                }
                else if(Title == StringKey.Temperature)
                {
                    return StringKey.AirDimensionIndoorTemp;
                }
                else if (Title == StringKey.Humidity)
                {
                    return StringKey.AirDimensionHumidity;
                }

                return StringKey.PlaceholderKey;
            }
        }

        public StringKey Unit
        {
            get
            {
                // The PM titles share one unit key, and CO2 and TVOC share another. The
                // temperature unit comes from the same conversion service that converts Value.
                if (Title == StringKey.PM1 || Title == StringKey.PM25 || Title == StringKey.PM10) 
                    return StringKey.AirDimensionPMUnit;
                else if (Title == StringKey.CO2 || Title == StringKey.TVOC) 
                    return StringKey.AirDimensionPPB;
                else if (Title == StringKey.Temperature) 
                    return _unitConversionService.TemperatureUnit;
                else if (Title == StringKey.Humidity)
                    return StringKey.AirDimensionHumUnit;
                return StringKey.PlaceholderKey;
            }
        }

        public int Value
        {
            get
            {
                // Temperature is converted on every read, while the stored _value stays raw.
                if (ValueType == PurifierValueType.Temp)
                {
                    return _unitConversionService.ConvertTemperature(_value);
                }

                return _value;
            }
            set
            {
                // The comparison uses the raw value, so setting the same reading twice raises no
                // notifications.
                if (value == _value)
                {
                    return;
                }
                _value = value;
                NotifyPropertyChanged(nameof(Value));
                // Status and Color are derived from the value, so they are refreshed along with
                // it.
                NotifyPropertyChanged(nameof(Status));
                NotifyPropertyChanged(nameof(Color));
            }
        }

        public int ChartValue
        {
            get
            {
                // -1 is the chart's marker for no reading, the same value the placeholder bars in
                // LoadHistoricalValues use.
                if (ShouldReturnEmptyVal())
                {
                    return -1;
                }

                return Value;
            }
        }

        public string ValueText
        {
            get
            {
                if (ShouldReturnEmptyVal())
                {
                    return "-";
                }
                return Value.ToString();
            }
        }

        public string Status
        {
            get
            {
                if (ShouldReturnEmptyVal())
                {
                    return "-";
                }
                // Item1 of the mapped tuple is the status text key, which is translated here.
                return _languageService.GetResourceString(GetMappedValues(Value).Item1);
            }
        }

        public string Color
        {
            get
            {
                // Uses ChartValue, so an empty reading is mapped as -1 rather than as the stored
                // value.
                return GetMappedValues(ChartValue).Item3.ColorString;
            }
        }

        private Tuple<StringKey, StringKey, Models.Color> GetMappedValues(int value)
        {
            // Maps a value to a tuple of status key, a second key and a color, based on the value
            // type and the parent's model.
            return ApplianceValueMapper.MapValue(value, ValueType, _parentViewModel!.Model);
        }

        public PurifierValueType ValueType { get; set; }

        private IColors Colors { get; }

        public PurifierValueViewModel(ICloudTelemetryService cloudTelemetryService, IWellbeingNavigation aNavigation, 
            ILanguageService languageService, IUnitConversionService unitConversionService, 
            IColors colors)
            : base(aNavigation)
        {
            _cloudTelemetryService = cloudTelemetryService;
            _languageService = languageService;
            _unitConversionService = unitConversionService;
            Colors = colors;
            // With PlaceholderKey and -1 as starting values, Description and Unit fall back, and
            // ValueText and Status show a dash until real values arrive.
            Title = StringKey.PlaceholderKey;
            _value = -1;
        }

        /// <summary>
        /// Bar height for a cloud datapoint. TVOC, ECO2 and Humidity are rounded half away from
        /// zero, so 2.5 becomes 3. Temperature is converted from raw units, and PM and any other
        /// type are passed through unchanged.
        /// </summary>
        private float SetChartValue(double value)
        {
            switch (ValueType)
            {
                case PurifierValueType.TVOC:
                case PurifierValueType.ECO2:
                case PurifierValueType.Humidity:
                    return (int)Math.Round(value, MidpointRounding.AwayFromZero);
                case PurifierValueType.Temp:
                    return _unitConversionService.ConvertTemperature(value);
                case PurifierValueType.PM1:
                case PurifierValueType.PM2_5:
                case PurifierValueType.PM10:
                    return (float)value;
            }
            return (float)value;
        }

        /// <summary>
        /// Text shown above a bar. shouldConvertUnit is true for raw cloud values and false for the
        /// live value, which Value has already converted. PM types get no label, and TVOC gets none
        /// when the parent has a VOC filter. The other types show the rounded whole number.
        /// </summary>
        public string SetChartValueLabel(double value, bool shouldConvertUnit)
        {
            switch (ValueType)
            {
                case PurifierValueType.ECO2:
                case PurifierValueType.Humidity:
                    return ((int)Math.Round(value, MidpointRounding.AwayFromZero)).ToString();
                case PurifierValueType.Temp:
                    if(shouldConvertUnit)
                        value = _unitConversionService.ConvertTemperature(value);
                    return ((int)Math.Round(value, MidpointRounding.AwayFromZero)).ToString();
                case PurifierValueType.TVOC:
                    return _parentViewModel.HasVocFilter ? "" : ((int)Math.Round(value, MidpointRounding.AwayFromZero)).ToString();
                case PurifierValueType.PM1:
                case PurifierValueType.PM2_5:
                case PurifierValueType.PM10:
                    return "";
            }
            return "";
        }

        /// <summary>
        /// ECO2, Humidity and Temperature use the plain chart bar color. PM types, and TVOC only
        /// when a VOC filter is present, take the color the value mapper assigns to the value. Any
        /// other type gets SKColor.Empty.
        /// </summary>
        public SKColor SetChartValueColor(int value)
        {
            switch (ValueType)
            {
                case PurifierValueType.ECO2:
                case PurifierValueType.Humidity:
                case PurifierValueType.Temp:
                    return SKColor.Parse(Colors.ChartBarColor.ColorString);
                case PurifierValueType.TVOC:
                    return _parentViewModel.HasVocFilter ? SKColor.Parse(ApplianceValueMapper
                        .MapValue(value, ValueType, _parentViewModel.Model).Item3.ColorString) : SKColor.Parse(Colors.ChartBarColor.ColorString);
                case PurifierValueType.PM1:
                case PurifierValueType.PM2_5:
                case PurifierValueType.PM10:
                    return SKColor.Parse(ApplianceValueMapper.MapValue(value, ValueType, _parentViewModel.Model)
                .Item3.ColorString);
            }
            return SKColor.Empty;
        }

        /// <summary>
        /// Returns true when the reading should show as empty, and the -1 sentinel is checked
        /// first. TVOC, PM2.5 and PM10 are also empty while the parent is unavailable or powered
        /// off; other types only while unavailable. With no parent both comparisons are false, so
        /// only the sentinel applies.
        /// </summary>
        private bool ShouldReturnEmptyVal()
        {
            if (_value == -1)
            {
                return true;
            }

            if (ValueType == PurifierValueType.TVOC || ValueType == PurifierValueType.PM2_5 || ValueType == PurifierValueType.PM10)
            {
                return _parentViewModel?.State == PurifierState.Unavailable || _parentViewModel?.WorkMode == PurifierWorkMode.PowerOff;
            }

            return _parentViewModel?.State == PurifierState.Unavailable;
        }
    }
}
