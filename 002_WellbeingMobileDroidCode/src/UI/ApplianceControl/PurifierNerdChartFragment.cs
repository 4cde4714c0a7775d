/*
 * Shows a horizontally scrollable history chart for one purifier reading and keeps a fixed
 * vertical bar over the point whose value is shown in the labels. A host creates it with
 * NewInstance, which packs the settings into Arguments. OnViewCreated reads them back, binds the
 * views and picks the unit and overview layout. The host then calls SetIndoorDataLoadingProgress
 * and UpdateChartData, once for indoor data and, for dual-line charts, once for outdoor data. Once
 * the chart is rendered, its PropertyChanged handler scrolls to the newest point and builds the
 * bar and scale, and touch and scroll handlers then move the selection, vibrate and update the
 * labels.
 */
using System.Linq;
using System.Collections.Generic;
using System;

using Android.OS;
using Android.Views;
using Android.Content;
using Android.Widget;
using AndroidX.Fragment.App;
using Android.Graphics.Drawables;

using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.Services;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Core.Models;

using MvvmMobile.Core.Logging;
using MvvmMobile.Core.Mvvm.Api;

using Microcharts;
using Microcharts.Droid;
using Microcharts.Shared;

using SkiaSharp;

using Color = Android.Graphics.Color;
using Microcharts.Shared.Layouts;

namespace WellbeingMobile.Droid.Code.UI.ApplianceControl
{
    public class PurifierNerdChartFragment : Fragment, CustomScrollView.OnScrollStoppedListener
    {
        /// <summary>
        /// Parsed from Arguments; decides the chart kind (line or bar), the unit text, which
        /// overview layout shows and whether labels are tinted.
        /// </summary>
        private PurifierValueType _valueType;
        private PurifierValueGrouping _timeGrouping;
        /// <summary>
        /// Indoor series; once non-empty, UpdateChartData treats indoor data as received and, for
        /// non-dual types, ignores any later call.
        /// </summary>
        private List<Entry> _entries = new List<Entry>();
        /// <summary>
        /// Outdoor series, drawn only as the second line of a LineChartDual.
        /// </summary>
        private List<Entry> _entriesOutdoor = new List<Entry>();

        /// <summary>
        /// -1 means the one-time layout in _lineChart_PropertyChanged has not run yet; afterwards
        /// it holds the index of the point under the fixed bar.
        /// </summary>
        private int _currentPointIndex = -1;
        /// <summary>
        /// Indices reported by the previous scroll step, excluded next time so a point sitting on
        /// the bar across two steps vibrates only once.
        /// </summary>
        private List<int> _lastVibrationPoints = new List<int>();

        /// <summary>
        /// Colour strings are fed to SKColor.Parse; the temperature unit is shown as given for Temp
        /// charts instead of a localized string.
        /// </summary>
        string _chartBackgroundColor, _chartSeperatorColor, _chartScaleTextColor, _temperatureUnit;

        private bool _hasVocFilter;

        #region UI
        private ChartView _chart;
        private CustomScrollView _scrollView;
        private View _circleIndoorGuide, _layoutOverviewPM25, _layoutOverview, _layoutMapGuide;
        private TextView _lblOverviewIndoorValue, _lblOverviewOutdoorValue, _lblCurrentValue;
        private Com.Airbnb.Lottie.LottieAnimationView _progress;
        private View _layoutChart;
        #endregion

        /// <summary>
        /// Set by a touch-down, so scroll changes before any touch, such as the FullScroll after
        /// rendering, give no vibration.
        /// </summary>
        private bool _shouldGiveVibrationFeedback;

        /// <summary>
        /// Bundle keys; the enums are stored as their names with ToString and read back with
        /// Enum.TryParse.
        /// </summary>
        private const string ArgValueType = "ArgValueType";
        private const string ArgTimeGrouping = "ArgTimeGrouping";
        private const string ArgScales = "ArgScales";

        private const string ArgBackgroundColor = "ArgBackgroundColor";
        private const string ArgSeperatorColor = "ArgSeperatorColor";
        private const string ArgScaleTextColor = "ArgScaleTextColor";
        private const string ArgTempUnit = "ArgTempUnit";

        /// <summary>
        /// Resolved on every access, and the cast throws if the registered ILanguageService is not
        /// a LanguageService.
        /// </summary>
        public LanguageService LanguageService => (LanguageService)Resolver.Resolve<ILanguageService>();

