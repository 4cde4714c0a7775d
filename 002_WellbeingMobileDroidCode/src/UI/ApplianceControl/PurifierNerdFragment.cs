/*
 * Shows the detail screen for one purifier reading. Android creates the view, and SetupUI writes
 * the fixed localized labels and caches the panels that are toggled later. After that, all updates
 * come from ViewModel_PropertyChanged, which moves each change onto the UI thread and switches on
 * the property name. A ValueType change must come first: it creates the chart pager adapter that
 * later graph-entry and loading changes are pushed into, and it fills the header, description and
 * scale legend. A MyApplianceLocationViewModel change builds the outdoor air-quality panel and
 * subscribes to the location view model, whose own changes then update that panel's texts,
 * visibility and call-to-action spinner.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Tabs;
using Microcharts;
using MvvmMobile.Core.Mvvm;
using MvvmMobile.Core.Navigation;
using MvvmMobile.Droid.Navigation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using WellbeingMobile.Core.Models;
using Color = Android.Graphics.Color;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Core.ViewModels.MyAppliances;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.ApplianceControl
{
    /// <summary>
    /// Detail screen for a single purifier reading. It reacts to view-model property changes by
    /// building chart tabs, the scale legend, the calibrating notice and, for PM2.5, the
    /// monitoring-station panel.
    /// </summary>
    public class PurifierNerdFragment :
        WellbeingFragmentBase<IWellbeingBaseViewModel, IPurifierNerdViewModel>
    {
        /// <summary>
        /// Cached in SetupUI and toggled against _layoutTVOCCalibrating, so exactly one of the
        /// chart tabs and the calibrating notice is visible after each ShowTVOCCalibratingUI
        /// change.
        /// </summary>
        View _layoutTabs;
        View _layoutTVOCCalibrating;
        View _layoutScale;
        TextView _lblScaleUnit;
        /// <summary>
        /// The oaq fields are assigned only in SetupOutdoorAirQualitySource, so they stay null
        /// until the outdoor source panel has been built; ShowOAQLocationCtaSpinner checks the two
        /// it uses for that reason.
        /// </summary>
        TextView oaqDescription;
        TextView oaqStationHeader;
        TextView oaqStationAddress;
        ImageView oaqDeviceIcon;
        ImageView oaqStationIcon;
        TextView oaqStationDistance;
        View oaqDottedStart;
        View oaqDottedEnd;
        Button oaqLocationCta;
        ProgressBar oaqLocationCtaSpinner;

        /// <summary>
        /// Null until the first ValueType change calls SetupChartTabs; UpdateFragment and
        /// ChangeLoadingIndoorData use null-conditional calls so data that arrives earlier is
        /// dropped instead of throwing.
        /// </summary>
        PurifierNerdChartPagerAdapter _chartAdapter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The inflated view returned here becomes the fragment's View property, which SetupUI
            // and every handler below search with FindViewById.
            return inflater.Inflate(Resource.Layout.fragment_appliancecontrol_purifier_nerd, null);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Runs only after the view exists, because SetupUI reads through View, which is null
            // before OnCreateView has returned.
            SetupUI();
        }

        /// <summary>
        /// Writes the static localized labels once and caches the three panels and the unit label
        /// that ViewModel_PropertyChanged later shows, hides or fills.
        /// </summary>
        void SetupUI()
        {
            View.FindViewById<TextView>(Resource.Id.lblAirDimensionScale).Text = LanguageService.GetResourceString(StringKey.AirDimensionScale);
            View.FindViewById<TextView>(Resource.Id.lblTVOCCalibratingGeneralHeader).Text = LanguageService.GetResourceString(StringKey.GeneralCalibratingHeader);
            View.FindViewById<TextView>(Resource.Id.lblTVOCCalibratingGeneralBody).Text = LanguageService.GetResourceString(StringKey.CalibratingTVOCBody);

            _layoutTabs = View.FindViewById<View>(Resource.Id.layoutTabs);
            _layoutTVOCCalibrating = View.FindViewById<View>(Resource.Id.layoutTVOCCalibrating);

            _lblScaleUnit = View.FindViewById<TextView>(Resource.Id.lblScaleUnit);
            _layoutScale = View.FindViewById<View>(Resource.Id.layoutScale);
        }


        /// <summary>
        /// Builds a new chart adapter for the given value type, passing the view model's
        /// background, divider and body-text colours and its temperature unit, then wires it to the
        /// pager and the tab strip.
        /// </summary>
        void SetupChartTabs(PurifierValueType valueType)
        {
            _chartAdapter = new PurifierNerdChartPagerAdapter(ChildFragmentManager,
                                                                        valueType,
                                                                        ViewModel.Colors.Background.ColorString,
                                                                        ViewModel.Colors.Dividers.ColorString,
                                                                        ViewModel.Colors.BodyText.ColorString,
                                                                        ViewModel.TemperatureUnit);

            var viewPagerCharts = View.FindViewById<WrapContentHeightViewPager>(Resource.Id.pagerCharts);
            // Keeps up to five pages on each side of the current one alive, so pages that have
            // received chart data are not destroyed and re-created when the user swipes between
            // tabs.
            viewPagerCharts.OffscreenPageLimit = 5;
            viewPagerCharts.Adapter = _chartAdapter;
            viewPagerCharts.PageSelected += PagerCharts_PageSelected;
            var tabLayout = View.FindViewById<TabLayout>(Resource.Id.tablayout);
            // SetupWithViewPager makes the TabLayout take its tabs from the adapter's pages and
            // keeps tab selection in step with swipes.
            tabLayout.SetupWithViewPager(viewPagerCharts);
        }

        /// <summary>
        /// Maps the selected tab index to a time grouping through the adapter and stores it on the
        /// view model; later entry and loading changes pass ViewModel.ValueGrouping, so they target
        /// the chart for that grouping.
        /// </summary>
        void PagerCharts_PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            ViewModel.ValueGrouping = _chartAdapter.GetTimeGrouping(e.Position);
        }

        /// <summary>
        /// Forwards a chart data set to the adapter page for timeGrouping. isOutdoorData marks the
        /// outdoor series, and the VOC-filter flag falls back to false when the view model or its
        /// appliance is null.
        /// </summary>
        void UpdateFragment(PurifierValueType valueType,
                            PurifierValueGrouping timeGrouping,
                            List<Microcharts.Entry> entries,
                            List<int> horizontalScales,
                            bool isOutdoorData = false)
        {
            _chartAdapter?.UpdateFragment(timeGrouping,
                                          entries,
                                          horizontalScales,
                                          isOutdoorData,
                                          ViewModel?.Appliance?.HasVocFilter ?? false);
        }

        void ChangeLoadingIndoorData(PurifierValueGrouping timeGrouping, bool loadingIndoorGraphData)
        {
            // Like UpdateFragment above, this is a no-op when a LoadingIndoorGraphData change
            // comes before ValueType has created the adapter.
            _chartAdapter?.UpdateFragment(timeGrouping, loadingIndoorGraphData);
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property changes are marshalled to the UI thread of the current activity, which the
            // app's navigation service supplies, because Android views may only be touched on that
            // thread.
            var appNavigation = MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<INavigation>() as AppNavigation;
            var current = appNavigation.GetContext() as AppCompatActivity;

            current.RunOnUiThread(() =>
            {
                switch (e.PropertyName)
                {
                    // The notice and the tab strip swap visibility. The scale legend is not
                    // touched here; it is only decided when ValueType changes.
                    case nameof(IPurifierNerdViewModel.ShowTVOCCalibratingUI):
                        if (ViewModel.ShowTVOCCalibratingUI)
                        {
                            _layoutTVOCCalibrating.Visibility = ViewStates.Visible;
                            _layoutTabs.Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            _layoutTVOCCalibrating.Visibility = ViewStates.Gone;
                            _layoutTabs.Visibility = ViewStates.Visible;
                        }
                        break;
                    // A ValueType change rebuilds the chart tabs and refreshes the title, header,
                    // description and scale legend, so it has to arrive before any graph data can
                    // be shown.
                    case nameof(IPurifierNerdViewModel.ValueType):
                        SetupChartTabs(ViewModel.ValueType);

                        InitCommonUIElements(LanguageService.GetResourceString(ViewModel.Title));

                        View.FindViewById<TextView>(Resource.Id.lblValueHeader).Text = LanguageService.GetResourceString(ViewModel.Header);
                        View.FindViewById<TextView>(Resource.Id.lblValueDescription).Text = LanguageService.GetResourceString(ViewModel.Description);

                        // The legend is shown only when the view model asks for a scale and the
                        // calibrating notice is not up. Otherwise the whole scale layout is
                        // hidden.
                        if (ViewModel.DisplayScale && !ViewModel.ShowTVOCCalibratingUI)
                        {
                            _layoutScale.Visibility = ViewStates.Visible;
                            // TVOC readings are labelled in ppb; every other value type uses the
                            // PM unit string.
                            _lblScaleUnit.Text = ViewModel.ValueType == PurifierValueType.TVOC ? LanguageService.GetResourceString(StringKey.AirDimensionPPB) : LanguageService.GetResourceString(StringKey.AirDimensionPMUnit);
                            // Rows 1 to 4 are filled unconditionally, so Scales must hold at least
                            // four entries. Each row gets a localized description, a range text
                            // and a ring colour parsed from the entry's colour string.
                            var scales = ViewModel.Scales;
                            View.FindViewById<TextView>(Resource.Id.lblScale1Label).Text = LanguageService.GetResourceString(scales[0].Description);
                            View.FindViewById<TextView>(Resource.Id.lblScale1Value).Text = scales[0].Range;
                            View.FindViewById<View>(Resource.Id.viewScaleRing1).SetBackgroundColor(Color.ParseColor(scales[0].Color));

                            View.FindViewById<TextView>(Resource.Id.lblScale2Label).Text = LanguageService.GetResourceString(scales[1].Description);
                            View.FindViewById<TextView>(Resource.Id.lblScale2Value).Text = scales[1].Range;
                            View.FindViewById<View>(Resource.Id.viewScaleRing2).SetBackgroundColor(Color.ParseColor(scales[1].Color));

                            View.FindViewById<TextView>(Resource.Id.lblScale3Label).Text = LanguageService.GetResourceString(scales[2].Description);
                            View.FindViewById<TextView>(Resource.Id.lblScale3Value).Text = scales[2].Range;
                            View.FindViewById<View>(Resource.Id.viewScaleRing3).SetBackgroundColor(Color.ParseColor(scales[2].Color));

                            View.FindViewById<TextView>(Resource.Id.lblScale4Label).Text = LanguageService.GetResourceString(scales[3].Description);
                            View.FindViewById<TextView>(Resource.Id.lblScale4Value).Text = scales[3].Range;
                            View.FindViewById<View>(Resource.Id.viewScaleRing4).SetBackgroundColor(Color.ParseColor(scales[3].Color));

                            // The extra rows depend on the scale count. With 4, the fourth divider
                            // and rows 5 and 6 are hidden. With 5, row 5 is filled and row 6
                            // hidden. With 6, both are filled. Any other count leaves rows 5 and 6
                            // as they were.
                            switch (scales.Count)
                            {
                                case 4:
                                    View.FindViewById<View>(Resource.Id.viewDivider4).Visibility = ViewStates.Gone;
                                    View.FindViewById<View>(Resource.Id.layoutItemScale5).Visibility = ViewStates.Gone;
                                    View.FindViewById<View>(Resource.Id.layoutItemScale6).Visibility = ViewStates.Gone;
                                    break;
                                case 5:
                                    View.FindViewById<TextView>(Resource.Id.lblScale5Label).Text = LanguageService.GetResourceString(scales[4].Description);
                                    View.FindViewById<TextView>(Resource.Id.lblScale5Value).Text = scales[4].Range;
                                    View.FindViewById<View>(Resource.Id.viewScaleRing5).SetBackgroundColor(Color.ParseColor(scales[4].Color));
                                    View.FindViewById<View>(Resource.Id.layoutItemScale6).Visibility = ViewStates.Gone;
                                    break;
                                case 6:
                                    View.FindViewById<TextView>(Resource.Id.lblScale5Label).Text = LanguageService.GetResourceString(scales[4].Description);
                                    View.FindViewById<TextView>(Resource.Id.lblScale5Value).Text = scales[4].Range;
                                    View.FindViewById<View>(Resource.Id.viewScaleRing5).SetBackgroundColor(Color.ParseColor(scales[4].Color));
                                    View.FindViewById<TextView>(Resource.Id.lblScale6Label).Text = LanguageService.GetResourceString(scales[5].Description);
                                    View.FindViewById<TextView>(Resource.Id.lblScale6Value).Text = scales[5].Range;
                                    View.FindViewById<View>(Resource.Id.viewScaleRing6).SetBackgroundColor(Color.ParseColor(scales[5].Color));
                                    break;
                            }
                        }
                        else
                        {
                            _layoutScale.Visibility = ViewStates.Gone;
                        }
                        break;

                    case nameof(IPurifierNerdViewModel.MyApplianceLocationViewModel):
                        if (ViewModel.MyApplianceLocationViewModel != null)
                        {
                            // The handler is always detached first, so a repeated assignment, or a
                            // change away from PM2.5, never leaves duplicate or stale subscriptions
                            // on the location view model.
                            ViewModel.MyApplianceLocationViewModel.PropertyChanged -= MyApplianceLocationViewModel_PropertyChanged;

                            // The outdoor panel is built and live updates subscribed only when the
                            // view model wants an outdoor air source. Otherwise the handler stays
                            // detached and the panel keeps its layout default.
                            if (ViewModel.DisplayOutdoorAirSource)
                            {
                                SetupOutdoorAirQualitySource();

                                ViewModel.MyApplianceLocationViewModel.PropertyChanged += MyApplianceLocationViewModel_PropertyChanged;
                            }
                        }
                        break;
                    case nameof(IPurifierNerdViewModel.IndoorGraphEntries):
                        // An empty entry list is ignored, so the chart keeps whatever it last
                        // showed for that grouping.
                        if (ViewModel.IndoorGraphEntries.Any())
                        {
                            // The chart's horizontal scale values come from the view model's
                            // GetChartScales applied to the indoor entries.
                            UpdateFragment(ViewModel.ValueType, ViewModel.ValueGrouping, ViewModel.IndoorGraphEntries, ViewModel.GetChartScales(ViewModel.IndoorGraphEntries));
                        }

                        break;
                    case nameof(IPurifierNerdViewModel.OutdoorGraphEntries):
                        if (ViewModel.OutdoorGraphEntries.Any())
                        {
                            UpdateFragment(ViewModel.ValueType, ViewModel.ValueGrouping, ViewModel.OutdoorGraphEntries, ViewModel.GetChartScales(ViewModel.IndoorGraphEntries), isOutdoorData: true);
                        }

                        break;

                    case nameof(IPurifierNerdViewModel.LoadingIndoorGraphData):
                        // Passes the loading flag to the adapter page of the current grouping, so
                        // only that tab's chart reflects the indoor load state.
                        ChangeLoadingIndoorData(ViewModel.ValueGrouping, ViewModel.LoadingIndoorGraphData);
                        break;
                }
            });
        }

        /// <summary>
        /// Makes the outdoor air-quality panel visible, fills its texts from the location view
        /// model and caches every view that MyApplianceLocationViewModel_PropertyChanged later
        /// updates or toggles by state.
        /// </summary>
        void SetupOutdoorAirQualitySource()
        {
            var layoutOutdoorAirQuality = View.FindViewById<ConstraintLayout>(Resource.Id.layoutOutdoorAirQuality);
            layoutOutdoorAirQuality.Visibility = ViewStates.Visible;
            layoutOutdoorAirQuality.FindViewById<TextView>(Resource.Id.lblOutdoorAirQualityHeader).Text = ViewModel.MyApplianceLocationViewModel.AirMonitoringStationInfoHeader;

            oaqDescription = layoutOutdoorAirQuality.FindViewById<TextView>(Resource.Id.lblDescription);
            oaqDescription.Text = ViewModel.MyApplianceLocationViewModel.Description;

            oaqStationHeader = layoutOutdoorAirQuality.FindViewById<TextView>(Resource.Id.lblAirMonitoringStationAddressHeader);
            oaqStationHeader.Text = ViewModel.MyApplianceLocationViewModel.AirMonitoringStationInfoHeader;

            oaqStationAddress = layoutOutdoorAirQuality.FindViewById<TextView>(Resource.Id.lblAirMonitoringStationAddress);
            oaqStationAddress.Text = ViewModel.MyApplianceLocationViewModel.AirMonitoringStationAddress;

            oaqDeviceIcon = layoutOutdoorAirQuality.FindViewById<ImageView>(Resource.Id.imgDevice);
            // IsAspen picks between two location drawables for the device end of the
            // device-to-station diagram.
            var deviceIconId = ViewModel.IsAspen ? Resource.Drawable.ic_location_black_400 : Resource.Drawable.ic_paprika_location_black_large;
            oaqDeviceIcon.SetImageResource(deviceIconId);

            oaqStationIcon = layoutOutdoorAirQuality.FindViewById<ImageView>(Resource.Id.imgAirMonitoringStation);
            oaqStationDistance = layoutOutdoorAirQuality.FindViewById<TextView>(Resource.Id.lblAirMonitoringStationDistance);
            // Placeholder distance text shown until the location view model raises
            // AirMonitoringStationDistance, or until the unknown-station state replaces it with
            // "-".
            oaqStationDistance.Text = "> 100 km";

            oaqDottedStart = layoutOutdoorAirQuality.FindViewById<View>(Resource.Id.viewDottedLineStart);
            oaqDottedEnd = layoutOutdoorAirQuality.FindViewById<View>(Resource.Id.viewDottedLineEnd);
            oaqLocationCta = layoutOutdoorAirQuality.FindViewById<Button>(Resource.Id.btnLocationCta);
            oaqLocationCta.Click += OaqLocationCta_Click;

            oaqLocationCtaSpinner = layoutOutdoorAirQuality.FindViewById<ProgressBar>(Resource.Id.spinLoadingCta);
            // The spinner starts visible. It is hidden only by ShowOAQLocationCtaSpinner(false),
            // which runs when LocationCtaStringKey changes or when a tap's command finishes.
            oaqLocationCtaSpinner.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Shows the spinner and disables the button while the location command runs, so a second
        /// tap cannot start it again. Nothing happens when the view model, the location view model
        /// or the command is null.
        /// </summary>
        async void OaqLocationCta_Click(object sender, EventArgs e)
        {
            if (ViewModel?.MyApplianceLocationViewModel?.LocationCtaCommand != null)
            {
                ShowOAQLocationCtaSpinner(true);
                // ConfigureAwait(true) resumes on the UI context, so the following call touches
                // the button and spinner on the UI thread.
                await ViewModel.MyApplianceLocationViewModel.LocationCtaCommand.Execute().ConfigureAwait(true);
                ShowOAQLocationCtaSpinner(false);
            }
        }

        /// <summary>
        /// Applies location view model changes to the outdoor panel on the UI thread. This handler
        /// is subscribed only after SetupOutdoorAirQualitySource has cached the views, and it does
        /// nothing while DisplayOutdoorAirSource is false.
        /// </summary>
        void MyApplianceLocationViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var appNavigation = MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<INavigation>() as AppNavigation;
            var current = appNavigation.GetContext() as AppCompatActivity;

            current.RunOnUiThread(() =>
            {
                if (ViewModel.DisplayOutdoorAirSource)
                {
                    switch (e.PropertyName)
                    {
                        case nameof(MyApplianceLocationViewModel.AirMonitoringStationAddress):
                            oaqStationAddress.Text = ViewModel.MyApplianceLocationViewModel.AirMonitoringStationAddress;
                            break;
                        case nameof(MyApplianceLocationViewModel.AirMonitoringStationDistance):
                            oaqStationDistance.Text = ViewModel.MyApplianceLocationViewModel.AirMonitoringStationDistance;
                            break;
                        // A new call-to-action key means the location request has moved on, so the
                        // spinner is hidden and the button text is reloaded from the new key.
                        case nameof(MyApplianceLocationViewModel.LocationCtaStringKey):
                            ShowOAQLocationCtaSpinner(false);
                            break;
                        case nameof(MyApplianceLocationViewModel.MyApplianceLocationViewModelState):
                            var state = ViewModel.MyApplianceLocationViewModel.MyApplianceLocationViewModelState;

                            // All three states with a device address show the device-to-station diagram.
                            // Any other state shows the description and the location prompt
                            // instead.
                            if (state == MyApplianceLocationViewModelState.AirMonitoringStationServiceUnavailable ||
                                state == MyApplianceLocationViewModelState.LocationsAreKnown ||
                                state == MyApplianceLocationViewModelState.AirMonitoringStationLocationUnkown)
                            {
                                oaqStationHeader.Visibility = ViewStates.Visible;
                                oaqStationAddress.Visibility = ViewStates.Visible;
                                oaqDeviceIcon.Visibility = ViewStates.Visible;
                                oaqStationIcon.Visibility = ViewStates.Visible;
                                oaqStationDistance.Visibility = ViewStates.Visible;
                                oaqDottedStart.Visibility = ViewStates.Visible;
                                oaqDottedEnd.Visibility = ViewStates.Visible;

                                oaqDescription.Visibility = ViewStates.Gone;
                                oaqLocationCta.Visibility = ViewStates.Gone;
                            }
                            else
                            {
                                oaqStationHeader.Visibility = ViewStates.Gone;
                                oaqStationAddress.Visibility = ViewStates.Gone;
                                oaqDeviceIcon.Visibility = ViewStates.Gone;
                                oaqStationIcon.Visibility = ViewStates.Gone;
                                oaqStationDistance.Visibility = ViewStates.Gone;
                                oaqDottedStart.Visibility = ViewStates.Gone;
                                oaqDottedEnd.Visibility = ViewStates.Gone;

                                oaqDescription.Visibility = ViewStates.Visible;
                                oaqLocationCta.Visibility = ViewStates.Visible;
                            }

                            // For an unknown station location the diagram is still shown (see the
                            // state check above), but the distance is replaced with "-" so it does
                            // not keep an earlier value or the placeholder.
                            if (ViewModel.MyApplianceLocationViewModel.MyApplianceLocationViewModelState == MyApplianceLocationViewModelState.AirMonitoringStationLocationUnkown)
                            {
                                oaqStationDistance.Text = "-";
                            }
                            break;
                    }
                }
            });
        }


        /// <summary>
        /// Swaps the call-to-action button between its busy form (disabled, empty text, spinner
        /// visible) and its idle form (enabled, localized text from LocationCtaStringKey, spinner
        /// invisible). Nothing happens while the outdoor panel has not been built.
        /// </summary>
        void ShowOAQLocationCtaSpinner(bool show)
        {
            if (oaqLocationCta != null && oaqLocationCtaSpinner != null)
            {
                oaqLocationCta.Enabled = !show;
                oaqLocationCta.Text = show ? string.Empty : LanguageService.GetResourceString(ViewModel.MyApplianceLocationViewModel.LocationCtaStringKey);
                // Invisible rather than Gone keeps the spinner's layout space, so the button does
                // not shift when it toggles.
                oaqLocationCtaSpinner.Visibility = show ? ViewStates.Visible : ViewStates.Invisible;
            }
        }
    }
}
