/*
 * Shows the detail screen for one air purifier: a header tinted per model, indoor and outdoor
 * PM2.5 overview figures, mode and option cards, a power button, filter life and a list of charts
 * for the appliance's measured values. SetUpUI binds the widgets and click handlers when the view
 * is created. Once the view model's Appliance is set, or on resume, the fragment subscribes to the
 * appliance's property changes and InitAll fills every control once, guarded by isDataShown. Later
 * appliance changes run on the UI thread and go to the matching setter or chart refresh. While
 * resumed, a one-minute timer rechecks PM2.5 history and refreshes outdoor data; OnPause
 * unsubscribes and stops it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.CardView.Widget;
using Com.Airbnb.Lottie;
using FFImageLoading;
using FFImageLoading.Transformations;
using FFImageLoading.Views;
using Microcharts;
using Microcharts.Droid;
using MvvmMobile.Core.Mvvm.Api;
using Plugin.CurrentActivity;
using SkiaSharp;
using WellbeingMobile.Core.Common.UI;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.Controls;
using static Android.Views.View;
using Colors = WellbeingMobile.Core.Models.Colors;
using Color = Android.Graphics.Color;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Resource = WellbeingMobile.Droid.Resource;
using TimerSystem = System.Timers.Timer;

namespace WellbeingMobile.Droid.Code.UI.ApplianceControl
{
    /// <summary>
    /// Binds to IPurifierDetailViewModel and keeps its own widget references. All control updates
    /// read ViewModel.Appliance directly, so most setters assume Appliance is non-null when they
    /// run.
    /// </summary>
    public class PurifierDetailFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IPurifierDetailViewModel>
    {
        /// <summary>
        /// Set true at the start of InitAll so the controls are filled only once per view. It is
        /// reset in OnViewCreated and when InitAll throws, which lets a later Appliance change or
        /// resume fill them again.
        /// </summary>
        private bool isDataShown;
        /// <summary>
        /// Becomes true only after SetUpUI has found every widget. ViewModel_PropertyChanged checks
        /// it so that an Appliance change arriving earlier never touches null fields.
        /// </summary>
        private bool isViewCreated;
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, which is why its handler
        /// hops to the UI thread before touching views or the adapter.
        /// </summary>
        private TimerSystem updateUITimer;

        private Toolbar _toolbar;
        private View _layoutHeader;
        private TextView _lblMode;
        private TextView _lblSettings;
        private TextView _lblTitle;
        private TextView _lblFanSpeed;
        private TextView _lblFilter;
        private RoundedButton _btnTurnOnOff;
        private TextView _txtMode;
        private TextView _txtSettings;
        private ImageView _imgIonizer;
        private ImageView _imgChildLock;
        private ImageView _imgMode;
        private RepeaterView _chartsRepeaterView;
        private ChartsRepeaterViewAdapter _chartsAdapter;
        private CardView _cardMode;
        private CardView _cardSettings;
        private TextView _lblOverviewIndoorValue;
        private TextView _lblOverviewOutdoorValue;

        /// <summary>
        /// The base call runs first for its side effects, but its returned view is discarded in
        /// favour of the layout inflated here.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflated with no parent; the fragment machinery attaches the returned view itself.
            View view = inflater.Inflate(Resource.Layout.fragment_appliance_purifier_search, null);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Without this flag OnCreateOptionsMenu is not called, so the info item would never be
            // added to the toolbar.
            HasOptionsMenu = true;

            // Cleared before SetUpUI so a recreated view is populated again by the next InitAll,
            // even if this fragment instance showed data before.
            isDataShown = false;
            SetUpUI();

            isViewCreated = true;
        }

        /// <summary>
        /// Reacts only when the whole Appliance object is replaced; changes to individual appliance
        /// values arrive through Appliance_PropertyChanged instead. It is async void because it
        /// awaits InitAll inside an event handler.
        /// </summary>
        protected override async void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);
            if (isViewCreated && ViewModel != null)
            {
                if (e.PropertyName == nameof(ViewModel.Appliance))
                {
                    // A new appliance state supersedes any pending power toggle, so a spinner
                    // started by the power button is cleared here.
                    _btnTurnOnOff?.HideSpinner();

                    if (ViewModel.Appliance != null)
                    {
                        // The header, toolbar and status bar all share one colour that
                        // PurifierHelper derives from the appliance information and model type.
                        var iconColor = PurifierHelper.GetPurifierColor(ViewModel.Appliance?.Information, ViewModel.Appliance.ModelType);
                        _toolbar.SetBackgroundColor(iconColor);
                        _layoutHeader.SetBackgroundColor(iconColor);

                        Util.SetStatusBarColor(Activity, iconColor);

                        // Removing before adding keeps exactly one subscription, even though this
                        // handler and OnResume may both run for the same appliance.
                        ViewModel.Appliance.PropertyChanged -= Appliance_PropertyChanged;
                        ViewModel.Appliance.PropertyChanged += Appliance_PropertyChanged;
                        // Has a visible effect only the first time for this view, because InitAll
                        // returns early once isDataShown is true.
                        await InitAll();
                    }
                }
            }
        }

        /// <summary>
        /// Maps each appliance property name to the narrowest UI update that shows it. The work is
        /// posted through RunOnUiThread so the event can be raised from any thread. If the fragment
        /// is detached, Activity is null and the change is dropped.
        /// </summary>
        private void Appliance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Activity?.RunOnUiThread(() =>
            {
                // PM2.5 is the only value that feeds both the overview label and a chart row.
                if (e.PropertyName == nameof(ViewModel.Appliance.Pm25))
                {
                    SetOverviewIndoorValue();
                    // The adapter finds the row by value type, so a type with no row leads to a
                    // NotifyItemChanged call with -1.
                    _chartsAdapter?.RefreshItem(PurifierValueType.PM2_5);
                }
                else if (e.PropertyName == nameof(ViewModel.Appliance.Pm1))
                {
                    _chartsAdapter?.RefreshItem(PurifierValueType.PM1);
                }
                else if (e.PropertyName == nameof(ViewModel.Appliance.Pm10))
                {
                    _chartsAdapter?.RefreshItem(PurifierValueType.PM10);
                }
                else if (e.PropertyName == nameof(ViewModel.Appliance.TVOC))
                {
                    _chartsAdapter?.RefreshItem(PurifierValueType.TVOC);
                }
                else if (e.PropertyName == nameof(ViewModel.Appliance.ECO2))
                {
                    _chartsAdapter?.RefreshItem(PurifierValueType.ECO2);
                }
                else if (e.PropertyName == nameof(ViewModel.Appliance.Humidity))
                {
                    _chartsAdapter?.RefreshItem(PurifierValueType.Humidity);                   
                }
                else if (e.PropertyName == nameof(ViewModel.Appliance.Temperature))
                {
                    _chartsAdapter?.RefreshItem(PurifierValueType.Temp);
                }
                else if (e.PropertyName == nameof(ViewModel.Appliance.Ionizer))
                {
                    // Ionizer and safety lock share one combined text and pair of icons, so either
                    // change redraws both through SetSettingsControls.
                    SetSettingsControls();
                }
                else if (e.PropertyName == nameof(ViewModel.Appliance.SafetyLock))
                {
                    SetSettingsControls();
                }
                else if (e.PropertyName == nameof(ViewModel.Appliance.WorkMode))
                {
                    // A WorkMode change is the confirmation of a power toggle, so the spinner
                    // shown by the power button click is hidden here.
                    _btnTurnOnOff?.HideSpinner();
                    SetPowerControls();  
                    // PM readings are redrawn after every power or connection change, along with
                    // the indoor overview figure.
                    UpdatePMChartsAndIndoorValue();
                }
                else if (e.PropertyName == nameof(ViewModel.Appliance.State))
                {
                    SetPowerControls();
                    UpdatePMChartsAndIndoorValue();
                }
                else if (e.PropertyName == nameof(ViewModel.Appliance.Filters))
                {
                    // The label shows ViewModel.FilterLifeText, not the raw filter list.
                    SetFilterLife();
                }
                else if (e.PropertyName == nameof(ViewModel.Appliance.OutdoorAirQualityData))
                {
                    SetOverviewOutdoorValue();
                }
                else if (e.PropertyName == nameof(ViewModel.Appliance.IsModeRemoteControlEnabled))
                {
                    // Passes the new flag straight to SetModeLayout, which greys out and disables
                    // the mode card when it is false.
                    SetModeLayout(ViewModel.Appliance.IsModeRemoteControlEnabled);
                }
                else if (e.PropertyName == nameof(ViewModel.Appliance.IsOptionRemoteControlEnabled))
                {
                    SetOptionsLayout(ViewModel.Appliance.IsOptionRemoteControlEnabled);
                }
                else if (e.PropertyName == nameof(ViewModel.Appliance.ExtendedViewHeader))
                {
                    // The extended header text goes into the same label that the power button
                    // writes, so whichever of the two runs last is what the user sees.
                    SetHeader(ViewModel.Appliance.ExtendedViewHeader);
                }
            });
        }

        /// <summary>
        /// Refreshes all three particulate rows plus the indoor overview figure, which is derived
        /// from PM2.5.
        /// </summary>
        private void UpdatePMChartsAndIndoorValue()
        {
            SetOverviewIndoorValue();
            _chartsAdapter?.RefreshItem(PurifierValueType.PM2_5);
            _chartsAdapter?.RefreshItem(PurifierValueType.PM1);
            _chartsAdapter?.RefreshItem(PurifierValueType.PM10);
        }

        /// <summary>
        /// Hides the bottom navigation, recolours the header, resubscribes to the appliance and
        /// starts the refresh timer. InitAll returns early if data is already shown, so resuming a
        /// filled screen mainly rebinds events and restarts the timer.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            if (ParentActivity is BottomNavigationActivity parent)
            {
                parent.HideBottomNavMenu();
            }

            if (ViewModel != null && ViewModel.Appliance != null)
            {
                var iconColor = PurifierHelper.GetPurifierColor(ViewModel.Appliance?.Information, ViewModel.Appliance.ModelType);
                _toolbar.SetBackgroundColor(iconColor);
                _layoutHeader.SetBackgroundColor(iconColor);

                Util.SetStatusBarColor(Activity, iconColor);

                ViewModel.Appliance.PropertyChanged -= Appliance_PropertyChanged;
                ViewModel.Appliance.PropertyChanged += Appliance_PropertyChanged;
                InitAll();
                HandleUpdateUITimer();
            }
        }

        /// <summary>
        /// Unsubscribing here stops a paused fragment from updating views on appliance changes. The
        /// timer is stopped so no minute ticks fire while the screen is hidden.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();

            if (ViewModel != null && ViewModel.Appliance != null)
            {
                ViewModel.Appliance.PropertyChanged -= Appliance_PropertyChanged;
            }

            CancelUpdateUITimer();
        }

        /// <summary>
        /// Must run after the view exists, because it reads View. It only finds widgets, sets the
        /// static localized labels and wires clicks; the data-driven text comes later from InitAll.
        /// </summary>
        private void SetUpUI()
        {
            _toolbar = View.FindViewById<Toolbar>(Resource.Id.toolbar_main);
            _toolbar.SetTitleTextColor((int)Color.White);

            _lblTitle = View.FindViewById<TextView>(Resource.Id.lbl_toolbar_title_main);

            _lblMode = View.FindViewById<TextView>(Resource.Id.lbl_appliance_mode);
            _lblMode.Text = LanguageService.GetResourceString(StringKey.RemoteModeTitle);

            _lblSettings = View.FindViewById<TextView>(Resource.Id.lbl_appliance_settings);
            _lblSettings.Text = LanguageService.GetResourceString(StringKey.RemoteOptions);

            _lblOverviewIndoorValue = View.FindViewById<TextView>(Resource.Id.lbl_value_indoor);
            _lblOverviewOutdoorValue = View.FindViewById<TextView>(Resource.Id.lbl_value_outdoor);
            // Placeholder for outdoor data. SetOverviewOutdoorValue overwrites it only when both
            // the text and the colour parts are non-null.
            _lblOverviewOutdoorValue.Text = "-";
            View.FindViewById<TextView>(Resource.Id.lbl_title_indoor).Text = LanguageService.GetResourceString(StringKey.IndoorTitle);
            View.FindViewById<TextView>(Resource.Id.lbl_value_unit_indoor).Text = LanguageService.GetResourceString(StringKey.AirDimensionPMUnit);
            View.FindViewById<TextView>(Resource.Id.lbl_title_outdoor).Text = LanguageService.GetResourceString(StringKey.OutdoorTitle);
            View.FindViewById<TextView>(Resource.Id.lbl_value_unit_outdoor).Text = LanguageService.GetResourceString(StringKey.AirDimensionPMUnit);
            View.FindViewById<TextView>(Resource.Id.lbl_overview_air_title).Text = LanguageService.GetResourceString(StringKey.AirDimensionAirAverage);

            // Tapping the overview opens the nerd view for PM2.5 with the flag true. Chart rows
            // pass false through NavigationToNerdView.
            View.FindViewById<View>(Resource.Id.layout_overview).Click += (sender, e) =>
            {
                ViewModel?.ShowNerdViewCommand?.Execute((PurifierValueType.PM2_5, true));
            };

            _chartsRepeaterView = View.FindViewById<RepeaterView>(Resource.Id.repeater_charts);
            // The adapter reports row taps through NavigationToNerdView, passing the tapped row's
            // value type.
            _chartsAdapter = new ChartsRepeaterViewAdapter(NavigationToNerdView);
            _chartsRepeaterView.SetAdapter(_chartsAdapter);

            _layoutHeader = View.FindViewById<View>(Resource.Id.layout_header);

            _cardMode = View.FindViewById<CardView>(Resource.Id.card_mode);
            _cardSettings = View.FindViewById<CardView>(Resource.Id.card_settings);

            _lblFanSpeed = View.FindViewById<TextView>(Resource.Id.lbl_appliance_state);
            _lblFilter = View.FindViewById<TextView>(Resource.Id.lbl_appliance_filter);
            _txtMode = View.FindViewById<TextView>(Resource.Id.txt_appliance_mode);
            _txtSettings = View.FindViewById<TextView>(Resource.Id.txt_appliance_settings);
            _imgIonizer = View.FindViewById<ImageView>(Resource.Id.img_ioniozer);
            _imgChildLock = View.FindViewById<ImageView>(Resource.Id.img_child_lock);
            _imgMode = View.FindViewById<ImageView>(Resource.Id.img_purifier_mode);

            _cardMode.Click += (sender, e) =>
            {
                ViewModel?.ShowModeControlCommand?.Execute();
            };

            _cardSettings.Click += (sender, e) =>
            {
                ViewModel?.ShowOptionControlCommand?.Execute();
            };

            _btnTurnOnOff = View.FindViewById<RoundedButton>(Resource.Id.btn_purifier_turn_on);

            // Updates the UI before the appliance confirms the change. It shows the spinner, sends
            // the command, then sets the button and fan label at once. The spinner is cleared when
            // the WorkMode change or a new Appliance arrives.
            _btnTurnOnOff.Click += (sender, e) =>
            {
                if (ViewModel?.Appliance != null)
                {
                    _btnTurnOnOff?.ShowSpinner();
                    if (ViewModel.Appliance.WorkMode == PurifierWorkMode.PowerOff)
                    {
                        // Turning on always requests Auto mode, whatever mode the purifier used
                        // before it was switched off.
                        ViewModel.Appliance.SetWorkModeCommand?.Execute(PurifierWorkMode.Auto);
                        _btnTurnOnOff.Text = LanguageService.GetResourceString(StringKey.RemoteTurnOff);
                        // The fan speed label is a localized format string filled with
                        // ViewModel.FanSpeedText.
                        _lblFanSpeed.Text = LanguageService.GetResourceString(StringKey.RemoteFanSpeed, ViewModel.FanSpeedText);
                    }
                    else
                    {
                        ViewModel.Appliance.SetWorkModeCommand?.Execute(PurifierWorkMode.PowerOff);
                        _btnTurnOnOff.Text = LanguageService.GetResourceString(StringKey.RemoteTurnOn);
                        _lblFanSpeed.Text = LanguageService.GetResourceString(StringKey.AirDimensionApplianceOff);
                    }
                }
            };
        }

        /// <summary>
        /// On each tick it rebinds the PM2.5 row only if its last hour of history changed, then
        /// asks the appliance to refresh outdoor data. Other chart rows are not rechecked by the
        /// timer.
        /// </summary>
        private void UpdateUITimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            Activity?.RunOnUiThread(async () =>
            {
                await _chartsAdapter?.RefreshItemIfValuesUpdated(PurifierValueType.PM2_5);
                await RefreshOutdoorAirQualityData().ConfigureAwait(true);
            });
        }

        /// <summary>
        /// Cancels any earlier timer before creating a new one, so repeated resumes keep a single
        /// active timer. The interval is 60000 ms, so the first tick comes one minute after resume
        /// and then every minute, because AutoReset is true.
        /// </summary>
        private void HandleUpdateUITimer()
        {
            CancelUpdateUITimer();
            updateUITimer = new TimerSystem()
            {
                AutoReset = true,
                Interval = 60000,
                Enabled = true
            };
            updateUITimer.Elapsed += UpdateUITimer_Elapsed;
        }

        /// <summary>
        /// Detaches the handler before stopping, so a tick already queued cannot reach
        /// UpdateUITimer_Elapsed after cancel. The field keeps the disposed instance until
        /// HandleUpdateUITimer replaces it.
        /// </summary>
        private void CancelUpdateUITimer()
        {
            if (updateUITimer != null)
            {
                updateUITimer.Elapsed -= UpdateUITimer_Elapsed;
                updateUITimer.Stop();
                updateUITimer.Dispose();
            }
        }

        /// <summary>
        /// The value type is null when the tapped row has no bound item yet; the tap is then
        /// ignored.
        /// </summary>
        private void NavigationToNerdView(PurifierValueType? valueType)
        {
            if (valueType == null)
            {
                return;
            }

            ViewModel?.ShowNerdViewCommand?.Execute((valueType.Value, false));
        }

        /// <summary>
        /// Casts each appliance value's view model with as, so entries of another type become null
        /// items in the list. The list is built on the calling thread and handed to the adapter on
        /// the UI thread.
        /// </summary>
        private void SetUpCharts()
        {
            var values = ViewModel?.Appliance?.Values?.Select(v => v.ViewModel as PurifierValueViewModel)?.ToList();
            Activity?.RunOnUiThread(() =>
            {
                _chartsAdapter.Update(values, ViewModel);
            });
        }

        /// <summary>
        /// Writes to the fan speed label, the same one the power button click sets.
        /// </summary>
        private void SetHeader(string header)
        {
            _lblFanSpeed.Text = header;
        }

        /// <summary>
        /// When enabled, restores dark text, shows the mode icon and fills it from the work mode
        /// through SetMode. When disabled, the card cannot be tapped, its text turns grey and the
        /// mode reads "-".
        /// </summary>
        private void SetModeLayout(bool isEnabled)
        {
            if (isEnabled)
            {
                _cardMode.Enabled = true;
                _lblMode.SetTextColor(Util.GetColor(this.Context, Resource.Color.black));
                _txtMode.SetTextColor(Util.GetColor(this.Context, Resource.Color.gray_dark));
                _imgMode.Visibility = ViewStates.Visible;
                SetMode();
            }
            else
            {
                _cardMode.Enabled = false;
                _lblMode.SetTextColor(Util.GetColor(this.Context, Resource.Color.gray_primary));
                _txtMode.SetTextColor(Util.GetColor(this.Context, Resource.Color.gray_primary));
                _imgMode.Visibility = ViewStates.Invisible;
                _txtMode.Text = "-";
            }
        }

        /// <summary>
        /// Same pattern as SetModeLayout for the options card. Disabling hides both option icons
        /// and shows "-", and enabling rebuilds them through SetSettingsControls.
        /// </summary>
        private void SetOptionsLayout(bool isEnabled)
        {
            if (isEnabled)
            {
                _cardSettings.Enabled = true;
                _lblSettings.SetTextColor(Util.GetColor(this.Context, Resource.Color.black));
                _txtSettings.SetTextColor(Util.GetColor(this.Context, Resource.Color.gray_dark));
                SetSettingsControls();
            }
            else
            {
                _cardSettings.Enabled = false;
                _lblSettings.SetTextColor(Util.GetColor(this.Context, Resource.Color.gray_primary));
                _txtSettings.SetTextColor(Util.GetColor(this.Context, Resource.Color.gray_primary));
                _imgIonizer.Visibility = ViewStates.Invisible;
                _imgChildLock.Visibility = ViewStates.Invisible;
                _txtSettings.Text = "-";
            }

        }

        /// <summary>
        /// PowerOff shows "-" with no icon. Auto shows the smart mode text with an orange dot, and
        /// Manual the manual text with a blue dot. Sleep and any other value leave the previous
        /// text and icon as they were.
        /// </summary>
        private void SetMode()
        {
            switch (ViewModel.Appliance.WorkMode)
            {
                case PurifierWorkMode.PowerOff:
                    _txtMode.Text = "-";
                    _imgMode.Visibility = ViewStates.Invisible;
                    break;
                case PurifierWorkMode.Sleep:
                    break;
                case PurifierWorkMode.Auto:
                    _txtMode.Text = LanguageService.GetResourceString(StringKey.RemoteSmartMode);
                    _imgMode.Visibility = ViewStates.Visible;
                    _imgMode.SetImageResource(Resource.Drawable.ic_ellipse_20_orange);
                    break;
                case PurifierWorkMode.Manual:
                    _txtMode.Text = LanguageService.GetResourceString(StringKey.RemoteManualMode);
                    _imgMode.Visibility = ViewStates.Visible;
                    _imgMode.SetImageResource(Resource.Drawable.ic_ellipse_20_blue);
                    break;
            }
        }

        private void SetFilterLife()
        {
            _lblFilter.Text = ViewModel?.FilterLifeText;
        }

        /// <summary>
        /// The button is disabled only when the appliance is Disconnected; every other state allows
        /// toggling. Its label offers the opposite of the current work mode.
        /// </summary>
        private void SetPowerControls()
        {
            _btnTurnOnOff.Enabled = ViewModel.Appliance.State != PurifierState.Disconnected;
            if (ViewModel.Appliance.WorkMode == PurifierWorkMode.PowerOff)
            {
                _btnTurnOnOff.Text = LanguageService.GetResourceString(StringKey.RemoteTurnOn);
            }
            else
            {
                _btnTurnOnOff.Text = LanguageService.GetResourceString(StringKey.RemoteTurnOff);
            }
        }

        /// <summary>
        /// Adds the info item from the detail menu and tints its icon with the selected blue
        /// colour.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.menu_appliance_detail, menu);
            var infoItem = menu.FindItem(Resource.Id.info_menu_item);
            var infoColor = Util.GetColor(Context, Resource.Color.selected_blue);
            infoItem.Icon.SetColorFilterSafe(infoColor);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        /// <summary>
        /// Only the info item is handled here; every other item falls through to the base
        /// implementation.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.info_menu_item)
            {
                ViewModel.ShowApplianceInfoCommand.Execute();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Text and icons are set together so the card always shows one consistent pair of option
        /// flags.
        /// </summary>
        private void SetSettingsControls()
        {
            SetSettingsText();
            SetSettingsIcons();
        }

        /// <summary>
        /// Builds the summary with the lock first. For example, with both flags on it yields the
        /// lock string, a comma and a space, then the ionizer string; with neither flag it stays
        /// "-".
        /// </summary>
        private void SetSettingsText()
        {
            string text = "-";
            string ionizer = LanguageService.GetResourceString(StringKey.RemoteIonizer);
            string safetyLock = LanguageService.GetResourceString(StringKey.RemoteLock);
            if (ViewModel.Appliance.Ionizer && ViewModel.Appliance.SafetyLock)
            {
                text = safetyLock + ", " + ionizer;
            }
            else if (ViewModel.Appliance.Ionizer)
            {
                text = ionizer;
            }
            else if (ViewModel.Appliance.SafetyLock)
            {
                text = safetyLock;
            }

            _txtSettings.Text = text;
        }

        /// <summary>
        /// With one flag alone, the other icon is Gone, so it frees its space and the remaining
        /// icon moves over. With neither flag, both are Invisible and keep their space. For
        /// example, ionizer on and lock off gives ionizer Visible and lock Gone.
        /// </summary>
        private void SetSettingsIcons()
        {
            if (ViewModel.Appliance.Ionizer && ViewModel.Appliance.SafetyLock)
            {
                _imgIonizer.Visibility = ViewStates.Visible;
                _imgChildLock.Visibility = ViewStates.Visible;
            }
            else if (ViewModel.Appliance.Ionizer)
            {
                _imgIonizer.Visibility = ViewStates.Visible;
                _imgChildLock.Visibility = ViewStates.Gone;
            }
            else if (ViewModel.Appliance.SafetyLock)
            {
                _imgIonizer.Visibility = ViewStates.Gone;
                _imgChildLock.Visibility = ViewStates.Visible;
            }
            else
            {
                _imgIonizer.Visibility = ViewStates.Invisible;
                _imgChildLock.Visibility = ViewStates.Invisible;
            }
        }

        /// <summary>
        /// Takes the text and colour from the PM2.5 value view model. It returns without change
        /// when that value or the label is missing. The colour string is parsed with
        /// Color.ParseColor.
        /// </summary>
        private void SetOverviewIndoorValue()
        {
            var viewModel = ViewModel?.Appliance?.GetByValueType(PurifierValueType.PM2_5);
            if (viewModel == null || _lblOverviewIndoorValue == null)
            {
                return;
            }

            _lblOverviewIndoorValue.Text = viewModel.ValueText;
            _lblOverviewIndoorValue.SetTextColor(Color.ParseColor(viewModel.Color));
        }

        /// <summary>
        /// OutdoorAirQualityData pairs a display text (Item1) with a colour string (Item2). If
        /// either part is null the label keeps its earlier value, "-" at first. An empty or
        /// whitespace colour falls back to black rather than being parsed.
        /// </summary>
        private void SetOverviewOutdoorValue()
        {
            if (ViewModel?.Appliance?.OutdoorAirQualityData != null && ViewModel.Appliance.OutdoorAirQualityData.Item1 != null && ViewModel.Appliance.OutdoorAirQualityData.Item2 != null)
            {
                _lblOverviewOutdoorValue.Text = ViewModel.Appliance.OutdoorAirQualityData.Item1;

                Color textColor = string.IsNullOrWhiteSpace(ViewModel.Appliance.OutdoorAirQualityData.Item2) ? Util.GetColor(Context, Resource.Color.black) : Color.ParseColor(ViewModel.Appliance.OutdoorAirQualityData.Item2);
                _lblOverviewOutdoorValue.SetTextColor(textColor);
            }
        }

        /// <summary>
        /// Writes no label itself; the outdoor label changes only when the appliance raises
        /// OutdoorAirQualityData and Appliance_PropertyChanged calls SetOverviewOutdoorValue.
        /// </summary>
        private async System.Threading.Tasks.Task RefreshOutdoorAirQualityData()
        {
            if (ViewModel?.Appliance is not null)
            {
                await ViewModel.Appliance.RefreshOutdoorAirQualityData().ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Sets isDataShown before any work, so a second call from OnResume or an Appliance change
        /// returns at once. Any exception clears the flag so the next trigger retries the whole
        /// fill. The outdoor refresh is awaited last, after the chart list has been queued to the
        /// adapter.
        /// </summary>
        private async System.Threading.Tasks.Task InitAll()
        {
            try
            {
                if (!isDataShown)
                {
                    isDataShown = true;

                    InitCommonUIElements("", Resource.Color.selected_blue);

                    _lblTitle.Text = ViewModel.Appliance.ApplianceName;

                    SetOverviewIndoorValue();
                    SetOverviewOutdoorValue();
                    SetFilterLife();
                    // A null appliance or view model defaults both cards to enabled and the header
                    // to an empty string.
                    SetModeLayout(ViewModel?.Appliance?.IsModeRemoteControlEnabled ?? true);
                    SetOptionsLayout(ViewModel?.Appliance?.IsOptionRemoteControlEnabled ?? true);
                    SetHeader(ViewModel?.Appliance?.ExtendedViewHeader ?? "");
                    SetPowerControls();
                    SetUpCharts();
                    await RefreshOutdoorAirQualityData().ConfigureAwait(true);
                }
            }
            catch (Exception)
            {
                isDataShown = false;
            }
        }

        /// <summary>
        /// Holds the value list and the view model used for every row. ItemCount is 0 until Update
        /// supplies a list.
        /// </summary>
        private class ChartsRepeaterViewAdapter : RepeaterView.Adapter
        {
            private List<PurifierValueViewModel> _content;

            protected override int ItemCount => _content?.Count ?? 0;

            private IPurifierDetailViewModel _vm;
            private readonly Action<PurifierValueType?> _itemSelectedListener;

            public ChartsRepeaterViewAdapter(Action<PurifierValueType?> itemSelectedListener)
            {
                _itemSelectedListener = itemSelectedListener;
            }

            protected override RepeaterView.ViewHolder OnCreateViewHolder(ViewGroup parent)
            {
                var inflater = LayoutInflater.From(parent.Context);
                var view = inflater.Inflate(Resource.Layout.item_purifier_chart, parent, false);
                return new ChartsRepeaterViewViewHolder(view);
            }

            /// <summary>
            /// Rows load their history asynchronously, so binding is async void and a row finishes
            /// drawing after the bind call returns.
            /// </summary>
            protected override async void OnBindViewHolder(RepeaterView.ViewHolder holder, int position)
            {
                if (holder is ChartsRepeaterViewViewHolder viewHolder)
                {
                    await viewHolder.Update(_content[position], _vm, _itemSelectedListener);
                }
            }

            /// <summary>
            /// Replaces the list and the view model together and redraws every row.
            /// </summary>
            public void Update(List<PurifierValueViewModel> content, IPurifierDetailViewModel vm)
            {
                _vm = vm;
                _content = content;
                NotifyDataSetChanged();
            }

            /// <summary>
            /// Finds the row by value type. When the list is null or lacks that type, the index is
            /// -1.
            /// </summary>
            public void RefreshItem(PurifierValueType valueType)
            {
                NotifyItemChanged(_content?.FindIndex(i => i.ValueType == valueType) ?? -1);
            }

            /// <summary>
            /// Fetches the history for one value type and rebinds that row only when the view model
            /// reports a change in the last hour. Rebinding makes the view holder fetch the history
            /// again. It does nothing when the appliance is missing or the fetched history is null
            /// or empty.
            /// </summary>
            public async System.Threading.Tasks.Task RefreshItemIfValuesUpdated(PurifierValueType valueType)
            {
                if (_vm?.Appliance is null)
                {
                    return;
                }

                var newData = await _vm.Appliance.GetHistoricalValues(valueType);
                if (newData is not null && newData.Any())
                {
                    if (_vm?.HasLastHourChanged(newData) ?? false)
                    {
                        NotifyItemChanged(_content?.FindIndex(i => i.ValueType == valueType) ?? -1);
                    }
                }
            }
        }

        /// <summary>
        /// Draws one chart row. Its fields are replaced on each bind, so a recycled holder always
        /// reflects its current item.
        /// </summary>
        private class ChartsRepeaterViewViewHolder : RepeaterView.ViewHolder
        {
            private Action<PurifierValueType?> _itemSelectedListener;
            private PurifierValueViewModel _item;
            private IPurifierDetailViewModel _vm;

            private readonly TextView _lblTitle;
            private readonly TextView _lblStatus;
            private readonly TextView _lblUnit;
            private readonly TextView _lblValue;
            private readonly ChartView _chart;
            private readonly LottieAnimationView _progress;
            private readonly View _seperatorThick;
            private readonly View _seperatorThin;

            /// <summary>
            /// The click handler is attached once here but reads _item and _itemSelectedListener
            /// when tapped, so it reports whichever item is bound at that time.
            /// </summary>
            public ChartsRepeaterViewViewHolder(View itemView) : base(itemView)
            {
                _lblTitle = itemView.FindViewById<TextView>(Resource.Id.lbl_chart_title);
                _lblStatus = itemView.FindViewById<TextView>(Resource.Id.lbl_chart_status);
                _lblUnit = itemView.FindViewById<TextView>(Resource.Id.lbl_chart_unit);
                _lblValue = itemView.FindViewById<TextView>(Resource.Id.lbl_chart_value);
                _chart = itemView.FindViewById<ChartView>(Resource.Id.chart_values);
                _progress = itemView.FindViewById<LottieAnimationView>(Resource.Id.progress_chart);
                _seperatorThick = itemView.FindViewById<View>(Resource.Id.view_seperator);
                _seperatorThin = itemView.FindViewById<View>(Resource.Id.view_seperator_thin);

                itemView.Click += (s, e) =>
                {
                    _itemSelectedListener?.Invoke(_item?.ValueType);
                };
            }

            /// <summary>
            /// Stores the bind inputs first so the click handler and SetUpChart use them, then
            /// shows progress while the history loads, and builds the chart from the returned
            /// entries.
            /// </summary>
            public async System.Threading.Tasks.Task Update(PurifierValueViewModel item, IPurifierDetailViewModel vm, Action<PurifierValueType?> itemSelectedListener)
            {
                _item = item;
                _vm = vm;
                _itemSelectedListener = itemSelectedListener;

                ShowProgress();
                var entries = await _vm?.Appliance?.GetHistoricalValues(item.ValueType);
                HideProgress();
                SetUpChart(entries);
            }

            /// <summary>
            /// The spinner appears only when the row has no chart yet; rebinding a row that already
            /// has one keeps the old chart on screen while loading.
            /// </summary>
            private void ShowProgress()
            {
                if (_progress == null || _chart?.Chart != null)
                {
                    return;
                }

                _progress.Visibility = ViewStates.Visible;
            }

            private void HideProgress()
            {
                if (_progress == null)
                {
                    return;
                }

                _progress.Visibility = ViewStates.Gone;
            }

            /// <summary>
            /// Returns early if the row has no view model or item. PM2.5 rows get the thick
            /// separator and all others the thin one, so exactly one of the two is visible.
            /// </summary>
            private void SetUpChart(List<Entry> entries)
            {
                if (_vm == null || _item == null)
                {
                    return;
                }

                var languageService = Resolver.Resolve<ILanguageService>();
                var type = _item.ValueType;
                _seperatorThick.Visibility = type == PurifierValueType.PM2_5 ? ViewStates.Visible : ViewStates.Gone;
                _seperatorThin.Visibility = _seperatorThick.Visibility == ViewStates.Gone ? ViewStates.Visible : ViewStates.Gone;

                var viewModel = _vm.Appliance.GetByValueType(type);
                // Only the first line of a multi-line status is shown. For example, a status of
                // "Good" followed by a newline and more text shows "Good".
                var status = viewModel?.Status?.Split("\n")?.FirstOrDefault() ?? viewModel?.Status;

                // Each case sets the unit's top margin on these params: 12 dp for most types and 4
                // dp for temperature. They are assigned back after the switch.
                var lblUnitLayoutParams = _lblUnit.LayoutParameters as RelativeLayout.LayoutParams;
                switch (type)
                {
                    case PurifierValueType.PM2_5:
                        _lblTitle.Text = languageService.GetResourceString(StringKey.PM25).ToUpper();
                        _lblUnit.Text = languageService.GetResourceString(StringKey.AirDimensionPMUnit);
                        lblUnitLayoutParams.TopMargin = Util.DpToPx(12);
                        _chart.Chart = CreateLineChart(entries, type);
                        _lblStatus.Text = status;
                        _lblStatus.Visibility = ViewStates.Visible;
                        _lblValue.Text = viewModel.ValueText;
                        _lblValue.SetTextColor(Color.ParseColor(viewModel.Color));
                        break;
                    case PurifierValueType.PM1:
                        _lblTitle.Text = languageService.GetResourceString(StringKey.PM1).ToUpper();
                        _lblUnit.Text = languageService.GetResourceString(StringKey.AirDimensionPMUnit);
                        lblUnitLayoutParams.TopMargin = Util.DpToPx(12);
                        _chart.Chart = CreateLineChart(entries, type);
                        _lblStatus.Text = status;
                        _lblStatus.Visibility = ViewStates.Visible;
                        _lblValue.Text = viewModel.ValueText;
                        _lblValue.SetTextColor(Color.ParseColor(viewModel.Color));
                        break;
                    case PurifierValueType.PM10:
                        _lblTitle.Text = languageService.GetResourceString(StringKey.PM10).ToUpper();
                        _lblUnit.Text = languageService.GetResourceString(StringKey.AirDimensionPMUnit);
                        lblUnitLayoutParams.TopMargin = Util.DpToPx(12);
                        _chart.Chart = CreateLineChart(entries, type);
                        _lblStatus.Text = status;
                        _lblStatus.Visibility = ViewStates.Visible;
                        _lblValue.Text = viewModel.ValueText;
                        _lblValue.SetTextColor(Color.ParseColor(viewModel.Color));
                        break;
                    // With a VOC filter, TVOC uses a line chart with a status line. Without one,
                    // it uses a bar chart with no status. The value is coloured from the view
                    // model only when a filter is present and not calibrating; otherwise it is
                    // dark grey.
                    case PurifierValueType.TVOC:
                        _lblTitle.Text = _vm.TVOCChartTitle;
                        _lblUnit.Text = languageService.GetResourceString(StringKey.AirDimensionPPB);
                        lblUnitLayoutParams.TopMargin = Util.DpToPx(12);
                        if (_vm.Appliance.HasVocFilter)
                        {
                            _chart.Chart = CreateLineChart(entries, type);
                            _lblStatus.Text = _vm.TVOCChartStatus;
                            _lblStatus.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            _chart.Chart = CreateBarChart(entries, type);
                            _lblStatus.Text = string.Empty;
                            _lblStatus.Visibility = ViewStates.Gone;
                        }

                        _lblValue.Text = _vm.TVOCChartValue;
                        _lblValue.SetTextColor(_vm.Appliance.HasVocFilter && !_vm.Appliance.IsTVOCCalibrating ? Color.ParseColor(viewModel.Color) : Util.GetColor(Android.App.Application.Context, Resource.Color.gray_dark));
                        break;
                    // eCO2, humidity and temperature share the bar-chart layout with no status
                    // line and a dark grey value.
                    case PurifierValueType.ECO2:
                        _lblTitle.Text = languageService.GetResourceString(StringKey.ECO2).ToUpper();
                        _lblUnit.Text = languageService.GetResourceString(StringKey.AirDimensionPpm);
                        lblUnitLayoutParams.TopMargin = Util.DpToPx(12);
                        _chart.Chart = CreateBarChart(entries, type);
                        _lblStatus.Text = string.Empty;
                        _lblStatus.Visibility = ViewStates.Gone;
                        _lblValue.Text = viewModel.ValueText;
                        _lblValue.SetTextColor(Util.GetColor(Android.App.Application.Context, Resource.Color.gray_dark));
                        break;
                    case PurifierValueType.Humidity:
                        _lblTitle.Text = languageService.GetResourceString(StringKey.Humidity).ToUpper();
                        _lblUnit.Text = languageService.GetResourceString(StringKey.AirDimensionHumUnit);
                        lblUnitLayoutParams.TopMargin = Util.DpToPx(12);
                        _chart.Chart = CreateBarChart(entries, type);
                        _lblStatus.Text = string.Empty;
                        _lblStatus.Visibility = ViewStates.Gone;
                        _lblValue.Text = viewModel.ValueText;
                        _lblValue.SetTextColor(Util.GetColor(Android.App.Application.Context, Resource.Color.gray_dark));
                        break;
                    case PurifierValueType.Temp:
                        _lblTitle.Text = languageService.GetResourceString(StringKey.Temperature).ToUpper();
                        // The unit's resource key comes from the view model's TemperatureUnit
                        // rather than a fixed key.
                        _lblUnit.Text = languageService.GetResourceString(_vm?.TemperatureUnit);
                        lblUnitLayoutParams.TopMargin = Util.DpToPx(4);
                        _chart.Chart = CreateBarChart(entries, type);
                        _lblStatus.Text = string.Empty;
                        _lblStatus.Visibility = ViewStates.Gone;
                        _lblValue.Text = viewModel.ValueText;
                        _lblValue.SetTextColor(Util.GetColor(Android.App.Application.Context, Resource.Color.gray_dark));
                        break;
                }

                // Assigning the params back makes the margin change take effect on the unit label.
                _lblUnit.LayoutParameters = lblUnitLayoutParams;
            }

            /// <summary>
            /// Scales come from the view model per value type and entry set. The lower value bound
            /// is fixed at 0 while the drawn scale starts at MinScale, and both upper bounds use
            /// MaxScale. Area fills are fully transparent, and the colours come from the view
            /// model's palette, parsed by SkiaSharp.
            /// </summary>
            private LineChart CreateLineChart(List<Entry> entries, PurifierValueType valueType)
            {
                var scales = _vm.GetScalesForLineCharts(valueType, entries);
                return new LineChart()
                {
                    Entries = entries,
                    LineMode = LineMode.Spline,
                    PointMode = PointMode.Circle,
                    LabelTextSize = 32,
                    LineAreaAlpha = 0,
                    PointAreaAlpha = 0,
                    PointSize = 12,
                    LineSize = 8,
                    BackgroundColor = SKColor.Parse(_vm.Colors.Background.ColorString),
                    MinValue = 0,
                    ScaleMin = scales.MinScale,
                    MaxValue = scales.MaxScale,
                    ScaleMax = scales.MaxScale,
                    ValueTextSize = 28,
                    ScaleColor = SKColor.Parse(_vm.Colors.BodyText.ColorString),
                    SeperatorColor = SKColor.Parse(_vm.Colors.Dividers.ColorString),
                    SeperatorWidth = 3,
                    PointStrokeWidth = 14,
                    LabelMarginTop = 20
                };
            }

            /// <summary>
            /// Only TVOC and eCO2 bars get an explicit range from 0 to the view model's computed
            /// maximum, which becomes 0 when the view model is null. Humidity and temperature keep
            /// the chart's own range settings.
            /// </summary>
            private BarChart CreateBarChart(List<Entry> entries, PurifierValueType valueType)
            {
                BarChart chart = new()
                {
                    Entries = entries,
                    LabelTextSize = 32,
                    BarAreaAlpha = 0,
                    BackgroundColor = SKColor.Parse(_vm.Colors.Background.ColorString),
                    ValueColor = SKColor.Parse(_vm.Colors.BodyText.ColorString),
                    CornerRadius = 20,
                    ValueTextSize = 28
                };

                if (valueType == PurifierValueType.TVOC || valueType == PurifierValueType.ECO2)
                {
                    chart.MinValue = 0;
                    chart.MaxValue = _vm?.GetMaxScaleForBarCharts(entries) ?? 0;
                }

                return chart;
            }
        }
    }
}