        /// <summary>
        /// Settings go into Arguments rather than fields so they are still there when the framework
        /// re-creates the fragment; call it before attaching the fragment.
        /// </summary>
        public static PurifierNerdChartFragment NewInstance(PurifierValueType valueType, PurifierValueGrouping timeGrouping,
                                                            string chartBackgroundColor, string chartSeperatorColor, string chartScaleTextColor, string temperatureUnit)
        {
            var fragment = new PurifierNerdChartFragment();
            var arguments = new Bundle();
            arguments.PutString(ArgValueType, valueType.ToString());
            arguments.PutString(ArgTimeGrouping, timeGrouping.ToString());

            arguments.PutString(ArgBackgroundColor, chartBackgroundColor);
            arguments.PutString(ArgSeperatorColor, chartSeperatorColor);
            arguments.PutString(ArgScaleTextColor, chartScaleTextColor);
            arguments.PutString(ArgTempUnit, temperatureUnit);

            fragment.Arguments = arguments;

            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = inflater.Inflate(Resource.Layout.fragment_purifier_chart, null);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // If a key is missing or holds an unknown name, TryParse leaves the enum at its
            // default value, so a default chart type and grouping are used.
            Enum.TryParse(Arguments?.GetString(ArgValueType), out _valueType);
            Enum.TryParse(Arguments?.GetString(ArgTimeGrouping), out _timeGrouping);

            _chartBackgroundColor = Arguments?.GetString(ArgBackgroundColor);
            _chartSeperatorColor = Arguments?.GetString(ArgSeperatorColor);
            _chartScaleTextColor = Arguments?.GetString(ArgScaleTextColor);
            _temperatureUnit = Arguments?.GetString(ArgTempUnit);

            // Must run after the arguments are read, since SetChartViewWidth inside it uses
            // _timeGrouping, and before SetLayoutVisibility, which needs the bound layouts.
            SetupUI(view);

            SetupUnit(_valueType);
            SetLayoutVisibility(_valueType);
        }

        /// <summary>
        /// Invisible keeps the chart laid out while hidden, while Gone removes the progress
        /// animation from the layout completely.
        /// </summary>
        public void SetIndoorDataLoadingProgress(bool isLoadingIndoorData)
        {
            if (isLoadingIndoorData)
            {
                _progress.Visibility = ViewStates.Visible;
                _layoutChart.Visibility = ViewStates.Invisible;
            }
            else
            {
                _progress.Visibility = ViewStates.Gone;
                _layoutChart.Visibility = ViewStates.Visible;
            }
        }

        public void UpdateChartData(List<Entry> entries, List<int> horizontalScales, bool isOutdoorData, bool hasVocFilter)
        {
            _hasVocFilter = hasVocFilter;

            // Ignore second outdoorData if already set
            var alreadyUpdatedBoth = (_valueType != PurifierValueType.Dual && _entries.Any()) || (_valueType == PurifierValueType.Dual && _entries.Any() && _entriesOutdoor.Any());
            // Example: for Dual, an indoor call builds the chart, the outdoor call rebuilds it
            // with both series, and any third call returns here. For other types the first
            // non-empty indoor list locks the data.
            if (alreadyUpdatedBoth)
                return;

            if (isOutdoorData)
                _entriesOutdoor = entries;
            else
                _entries = entries;

            if (_chart.Chart == null && isOutdoorData) // OutdoorData has to wait for main for the first time, otherwise skip the waint
                return;

            // Both stored lists are passed, so outdoor data that arrived first and waited above is
            // drawn when the indoor data comes. Index Count-1 shows the newest value, matching the
            // scroll to the right edge. An empty list gives -1, and ElementAtOrDefault then
            // returns null.
            SetupChart(_valueType, _entries, _entriesOutdoor, horizontalScales, hasVocFilter);
            UpdateCurrentValues(_entries.Count() - 1);
        }


        /// <summary>
        /// EmptyScrollSpace of one screen width matches the extra screen added in
        /// SetChartViewWidth, so the last point can reach the fixed bar. Each rebuilt chart gets
        /// its own PropertyChanged subscription.
        /// </summary>
        private void SetupChart(PurifierValueType valueType, List<Entry> entries, List<Entry> entriesOutdoor, List<int> horizontalScales, bool hasVocFilter)
        {
            var pointChart = CreateChart(valueType, entries, entriesOutdoor, horizontalScales, hasVocFilter);
            pointChart.EmptyScrollSpace = Util.GetDeviceWidth();
            _chart.Chart = pointChart;

            GetScrollableChart().PropertyChanged += _lineChart_PropertyChanged;
        }


