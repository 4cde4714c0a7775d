/*
 * Lets the user choose the robot power mode for a task, with adaptive mode tied to a zone
 * selection. InitWithPayload reads a RobotModeViewPayload and turns adaptive cleaning off when the
 * robot has no maps or the payload has no selected zones. It swaps an Adaptive mode that is no
 * longer allowed for a default, then builds the list of selectable modes. ReturnCommand sends the
 * chosen mode back and adds the zone selection only for an allowed Adaptive choice. CancelCommand
 * returns to the task list without a result.
 */
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Core.ViewModels.FloorPlanner;

namespace WellbeingMobile.Core.ViewModels.Tasks
{
    public class EditTaskRobotModeViewModel : WellbeingBaseViewModel, IEditTaskRobotModeViewModel
    {
        #region Dependency injected
        private readonly ILanguageService _languageService;
        private readonly IApplianceStateService _applianceStateService;
        #endregion

        /// <summary>
        /// Robot maps from the appliance state service; used only in InitWithPayload to decide
        /// whether adaptive is available and which disabled message to show.
        /// </summary>
        private List<MapItem> _floorPlannermaps;
        /// <summary>
        /// Zone selection received in the payload; ReturnCommand passes it back unchanged when
        /// Adaptive is chosen.
        /// </summary>
        private RobotZoneClean _cleanSelection;

        private List<RobotModeItem> _items;
        private WellbeingRobotPowerModes _selectedMode;
        private bool _isAdaptiveCleaningEnabled;
        private List<RobotOrderedZone> _zones;
        private bool _hasPowerLevels;

        public EditTaskRobotModeViewModel(IWellbeingNavigation navigation,
            ILanguageService languageService,
            IApplianceStateService applianceStateService) : base (navigation)
        {
            _languageService = languageService;
            _applianceStateService = applianceStateService;

            ReturnCommand = new RelayCommand(() =>
            {
                var payload = new RobotModeViewPayload()
                {
                    PowerMode = SelectedMode
                };
                // The clean selection is attached only for an allowed Adaptive choice, so any
                // other mode returns CleanSelection as null; ApplianceId is not set on the
                // returned payload.
                if (IsAdaptiveCleaningEnabled && SelectedMode == WellbeingRobotPowerModes.Adaptive)
                {
                    payload.CleanSelection = _cleanSelection;
                }

                NavigateBack(payload);
            });

            CancelCommand = new RelayCommandAsync(async () => 
            {
                // Goes to the task list with no payload, so no mode choice is returned.
                await navigation.NavigateBack<ITasksViewModel>();
            });
        }

        public List<RobotModeItem> Items
        {
            get => _items;
            private set
            {
                _items = value;
                NotifyPropertyChanged(nameof(Items));
            }
        }

        /// <summary>
        /// Unlike the other state properties, this one has a public setter, so the choice can be
        /// changed from outside; ReturnCommand reads it.
        /// </summary>
        public WellbeingRobotPowerModes SelectedMode
        {
            get => _selectedMode;
            set
            {
                _selectedMode = value;
                NotifyPropertyChanged(nameof(SelectedMode));
            }
        }

        public bool IsAdaptiveCleaningEnabled { get => _isAdaptiveCleaningEnabled; private set { _isAdaptiveCleaningEnabled = value; NotifyPropertyChanged(nameof(IsAdaptiveCleaningEnabled)); } }

        public List<RobotOrderedZone> Zones { get => _zones; private set { _zones = value; NotifyPropertyChanged(nameof(Zones)); } }

        public bool HasPowerLevels { get => _hasPowerLevels; private set { _hasPowerLevels = value; NotifyPropertyChanged(nameof(HasPowerLevels)); } }

        #region Commands

        public RelayCommand ReturnCommand { get; }

        public RelayCommandAsync CancelCommand { get; }

        #endregion

        public override void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);
            var payload = LoadPayload<RobotModeViewPayload>(payloadId);
            if (payload == null)
            {
                return;
            }

            // Set from the payload first and possibly turned off a few lines below, so bindings
            // can see two notifications for it.
            IsAdaptiveCleaningEnabled = payload.IsAdaptiveCleaningEnabled;
            HasPowerLevels = payload.HasPowerLevels;

            _cleanSelection = payload.CleanSelection;

            _floorPlannermaps = _applianceStateService?.GetAppliance<IRobotViewModel>(payload.ApplianceId)?.Maps;
            // Falls back to an empty list so the Count check below never meets null.
            Zones = payload.CleanSelection?.OrderedZones ?? new List<RobotOrderedZone>();

            // Adaptive needs both map data and at least one selected zone. Example: the payload
            // enables adaptive but the selection holds 0 zones, so adaptive is turned off here.
            if (_floorPlannermaps == null || Zones.Count == 0)
            {
                IsAdaptiveCleaningEnabled = false;
            }

