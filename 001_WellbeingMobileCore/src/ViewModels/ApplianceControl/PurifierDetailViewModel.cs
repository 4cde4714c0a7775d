/*
 * Backs the expanded purifier card. It loads one purifier from the appliance state service using
 * the ID in a navigation payload, then gives the view formatted readings (filter life, TVOC, fan
 * speed) and chart scaling helpers. User actions become navigation to the menu, remote-control and
 * detail views. Appliance stays null until InitWithPayload runs, so most commands do nothing
 * before then. After activation it listens for appliance rename events and copies the new name
 * onto the loaded appliance.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microcharts;

using MvvmMobile.Core.Common;

using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.Models.Cloud.Domains;
using WellbeingMobile.Core.Services.Analytics.Abstractions;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.ViewModels.MyAppliances;

namespace WellbeingMobile.Core.ViewModels.ApplianceControl
{
    /// <summary>
    /// Handles Purifier control.
    /// </summary>
    public class PurifierDetailViewModel : WellbeingBaseViewModel, IPurifierDetailViewModel
    {
        readonly IApplianceStateService _applianceStateService;
        readonly ICloudDomainManagerService _cloudDomainManagerService;
        readonly IUnitConversionService _unitConversionService;
        readonly ILanguageService _languageService;
        readonly IAnalyticsService _analyticsService;

        IPurifierBase _appliance;
        public IPurifierBase Appliance
        {
            get => _appliance;
            // The setter raises a change notification so that bindings refresh when
            // InitWithPayload loads a purifier.
            private set
            {
                _appliance = value;
                NotifyPropertyChanged();
            }
        }

        #region BindedProperties

        public IColors Colors { get; }
        public IAppDataService AppDataService { get; }
        public StringKey TemperatureUnit => _unitConversionService.TemperatureUnit;

        /// <summary>
        /// PureA9 models get the AirDimensionFilterLife text and every other model gets the
        /// particle filter text. DeviceModel is set in InitWithPayload, so until then the particle
        /// key is used.
        /// </summary>
        StringKey FilterLifeKey => DeviceModel == Models.Cloud.Appliances.ApplianceModel.PureA9
            ? StringKey.AirDimensionFilterLife
            : StringKey.AirDimensionParticleFilterLife;

        /// <summary>
        /// Only the first filter is read. The value is -1 when the appliance, the filter list or
        /// its first entry is missing, and FilterLifeText treats -1 as no data.
        /// </summary>
        int FilterLife => Appliance?.Filters?.FirstOrDefault()?.FilterLife ?? -1;

        /// <summary>
        /// A life of 80 is formatted into the resource string with 80, and 0 is still formatted
        /// because the check is &gt;= 0. Only -1 shows "-".
        /// </summary>
        public string FilterLifeText => FilterLife >= 0 ? _languageService.GetResourceString(FilterLifeKey, FilterLife) : "-";


        public string TVOCChartTitle
        {
            get
            {
                // The calibrating suffix appears only while calibrating without a VOC filter, so
                // with a VOC filter the title stays plain. TVOCChartValue and TVOCChartStatus
                // report calibration whether or not a filter is present.
                return Appliance.IsTVOCCalibrating && !Appliance.HasVocFilter
                            ? $"{_languageService.GetResourceString(StringKey.TVOC).ToUpper()}" +
                            $" - {_languageService.GetResourceString(StringKey.GeneralCalibratingHeader)}"
                            : $"{_languageService.GetResourceString(StringKey.TVOC).ToUpper()}";
            }
        }

        public string TVOCChartValue
        {
            get
            {
                // While calibrating, a dash is shown instead of a reading.
                if (Appliance.IsTVOCCalibrating)
                    return "-";

                var value = Appliance.GetByValueType(PurifierValueType.TVOC);
                return value.ValueText;
            }
        }

        public string TVOCChartStatus
        {
            get
            {
                if (Appliance.IsTVOCCalibrating)
                    return _languageService.GetResourceString(StringKey.GeneralCalibratingHeader);

                var tvoc = Appliance.GetByValueType(PurifierValueType.TVOC);

                //Because Status can be multi line with action info. String should not contain \n, if it does, get only the first part of string.
                return tvoc?.Status?.Split("\n")?.FirstOrDefault() ?? tvoc?.Status;
            }
        }

        /// <summary>
        /// A missing appliance or a speed of zero or below gives an empty string, so the view shows
        /// no number.
        /// </summary>
        public string FanSpeedText => (Appliance == null || Appliance?.FanSpeed <= 0) ? "" : Appliance?.FanSpeed.ToString();

        /// <summary>
        /// Show Appliance Info View.
        /// </summary>
        public RelayCommand ShowApplianceInfoCommand { get; }

        /// <summary>
        /// Close the current view
        /// </summary>
        public RelayCommand CancelCommand { get; }

        /// <summary>
        /// Show SetMode Remote Control View.
        /// </summary>
        public RelayCommand ShowModeControlCommand { get; private set; }

        /// <summary>
        /// Show SetOption Remote Control View.
        /// </summary>
        public RelayCommand ShowOptionControlCommand { get; private set; }

        /// <summary>
        /// Navigates to NerdView with selected value type
        /// </summary>
        public RelayCommand<(PurifierValueType valueType, bool trackEngagement)> ShowNerdViewCommand { get; }
        #endregion

        #region Constructors
        /// <summary>
        /// Commands are built here but read Appliance only when they run, so they act on whatever
        /// InitWithPayload loaded.
        /// </summary>
        public PurifierDetailViewModel(IWellbeingNavigation navigation,
            IApplianceStateService applianceStateService,
            ICloudDomainManagerService cloudDomainManagerService,
            IUnitConversionService unitConversionService,
            ILanguageService languageService,
            IColors colors,
            IAppDataService appDataService, IAnalyticsService analyticsService) : base(navigation)
        {
            FriendlyName = "Purifier Expanded Card View";
            _applianceStateService = applianceStateService;
            _cloudDomainManagerService = cloudDomainManagerService;
            _unitConversionService = unitConversionService;
            _languageService = languageService;
            Colors = colors;
            AppDataService = appDataService;
            _analyticsService = analyticsService;
            
            ShowApplianceInfoCommand = new RelayCommand(() =>
            {
                if (Appliance == null)
                    return;

                // The payload carries the ID, interface type and model so that the menu view model
                // can look up the same purifier.
                var idPayload = new ApplianceIdPayload()
                {
                    ApplianceID = Appliance.ItemId,
                    ViewModelInterfaceType = Appliance.ViewModelInterfaceType,
                    ModelType = Appliance.ModelType
                };

                Navigation?.NavigateTo<IPurifierMeatBallMenuViewModel>(idPayload);
            });

            CancelCommand = new RelayCommand(()
                => Navigation?.NavigateBack());

            ShowModeControlCommand = new RelayCommand(() =>
            {
                // The tap is ignored unless the appliance allows mode remote control.
                // ShowOptionControlCommand applies the same rule to options.
                if (Appliance == null || !Appliance.IsModeRemoteControlEnabled)
                    return;

                Navigation.ShowRemote(Appliance, RemoteTypes.HimalayaModes);
            });

            ShowOptionControlCommand = new RelayCommand(() =>
            {
                if (Appliance == null || !Appliance.IsOptionRemoteControlEnabled)
                    return;
                Navigation?.ShowRemote(Appliance, RemoteTypes.HimalayaOptions);
            });

            // The tuple's value type chooses which reading the detail view opens on. Its
            // trackEngagement flag decides whether an OAQ engagement event, tagged with the
            // device's friendly name, is logged before navigating.
            ShowNerdViewCommand = new RelayCommand<(PurifierValueType valueType, bool trackEngagement)>(himalayaValueType =>
            {
                if (Appliance == null)
                    return;

                if (himalayaValueType.trackEngagement)
                {
                    _analyticsService?.TrackEvent(Event.EngagementOAQ,
                        new Dictionary<string, string>
                        {
                            { EventProperty.Device, Helper.GetApplianceFriendlyName(Appliance.ModelType) }
                        });
                }

                var payload = new PurifierNerdViewPayload()
                {
                    ApplianceID = Appliance.ItemId,
                    ViewModelInterfaceType = Appliance.ViewModelInterfaceType,
                    ModelType = Appliance.ModelType,
                    ValueType = himalayaValueType.valueType
                };

                Navigation?.NavigateTo<IPurifierNerdViewModel>(payload);
            });
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns the reading's raw value, or -1 for particulate readings while the purifier is
        /// unavailable or powered off.
        /// </summary>
        public int GetValue(PurifierValueType himalayaValueType)
        {
            if (ShouldReturnEmptyVal(himalayaValueType))
                return -1;

            return Appliance.GetByValueType(himalayaValueType).Value;
        }

        /// <summary>
        /// Both sides must hold. PM2_5 with WorkMode PowerOff gives true, while TVOC with PowerOff
        /// gives false, so its stored value is still returned. A null appliance makes both state
        /// comparisons false.
        /// </summary>
        bool ShouldReturnEmptyVal(PurifierValueType himalayaValueType) =>
            (Appliance?.State == Models.Cloud.Appliances.PurifierState.Unavailable ||
            Appliance?.WorkMode == Models.Cloud.Appliances.PurifierWorkMode.PowerOff)
            &&
            (himalayaValueType == PurifierValueType.PM1 ||
            himalayaValueType == PurifierValueType.PM2_5 ||
            himalayaValueType == PurifierValueType.PM10);

        /// <summary>
        /// The appliance model is passed along, so the same value can get a different scale on
        /// different models.
        /// </summary>
        public int GetMaxScaleValue(float value, PurifierValueType valueType)
        {
            return ApplianceValueMapper.GetMaxScaleValue(value, valueType, Appliance.Model);
        }
    
        public int GetMaxScaleForBarCharts(List<Entry> entries)
        {
            // A null list or an empty list both leave this null, since the nullable Max returns
            // null for no elements, and the method then returns 0.
            float? chartsMaxValue = entries?.Max(e => e?.Value);

            if (!chartsMaxValue.HasValue)
            {
                return 0;
            }

            // Maximums under 500 get a floor of 500, so 120 gives 500, while 733.6 rounds to 734.
            return chartsMaxValue < 500 && chartsMaxValue < 500 ? 500 : (int)Math.Round(chartsMaxValue.Value);
        }

        /// <summary>
        /// The second-to-last entry is expected to be the previous hour's slot. At 14:20 local time
        /// the expected label is "13:00", and any other label returns true. Fewer than two entries
        /// return false.
        /// </summary>
        public bool HasLastHourChanged(List<Entry> entries)
        {
            var resultHasLastHourChanged = false;

            if (entries != null && entries.Count > 1)
            {
                var previousHourlyEntry = entries[entries.Count - 2];
                var hourForPreviousHourlyEntryTitle = DateTime.Now.AddHours(-1).ToString("HH:00");

                resultHasLastHourChanged = hourForPreviousHourlyEntryTitle != previousHourlyEntry.Label;
            }

            return resultHasLastHourChanged;
        }

        public (int MinScale, int MaxScale) GetScalesForLineCharts(PurifierValueType valueType, List<Entry> entries)
        {
            // (-1, -1) marks that no TVOC scale applies during calibration. Other cases use 0 as
            // the minimum and the model-based scale of the largest entry as the maximum.
            if (valueType == PurifierValueType.TVOC && Appliance.IsTVOCCalibrating)
            {
                return (-1, -1);
            }

            var leftScaleMaxVal = GetMaxScaleValue(entries.Max(e => e.Value), valueType);

            return (0, leftScaleMaxVal);
        }
        #endregion

        #region PayloadMethods 
        public override void InitWithPayload(Guid payloadId)
        {
            // A null payload leaves Appliance and DeviceModel as they were.
            base.InitWithPayload(payloadId);

            var payload = LoadPayload<ApplianceIdPayload>(payloadId);

            if (payload == null)
                return;

            Appliance = _applianceStateService.GetPurifierAppliance(payload.ViewModelInterfaceType, payload.ApplianceID);
            // This becomes 0 when no appliance is found. It drives the PureA9 check in
            // FilterLifeKey.
            DeviceModel = (Models.Cloud.Appliances.ApplianceModel)(Appliance?.ModelType ?? 0);
        }
        #endregion

        #region ApplianceListener
        public override void OnActivated()
        {
            base.OnActivated();

            // Removing the handler before adding it keeps a single subscription when OnActivated
            // runs more than once.
            _cloudDomainManagerService.ApplianceNameChanged -= ApplianceNameChanged;
            _cloudDomainManagerService.ApplianceNameChanged += ApplianceNameChanged;
        }

        void ApplianceNameChanged(object sender, ApplianceNameChangedEventArgs eventArgs)
        {
            // Only a rename whose ID matches the loaded purifier is applied, and events for other
            // appliances are ignored.
            if (Appliance != null && Appliance.ItemId.Equals(eventArgs.ApplianceID))
            {
                Appliance.ApplianceName = eventArgs.UpdatedName;
            }
        }
        #endregion
    }
}
