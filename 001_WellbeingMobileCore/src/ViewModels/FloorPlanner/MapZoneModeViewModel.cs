/*
 * Lets the user pick a cleaning power mode for a map zone and writes the choice into the shared
 * IMapZonePayload. OnLoaded builds the options, three when the payload has power modes and Power
 * plus Eco otherwise, and preselects a default. When IsEditMode is set, each tap commits at once:
 * it stores PowerMode and invokes the payload's Done callback, and the Save button is hidden.
 * Otherwise Save commits the choice. Back returns to the change menu in edit mode and to the name
 * panel otherwise.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Analytics.Abstractions;
using PanelTypes = WellbeingMobile.Core.Navigation.PanelTypes;

namespace WellbeingMobile.Core.ViewModels.FloorPlanner
{
    public class MapZoneModeViewModel : WellbeingBaseViewModel, IMapZoneModeViewModel
    {
        private readonly ILanguageService _languageService;
        private readonly IMapZonePayload _payload;
        private List<MapZoneModeItem> _items;
        /// <summary>
        /// Null until OnLoaded preselects a value. SaveButtonEnabled depends on this field, so Save
        /// stays disabled until then.
        /// </summary>
        private RobotPowerModes? _selectedMode;
        private bool _isEditMode;

        public MapZoneModeViewModel(IWellbeingNavigation navigation, ILanguageService languageService, IMapZonePayload payload, IAnalyticsService analyticsService) : base(navigation)
        {
            FriendlyName = "Floorplanner map zone mode";
            _languageService = languageService;
            _payload = payload;

            CancelCommand = new RelayCommand(() => navigation.DismissPanel());

            BackCommand = new RelayCommand(() =>
            {
                navigation.DismissPanel();
                // Edit mode commits the current selection again on the way back, so the payload
                // holds the shown value even if no tap happened.
                if (IsEditMode)
                {
                    _payload.PowerMode = SelectedMode;
                    _payload.Done?.Invoke();
                }

                if (_payload.EditMode)
                {
                    var vm = Resolver.Resolve<IMapZoneChangeViewModel>();
                    Navigation.ShowPanel(PanelTypes.RobotMapZoneChange, vm);
                }
                else
                {
                    var vm = Resolver.Resolve<IMapZoneNameViewModel>();
                    navigation.ShowPanel(PanelTypes.RobotMapZoneName, vm);
                }
            });
            SaveCommand = new RelayCommand(() =>
            {
                // Without a selection nothing is recorded, the panel stays open and Done is not
                // called.
                if (!SelectedMode.HasValue) return;

                // The mode is sent to analytics as its enum name.
                analyticsService?.TrackEvent(Event.EngagementRvcAddCleanZoneCategory, new Dictionary<string, string> { { "Mode", SelectedMode.HasValue ? SelectedMode.Value.ToString() : string.Empty } });
                navigation.DismissPanel();
                // PowerMode is written before Done is invoked, so the callback reads the new mode.
                _payload.PowerMode = SelectedMode;
                _payload.Done?.Invoke();
            });
            SetSelectedModeCommand = new RelayCommand<RobotPowerModes?>(mode =>
            {
                // A null argument is ignored and leaves the previous selection in place.
                if (!mode.HasValue) return;
                SelectedMode = mode.Value;
                // Outside edit mode a tap only changes the highlighted selection. Nothing reaches
                // the payload until Save runs.
                if (!IsEditMode) return;
                analyticsService?.TrackEvent(Event.EngagementRvcAddCleanZoneCategory, new Dictionary<string, string> { { "Mode", SelectedMode.HasValue ? SelectedMode.Value.ToString() : string.Empty } });
                _payload.PowerMode = SelectedMode;
                _payload.Done?.Invoke();
            });

            // Copied once at construction. Title and Description read _payload.EditMode live
            // instead, so the two can drift if the payload changes later.
            IsEditMode = _payload.EditMode;
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            var items = new List<MapZoneModeItem>();
            if (_payload.HasPowerModes)
            {
                items.Add(new MapZoneModeItem
                {
                    Mode = RobotPowerModes.Power,
                    Title = _languageService.GetResourceString(StringKey.RemoteCleaningModesPower),
                    Description = _languageService.GetResourceString(StringKey.RemoteCleaningModesPowerDescription)
                });
                items.Add(new MapZoneModeItem
                {
                    Mode = RobotPowerModes.Regular,
                    Title = _languageService.GetResourceString(StringKey.RemoteCleaningModesRegular),
                    Description = _languageService.GetResourceString(StringKey.RemoteCleaningModesRegularDescription)
                });
                // With power modes, Eco is labelled with the Silent string. Without them, it uses
                // the SilentEco label.
                items.Add(new MapZoneModeItem
                {
                    Mode = RobotPowerModes.Eco,
                    Title = _languageService.GetResourceString(StringKey.RemoteCleaningModesSilent),
                    Description = _languageService.GetResourceString(StringKey.RemoteCleaningModesSilentDescription)
                });
            }
            else
            {
                items.Add(new MapZoneModeItem
                {
                    Mode = RobotPowerModes.Power,
                    Title = _languageService.GetResourceString(StringKey.RemoteCleaningModesPower),
                    Description = _languageService.GetResourceString(StringKey.RemoteCleaningModesPowerDescription)
                });
                items.Add(new MapZoneModeItem
                {
                    Mode = RobotPowerModes.Eco,
                    Title = _languageService.GetResourceString(StringKey.RemoteCleaningModesSilentEco),
                    Description = _languageService.GetResourceString(StringKey.RemoteCleaningModesSilentDescription)
                });
            }

            // NotSet is treated like null. For example, a payload with PowerMode NotSet and
            // HasPowerModes false preselects Power.
            if (_payload.PowerMode == null || _payload.PowerMode == RobotPowerModes.NotSet)
            {
                SelectedMode = _payload.HasPowerModes ? RobotPowerModes.Regular : RobotPowerModes.Power;
            }
            else
            {
                SelectedMode = _payload.PowerMode;
            }

            Items = items;
        }

        public List<MapZoneModeItem> Items
        {
            get => _items;
            private set
            {
                _items = value;
                NotifyPropertyChanged();
            }
        }

        public RobotPowerModes? SelectedMode
        {
            get => _selectedMode;
            private set
            {
                _selectedMode = value;
                NotifyPropertyChanged();
                // Save's enabled state is derived from the selection, so the view is told to
                // re-read it as well.
                NotifyPropertyChanged(nameof(SaveButtonEnabled));
            }
        }

        public bool IsEditMode
        {
            get => _isEditMode;
            private set
            {
                _isEditMode = value;
                NotifyPropertyChanged();
                // The Save button's visibility is derived from edit mode, so it is refreshed
                // together with it.
                NotifyPropertyChanged(nameof(SaveButtonVisible));
            }
        }

        public string Title => _languageService.GetResourceString(_payload.EditMode ? StringKey.RemoteModeTitle : StringKey.AddTaskSelectMode);
        public string Description => _payload.EditMode ? string.Empty : _languageService.GetResourceString(StringKey.MapsCleanZoneDefaultBody);
        public bool SaveButtonEnabled => SelectedMode != null;
        public bool SaveButtonVisible => !IsEditMode;
        public string ButtonTitle => _languageService.GetResourceString(StringKey.SaveButton);

        /// <summary>
        /// Only leftward navigation is offered from this panel.
        /// </summary>
        public Directions EnabledNavigationDirection => Directions.Left;

        public RelayCommand CancelCommand { get; }
        public RelayCommand BackCommand { get; }
        public RelayCommand SaveCommand { get; }
        public RelayCommand<RobotPowerModes?> SetSelectedModeCommand { get; }
    }

    /// <summary>
    /// One selectable mode row. Title and Description are localized when OnLoaded runs.
    /// </summary>
    public class MapZoneModeItem
    {
        public RobotPowerModes Mode { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
    }
}