        #region events
        private void _lineChart_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Runs its setup only once, because _currentPointIndex stays off -1 afterwards, so a
            // chart rebuilt for outdoor data neither scrolls again nor rebuilds the bar and scale.
            if (_currentPointIndex == -1)
            {
                _scrollView.FullScroll(FocusSearchDirection.Right);         // Scroll to right side after rendering

                var scrollableChart = GetScrollableChart();

                SetupChartFixedVerticalBar(scrollableChart);
                SetupChartScale(scrollableChart);

                // Selects the newest point, which sits under the bar after the scroll to the right
                // edge.
                _currentPointIndex = scrollableChart.PointsOne.ToList().Count - 1;
            }
        }

        /// <summary>
        /// Called through the listener registered in SetupUI; snaps the nearest point under the bar
        /// and shows its value.
        /// </summary>
        public void OnScrollStopped()
        {
            var scrollableChart = GetScrollableChart();
            if (scrollableChart == null)
                return;

            var points = scrollableChart.PointsOne;
            if (points == null)
                return;


            // Example: scroll view 1080 wide, chart 4000 wide, last point at X 3500, so the bar
            // sits 1080-500=580 on screen; with ScrollX 2000 it is at chart X 2580.
            var fixedBarXPos = _scrollView.Width - (int)(_chart.Width - points.Last().X) + _scrollView.ScrollX;       // The position of the bar will not change. So round the disatnce

            _currentPointIndex = FindNearestPointIndex(points, fixedBarXPos);               // Update _currentPointIndex

            // The sign sets the direction. With a point at 2550 and the bar at 2580 the result is
            // -30, and scrolling by -30 moves the content right until the point lies under the
            // bar.
            var distance = Math.Abs(fixedBarXPos - points[_currentPointIndex].X);
            if (points[_currentPointIndex].X < fixedBarXPos)
                distance *= -1;

            _scrollView.SmoothScrollBy((int)distance, 0);                                       // Scroll point to the fixed bar

            UpdateCurrentValues(_currentPointIndex, true);
        }

        /// <summary>
        /// Down arms vibration feedback, and Up asks the scroll view to start watching for the
        /// scroll to stop, which ends in OnScrollStopped.
        /// </summary>
        private void _scrollView_Touch(object sender, View.TouchEventArgs e)
        {
            if (e.Event.Action == MotionEventActions.Down)
                _shouldGiveVibrationFeedback = true;

            if (e.Event.Action == MotionEventActions.Up)
                _scrollView.StartScrollerTask();

            // Leaves the event unhandled so the scroll view still performs its own scrolling.
            e.Handled = false;
        }

        private void _scrollView_ScrollChange(object sender, View.ScrollChangeEventArgs e)
        {
            // Unless armed by a touch, scrolls give no vibration and no label updates.
            if (!_shouldGiveVibrationFeedback)
                return;

            var scrollableChart = GetScrollableChart();
            if (scrollableChart == null)
                return;

            var points = scrollableChart.PointsOne;
            if (points == null)
                return;

            // This is the position of the fixed vertical bar
            var fixedBarXPos = _scrollView.Width - (int)(_chart.Width - points.Last().X) + e.OldScrollX;
            var currentfixedBarXPos = _scrollView.Width - (int)(_chart.Width - points.Last().X) + e.ScrollX;

            var inBetweenIndicies = FindInBetweenPoints(points, currentfixedBarXPos, fixedBarXPos);

            if (inBetweenIndicies.Any())
            {
                // Each newly crossed point updates the labels and vibrates once.
                inBetweenIndicies
                            .Except(_lastVibrationPoints)
                            .ToList()
                            .ForEach(p => UpdateCurrentValues(p, true));

                _lastVibrationPoints = inBetweenIndicies;
            }
        }
        #endregion

