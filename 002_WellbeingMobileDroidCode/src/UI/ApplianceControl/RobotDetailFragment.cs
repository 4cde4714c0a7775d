/*
 * Drives the detail screen for one robot cleaner: a coloured header with name and status, mode and
 * clean cards, up to two animated remote-control buttons, a live-cleaning pager with timeline and
 * map tabs, and a history bottom sheet with charts, recent maps and lifetime totals. SetUpUI,
 * called from OnViewCreated, finds and wires the views. View-model property changes are routed to
 * targeted updates, and appliance changes are marshalled to the UI thread first. OnResume
 * subscribes to the appliance and calls InitAll, which fills every view once per created view, and
 * OnPause unsubscribes. Button widths measured in a pre-draw pass are shared by the animation
 * methods, and one animator field holds whichever width animation is running.
 */
using Android.Animation;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.CardView.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content.Resources;
using AndroidX.RecyclerView.Widget;
using Com.Airbnb.Lottie;
using Google.Android.Material.BottomSheet;
using Google.Android.Material.Tabs;
using Microcharts;
using Microcharts.Droid;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Mvvm.Api;
using MvvmMobile.Core.Navigation;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Analytics.Abstractions;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.Controls;
using WellbeingMobile.Droid.Code.Common.UI.Listeners;
using WellbeingMobile.Droid.Code.Common.UI.Navigation;
using WellbeingMobile.Droid.Code.UI.ApplianceControl.RobotHistoricalMaps;
using WellbeingMobile.Droid.Code.UI.ApplianceControl.RobotHistoryNerd;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Color = Android.Graphics.Color;

namespace WellbeingMobile.Droid.Code.UI.ApplianceControl
{
    /// <summary>
    /// Binds the robot detail view model to the fragment_robotdetail layout and forwards live-map
    /// and timeline work to the two child fragments held by the live-cleaning pager.
    /// </summary>
    public class RobotDetailFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IRobotDetailViewModel>
    {
        /// <summary>
        /// Length of each remote-button width animation, passed to ValueAnimator.SetDuration and so
        /// counted in milliseconds.
        /// </summary>
        private const int AnimationDuration = 500;
        /// <summary>
        /// Screen density in pixels per dp, taken once per instance and passed to DrawHistoricalMap
        /// so the drawn maps scale with the display.
        /// </summary>
        private readonly float pxPerDp = Android.App.Application.Context.Resources.DisplayMetrics.Density;
        /// <summary>
        /// Gap in pixels between two side-by-side remote buttons. It is subtracted in the width
        /// maths for the small button and the animations.
        /// </summary>
        private static readonly int RemoteButtonSpacing = Util.DpToPx(16);

        /// <summary>
        /// Full width of a lone remote button, read from the start button in the pre-draw pass. It
        /// stays 0 until then, and SetRemoteControlButtons does nothing while it is 0.
        /// </summary>
        private int _wideButtonWidth;
        /// <summary>
        /// Width of each button when two are shown, derived from _wideButtonWidth so that two small
        /// buttons plus the spacing fill the wide width.
        /// </summary>
        private int _smallButtonWidth;
        /// <summary>
        /// The width animation in flight, if any. Each new animation replaces it, and
        /// CancelButtonAnimations stops it before any relayout so two animations never resize the
        /// same buttons.
        /// </summary>
        private ValueAnimator _remoteButtonAnimator;

        /// <summary>
        /// Lets InitAll fill the views only once. It is reset in OnViewCreated so a recreated view
        /// is filled again, and reset on failure so the next call retries.
        /// </summary>
        private bool isDataShown;
        /// <summary>
        /// Set at the end of OnViewCreated. ViewModel_PropertyChanged ignores events until then
        /// because the view fields are still null.
        /// </summary>
        private bool isViewCreated;
        /// <summary>
        /// Prevents overlapping InitHistoricalMap runs. A HistoricalMap change that arrives during
        /// a load is dropped, not queued.
        /// </summary>
        private bool initHistoricalMapRunning;
        /// <summary>
        /// Robot colour set in InitAll. OnResume reuses it for the status bar after InitAll has
        /// run.
        /// </summary>
        private Color _mainBackgroundColor;

        //Header
        private View _layoutHeader;
        /// <summary>
        /// Root of the history bottom sheet. _bottomSheetBehavior is attached to this view in
        /// SetupHistoryUI.
        /// </summary>
        private View _layoutHistory;
        private Toolbar _toolbar;
        private TextView _lblTitle;
        private TextView _lblStatus;
        private TextView _lblBatteryLife;

        //Remote buttons
        private RoundedButton _btnStart;
        private RoundedButton _btnPause;
        private RoundedButton _btnResume;
        private RoundedButton _btnCancel;
        /// <summary>
        /// Kept from OnCreateOptionsMenu so SetMeatBallIcon can swap its icon when ShowCherry
        /// changes later.
        /// </summary>
        private IMenuItem _meatBallMenuItem;

        //Maps overview
        private CardView _cardMode;
        private CardView _cardZones;
        private TextView _lblMode;
        private TextView _lblZones;
        private TextView _txtMode;
        private TextView _txtZones;
        private ImageView _imgMode;
        private ImageView _imgZone;

        //Live Data
        private TextView _lblLiveArea;
        private TextView _lblLiveTime;
        private TextView _lblLiveStart;
        private WrapContentHeightViewPager _pagerLiveCleaning;
        private TabLayout _tabLiveCleaning;
        /// <summary>
        /// Controls the history sheet's expanded and collapsed states. The header and chevron
        /// clicks and HistoryBottomSheetCallback all read or set it.
        /// </summary>
        private BottomSheetBehavior _bottomSheetBehavior;
        private ImageView _imgHistoryChevronDown;

        //Charts
        private ChartView _chartSumAreaDaily;
        private ChartView _chartSumAreaMonthly;
        private ChartView _chartNumCleaningSessions;
        private LottieAnimationView _progressSumAreaDaily;
        private LottieAnimationView _progressSumAreaMonthly;
        private LottieAnimationView _progressNumCleaningSessions;

        //Last clean map
        private LottieAnimationView _progressMaps;
        private View _layoutNoHistoryMaps;
        private RecyclerView _rclHistoricalMaps;
        /// <summary>
        /// Feeds the horizontal list of recent cleaning maps. It draws through DrawMap and reports
        /// taps to ShowHistoryDetails.
        /// </summary>
        private RobotHistoricalMapsAdapter _historicalMapsAdapter;

        //Lifetime totals
        private TextView _lblAreaLifeTime;
        private TextView _lblTimeLifeTime;
        private Button _learnMoreBtn;

        /// <summary>
        /// Inflates with a null root, so the container is not used to resolve the root view's
        /// layout parameters. The base call still runs first.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.fragment_robotdetail, null);
        }