            // An Adaptive mode that is no longer allowed is replaced by RobotHelper's default,
            // which depends on whether the robot has power levels; any other mode is kept as
            // given.
            if (!IsAdaptiveCleaningEnabled && payload.PowerMode == WellbeingRobotPowerModes.Adaptive)
            {
                SelectedMode = RobotHelper.DefaultPowerMode(payload.HasPowerLevels);
            }
            else
            {
                SelectedMode = payload.PowerMode;
            }

            // True when at least one map has any zone, of any type; null maps, map entries or zone
            // lists all count as having no zones.
            var mapsAvailable = _floorPlannermaps?.Any(map => map?.InteractiveMap?.Zones?.Any() ?? false) ?? false;
            string adaptiveCleaningDisabledMessage = "";
            // With no zoned maps, the message explains that zones are missing. Otherwise adaptive
            // is unavailable for another reason, for example no zones selected, and the generic
            // adaptive message is used.
            if (!mapsAvailable)
                adaptiveCleaningDisabledMessage = _languageService.GetResourceString(StringKey.RemoteCleanZonesUnavailableDescription);
            else
                adaptiveCleaningDisabledMessage = _languageService.GetResourceString(StringKey.RemoteCleaningModesAdaptiveUnavailableDescription);
            var items = new List<RobotModeItem>();
            // Robots with power levels get four modes in this order: Power, Regular, Eco under the
            // Silent title, and Adaptive.
            if (payload.HasPowerLevels)
            {
                items.Add(new RobotModeItem
                {
                    Mode = WellbeingRobotPowerModes.Power,
                    Title = _languageService.GetResourceString(StringKey.RemoteCleaningModesPower),
                    Description = _languageService.GetResourceString(StringKey.RemoteCleaningModesPowerDescription),
                });
                items.Add(new RobotModeItem
                {
                    Mode = WellbeingRobotPowerModes.Regular,
                    Title = _languageService.GetResourceString(StringKey.RemoteCleaningModesRegular),
                    Description = _languageService.GetResourceString(StringKey.RemoteCleaningModesRegularDescription),
                });
                items.Add(new RobotModeItem
                {
                    Mode = WellbeingRobotPowerModes.Eco,
                    Title = _languageService.GetResourceString(StringKey.RemoteCleaningModesSilent),
                    Description = _languageService.GetResourceString(StringKey.RemoteCleaningModesSilentDescription),
                });
                // The adaptive item always carries the disabled message; this method sets no
                // enabled flag on the item, and IsAdaptiveCleaningEnabled is exposed separately.
                items.Add(new RobotModeItem
                {
                    Mode = WellbeingRobotPowerModes.Adaptive,
                    Title = _languageService.GetResourceString(StringKey.RemoteCleaningModesAdaptive),
                    Description = _languageService.GetResourceString(StringKey.RemoteCleaningModesAdaptiveDescription),
                    DisabledDescription = adaptiveCleaningDisabledMessage
                });
            }
            else
            {
                // Without power levels only Power, Eco (under the SilentEco title) and Adaptive
                // are offered; there is no Regular option.
                items.Add(new RobotModeItem
                {
                    Mode = WellbeingRobotPowerModes.Power,
                    Title = _languageService.GetResourceString(StringKey.RemoteCleaningModesPower),
                    Description = _languageService.GetResourceString(StringKey.RemoteCleaningModesPowerDescription),
                });
                items.Add(new RobotModeItem
                {
                    Mode = WellbeingRobotPowerModes.Eco,
                    Title = _languageService.GetResourceString(StringKey.RemoteCleaningModesSilentEco),
                    Description = _languageService.GetResourceString(StringKey.RemoteCleaningModesSilentDescription),
                });
                items.Add(new RobotModeItem
                {
                    Mode = WellbeingRobotPowerModes.Adaptive,
                    Title = _languageService.GetResourceString(StringKey.RemoteCleaningModesAdaptive),
                    Description = _languageService.GetResourceString(StringKey.RemoteCleaningModesAdaptiveDescription),
                    DisabledDescription = adaptiveCleaningDisabledMessage
                });
            }

            // Assigned once at the end, so the list notification fires only after every item
            // exists.
            Items = items;
        }
    }

    /// <summary>
    /// Used in both directions: the caller fills every field, while ReturnCommand fills only
    /// PowerMode and, for an allowed Adaptive choice, CleanSelection.
    /// </summary>
    public class RobotModeViewPayload : IPayload
    {
        public ApplianceID ApplianceId { get; set; }
        public bool HasPowerLevels { get; set; }
        public WellbeingRobotPowerModes PowerMode { get; set; }
        public bool IsAdaptiveCleaningEnabled { get; set; }
        public RobotZoneClean CleanSelection { get; set; }
    }
}