        #region helper functions
        /// <summary>
        /// Values of -1 show "-", and other values are rounded to one decimal, so 12.46 shows 12.5.
        /// A null entry, for example from index -1, leaves the indoor label unchanged.
        /// </summary>
        private void UpdateCurrentValues(int valueIndex, bool shouldVibrate = false)
        {
            if (shouldVibrate) Util.Vibrate(Context, 5);

            var textView = _valueType == PurifierValueType.Dual ? _lblOverviewIndoorValue : _lblCurrentValue;
            if (textView != null)
            {
                var valueIndoor = _chart?.Chart?.Entries?.ToList().ElementAtOrDefault(valueIndex);
                if (valueIndoor != null)
                {
                    textView.Text = valueIndoor == null || valueIndoor.Value == -1 ?
                                     "-" :
                                     Math.Round((float)valueIndoor?.Value, 1).ToString();

                    // Tints the label only for the cases CreateChart draws as a dual line chart,
                    // using the entry's colour string.
                    if (_valueType == PurifierValueType.PM1 ||
                        _valueType == PurifierValueType.PM2_5 ||
                        _valueType == PurifierValueType.Dual ||
                        (_valueType == PurifierValueType.TVOC && _hasVocFilter))
                        textView.SetTextColor(Android.Graphics.Color.ParseColor(valueIndoor.Color.ToString()));

                    SetIndoorLegendColor(valueIndoor.Color.ToString());
                }
            }

            if (_valueType == PurifierValueType.Dual && _lblOverviewOutdoorValue != null)
            {
                // Null when the chart is not a LineChartDual or the index is out of range, which
                // shows "-". The outdoor label uses the entry's TextColor rather than Color.
                var value2 = ((_chart.Chart as LineChartDual)?.EntriesTwo)?.ToList().ElementAtOrDefault(valueIndex);
                if (value2 != null)
                {
                    _lblOverviewOutdoorValue.Text = value2 == null || value2.Value == -1 ?
                                                    "-" :
                                                    Math.Round((float)value2?.Value, 1).ToString();

                    _lblOverviewOutdoorValue.SetTextColor(Android.Graphics.Color.ParseColor(value2.TextColor.ToString()));
                }
                else
                    _lblOverviewOutdoorValue.Text = "-";
            }
        }

        private IScrollableChart GetScrollableChart()
        {
            return _chart.Chart as IScrollableChart;
        }

        /// <summary>
        /// Linear scan that needs at least one point. On a tie the strict comparison keeps the
        /// lower index.
        /// </summary>
        private int FindNearestPointIndex(SKPoint[] points, int currentX)
        {
            var minDistance = Math.Abs(points[0].X - currentX);
            var indexOfMin = 0;

            for (var i = 1; i < points.Length; i++)
            {
                var distance = Math.Abs(points[i].X - currentX);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    indexOfMin = i;
                }
            }

