/*
 * Shows a bottom sheet with a horizontally scrolling bar chart of cleaning history, a fixed
 * vertical marker over it, the selected month and value, and a list of cleaning sessions. The view
 * model drives it: each property change runs on the UI thread to toggle the loading spinner,
 * rebuild the chart, set the month label or fill the list. Scrolling the chart updates the value
 * under the marker, vibrates as bars pass and snaps to the nearest bar when scrolling stops. The
 * snapped index and the page scroll offset are saved as preferences so they can be restored when
 * the sheet is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Widget;
using Com.Airbnb.Lottie;
using Microcharts;
using Microcharts.Droid;
using MvvmMobile.Core.Mvvm.Api;
using SkiaSharp;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;
using AndroidX.Fragment.App;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using AndroidX.RecyclerView.Widget;
using WellbeingMobile.Droid.Code.Common.UI.Listeners;
using Microcharts.Shared;

namespace WellbeingMobile.Droid.Code.UI.ApplianceControl.RobotHistoryNerd
{
    public class RobotHistoryNerdBottomSheet : CustomBottomSheet, CustomScrollView.OnScrollStoppedListener
    {
        /// <summary>
        /// Preference key for the chart index last snapped under the marker; -1 means none, so the
        /// chart opens on the latest bar.
        /// </summary>
        public static String ChartCurrentValueIndexStateName = "RobotHistoryNerdBottomSheet_ChartScrollPositionStateName";
        /// <summary>
        /// Preference key for the outer page's vertical scroll offset, restored once after the
        /// session list is filled.
        /// </summary>
        public static String VerticalScrollPositionStateName = "RobotHistoryNerdBottomSheet_VerticalScrollPositionStateName";

        private IRobotDetailViewModel _robotDetailViewModel;
        private IRobotHistoryNerdViewModel ViewModel;
        private NestedScrollView _rootScrollView;
        private LottieAnimationView _progressChart;
        private View _layoutChart;
        private TextView _lblChartValue;
        private TextView _lblSelectedMonth;
        private ChartView _chart;
        private CustomScrollView _scrollView;
        private IColors _colors;
        /// <summary>
        /// Set by the first touch-down on the chart; until then scroll changes neither vibrate nor
        /// update values.
        /// </summary>
        private bool _shouldGiveVibrationFeedback;
        /// <summary>
        /// Index of the bar under the marker. It stays -1 until the chart is first positioned,
        /// which gates the one-time setup in _lineChart_PropertyChanged and the vertical scroll
        /// restore.
        /// </summary>
        private int _currentPointIndex = -1;
        private ILanguageService _languageService;

        /// <summary>
        /// Indexes that already triggered feedback on the last scroll step, so the same bar does
        /// not vibrate twice in a row.
        /// </summary>
        private List<int> _lastVibrationPoints = new List<int>();
        private RecyclerView _rclMaps;
        private RobotHistoryNerdMapListAdapter _adapter;
        private TextView _lblNoMap;

        public RobotHistoryNerdBottomSheet()
        {
        }

        /// <summary>
        /// The view model is resolved, loaded and activated before the sheet exists.
        /// robotDetailViewModel is kept until OnViewCreated passes it to Init.
        /// </summary>
        public RobotHistoryNerdBottomSheet NewInstance(IRobotDetailViewModel robotDetailViewModel)
        {
            var viewModel = Resolver.Resolve<IRobotHistoryNerdViewModel>();
            viewModel.OnLoaded();
            viewModel.OnActivated();

            var bottomSheet = new RobotHistoryNerdBottomSheet
            {
                ViewModel = viewModel,
                _robotDetailViewModel = robotDetailViewModel
            };

            // Removing before adding keeps a single subscription; OnDestroy detaches it again.
            viewModel.PropertyChanged -= bottomSheet.ViewModel_PropertyChanged;
            viewModel.PropertyChanged += bottomSheet.ViewModel_PropertyChanged;

            return bottomSheet;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            IsExpandedInitially = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.robot_history_nerd_bottom_sheet, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetupUI(view);
            // Init runs after SetupUI, so any property changes it raises find every view already
            // bound.
            this.ViewModel?.Init(_robotDetailViewModel);
        }

        private void SetupUI(View view)
        {
            _rootScrollView = View.FindViewById<NestedScrollView>(Resource.Id.id_root_scroll_view);

            _colors = Resolver.Resolve<IColors>();
            _languageService = Resolver.Resolve<ILanguageService>();

            var btnBack = view.FindViewById<ImageButton>(Resource.Id.btn_back);
            // Back resets both saved positions, so the next opening starts at the latest bar and
            // at the top of the page.
            btnBack.Click += (s, e) =>
            {
                Activity?.SavePreference(ChartCurrentValueIndexStateName, -1);
                Activity?.SavePreference(VerticalScrollPositionStateName, 0);
                this.ViewModel?.BackCommand?.Execute();
            };

            _progressChart = view.FindViewById<LottieAnimationView>(Resource.Id.id_json_animation_progress);
            _layoutChart = view.FindViewById<View>(Resource.Id.id_layout_chart);

            view.FindViewById<TextView>(Resource.Id.id_lbl_cleaning_lifetime_title).Text = _languageService.GetResourceString(StringKey.RvcCleaningLifetimeHeader);

            var robotHistoryNerdTitle = view.FindViewById<TextView>(Resource.Id.id_txt_unit_label);
            robotHistoryNerdTitle.Text = _languageService.GetResourceString(ViewModel?.SurfaceUnit);

            _lblNoMap = view.FindViewById<TextView>(Resource.Id.lbl_no_map);
            _lblNoMap.Text = _languageService.GetResourceString(StringKey.SurfaceDimensionNoMapsHeader);

            SetupRecyclerView(view);

            _lblChartValue = view.FindViewById<TextView>(Resource.Id.id_lbl_chart_value);

            _lblSelectedMonth = view.FindViewById<TextView>(Resource.Id.id_lbl_month);

            _scrollView = view.FindViewById<CustomScrollView>(Resource.Id.id_scrollView_chart);
            _scrollView.Touch += _scrollView_Touch;
            _scrollView.ScrollChange += _scrollView_ScrollChange;
            _scrollView.SetOnScrollStoppedListener(this);

            _chart = view.FindViewById<ChartView>(Resource.Id.id_chart);
        }

        private void SetupRecyclerView(View view)
        {
            _rclMaps = view.FindViewById<RecyclerView>(Resource.Id.recycler_view_maps);
            _rclMaps.Focusable = false;
            var layoutManager = new LinearLayoutManager(Activity);
            layoutManager.Orientation = RecyclerView.Vertical;
            _rclMaps.SetLayoutManager(layoutManager);
            _rclMaps.HasFixedSize = true;
            // Row taps go to ShowHistoryDetails, which ignores null areas.
            _adapter = new RobotHistoryNerdMapListAdapter(ShowHistoryDetails);
            _rclMaps?.SetAdapter(_adapter);
        }

        protected void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each change is marshalled to the UI thread, and it is dropped if the sheet has no
            // activity.
            Activity?.RunOnUiThread(() =>
            {
                switch (e.PropertyName)
                {
                    case nameof(ViewModel.LoadingGraphData):
                        // While loading, the chart layout is made Invisible rather than Gone, so
                        // it keeps its space.
                        if (ViewModel.LoadingGraphData)
                        {
                            _progressChart.Visibility = ViewStates.Visible;
                            _layoutChart.Visibility = ViewStates.Invisible;
                        }
                        else
                        {
                            _progressChart.Visibility = ViewStates.Gone;
                            _layoutChart.Visibility = ViewStates.Visible;
                        }
                        break;
                    case nameof(ViewModel.GraphEntries):
                        SetupChart(ViewModel.GraphEntries, ViewModel.HorizontalScale, ViewModel.MaxScale);
                        break;
                    case nameof(ViewModel.SelectedMonth):
                        SetDate(ViewModel.SelectedMonthName, ViewModel.SelectedYear);
                        break;
                    case nameof(ViewModel.CleaningSessions):
                        // The "no map" label is shown only when there are no sessions.
                        _lblNoMap.Visibility = ViewModel.CleaningSessions.Any() ? ViewStates.Gone : ViewStates.Visible;
                        _adapter.Update(ViewModel.CleaningSessions);
                        
                        var index = Activity.LoadPreference(VerticalScrollPositionStateName);
                        // The saved page offset is applied only if it is positive and the chart
                        // has already been positioned. It is cleared first so it applies once, and
                        // the scroll is posted 100 ms later on the main looper rather than run
                        // inside this callback.
                        if (index > 0 && _currentPointIndex >= 0)
                        {
                            Activity?.SavePreference(VerticalScrollPositionStateName, 0);
                            new Handler(Looper.MainLooper).PostDelayed(() => {
                                _rootScrollView?.SmoothScrollTo(0, index);
                            }, 100);
                        }
                        break;
                    default:
                        break;
                }
            });
        }

        public void SetDate(StringKey selectedMonthKey, int selectedYear)
        {
            var date = _languageService.GetResourceString(selectedMonthKey);
            // The year is appended only when it differs from the current one, giving "month" or
            // "month, year".
            if (selectedYear != DateTime.Now.Year)
            {
                date = $"{_languageService.GetResourceString(selectedMonthKey)}, {selectedYear}";
            }

            this._lblSelectedMonth.Text = date;
        }

        private void SetupChart(List<Entry> entries, List<int> scales, int maxScale)
        {
            var chart = CreateChart(entries, scales, maxScale);
            // One device width of empty scroll space matches the extra width SetChartViewWidth
            // adds to the view.
            chart.EmptyScrollSpace = Util.GetDeviceWidth();
            SetChartViewWidth(_chart, entries.Count());
            _chart.Chart = chart;

            // A handler is added on each rebuild. It acts only while _currentPointIndex is -1,
            // that is, until the first positioning succeeds.
            GetScrollableChart().PropertyChanged += _lineChart_PropertyChanged;
        }

        private void _lineChart_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Bar positions are only available once the chart reports changes, so the marker,
            // scale and first scroll are set here. If the points are still null, the index stays
            // -1 and the next change retries.
            if (_currentPointIndex == -1)
            {
                var scrollableChart = GetScrollableChart();

                SetupChartFixedVerticalBar(scrollableChart);
                SetupChartScale(scrollableChart);

                var valueIndex = Activity.LoadPreference(ChartCurrentValueIndexStateName);
                // A saved index is used only if it lies inside the current points. Otherwise,
                // including the -1 written by Back, the latest bar is selected.
                if (valueIndex >= 0 && valueIndex < scrollableChart.PointsOne?.Length)
                {
                    ScrollToIndex(valueIndex);
                }
                else
                {
                    ScrollToLatest();
                }

                // From here on, every vertical page scroll saves its Y offset.
                _rootScrollView?.SetOnScrollChangeListener(new ViewScrollListener(pos => Activity?.SavePreference(VerticalScrollPositionStateName, pos.Item2)));
            }
        }

        private BarChartScrollable CreateChart(List<Entry> entries,  List<int> horizontalScales, int maxScale)
        {
            // Empty value labels and a value text size of 0 keep per-bar values off the chart; the
            // selected value appears in _lblChartValue instead.
            entries.ForEach(e => e.ValueLabel = "");
            return new BarChartScrollable
            {
                Entries = entries,
                MinValue = 0,
                MaxValue = maxScale,
                HorizontalScales = horizontalScales.ToList(),

                SeperatorColor = SKColor.Parse(_colors.RobotHistoryDivider.ColorString),
                SeperatorWidth = 3,
                LabelTextSize = 32,
                CornerRadius = 20,
                ValueTextSize = 0,
                BarAreaAlpha = 0,
                BackgroundColor = SKColor.Parse(_colors.SmallPanelBackground.ColorString),
            };
        }

        private void SetChartViewWidth(ChartView chart, int entryCount)
        {
            var deviceWidth = Util.GetDeviceWidth();
            // Each entry gets a seventh of the device width, plus one device width of trailing
            // space. For example, 1050 px and 14 entries give 150 * 14 + 1050 = 3150 px.
            var chartWidth = (deviceWidth / 7d) * entryCount;
            // Add spacing to the end of the chart
            chartWidth += deviceWidth;
            chart.LayoutParameters.Width = (int)chartWidth;
            chart.RequestLayout();
        }

        private IScrollableChart GetScrollableChart()
        {
            return (_chart.Chart as IScrollableChart);
        }

        private void ScrollToIndex(int valueIndex)
        {
            var scrollableChart = GetScrollableChart();
            if (scrollableChart == null)
            {
                return;
            }

            var points = scrollableChart.PointsOne;
            if (points == null)
            {
                return;
            }

            _currentPointIndex = valueIndex;

            // This is the marker's X within the scroll view: where the last bar sits when fully
            // scrolled right. With view 1000, chart 2600 and last bar X 2000, it is 1000 - 600 =
            // 400, and scrolling to the bar's X minus 400 puts that bar under the marker.
            var currentX = _scrollView.Width - (int)(_chart.Width - scrollableChart.PointsOne.Last().X);
            _scrollView.ScrollTo((int)points[_currentPointIndex].X - currentX, 0);
            UpdateCurrentValues(_currentPointIndex);
        }

        private void ScrollToLatest()
        {
            var scrollableChart = GetScrollableChart();
            if (scrollableChart == null)
            {
                return;
            }

            var points = scrollableChart.PointsOne;
            if (points == null)
            {
                return;
            }

            // The latest bar is the last point, and scrolling fully right brings it under the
            // marker.
            _currentPointIndex = points.Count() - 1;
            _scrollView.FullScroll(FocusSearchDirection.Right);
            UpdateCurrentValues(_currentPointIndex);
        }

        public void OnScrollStopped()
        {
            var scrollableChart = GetScrollableChart();
            if (scrollableChart == null)
            {
                return;
            }

            var points = scrollableChart.PointsOne;
            if (points == null)
            {
                return;
            }

            // Adding ScrollX turns the marker offset into a chart X. With offset 400 and ScrollX
            // 1200, the marker is over chart X 1600.
            var currentX = _scrollView.Width - (int)(_chart.Width - scrollableChart.PointsOne.Last().X) + _scrollView.ScrollX;
            _currentPointIndex = FindNearestPointIndex(points, currentX);
            // This is the signed distance to the nearest bar. A bar at 1570 with the marker at
            // 1600 gives -30, which scrolls 30 px left so the bar lands under the marker.
            float xPoint = Math.Abs(currentX - points[_currentPointIndex].X);
            if (points[_currentPointIndex].X < currentX)
            {
                xPoint *= -1;
            }

            _scrollView.SmoothScrollBy((int)xPoint, 0);

            // Saving the snapped index lets a rebuilt sheet return to this bar.
            Activity?.SavePreference(ChartCurrentValueIndexStateName, _currentPointIndex);

            UpdateCurrentValues(_currentPointIndex, true);
        }

        /// <summary>
        /// Linear scan in which the lower index wins on equal distance; the array needs at least
        /// one point.
        /// </summary>
        private int FindNearestPointIndex(SKPoint[] points, int currentX)
        {
            float minDistance = Math.Abs(points[0].X - currentX);
            var index = 0;
            for (var i = 1; i < points.Length; i++)
            {
                float distance = Math.Abs(points[i].X - currentX);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    index = i;
                }
            }

            return index;
        }

        /// <summary>
        /// Returns at most one index: the first bar, in array order, whose X lies between the old
        /// and new marker positions, bounds included. The list is empty when the step crossed no
        /// bar.
        /// </summary>
        private List<int> FindInBetweenPoints(SKPoint[] points, int currentX, int oldX)
        {
            var inbetweenPoints = new List<int>();
            var isScrollingRight = currentX < oldX;
            for (var i = 0; i < points.Length; i++)
            {
                if (isScrollingRight)
                {
                    if ((int)points[i].X >= currentX && (int)points[i].X <= oldX)
                    {
                        inbetweenPoints.Add(i);
                        break;
                    }
                }
                else if ((int)points[i].X <= currentX && (int)points[i].X >= oldX)
                {
                    inbetweenPoints.Add(i);
                    break;
                }
            }

            return inbetweenPoints;
        }

        private void UpdateCurrentValues(int valueIndex, bool shouldVibrate = false)
        {
            if (shouldVibrate)
            {
                Util.Vibrate(Context, 5);
            }

            // An out-of-range index gives null, and nothing is updated.
            var xEntry = _chart?.Chart?.Entries?.ToList()?.ElementAtOrDefault(valueIndex);
            if (xEntry == null)
            {
                return;
            }

            // Only a CustomEntry carries a timestamp, and for it the view model is asked to set
            // the selected year and month.
            var customEntry = xEntry as RobotHistoryNerdViewModel.CustomEntry;
            if(customEntry != null)
            {
                ViewModel?.SetCurrentYearAndMonthCommand?.Execute(customEntry.Timestamp);
            }

            var yEntry = _chart?.Chart?.Entries?.ToList()?.ElementAtOrDefault(valueIndex);
            if (yEntry != null)
            {
                // A value of -1 shows "-". Other values are rounded to one decimal, so 12.34 shows
                // "12.3".
                _lblChartValue.Text = (yEntry?.Value == -1) ? "-" : Math.Round((double)yEntry?.Value, 1).ToString();
            }
        }

        private void SetupChartFixedVerticalBar(IScrollableChart scrollableChart)
        {
            FixedVerticalBar fixedVerticalBar = View.FindViewById<FixedVerticalBar>(Resource.Id.id_fixed_vertical_bar);
            // The marker is drawn at the same offset used to map scroll positions to bars, and its
            // vertical extent comes from the chart's computed values.
            var currentX = _scrollView.Width - (int)(_chart.Width - scrollableChart.PointsOne.Last().X);
            fixedVerticalBar.VerticalBarX = currentX;
            fixedVerticalBar.VerticalBarStartY = (int) scrollableChart.VerticalBarStartY;
            fixedVerticalBar.VerticalBarEndY = (int) scrollableChart.VerticalBarEndY;
            fixedVerticalBar.StrokeWidth = 3;
            fixedVerticalBar.StrokeColor = SKColor.Parse(Util.GetColorInHexString(Context, Resource.Color.blue_color_500));
            fixedVerticalBar.Invalidate();
        }

        private void SetupChartScale(IScrollableChart scrollableChart)
        {
            ChartView scaleChartView = View.FindViewById<ChartView>(Resource.Id.id_scale_chartView);
            scaleChartView.Chart = new Microcharts.Shared.Layouts.ScaleChart
            {
                HorizontalScales = scrollableChart.HorizontalScales,
                HorizontalSeperatorsY = scrollableChart.HorizontalSeperatorsY,
                ScaleTextSize = 28,
                ScaleTextColor = SKColor.Parse(_colors.BodyText.ColorString),
                BackgroundColor = SKColor.Parse(_colors.SmallPanelBackground.ColorString)
            };
        }

        private void _scrollView_Touch(object sender, View.TouchEventArgs e)
        {
            if (e.Event.Action == MotionEventActions.Down)
            {
                _shouldGiveVibrationFeedback = true;
            }

            // On finger lift the custom scroll view's scroller task starts; this sheet is
            // registered as its scroll-stopped listener.
            if (e.Event.Action == MotionEventActions.Up)
            {
                _scrollView.StartScrollerTask();
            }

            // Leaving the event unhandled lets the scroll view still scroll.
            e.Handled = false;
        }

        private void _scrollView_ScrollChange(object sender, View.ScrollChangeEventArgs e)
        {
            if(!_shouldGiveVibrationFeedback)
            {
                return;
            }

            var scrollableChart = GetScrollableChart();
            if (scrollableChart == null)
            {
                return;
            }

            var points = scrollableChart.PointsOne;
            if (points == null)
            {
                return;
            }

            // Both scroll positions become chart X values under the marker, so the bars crossed
            // between them can be found.
            var oldX = _scrollView.Width - (int)(_chart.Width - scrollableChart.PointsOne.Last().X) + e.OldScrollX;
            var currentX = _scrollView.Width - (int)(_chart.Width - scrollableChart.PointsOne.Last().X) + e.ScrollX;

            var newPoints = FindInBetweenPoints(points, currentX, oldX);
            if (newPoints.Any())
            {
                // Only bars not reported on the previous step vibrate and update. The remembered
                // list is replaced only when a bar was crossed.
                newPoints.Except(_lastVibrationPoints).ToList().ForEach(p => UpdateCurrentValues(p, true));
                _lastVibrationPoints = newPoints;
            }
        }

        private void ShowHistoryDetails(RobotCleanedArea cleanedArea)
        {
            if(cleanedArea == null)
            {
                return;
            }
            ViewModel?.ShowHistoryDetailsCommand?.Execute(cleanedArea);
        }
    }
}