        /// <summary>
        /// Clears isDataShown so InitAll fills this new view. isViewCreated is set only after
        /// SetUpUI has assigned every field.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            isDataShown = false;
            HasOptionsMenu = true;
            SetUpUI();
            isViewCreated = true;
        }

        /// <summary>
        /// Stores the appInfo item before styling it, because SetMeatBallIcon needs the item again
        /// each time ShowCherry changes.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.toolbar_menu, menu);
            _meatBallMenuItem = menu.FindItem(Resource.Id.appInfo);
            SetMeatBallIcon();
            base.OnCreateOptionsMenu(menu, inflater);
        }

        /// <summary>
        /// Does nothing until both the menu item and the view model exist. The cherry drawable is
        /// shown untinted, while the burger icon gets the icon_color tint.
        /// </summary>
        private void SetMeatBallIcon()
        {
            if(_meatBallMenuItem != null && ViewModel != null)
            {
                if(ViewModel.ShowCherry)
                {
                    _meatBallMenuItem.SetIcon(ResourcesCompat.GetDrawable(Resources, Resource.Drawable.cherry, Context.Theme));
                }
                else
                {
                    _meatBallMenuItem.SetIcon(ResourcesCompat.GetDrawable(Resources, Resource.Drawable.icon_burger, Context.Theme));
                    Color toolbarIconColor = Util.GetColor(Context, Resource.Color.icon_color);
                    _meatBallMenuItem.Icon.SetColorFilterSafe(toolbarIconColor);
                }
            }
        }

        /// <summary>
        /// The appInfo item runs ShowApplianceInfoCommand and consumes the event. Any other item
        /// goes to the base handler.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.appInfo)
            {
                ViewModel.ShowApplianceInfoCommand.Execute();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Handles view-model changes by property name, each updating only its own views. It is
        /// async void, so awaited work finishes after the event returns. When the Appliance itself
        /// changes, the fragment re-subscribes to it and re-runs InitAll and the map tab's InitAll.
        /// </summary>
        protected override async void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (isViewCreated && ViewModel != null)
            {
                if(e.PropertyName == nameof(ViewModel.Appliance))
                {
                    var appliance = ViewModel?.Appliance;
                    if (appliance != null)
                    {
                        // Removing before adding keeps exactly one subscription, even when both
                        // OnResume and this branch attach to the same appliance.
                        appliance.PropertyChanged -= Appliance_PropertyChanged;
                        appliance.PropertyChanged += Appliance_PropertyChanged;
                        await InitAll();
                        RobotDetailLiveCleaningMapFragment mapFragment = GetRobotDetailLiveCleaningMapFragment();
                        // The map fragment is null while the pager has not created that page, and
                        // the call is then skipped.
                        mapFragment?.InitAll();
                    }
                }
                else if (e.PropertyName == nameof(ViewModel.VisibleButtons))
                {
                    await SetRemoteControlButtons();
                    return;
                }
                else if (e.PropertyName == nameof(ViewModel.DisabledButtons))
                {
                    SetDisabledButtons();
                    return;
                }
                else if (e.PropertyName == nameof(ViewModel.StatusText))
                {
                    _lblStatus.Text = ViewModel.StatusText;
                    return;
                }
                else if (e.PropertyName == nameof(ViewModel.StatusDescription))
                {
                    _lblBatteryLife.Text = ViewModel.StatusDescription;
                    return;
                }
                else if (e.PropertyName == nameof(ViewModel.ModeText))
                {
                    _txtMode.Text = ViewModel.ModeText;
                    return;
                }
                else if (e.PropertyName == nameof(ViewModel.ModeIcon))
                {
                    SetModeIcon();
                    return;
                }
                else if (e.PropertyName == nameof(ViewModel.CleanText))
                {
                    _txtZones.Text = ViewModel.CleanText;
                    return;
                }
                else if (e.PropertyName == nameof(ViewModel.CleanIcon))
                {
                    SetCleanIcon();
                    return;
                }
                else if (e.PropertyName == nameof(ViewModel.SumAreaCleanedDaily))
                {
                    // Each chart update builds a new BarChart with the fixed styling from
                    // CreateBarChart, rather than changing the entries of the existing chart.
                    _chartSumAreaDaily.Chart = CreateBarChart(ViewModel.SumAreaCleanedDaily);
                }
                else if (e.PropertyName == nameof(ViewModel.SumAreaCleanedMonthly))
                {
                    _chartSumAreaMonthly.Chart = CreateBarChart(ViewModel.SumAreaCleanedMonthly);
                }
                else if (e.PropertyName == nameof(ViewModel.NumCleaningSessionsMonthly))
                {
                    _chartNumCleaningSessions.Chart = CreateBarChart(ViewModel.NumCleaningSessionsMonthly);
                }
                else if (e.PropertyName == nameof(ViewModel.SumAreaCleanedTotal))
                {
                    // Lifetime totals are formatted by the footer helpers, so area and time follow
                    // the same text rules as the initial zero values.
                    UpdateFooterArea();
                }
                else if (e.PropertyName == nameof(ViewModel.SumDurationCleanedTotal))
                {
                    UpdateFooterTime();
                }
                else if (e.PropertyName == nameof(ViewModel.LoadingSumAreaCleanedDaily))
                {
                    // Each loading flag toggles its own Lottie spinner between Visible and Gone,
                    // so the three charts show progress independently.
                    _progressSumAreaDaily.Visibility = ViewModel.LoadingSumAreaCleanedDaily ? ViewStates.Visible : ViewStates.Gone;
                }
                else if (e.PropertyName == nameof(ViewModel.LoadingSumAreaCleanedMonthly))
                {
                    _progressSumAreaMonthly.Visibility = ViewModel.LoadingSumAreaCleanedMonthly ? ViewStates.Visible : ViewStates.Gone;
                }
                else if (e.PropertyName == nameof(ViewModel.LoadingNumCleaningSessionsMonthly))
                {
                    _progressNumCleaningSessions.Visibility = ViewModel.LoadingNumCleaningSessionsMonthly ? ViewStates.Visible : ViewStates.Gone;
                }
                else if (e.PropertyName == nameof(ViewModel.LiveCleaningSessionStartTime))
                {
                    _lblLiveStart.Text = ViewModel.LiveCleaningSessionStartTime;
                }
                else if (e.PropertyName == nameof(ViewModel.LiveCleaningSessionDuration))
                {
                    _lblLiveTime.Text = ViewModel.LiveCleaningSessionDuration;
                }
                else if (e.PropertyName == nameof(ViewModel.LiveCleaningSessionAreaCovered))
                {
                    _lblLiveArea.Text = ViewModel.LiveCleaningSessionAreaCovered;
                }
                else if (e.PropertyName == nameof(ViewModel.IsCleanOptionsEnabled))
                {
                    // The clean and mode option flags only recolour their cards. Whether the clean
                    // card reacts to taps is checked in its click handler.
                    UpdateZoneRemote();
                }
                else if (e.PropertyName == nameof(ViewModel.IsModeOptionsEnabled))
                {
                    UpdateModeRemote();
                }
                else if (e.PropertyName == nameof(ViewModel.VisibleLiveMapView))
                {
                    RobotDetailLiveCleaningMapFragment mapFragment = GetRobotDetailLiveCleaningMapFragment();
                    // Passed to the map tab fragment. The call is skipped if that page does not
                    // exist yet.
                    mapFragment?.ShowLiveMapView();
                }
                else if (e.PropertyName == nameof(ViewModel.Timeline))
                {
                    UpdateTimeline();
                }
                else if (e.PropertyName == nameof(ViewModel.ShowCherry))
                {
                    // The menu may not be created yet. SetMeatBallIcon then does nothing, and
                    // OnCreateOptionsMenu applies the icon later.
                    SetMeatBallIcon();
                }
            }
        }

        /// <summary>
        /// Maps the view model's mode icon type to a drawable. Any type not listed leaves the
        /// current image unchanged.
        /// </summary>
        private void SetModeIcon()
        {
            switch (ViewModel.ModeIcon)
            {
                case RobotModeIconTypes.Mode1Icon:
                    _imgMode.SetImageResource(Resource.Drawable.mode1_icon);
                    break;
                case RobotModeIconTypes.Mode2Icon:
                    _imgMode.SetImageResource(Resource.Drawable.mode2_icon);
                    break;
                case RobotModeIconTypes.Mode3Icon:
                    _imgMode.SetImageResource(Resource.Drawable.mode3_icon);
                    break;
                case RobotModeIconTypes.Mode4Icon:
                    _imgMode.SetImageResource(Resource.Drawable.mode4_icon);
                    break;
                case RobotModeIconTypes.ModeTimerIcon:
                    _imgMode.SetImageResource(Resource.Drawable.ModeTimerIcon);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only the two premium zone icon types have drawables here. Any other value keeps whatever
        /// image the zone card already shows.
        /// </summary>
        private void SetCleanIcon()
        {
            switch (ViewModel.CleanIcon)
            {
                case RobotCleanIconTypes.Zone1PremiumIcon:
                    {
                        _imgZone.SetImageResource(Resource.Drawable.zone1_premium_icon);
                        break;
                    }
                case RobotCleanIconTypes.Zone2ClosedPremiumIcon:
                    {
                        _imgZone.SetImageResource(Resource.Drawable.zone2_premium_icon);
                        break;
                    }
            }
        }

        /// <summary>
        /// Enabled mode options give a black icon and value with the inactive title colour.
        /// Disabled options turn all three slate_steel. SetCardsAvailability also recolours these
        /// views, and whichever runs last wins.
        /// </summary>
        private void UpdateModeRemote()
        {
            _imgMode.SetColorFilter(Util.GetColor(Activity, ViewModel.IsModeOptionsEnabled ? Resource.Color.black : Resource.Color.slate_steel), PorterDuff.Mode.SrcAtop);
            _lblMode.SetTextColor(Util.GetColor(Activity, ViewModel.IsModeOptionsEnabled ? Resource.Color.inactive : Resource.Color.slate_steel));
            _txtMode.SetTextColor(Util.GetColor(Activity, ViewModel.IsModeOptionsEnabled ? Resource.Color.black : Resource.Color.slate_steel));
        }

        /// <summary>
        /// Same colouring as UpdateModeRemote, applied to the zones card and driven by
        /// IsCleanOptionsEnabled.
        /// </summary>
        private void UpdateZoneRemote()
        {
            _imgZone.SetColorFilter(Util.GetColor(Activity, ViewModel.IsCleanOptionsEnabled ? Resource.Color.black : Resource.Color.slate_steel), PorterDuff.Mode.SrcAtop);
            _lblZones.SetTextColor(Util.GetColor(Activity, ViewModel.IsCleanOptionsEnabled ? Resource.Color.inactive : Resource.Color.slate_steel));
            _txtZones.SetTextColor(Util.GetColor(Activity, ViewModel.IsCleanOptionsEnabled ? Resource.Color.black : Resource.Color.slate_steel));
        }

        /// <summary>
        /// NotValid and the default both set all four buttons. NoCancel only turns Cancel
        /// off and leaves the others as they were.
        /// </summary>
        private void SetDisabledButtons()
        {
            // Skips the update when any button has not been found yet, because each case writes
            // directly to the buttons.
            if(_btnStart != null && _btnPause != null && _btnResume != null && _btnCancel != null)
            {
                switch (ViewModel.DisabledButtons)
                {
                    case RobotDetailButtonTypes.NotValid:
                        _btnStart.Enabled = _btnResume.Enabled = _btnPause.Enabled= _btnCancel.Enabled = false;
                        break;

                    case RobotDetailButtonTypes.NoCancel:
                        _btnCancel.Enabled = false;
                        break;

                    default:
                        _btnStart.Enabled = _btnResume.Enabled = _btnPause.Enabled = _btnCancel.Enabled = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Works out which buttons should be shown and animates from the current set to that set.
        /// It acts only once all four buttons exist and the wide width has been measured. Desired
        /// buttons are collected in the order Cancel, Start, Resume, Pause, which fixes left and
        /// right. For example, VisibleButtons Cancel|Resume gives [Cancel, Resume], which is passed
        /// to ShowTwoButtons. A result of zero or more than two buttons leaves the layout as it is.
        /// </summary>
        private async System.Threading.Tasks.Task SetRemoteControlButtons()
        {
            // The awaited delay means the button layout runs a short moment after the call rather
            // than inside the property-change or InitAll call itself.
            await System.Threading.Tasks.Task.Delay(10);
            if(_btnStart != null && _btnPause != null && _btnResume != null && _btnCancel != null && _wideButtonWidth > 0)
            {
                var visibleButtons = ViewModel.VisibleButtons;
                var finalButtonsToShow = new List<RoundedButton>();
                // Snapshot of the buttons currently on screen, taken before any change, so the
                // animations know what to shrink away.
                var visButtons = GetVisibleButtons();

                if (visibleButtons.HasFlag(RobotDetailButtonTypes.Cancel))
                    finalButtonsToShow.Add(_btnCancel);
                if (visibleButtons.HasFlag(RobotDetailButtonTypes.Start))
                    finalButtonsToShow.Add(_btnStart);
                if (visibleButtons.HasFlag(RobotDetailButtonTypes.Resume))
                    finalButtonsToShow.Add(_btnResume);
                if (visibleButtons.HasFlag(RobotDetailButtonTypes.Pause))
                    finalButtonsToShow.Add(_btnPause);

                if (finalButtonsToShow.Count > 0 && finalButtonsToShow.Count <= 2)
                {
                    if (finalButtonsToShow.Count == 1)
                    {
                        // With fewer than two buttons on screen there is nothing to cross-fade, so
                        // the switch is instant. For example, only Pause visible and Start wanted
                        // gives ShowOneButton(Pause, null, Start). With two or more, the first two
                        // on screen are animated out.
                        if (visButtons.Count < 2)
                            ShowOneButton(visButtons.FirstOrDefault(), null, finalButtonsToShow.First());
                        else
                            ShowOneButton(visButtons[0], visButtons[1], finalButtonsToShow.First());
                    }
                    else
                    {
                        ShowTwoButtons(finalButtonsToShow[0], finalButtonsToShow[1], visButtons.ToArray());
                    }
                }
            }
        }

        /// <summary>
        /// Lists the buttons that are currently visible, in the fixed order Cancel, Start, Pause,
        /// Resume. Callers index into this order.
        /// </summary>
        private List<RoundedButton> GetVisibleButtons()
        {
            var visibleButtons = new List<RoundedButton>();
            if (_btnCancel.Visibility == ViewStates.Visible)
                visibleButtons.Add(_btnCancel);
            if (_btnStart.Visibility == ViewStates.Visible)
                visibleButtons.Add(_btnStart);
            if (_btnPause.Visibility == ViewStates.Visible)
                visibleButtons.Add(_btnPause);
            if (_btnResume.Visibility == ViewStates.Visible)
                visibleButtons.Add(_btnResume);

            return visibleButtons;
        }

        /// <summary>
        /// Moves to a single wide button. When two buttons are on screen, the animator grows
        /// showButton from the small to the wide width while leftButtonToHide shrinks by the same
        /// amount. For example, with wide 600, small 284 and spacing 32: at the start, showButton
        /// is 284 and the left button is 600-284-32=284, and the left button goes Gone once the
        /// closing width drops below 32. Otherwise the swap happens at once.
        /// </summary>
        private void ShowOneButton(RoundedButton leftButtonToHide, RoundedButton rightButtonToHide, RoundedButton showButton)
        {
            // Every button involved stops its spinner, so a spinner started by a click ends when
            // the layout it triggered arrives.
            leftButtonToHide?.HideSpinner();
            rightButtonToHide?.HideSpinner();
            showButton?.HideSpinner();

            CancelButtonAnimations();

            if(leftButtonToHide != null && rightButtonToHide != null)
            {
                _remoteButtonAnimator = ValueAnimator.OfInt(_smallButtonWidth, _wideButtonWidth);
                _remoteButtonAnimator.SetDuration(AnimationDuration);
                _remoteButtonAnimator.AddListener(new AnimatorListener(animationEndListener: () =>
                {
                    // At the end the left button's text is restored and every button is hidden,
                    // then showButton alone is made visible at full width. This holds even when
                    // showButton was one of the buttons animated out.
                    leftButtonToHide.ShowText();
                    HideAllButtons();
                    showButton.Visibility = ViewStates.Visible;
                    showButton.SetLayoutWidth(_wideButtonWidth);
                },
                animationStartListener: () =>
                {
                    // The animation starts from a two-button layout: the right button is removed
                    // at once, showButton takes its small slot, and the left button loses its text
                    // while it narrows.
                    rightButtonToHide.Visibility = ViewStates.Gone;
                    showButton.SetLayoutWidth(_smallButtonWidth);
                    showButton.Visibility = ViewStates.Visible;
                    leftButtonToHide.SetLayoutWidth(_smallButtonWidth);
                    leftButtonToHide.HideText();
                }));
                _remoteButtonAnimator.Update += (sender, e) =>
                {
                    var currentOpenWidth = (int)e.Animation.AnimatedValue;
                    var currentClosingWidth = _wideButtonWidth - currentOpenWidth;
                    showButton.SetLayoutWidth(currentOpenWidth);
                    // The spacing is subtracted so the two widths together plus the gap stay at
                    // the wide width for the whole animation.
                    leftButtonToHide.SetLayoutWidth(currentClosingWidth - RemoteButtonSpacing);
                    // Once the remaining width is below the spacing, the subtracted width would be
                    // negative, so the button is hidden instead.
                    if(currentClosingWidth < RemoteButtonSpacing)
                    {
                        leftButtonToHide.Visibility = ViewStates.Gone;
                    }
                };
                _remoteButtonAnimator.Start();
            }
            else 
            {
                // Non-animated path. Whichever buttons were given are hidden and showButton is
                // shown directly at the wide width.
                if(leftButtonToHide != null)
                {
                    leftButtonToHide.Visibility = ViewStates.Gone;
                }

                if(rightButtonToHide != null)
                {
                    rightButtonToHide.Visibility = ViewStates.Gone;
                }
                
                showButton.Visibility = ViewStates.Visible;
                showButton.SetLayoutWidth(_wideButtonWidth);
            }
            
        }

        /// <summary>
        /// Moves to two small buttons. hideButtonParams is the current on-screen set. With none on
        /// screen, both are simply shown. With two or more, they are all hidden at once and the
        /// pair is shown. With exactly one, it is animated from wide to small while leftButton
        /// grows in beside it, and at the end it is swapped for rightButton.
        /// </summary>
        private void ShowTwoButtons(RoundedButton leftButton, RoundedButton rightButton, params RoundedButton[] hideButtonParams)
        {
            leftButton?.HideSpinner();
            rightButton?.HideSpinner();
            CancelButtonAnimations();

            // Copied to a list so the count decides between the instant and the animated path.
            var hideButtons = hideButtonParams.ToList();
            if(hideButtons.Count == 0)
            {
                leftButton.Visibility = ViewStates.Visible;
                rightButton.Visibility = ViewStates.Visible;
                leftButton.SetLayoutWidth(_smallButtonWidth);
                rightButton.SetLayoutWidth(_smallButtonWidth);
            }
            else if(hideButtons.Count >= 2)
            {
                foreach(var button in hideButtons)
                {
                    button?.HideSpinner();
                    // Hiding comes before showing the pair, so a button that is both on screen and
                    // in the new pair ends up visible.
                    button.Visibility = ViewStates.Gone;
                }

                leftButton.Visibility = ViewStates.Visible;
                rightButton.Visibility = ViewStates.Visible;
                leftButton.SetLayoutWidth(_smallButtonWidth);
                rightButton.SetLayoutWidth(_smallButtonWidth);
            }
            else 
            {
                var hideButton = hideButtons.First();
                hideButton?.HideSpinner();
                // Runs from wide down to small. The width given up, wide minus the current value,
                // is the space leftButton grows into.
                _remoteButtonAnimator = ValueAnimator.OfInt(_wideButtonWidth, _smallButtonWidth);
                _remoteButtonAnimator.SetDuration(AnimationDuration);
                _remoteButtonAnimator.AddListener(new AnimatorListener(animationEndListener: () =>
                    {
                        // At the end both target buttons sit at the small width, the left text is
                        // back, and the old button is removed, so rightButton takes over its slot.
                        rightButton.Visibility = ViewStates.Visible;
                        rightButton.SetLayoutWidth(_smallButtonWidth);
                        leftButton.SetLayoutWidth(_smallButtonWidth);
                        leftButton.ShowText();
                        hideButton.Visibility = ViewStates.Gone;
                    },
                    animationStartListener: () =>
                    {
                        // The old button is fixed at the wide width, and both targets are hidden
                        // with leftButton at width 0 and no text, so leftButton can grow from
                        // nothing.
                        hideButton.SetLayoutWidth(_wideButtonWidth);
                        rightButton.Visibility = ViewStates.Gone;
                        leftButton.Visibility = ViewStates.Gone;
                        leftButton.SetLayoutWidth(0);
                        leftButton.HideText();
                    }
                ));
                _remoteButtonAnimator.Update += (sender, e) =>
                {
                    var currentOpenWidth = (int)e.Animation.AnimatedValue;
                    var currentClosingWidth = _wideButtonWidth - currentOpenWidth;
                    hideButton.SetLayoutWidth(currentOpenWidth);
                    // leftButton appears only once the freed width exceeds the spacing, which
                    // keeps its width positive. For example, wide 600 down to small 284 ends at
                    // 316-32=284.
                    if(currentClosingWidth > RemoteButtonSpacing)
                    {
                        leftButton.Visibility = ViewStates.Visible;
                        leftButton.SetLayoutWidth(currentClosingWidth- RemoteButtonSpacing);
                    }               
                };
                _remoteButtonAnimator.Start();            
            }
        }

        /// <summary>
        /// Stops any running width animation and restores the text on all four buttons, because the
        /// animation paths hide labels while buttons are narrow. It assumes the buttons have been
        /// found.
        /// </summary>
        private void CancelButtonAnimations()
        {
            if(_remoteButtonAnimator?.IsRunning ?? false)
            {
                _remoteButtonAnimator.Cancel();
            }
            _btnStart.ShowText();
            _btnPause.ShowText();
            _btnResume.ShowText();
            _btnCancel.ShowText();
        }

        /// <summary>
        /// Appliance events are marshalled onto the UI thread through the activity behind the app
        /// navigation before any view is touched. Each property maps to one view update.
        /// </summary>
        private void Appliance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var nav = Resolver.Resolve<INavigation>() as MvvmMobile.Droid.Navigation.AppNavigation;
            var activity = nav.GetContext() as AppCompatActivity;
            activity.RunOnUiThread(async () =>
            {
                if(e.PropertyName == nameof(ViewModel.Appliance.ApplianceName))
                {
                    _lblTitle.Text = ViewModel?.Appliance?.ApplianceName;
                }
                else if(e.PropertyName == nameof(ViewModel.Appliance.State))
                {
                    // A state change re-evaluates whether the mode card can be used, because
                    // running robots get a disabled, greyed card.
                    SetCardsAvailability();
                }
                else if (e.PropertyName == nameof(ViewModel.Appliance.HistoricalMap))
                {
                    // A new historical map reloads the list of recent maps. InitHistoricalMap
                    // drops the call if a load is already running.
                    await InitHistoricalMap();
                }
                else if(e.PropertyName == nameof(ViewModel.Appliance.LiveMap))
                {
                    RobotDetailLiveCleaningMapFragment mapFragment = GetRobotDetailLiveCleaningMapFragment();
                    // Forwarded to the map tab fragment. The call is skipped when that page has
                    // not been created.
                    mapFragment?.SetLiveMap(true);
                }
                else if (e.PropertyName == nameof(ViewModel.Appliance.Errors))
                {
                    // The timeline tab refreshes when the appliance's errors change, as it does
                    // for Timeline changes on the view model.
                    UpdateTimeline();
                }
            });
        }

        /// <summary>
        /// When there is no appliance yet, nothing is filled here. The Appliance branch of
        /// ViewModel_PropertyChanged does the same work once it is set. The status bar colour is
        /// applied after InitAll because InitAll sets _mainBackgroundColor.
        /// </summary>
        public override async void OnResume()
        {
            base.OnResume();

            (ParentActivity as BottomNavigationActivity)?.HideBottomNavMenu();
            if (ViewModel != null && ViewModel.Appliance != null)
            {
                ViewModel.Appliance.PropertyChanged -= Appliance_PropertyChanged;
                ViewModel.Appliance.PropertyChanged += Appliance_PropertyChanged;
                await InitAll();

                Util.SetStatusBarColor(Activity, _mainBackgroundColor);

                RobotDetailLiveCleaningMapFragment mapFragment = GetRobotDetailLiveCleaningMapFragment();
                mapFragment?.InitAll();

                // Restores the live-cleaning tab saved on the appliance by the TabSelected
                // handler.
                TrySelectLastSelectedLiveCleaningTab();
            }
        }

        /// <summary>
        /// Unsubscribes so appliance updates are not applied while the fragment is paused. OnResume
        /// subscribes again.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            if (ViewModel != null && ViewModel.Appliance != null)
            {
                ViewModel.Appliance.PropertyChanged -= Appliance_PropertyChanged;
            }
        }

        /// <summary>
        /// Finds and wires all views in a fixed order: header, option cards, remote buttons with
        /// width measurement, then the live and history sections. It runs before isViewCreated is
        /// set, so no property events reach half-built fields.
        /// </summary>
        private void SetUpUI()
        {
            //Header
            _layoutHeader = View.FindViewById(Resource.Id.layoutHeader);

            _toolbar = View.FindViewById<Toolbar>(Resource.Id.toolbar);
            _toolbar.SetTitleTextColor((int)Color.White);
            _lblTitle = View.FindViewById<TextView>(Resource.Id.lblTitle);

            //History
            View.FindViewById<TextView>(Resource.Id.lblHistoryTitle).Text = LanguageService.GetResourceString(StringKey.RemoteHistoryTitle);

            //Maps overview
            _lblMode = View.FindViewById<TextView>(Resource.Id.lblModeTitle);
            _lblMode.Text = LanguageService.GetResourceString(StringKey.RemoteModeTitle);
            _lblZones = View.FindViewById<TextView>(Resource.Id.lblZonesTitle);
            _lblZones.Text = LanguageService.GetResourceString(StringKey.RemoteCleanTitle);
            _cardMode = View.FindViewById<CardView>(Resource.Id.cardMode);
            _cardZones = View.FindViewById<CardView>(Resource.Id.cardZones);
            _txtMode = View.FindViewById<TextView>(Resource.Id.txtMode);
            _txtZones = View.FindViewById<TextView>(Resource.Id.txtZones);
            _imgMode = View.FindViewById<ImageView>(Resource.Id.imgMode);
            _imgZone = View.FindViewById<ImageView>(Resource.Id.imgZone);

            _cardMode.Click += (object sender, EventArgs e) =>
            {
                // The mode card has no enabled check here. SetCardsAvailability turns it off
                // through Enabled while the robot is running.
                ViewModel?.ShowModeControlCommand?.Execute();
            };

            _cardZones.Click += (object sender, EventArgs e) =>
            {
                // A tap on the zones card is ignored when clean options are off. A null view model
                // still reaches the null-safe command call below.
                if (ViewModel?.IsCleanOptionsEnabled == false)
                    return;
                ViewModel?.ShowCleanControlCommand?.Execute();
            };

            UpdateModeRemote();
            UpdateZoneRemote();

            _lblStatus = View.FindViewById<TextView>(Resource.Id.lblStatus);
            _lblBatteryLife = View.FindViewById<TextView>(Resource.Id.lblBatteryLife);

            //Remote buttons
            _btnStart = View.FindViewById<RoundedButton>(Resource.Id.btnStart);
            // The start button is made visible so it is laid out and its width can be read in the
            // pre-draw pass. A Gone view has no width.
            _btnStart.Visibility = ViewStates.Visible;
            _btnStart.Text = LanguageService.GetResourceString(StringKey.RemoteStart);
            // The spinner starts before the command runs. It stops when the resulting button
            // change reaches ShowOneButton or ShowTwoButtons, which call HideSpinner.
            _btnStart.Click += async (sender, e) =>
            {
                _btnStart?.ShowSpinner();
                await ViewModel?.StartRobotCommand?.Execute();
            };

            _btnPause = View.FindViewById<RoundedButton>(Resource.Id.btnPause);
            _btnPause.Text = LanguageService.GetResourceString(StringKey.RemotePause);
            _btnPause.Click += async (sender, e) =>
            {
                _btnPause?.ShowSpinner();
                await ViewModel?.PauseRobotCommand?.Execute();
            };

            _btnResume = View.FindViewById<RoundedButton>(Resource.Id.btnResume);
            _btnResume.Text = LanguageService.GetResourceString(StringKey.RemoteResume);
            _btnResume.Click += async (sender, e) =>
            {
                _btnResume?.ShowSpinner();
                await ViewModel?.ResumeRobotCommand?.Execute();
            };

            _btnCancel = View.FindViewById<RoundedButton>(Resource.Id.btnCancel);
            _btnCancel.Text = LanguageService.GetResourceString(StringKey.CancelButton);
            _btnCancel.Click += async (sender, e) =>
            {
                _btnCancel?.ShowSpinner();
                await ViewModel?.CancelRobotCommand?.Execute();
            };

            // Widths are measured only while they are unknown. They stay in fields, so a recreated
            // view reuses them and simply hides the buttons.
            if(_wideButtonWidth <= 0 || _smallButtonWidth <= 0)
            {
                var layoutMain = View.FindViewById<ConstraintLayout>(Resource.Id.layoutRobotDetailMain);
                layoutMain.ViewTreeObserver.AddOnPreDrawListener(new PreDrawListener(view: layoutMain, mapReadyListener: () =>
                {
                    // Example: a start button 600 px wide with 32 px spacing gives a small width
                    // of 300-16=284, so two small buttons plus the gap fill 600.
                    _wideButtonWidth = _btnStart.Width;
                    _smallButtonWidth = _wideButtonWidth / 2 - RemoteButtonSpacing / 2;
                    // After measuring, every button is hidden until SetRemoteControlButtons picks
                    // which ones to show.
                    HideAllButtons();
                }));
            }
            else
            {
                HideAllButtons();
            }

            SetUpLiveUI();
            SetupHistoryUI();
        }

        /// <summary>
        /// Sets up the live-cleaning labels and the two-page pager. The timeline is page 0 and the
        /// floor map is page 1. The fragment lookups and the tab analytics depend on these indexes.
        /// </summary>
        private void SetUpLiveUI() 
        {
            View.FindViewById<TextView>(Resource.Id.lblTitleLiveArea).Text = LanguageService.GetResourceString(StringKey.RVCAreaHeader);
            View.FindViewById<TextView>(Resource.Id.lblTitleLiveTime).Text = LanguageService.GetResourceString(StringKey.RVCTimeHeader);
            View.FindViewById<TextView>(Resource.Id.lblTitleLiveStart).Text = LanguageService.GetResourceString(StringKey.RVCStartHeader);

            _lblLiveArea = View.FindViewById<TextView>(Resource.Id.lblLiveArea);
            _lblLiveTime = View.FindViewById<TextView>(Resource.Id.lblLiveTime);
            _lblLiveStart = View.FindViewById<TextView>(Resource.Id.lblLiveStart);

            _pagerLiveCleaning = View.FindViewById<WrapContentHeightViewPager>(Resource.Id.pagerLiveCleaning);
            _pagerLiveCleaning.Adapter = new WellbeingPagerAdapter(ChildFragmentManager, ViewModel, new List<(string, Type)>()
            {
                (LanguageService.GetResourceString(StringKey.RemoteTimelineTitle), typeof(RobotDetailLiveCleaningTimelineFragment)),
                (LanguageService.GetResourceString(StringKey.RemoteFloorMapTitle), typeof(RobotDetailLiveCleaningMapFragment)),
            });

            _tabLiveCleaning = View.FindViewById<TabLayout>(Resource.Id.tabLiveCleaning);
            _tabLiveCleaning.SetupWithViewPager(_pagerLiveCleaning);

            _tabLiveCleaning.TabSelected += (sender, e) =>
            {
                if (ViewModel?.Appliance != null)
                {
                    // The selected tab is saved on the appliance, so it survives leaving the
                    // screen and is restored by TrySelectLastSelectedLiveCleaningTab.
                    ViewModel.Appliance.LastSelectedLiveCleaningTabPosition = e?.Tab?.Position;
                }

                // A missing position counts as 0 and is reported as the timeline.
                SendAnalyticsForTabBar(e?.Tab?.Position ?? 0);
            };
        }

        /// <summary>
        /// Index 0 sends timeline analytics. Any other index sends live-view analytics.
        /// </summary>
        private void SendAnalyticsForTabBar(int index)
        {
            if (index == 0)
            {
                ViewModel?.SendAnalyticsForTimeline();
            }
            else
            {
                ViewModel?.SendAnalyticsForLiveView();
            }
        }

        /// <summary>
        /// Selects the saved tab if one was recorded. Any exception while selecting is swallowed,
        /// leaving the current tab as it is.
        /// </summary>
        private void TrySelectLastSelectedLiveCleaningTab()
        {
            if(ViewModel?.Appliance?.LastSelectedLiveCleaningTabPosition != null)
            {
                try
                {
                    _tabLiveCleaning?.GetTabAt(ViewModel.Appliance.LastSelectedLiveCleaningTabPosition.Value)?.Select();
                }
                catch(Exception)
                {
                }
            }
        }

        /// <summary>
        /// Returns null when the pager or its adapter is not set. Otherwise it returns whatever the
        /// adapter's FindItem gives for that position.
        /// </summary>
        private AndroidX.Fragment.App.Fragment FindPagerLiveCleaningAdapterItem(int position)
        {
            var currentAdapter = _pagerLiveCleaning?.Adapter as WellbeingPagerAdapter;
            return currentAdapter?.FindItem(position);
        }

        private RobotDetailLiveCleaningTimelineFragment GetRobotDetailLiveCleaningTimelineFragment()
        {
            // The as-cast yields null if page 0 is not the timeline fragment, so callers use
            // null-conditional calls.
            return FindPagerLiveCleaningAdapterItem(0) as RobotDetailLiveCleaningTimelineFragment;
        }

        private RobotDetailLiveCleaningMapFragment GetRobotDetailLiveCleaningMapFragment()
        {
            return FindPagerLiveCleaningAdapterItem(1) as RobotDetailLiveCleaningMapFragment;
        }

        private void UpdateTimeline()
        {
            RobotDetailLiveCleaningTimelineFragment timelineFragment = GetRobotDetailLiveCleaningTimelineFragment();
            // Skipped when the timeline page does not exist yet.
            timelineFragment?.Update();
        }

        /// <summary>
        /// Sets up the history bottom sheet: static labels, chart views and spinners, lifetime
        /// totals, expand and collapse controls, and the horizontal list of recent maps.
        /// </summary>
        private void SetupHistoryUI()
        {
            //no history last clean maps
            _layoutNoHistoryMaps = View.FindViewById<View>(Resource.Id.layoutNoHistoryMaps);
            _layoutNoHistoryMaps.Visibility = ViewStates.Gone;
            _progressMaps = View.FindViewById<LottieAnimationView>(Resource.Id.progressMaps);

            View.FindViewById<TextView>(Resource.Id.lblNoHistoryHeader).Text = LanguageService.GetResourceString(StringKey.SurfaceDimensionNoMapsHeader);
            View.FindViewById<TextView>(Resource.Id.lblNoHistoryMapsBody).Text = LanguageService.GetResourceString(StringKey.SurfaceDimensionNoMapsBody);
            View.FindViewById<TextView>(Resource.Id.lblHistoryTitle).Text = LanguageService.GetResourceString(StringKey.RemoteHistoryTitle);
            View.FindViewById<TextView>(Resource.Id.lblAreaCleaned).Text = LanguageService.GetResourceString(StringKey.SurfaceAreaCleanedThisWeek);
            // Unit labels use the view model's SurfaceUnit as a resource key, so they match the
            // unit used in GetAreaText.
            View.FindViewById<TextView>(Resource.Id.lblAreaCleanedUnit).Text = LanguageService.GetResourceString(ViewModel?.SurfaceUnit);
            View.FindViewById<TextView>(Resource.Id.lblAreaCleanedTotal).Text = LanguageService.GetResourceString(StringKey.SurfaceTotalAreaCleaned);
            View.FindViewById<TextView>(Resource.Id.lblAreaCleanedTotalUnit).Text = LanguageService.GetResourceString(ViewModel?.SurfaceUnit);
            View.FindViewById<TextView>(Resource.Id.lblNumberCleaningSessions).Text = LanguageService.GetResourceString(StringKey.SurfaceNumberOfCleaningSessions);
            View.FindViewById<TextView>(Resource.Id.lblTestTitle2).Text = LanguageService.GetResourceString(StringKey.RvcCleaningLifetimeHeader);
            View.FindViewById<TextView>(Resource.Id.lblTitleLiveArea2).Text = LanguageService.GetResourceString(StringKey.RVCAreaHeader);
            View.FindViewById<TextView>(Resource.Id.lblTitleLiveTime2).Text = LanguageService.GetResourceString(StringKey.RVCTimeHistoryHeader);
            View.FindViewById<TextView>(Resource.Id.lblTestBody2).Text = LanguageService.GetResourceString(StringKey.RvcCleaningLifetimeBody);

            //Charts
            _chartSumAreaDaily = View.FindViewById<ChartView>(Resource.Id.chartSumAreaDaily);
            _chartSumAreaMonthly = View.FindViewById<ChartView>(Resource.Id.chartSumAreaMonthly);
            _chartNumCleaningSessions = View.FindViewById<ChartView>(Resource.Id.chartNumCleaningSessions);
            _progressSumAreaDaily = View.FindViewById<LottieAnimationView>(Resource.Id.progressSumAreaDaily);
            _progressSumAreaMonthly = View.FindViewById<LottieAnimationView>(Resource.Id.progressSumAreaMonthly);
            _progressNumCleaningSessions = View.FindViewById<LottieAnimationView>(Resource.Id.progressNumCleaningSessions);

            //Lifetime totals
            _lblAreaLifeTime = View.FindViewById<TextView>(Resource.Id.lblAreaLifeTime);
            // The lifetime totals start at zero and are replaced by UpdateFooterArea and
            // UpdateFooterTime once values arrive.
            _lblAreaLifeTime.Text = GetAreaText(0);
            _lblTimeLifeTime = View.FindViewById<TextView>(Resource.Id.lblTimeLifeTime);
            _lblTimeLifeTime.Text = GetTimeSpanText(0, 0);

            _learnMoreBtn = View.FindViewById<Button>(Resource.Id.learnMoreBtn);
            _learnMoreBtn.Text = LanguageService.GetResourceString(StringKey.LearnMoreButton);
            _learnMoreBtn.Click += (sender, e) =>
            {
                var wellbeingNav = Resolver.Resolve<IWellbeingNavigation>();
                wellbeingNav.ShowPanel(PanelTypes.RobotHistoryNerd, ViewModel);
            };

            _imgHistoryChevronDown = View.FindViewById<ImageView>(Resource.Id.imgHistoryChevronDown);
            _imgHistoryChevronDown.Click += (sender, e) =>
            {
                if (_bottomSheetBehavior.State == BottomSheetBehavior.StateExpanded)
                {
                    _imgHistoryChevronDown.Visibility = ViewStates.Gone;
                    _bottomSheetBehavior.State = BottomSheetBehavior.StateCollapsed;
                }
            };

            View layoutHistoryHeader = View.FindViewById<View>(Resource.Id.layoutHistoryHeader);
            // Tapping the header resets two saved preferences of the history detail sheet (-1 and
            // 0), then expands the sheet if it is collapsed. _bottomSheetBehavior is assigned
            // further down, before any click can happen.
            layoutHistoryHeader.Click += (sender, e) =>
            {
                Activity?.SavePreference(RobotHistoryNerdBottomSheet.ChartCurrentValueIndexStateName, -1);
                Activity?.SavePreference(RobotHistoryNerdBottomSheet.VerticalScrollPositionStateName, 0);
                if (_bottomSheetBehavior.State == BottomSheetBehavior.StateCollapsed)
                {
                    _imgHistoryChevronDown.Visibility = ViewStates.Visible;
                    _bottomSheetBehavior.State = BottomSheetBehavior.StateExpanded;
                }
            };

            _layoutHistory = View.FindViewById(Resource.Id.layoutHistory);
            _bottomSheetBehavior = BottomSheetBehavior.From(_layoutHistory);
            // The callback keeps the chevron in step with sheet states reached by dragging too.
            // The command is captured now, so a null view model here means no command runs on
            // expand.
            _bottomSheetBehavior.SetBottomSheetCallback(new HistoryBottomSheetCallback(_imgHistoryChevronDown, ViewModel?.ShowRobotHistoryCommand));
            _rclHistoricalMaps = View.FindViewById<RecyclerView>(Resource.Id.rclHistoricalMaps);
            // A horizontal list with PagerSnapHelper settles on one map at a time.
            var mapsLayoutManager = new LinearLayoutManager(context: Activity) { Orientation = RecyclerView.Horizontal };
            _rclHistoricalMaps.SetLayoutManager(mapsLayoutManager);
            _rclHistoricalMaps.HasFixedSize = true;
            _rclHistoricalMaps.AddItemDecoration(new RecyclerViewSwipeIndicator());
            var mapSnapHelper = new PagerSnapHelper();
            mapSnapHelper.AttachToRecyclerView(_rclHistoricalMaps);

            // The adapter draws each map through DrawMap and reports a tapped row through
            // ShowHistoryDetails.
            _historicalMapsAdapter = new RobotHistoricalMapsAdapter(drawMapFunc: DrawMap, rowSelectedListener: ShowHistoryDetails);
            _rclHistoricalMaps?.SetAdapter(_historicalMapsAdapter);
        }

        /// <summary>
        /// Draws one historical map onto the Skia surface given by the adapter. It returns false
        /// when either argument is null. Otherwise it passes the canvas size, density and sea_grey
        /// colour to the appliance's drawing.
        /// </summary>
        private bool DrawMap(IMarchingSquareMapsHolder map, SkiaSharp.Views.Android.SKPaintSurfaceEventArgs e)
        {
            if (map == null || e == null)
                return false;

            ViewModel?.Appliance?.DrawHistoricalMap(map, e.Surface.Canvas, e.Info.Width, e.Info.Height, pxPerDp, Util.GetColorInHexString(Context, Resource.Color.sea_grey));
            return true;
        }

        /// <summary>
        /// Ignores a null area. Otherwise it closes any open panel, logs the history-map event when
        /// an analytics service resolves, and opens the details panel with a payload marked as
        /// coming from the history maps.
        /// </summary>
        private void ShowHistoryDetails(RobotCleanedArea cleanedArea)
        {
            if (cleanedArea == null)
            {
                return;
            }

            var wellbeingNav = Resolver.Resolve<IWellbeingNavigation>();
            wellbeingNav.DismissPanel();

            var payload = new RobotHistoryDetailViewModel.Payload()
            {
                MapName = cleanedArea.MapName,
                CleanedArea = cleanedArea,
                Referer = RobotHistoryDetailViewModel.Payload.RefererTypes.HistoryMaps
            };
            var analyticsService = Resolver.Resolve<IAnalyticsService>();
            if (analyticsService != null)
            {
                analyticsService.TrackEvent(Event.EngagementRvcHistoryMap);
            }
            wellbeingNav.ShowPanel(PanelTypes.RobotHistoryDetails, ViewModel, payload);
        }

        /// <summary>
        /// Produces the number followed by the localised unit, for example 0 becomes "0" plus the
        /// SurfaceUnit text.
        /// </summary>
        private string GetAreaText(int area)
        {
            return $"{area} {LanguageService.GetResourceString(ViewModel?.SurfaceUnit)}";
        }

        /// <summary>
        /// Passes hours and minutes into the localised timer format strings and joins the results
        /// with a space.
        /// </summary>
        private string GetTimeSpanText(int hours, int minutes)
        {
            return $"{LanguageService.GetResourceString(StringKey.TimerHours, hours) } {LanguageService.GetResourceString(StringKey.TimerMinutes, minutes)}";
        }

        private void UpdateFooterArea()
        {
            if (_lblAreaLifeTime == null || ViewModel == null)
                return;

            _lblAreaLifeTime.Text = GetAreaText(ViewModel.SumAreaCleanedTotal);
        }

        /// <summary>
        /// Splits the lifetime duration into whole hours and rounded leftover minutes. For example,
        /// 2.5 hours gives hours 2 and minutes round(0.5*60)=30. It does nothing before the label
        /// or view model exist.
        /// </summary>
        private void UpdateFooterTime()
        {
            if (_lblTimeLifeTime == null || ViewModel == null)
                return;
            var hours = (int)Math.Truncate(ViewModel.SumDurationCleanedTotal.TotalHours);
            var minutes = (int)Math.Round((ViewModel.SumDurationCleanedTotal.TotalHours - hours) * 60);
            _lblTimeLifeTime.Text = GetTimeSpanText(hours, minutes);
        }

        /// <summary>
        /// Loads up to three recent maps for the list, with the progress spinner shown during the
        /// load. With no historical map, or when either returned list is empty, the no-maps layout
        /// is shown instead.
        /// </summary>
        private async System.Threading.Tasks.Task InitHistoricalMap()
        {
            if(!initHistoricalMapRunning)
            {
                initHistoricalMapRunning = true;
                if(ViewModel?.Appliance?.HistoricalMap != null)
                {
                    _layoutNoHistoryMaps.Visibility = ViewStates.Gone;
                    _progressMaps.Visibility = ViewStates.Visible;

                    (List<IMarchingSquareMapsHolder> maps, List<RobotCleanedArea> cleanAreas) = await ViewModel?.Appliance?.GetHistoricalMaps(3);
                    if (maps?.Count == 0 || cleanAreas?.Count == 0)
                    {
                        _layoutNoHistoryMaps.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        _historicalMapsAdapter.Update((maps, cleanAreas));                    
                    }
                }
                else
                {
                    _layoutNoHistoryMaps.Visibility = ViewStates.Visible;
                }
                _progressMaps.Visibility = ViewStates.Gone;
                initHistoricalMapRunning = false;
            }          
        }

        /// <summary>
        /// Builds a bar chart with fixed text sizes and corner radius, colours from the view model,
        /// and BarAreaAlpha 0 so the area behind each bar is fully transparent.
        /// </summary>
        private BarChart CreateBarChart(List<Entry> entries)
        {
            BarChart barChart = new BarChart();
            barChart.Entries = entries;
            barChart.LabelTextSize = 32;
            barChart.BarAreaAlpha = 0;
            barChart.BackgroundColor = ViewModel.HistoryChartBackgroundColor;
            barChart.ValueColor = ViewModel.HistoryChartValueColor;
            barChart.CornerRadius = 20;
            barChart.ValueTextSize = 28;
            return barChart;
        }

        /// <summary>
        /// While the robot is Running, the mode card is disabled and greyed. In any other state it
        /// is enabled with the normal colours. Only the mode card is affected here.
        /// </summary>
        private void SetCardsAvailability()
        {
            if (ViewModel?.Appliance?.State == RobotState.Running)
            {
                _cardMode.Enabled = false;
                _lblMode.SetTextColor(Util.GetColor(Context, Resource.Color.warm_grey_three));
                _txtMode.SetTextColor(Util.GetColor(Context, Resource.Color.warm_grey_three));
                Util.SetImageTint(_imgMode, Context, Resource.Color.warm_grey_four);
            }
            else
            {
                _cardMode.Enabled = true;
                _lblMode.SetTextColor(Util.GetColor(Context, Resource.Color.inactive));
                _txtMode.SetTextColor(Util.GetColor(Context, Resource.Color.black));
                Util.SetImageTint(_imgMode, Context, Resource.Color.black);
            }
        }

        /// <summary>
        /// Hides all four remote buttons. The show methods then make visible only the ones wanted.
        /// </summary>
        private void HideAllButtons()
        {
            _btnStart.Visibility = _btnPause.Visibility = _btnResume.Visibility = _btnCancel.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Fills every view from the view model once per created view. The flag is set before the
        /// first await, so a second caller during the await skips the body. Any exception clears
        /// the flag so the next OnResume or Appliance change retries, though views already set keep
        /// their values.
        /// </summary>
        private async System.Threading.Tasks.Task InitAll()
        {
            try
            {
                if(!isDataShown)
                {
                    isDataShown = true;
                    InitCommonUIElements(string.Empty, Resource.Color.icon_color);

                    // The robot's colour drives the toolbar and header here, and OnResume applies
                    // it to the status bar.
                    _mainBackgroundColor = Util.ConvertAppColorToAndroidColor(ViewModel.Appliance.RobotColorHex);
                    _toolbar.SetBackgroundColor(_mainBackgroundColor);
                    _layoutHeader.SetBackgroundColor(_mainBackgroundColor);

                    _lblTitle.Text = ViewModel.Appliance.ApplianceName;
                    _lblStatus.Text = ViewModel.StatusText;
                    _lblBatteryLife.Text = ViewModel.StatusDescription;
                    _txtMode.Text = ViewModel.ModeText;
                    _txtZones.Text = ViewModel.CleanText;
                    SetModeIcon();
                    SetCleanIcon();
                    SetCardsAvailability();

                    // Buttons are laid out before the disabled flags are applied, so enabling
                    // works on the buttons that end up visible.
                    await SetRemoteControlButtons();
                    SetDisabledButtons();
                    
                    _lblLiveArea.Text = ViewModel.LiveCleaningSessionAreaCovered;
                    _lblLiveTime.Text = ViewModel.LiveCleaningSessionDuration;
                    _lblLiveStart.Text = ViewModel.LiveCleaningSessionStartTime;
                    UpdateFooterArea();
                    UpdateFooterTime();  
                }
            }
            catch(Exception)
            {
                isDataShown = false;
            }
        }

        /// <summary>
        /// Keeps the history chevron in step with the bottom sheet and runs the history command
        /// each time the sheet reaches the expanded state. Dragging and settling states are
        /// ignored.
        /// </summary>
        public class HistoryBottomSheetCallback : BottomSheetBehavior.BottomSheetCallback
        {
            private readonly ImageView _chevron;
            private readonly RelayCommandAsync _showHistoryCommand;

            public HistoryBottomSheetCallback(ImageView chevron, RelayCommandAsync showHistoryCommand)
            {
                _chevron = chevron;
                _showHistoryCommand = showHistoryCommand;
            }

            public override void OnSlide(View bottomSheet, float newState)
            {
            }

            public override void OnStateChanged(View bottomSheet, int newState)
            {
                switch (newState)
                {
                    case BottomSheetBehavior.StateExpanded:
                        _chevron.Visibility = ViewStates.Visible;
                        // The command runs on every expansion, whether it came from the header tap
                        // or from dragging.
                        _showHistoryCommand?.Execute();
                        break;
                    case BottomSheetBehavior.StateCollapsed:
                        _chevron.Visibility = ViewStates.Gone;
                        break;
                }
            }
        }
    }
}