            return indexOfMin;
        }

        // This will find the in between points that the value of these points lies on the mid of fixed bar (min - 0.5 < value < max + 0.5).
        // The minimum point (max of the point) is included
        private List<int> FindInBetweenPoints(SKPoint[] points, int currentX, int oldX)
        {
            var result = new List<int>();
            // True when the bar's chart X decreased during this step.
            var scrollToRight = currentX < oldX;

            for (var i = 0; i < points.Length; i++)
            {
                // Because && binds tighter than ||, the second range is tested whatever the
                // direction. X is truncated to int, and the break returns only the lowest matching
                // index. Example: old 2580, current 2540, points at 2500, 2550 and 2600 give the
                // index of 2550.
                if (scrollToRight && (int)points[i].X >= currentX && (int)points[i].X <= oldX ||
                    (int)points[i].X <= currentX && (int)points[i].X >= oldX)
                {
                    result.Add(i);
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the on-screen bar formula without the scroll offset, since the bar is drawn over
        /// the scroll view. Its vertical span is taken from the rendered chart.
        /// </summary>
        private void SetupChartFixedVerticalBar(IScrollableChart scrollableChart)
        {
            var fixedVerticalBar = View.FindViewById<FixedVerticalBar>(Resource.Id.fixed_vertical_bar);
            fixedVerticalBar.VerticalBarX = _scrollView.Width - (int)(_chart.Width - scrollableChart.PointsOne.Last().X);
            fixedVerticalBar.VerticalBarStartY = (int)scrollableChart.VerticalBarStartY;
            fixedVerticalBar.VerticalBarEndY = (int)scrollableChart.VerticalBarEndY;
            fixedVerticalBar.StrokeWidth = 3;
            fixedVerticalBar.StrokeColor = SKColor.Parse(Util.GetColorInHexString(Context, Resource.Color.bar_stroke_color));
            fixedVerticalBar.Invalidate();
        }

        // Creates the scale of the chart. This is needed when the chart is scrollable as the scale will not be rendering on the right side
        private void SetupChartScale(IScrollableChart scrollableChart)
        {
            // Reuses the main chart's scales and separator Y positions so the scale lines up with
            // the scrolled chart.
            var scaleChart = View.FindViewById<ChartView>(Resource.Id.chart_scale_view);
            scaleChart.Chart = new ScaleChart
            {
                HorizontalScales = scrollableChart.HorizontalScales,
                HorizontalSeperatorsY = scrollableChart.HorizontalSeperatorsY,
                ScaleTextSize = 28,
                ScaleTextColor = SKColor.Parse(_chartScaleTextColor),
                BackgroundColor = SKColor.Parse(_chartBackgroundColor)
            };
        }

        private void SetIndoorLegendColor(string currentValueColor)
        {
            // Resources needs an attached fragment, so colour updates arriving while the fragment
            // is detached are skipped.
            if (Activity != null && IsAdded)
            {
                var background = _circleIndoorGuide.Background as GradientDrawable;
                var borderSize = (int)Resources?.GetDimension(Resource.Dimension.circle_indoor_layout_border_size);
                background.SetStroke(borderSize, Android.Graphics.Color.ParseColor(currentValueColor));
            }
        }

        private void SetLayoutVisibility(PurifierValueType valueType)
        {
            if (valueType == PurifierValueType.Dual)
            {
                _layoutOverview.Visibility = ViewStates.Gone;
                _layoutOverviewPM25.Visibility = _layoutMapGuide.Visibility = ViewStates.Visible;
                return;
            }

            _layoutOverview.Visibility = ViewStates.Visible;
            _layoutOverviewPM25.Visibility = _layoutMapGuide.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Every branch replaces PlaceholderKey. The default uses the PM unit, and Temp overrides
        /// it with the argument string.
        /// </summary>
        private void SetupUnit(PurifierValueType valueType)
        {
            var unit = StringKey.PlaceholderKey;
            switch (valueType)
            {
                case PurifierValueType.PM1:
                case PurifierValueType.PM2_5:
                    unit = StringKey.AirDimensionPMUnit;
                    break;

                case PurifierValueType.Humidity:
                    unit = StringKey.AirDimensionHumUnit;
                    break;

                case PurifierValueType.TVOC:
                    unit = StringKey.AirDimensionPPB;
                    break;

                case PurifierValueType.ECO2:
                    unit = StringKey.AirDimensionPpm;
                    break;

                default:
                    unit = StringKey.AirDimensionPMUnit;
                    break;
            }

            var currentUnit = "";
            if (valueType == PurifierValueType.Temp)
                currentUnit = _temperatureUnit;
            else
                currentUnit = LanguageService.GetResourceString(unit);

            View.FindViewById<TextView>(Resource.Id.lblChartCurrentValueUnit).Text = currentUnit;
        }

        private void SetupUI(View view)
        {
            // Indoor and outdoor labels in both overview layouts share the same localized titles.
            View.FindViewById<TextView>(Resource.Id.tvpm25Label).Text = View.FindViewById<TextView>(Resource.Id.txtIndoor).Text = LanguageService.GetResourceString(StringKey.IndoorTitle);
            View.FindViewById<TextView>(Resource.Id.tvoutdoorLabel).Text = View.FindViewById<TextView>(Resource.Id.txtOutdoor).Text = LanguageService.GetResourceString(StringKey.OutdoorTitle);
            View.FindViewById<TextView>(Resource.Id.tvpm25Unit).Text =
            View.FindViewById<TextView>(Resource.Id.tvoutdoorUnit).Text = LanguageService.GetResourceString(StringKey.AirDimensionPMUnit);

            _progress = view.FindViewById<Com.Airbnb.Lottie.LottieAnimationView>(Resource.Id.purifierProgress);
            _layoutChart = view.FindViewById(Resource.Id.layoutChart);
            _scrollView = view.FindViewById<CustomScrollView>(Resource.Id.chart_scroll_view);
            // Touch arms and releases scroll tracking, ScrollChange drives point-by-point
            // feedback, and the listener handles the final snap.
            _scrollView.Touch += _scrollView_Touch;
            _scrollView.ScrollChange += _scrollView_ScrollChange;
            _scrollView.SetOnScrollStoppedListener(this);

            _chart = view.FindViewById<ChartView>(Resource.Id.chart_view);
            // The width is fixed here, before any data arrives, from the time grouping.
            SetChartViewWidth(_chart);

            _circleIndoorGuide = view.FindViewById<View>(Resource.Id.circleIndoorLayout);
            _layoutOverview = view.FindViewById<View>(Resource.Id.layoutOverview);
            _layoutOverviewPM25 = view.FindViewById<View>(Resource.Id.layoutOverviewPM25);
            _layoutMapGuide = view.FindViewById<View>(Resource.Id.layoutMapGuide);
            _lblOverviewIndoorValue = view.FindViewById<TextView>(Resource.Id.lblOverviewIndoorValue);
            _lblOverviewOutdoorValue = view.FindViewById<TextView>(Resource.Id.lblOverviewOutdoorValue);
            _lblCurrentValue = view.FindViewById<TextView>(Resource.Id.lblChartCurrentValue);
        }

        /// <summary>
        /// Seven x-axis steps per screen width plus one empty screen. Example: Day with a 1080 px
        /// screen gives 1080/7*23+1080 ≈ 4628. Groupings outside the three cases give a count of 0,
        /// so the chart is one screen wide.
        /// </summary>
        private void SetChartViewWidth(ChartView chart)
        {
            var xAxisCount = 0;
            switch (_timeGrouping)
            {
                case PurifierValueGrouping.Day:
                    xAxisCount = 23;
                    break;

                case PurifierValueGrouping.Month:
                    xAxisCount = 31;
                    break;

                case PurifierValueGrouping.Year:
                    xAxisCount = 12;
                    break;
            }

            var deviceWidth = Util.GetDeviceWidth();
            var ratio = deviceWidth / 7d * xAxisCount;
            ratio += deviceWidth;               // Add empty scrolling
            chart.LayoutParameters.Width = (int)ratio;
        }
        #endregion

        #region Chart Types
        /// <summary>
        /// PM1, PM2_5, Dual, and TVOC with a VOC filter get the dual line chart, and all other
        /// types get the bar chart.
        /// </summary>
        private PointChart CreateChart(PurifierValueType valueType, List<Entry> entries, List<Entry> entriesOutdoor, List<int> horizontalScales, bool hasVocFilter)
        {
            if (valueType == PurifierValueType.PM1 ||
                valueType == PurifierValueType.Dual ||
                valueType == PurifierValueType.PM2_5)
                return CreateLineChartDual(entries, entriesOutdoor, horizontalScales);

            if (valueType == PurifierValueType.TVOC && hasVocFilter)
                return CreateLineChartDual(entries, entriesOutdoor, horizontalScales);

            return CreateScrollableBarChart(entries, horizontalScales);
        }

        private PointChart CreateScrollableBarChart(List<Entry> entries, List<int> horizontalScales)
        {
            // Clears the labels on the passed entries themselves, which are the stored _entries.
            entries.ForEach(e => { e.ValueLabel = ""; });

            return new BarChartScrollable()
            {
                Entries = entries,
                MinValue = 0,
                MaxValue = horizontalScales.First(),         // Use max instead of horizontal scales for bar chart
                HorizontalScales = horizontalScales.ToList(),              // Copy by value
                SeperatorColor = SKColor.Parse(_chartSeperatorColor),
                SeperatorWidth = 3,
                LabelTextSize = 32,
                CornerRadius = 20,
                ValueTextSize = 0,
                BarAreaAlpha = 0x00,
                BackgroundColor = SKColor.Parse(_chartBackgroundColor)
            };
        }

        private PointChart CreateLineChartDual(List<Entry> entries, List<Entry> entriesOutdoor, List<int> horizontalScales)
        {
            // Gets the same horizontalScales list, with no ToList copy unlike the bar chart. The
            // top scale gives the maximum and zero the minimum.
            return new LineChartDual()
            {
                Entries = entries,          // Indoor
                EntriesTwo = entriesOutdoor,          // Outdoor
                HorizontalScales = horizontalScales,
                MaxValue = horizontalScales.First(),
                MinValue = 0,
                LineMode = LineMode.Spline,
                PointMode = PointMode.Circle,
                LabelTextSize = 32,
                LineAreaAlpha = 0x00,
                PointAreaAlpha = 0x00,
                PointSize = 12,
                LineSize = 8,
                BackgroundColor = SKColor.Parse(_chartBackgroundColor),
                ValueTextSize = 28,
                SeperatorColor = SKColor.Parse(_chartSeperatorColor),
                SeperatorWidth = 3,
                PointStrokeWidth = 14,
                LabelMarginTop = 20,
            };
        }
        #endregion
    }
}
