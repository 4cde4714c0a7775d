/*
 * Collects the zone's name through a ValidatableProperty that needs a non-empty value within the
 * maximum name length. The value listener refreshes the helper text and cuts input to 15
 * characters. Next stores the name in the shared IMapZonePayload. It then either finishes through
 * Done, for edits and avoid zones, or opens the mode panel for new clean zones. Back returns to
 * the change menu in edit mode and to the category panel otherwise. OnLoaded pre-fills an existing
 * name, and OnActivated refreshes the helper text each time the panel activates.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Analytics.Abstractions;
using PanelTypes = WellbeingMobile.Core.Navigation.PanelTypes;

namespace WellbeingMobile.Core.ViewModels.FloorPlanner
{
    public class MapZoneNameViewModel : WellbeingBaseViewModel, IMapZoneNameViewModel
    {
        /// <summary>
        /// The hard cap applied by the value listener, and the length at which the helper text
        /// switches to the error message.
        /// </summary>
        private const int _lengthMax = 15;

        private readonly ILanguageService _languageService;
        private readonly IMapZonePayload _payload;
        private ValidatableProperty<string> _mapName;
        private string _mapNameHelperText;

        public MapZoneNameViewModel(IWellbeingNavigation navigation, ILanguageService languageService, IMapZonePayload payload, IAnalyticsService analyticsService) : base(navigation)
        {
            FriendlyName = "Floorplanner map zone name";
            _languageService = languageService;
            _payload = payload;
            MapName = new ValidatableProperty<string>(string.Empty, ValidationRuleFactory.StringMandatoryValidationRule, ValidationRuleFactory.StringMaxNameLengthValidationRule)
            {
                ValueChangedListener = () =>
                {
                    // Runs before truncation, so it sees the raw length. Typing 16 characters
                    // shows the error text, and the value is then cut to 15.
                    UpdateHelperText();
                    // Only allow 15 chars
                    if (MapName.Value.Length > _lengthMax) 
                    {
                        // Keeps the first 15 characters. For example, a 20-character paste becomes
                        // its first 15.
                        _mapName.Value = _mapName.Value.Substring(0, _lengthMax);
                    }
                    NotifyPropertyChanged(nameof(MapName));
                    NotifyPropertyChanged(nameof(NextButtonEnabled));
                }
            };

            CancelCommand = new RelayCommand(() => navigation.DismissPanel());

            BackCommand = new RelayCommand(() =>
            {
                navigation.DismissPanel();
                if (_payload.EditMode)
                {
                    var vm = Resolver.Resolve<IMapZoneChangeViewModel>();
                    Navigation.ShowPanel(PanelTypes.RobotMapZoneChange, vm);
                }
                else
                {
                    var vm = Resolver.Resolve<IMapZoneCategoryViewModel>();
                    navigation.ShowPanel(PanelTypes.RobotMapZoneCategory, vm);
                }
            });
            NextCommand = new RelayCommand(() =>
            {
                // An invalid name leaves the panel open and changes nothing.
                if (!MapName.IsValid) return;

                analyticsService?.TrackEvent(Event.EngagementRvcAddCleanZoneCategory, new Dictionary<string, string> { { "Name", MapName.Value } });
                navigation.DismissPanel();
                _payload.Name = MapName.Value;
                // Avoid zones and edits skip the mode step entirely and complete right after
                // naming.
                if (_payload.EditMode || _payload.Type == ZoneTypes.Avoid)
                {
                    _payload.Done?.Invoke();
                }
                else
                {
                    var vm = Resolver.Resolve<IMapZoneModeViewModel>();
                    navigation.ShowPanel(PanelTypes.RobotMapZoneMode, vm);
                }
            });
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            // A blank or whitespace-only payload name is not copied in, so the field keeps its
            // empty start value. Disposing a payload resets Name to an empty string, which counts
            // as blank here.
            if (!string.IsNullOrWhiteSpace(_payload.Name))
            {
                MapName.Value = _payload.Name;
            }
        }

        public override void OnActivated()
        {
            base.OnActivated();
            UpdateHelperText();
        }

        public bool NextButtonEnabled => MapName.IsValid;
        public ValidatableProperty<string> MapName
        {
            get => _mapName;
            private set
            {
                _mapName = value;
                NotifyPropertyChanged();
            }
        }

        private void UpdateHelperText()
        {
            // Empty input shows the entry instruction. A length of 15 or more shows the name-error
            // string, and anything shorter clears the text.
            if (MapName.Value.Length == 0)
            {
                MapNameHelperText = _languageService.GetResourceString(StringKey.AccountManagementEnterNameInstruction);
            }
            else if(MapName.Value.Length >= _lengthMax)
            {
                MapNameHelperText = _languageService.GetResourceString(StringKey.AccountManagementNameError);
            }
            else
            {
                MapNameHelperText = string.Empty;
            }
        }

        public string MapNameHelperText
        {
            get => _mapNameHelperText;
            set
            {
                _mapNameHelperText = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Leftward navigation is enabled only when a new avoid zone is being created.
        /// </summary>
        public Directions EnabledNavigationDirection => _payload.Type == ZoneTypes.Avoid && !_payload.EditMode ? Directions.Left : Directions.None;
        /// <summary>
        /// The label follows the next step: Done when editing, Save when an avoid zone finishes
        /// here, and Next when the mode panel still follows.
        /// </summary>
        public string ButtonTitle => _payload.EditMode ? _languageService.GetResourceString(StringKey.DoneButton) : 
            _languageService.GetResourceString(_payload.Type  == ZoneTypes.Avoid ? StringKey.SaveButton : StringKey.NextButton);
        public RelayCommand CancelCommand { get; }
        public RelayCommand BackCommand { get; }
        public RelayCommand NextCommand { get; }
    }
}
