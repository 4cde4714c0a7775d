/*
 * Backs the screen shown after a robot finishes mapping, where the user keeps, saves, names or
 * renames a persistent map. InitWithPayload reads the payload, fills localized labels, looks up
 * the robot and, when a map id is given, fetches the interactive map from the cloud and builds a
 * drawable floor-planner map from it. DrawMapIfCan renders that map on a SkiaSharp canvas once it
 * exists. The cancel, keep-learning and save commands send keep/freeze flags for the fetched map.
 * Saving then opens a naming panel bound back to this view model, whose SaveMapNameCommand stores
 * the name and rebuilds the navigation stack according to the entry point and PanelType.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Navigation;
using SkiaSharp;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Analytics.Abstractions;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Core.ViewModels.MyAppliances;

namespace WellbeingMobile.Core.ViewModels.FloorPlanner
{
    public class RobotMappingCompletedViewModel : WellbeingBaseViewModel, IRobotMappingCompletedViewModel
    {
        private readonly ILanguageService languageService;
        private readonly IApplianceStateService applianceStateService;
        private readonly ICloudRvcService cloudRvcService;
        private readonly IMapDrawerService mapDrawerService;
        private readonly IColors colors;
        private readonly IMapsHandler mapsHandler;
        private readonly IAnalyticsService analyticsService;
        private readonly IAppDataService appDataService;

        /// <summary>
        /// Drawing state filled in InitWithPayload and read by DrawMapIfCan; the colours and paint
        /// keep their defaults if initialization returns before the robot is resolved.
        /// </summary>
        private SKColor mapPersistentBackgroundColor;
        private SKColor robotIconColor;
        private SKPaint mapPersistentBodyPaint;
        /// <summary>
        /// Map fetched from the cloud; it stays null when no map id was given or the fetch failed,
        /// and then the keep-learning and save commands do nothing and cancel only navigates back.
        /// </summary>
        private InteractiveMap interactiveMap;
        /// <summary>
        /// Copied from the payload; it decides back-button and keep-learning visibility, whether
        /// cancel updates the map, and where SaveMapNameChanges navigates afterwards.
        /// </summary>
        private RobotMappingCompleteEntryPointTypes entryPoint;
        private IMarchingSquareMapGenerator floorPlannerMap;

        private string _persistentMapId;
        private string _title;
        private string _descriptionTitle;
        private string _description;
        private string _saveMapButtonTitle;
        private string _keepLearningButtonTitle;
        private string _mapNameTitle;
        private StringKey _mapNameInputLabel;
        private string _mapNameSaveButtonTitle;
        private bool _showKeepLearning;
        private bool _backButtonVisible;
        private bool hasInteractiveMapCapability;

        /// <summary>
        /// Resolved from the payload's appliance id; if no robot matches, initialization stops here
        /// and no map is loaded.
        /// </summary>
        public virtual IRobotViewModel Appliance { get; private set; }

        /// <summary>
        /// The setter raises a change notification so the view can redraw once the asynchronous
        /// load assigns the map.
        /// </summary>
        public virtual IMarchingSquareMapGenerator FloorPlannerMap
        {
            get => floorPlannerMap;
            set
            {
                floorPlannerMap = value;
                NotifyPropertyChanged(nameof(FloorPlannerMap));
            }
        }

        /// <summary>
        /// Starts empty with one mandatory-string rule; its value listener re-raises MapName so
        /// bindings refresh as the user edits.
        /// </summary>
        public ValidatableProperty<string> MapName { get; }

        public string PersistentMapId
        {
            get => _persistentMapId;
            set
            {
                _persistentMapId = value;
                NotifyPropertyChanged(nameof(PersistentMapId));
            }
        }

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                NotifyPropertyChanged(nameof(Title));
            }
        }

        public string DescriptionTitle
        {
            get => _descriptionTitle;
            set
            {
                _descriptionTitle = value;
                NotifyPropertyChanged(nameof(DescriptionTitle));
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                NotifyPropertyChanged(nameof(Description));
            }
        }

        public string SaveMapButtonTitle
        {
            get => _saveMapButtonTitle;
            set
            {
                _saveMapButtonTitle = value;
                NotifyPropertyChanged(nameof(SaveMapButtonTitle));
            }
        }

        public string KeepLearningButtonTitle
        {
            get => _keepLearningButtonTitle;
            set
            {
                _keepLearningButtonTitle = value;
                NotifyPropertyChanged(nameof(KeepLearningButtonTitle));
            }
        }

        public string MapNameTitle
        {
            get => _mapNameTitle;
            set
            {
                _mapNameTitle = value;
                NotifyPropertyChanged(nameof(MapNameTitle));
            }
        }

        public StringKey MapNameInputLabel
        {
            get => _mapNameInputLabel;
            set
            {
                _mapNameInputLabel = value;
                NotifyPropertyChanged(nameof(MapNameInputLabel));
            }
        }

        public string MapNameSaveButtonTitle
        {
            get => _mapNameSaveButtonTitle;
            set
            {
                _mapNameSaveButtonTitle = value;
                NotifyPropertyChanged(nameof(MapNameSaveButtonTitle));
            }
        }

        public bool ShowKeepLearning
        {
            get => _showKeepLearning;
            set
            {
                _showKeepLearning = value;
                NotifyPropertyChanged(nameof(ShowKeepLearning));
            }
        }

        /// <summary>
        /// True only when the screen was opened from the maps list.
        /// </summary>
        public bool BackButtonVisible
        {
            get => _backButtonVisible;
            private set
            {
                _backButtonVisible = value;
                NotifyPropertyChanged(nameof(BackButtonVisible));
            }
        }

        /// <summary>
        /// Unit has the InteractiveMap capability
        /// </summary>
        public bool HasInteractiveMapCapability
        {
            get => hasInteractiveMapCapability;
            private set
            {
                hasInteractiveMapCapability = value;
                NotifyPropertyChanged(nameof(HasInteractiveMapCapability));
            }
        }

        /// <summary>
        /// Invoked with the new name only when saving in RobotMapRename mode; a null callback is
        /// skipped.
        /// </summary>
        public Action<string> RenameMapCallbackAction { get; set; }

        public RelayCommandAsync CancelCommand { get; private set; }

        public RelayCommandAsync KeepLearningCommand { get; private set; }

        public RelayCommandAsync SaveMapCommand { get; private set; }

        public RelayCommandAsync SaveMapNameCommand { get; private set; }

        /// <summary>
        /// Defaults to RobotMapName and selects which branch SaveMapNameChanges takes after the
        /// name update.
        /// </summary>
        public PanelTypes PanelType { get; set; } = PanelTypes.RobotMapName;

        public RobotMappingCompletedViewModel(IWellbeingNavigation wellbeingNavigation,
            ILanguageService languageService,
            IApplianceStateService applianceStateService,
            ICloudRvcService cloudRvcService,
            IMapDrawerService mapDrawerService,
            IColors colors,
            IMapsHandler mapsHandler,
            IAnalyticsService analyticsService,
            IAppDataService appDataService) : base(wellbeingNavigation)
        {
            this.languageService = languageService;
            this.applianceStateService = applianceStateService;
            this.cloudRvcService = cloudRvcService;
            this.mapDrawerService = mapDrawerService;
            this.colors = colors;
            this.mapsHandler = mapsHandler;
            this.analyticsService = analyticsService;
            this.appDataService = appDataService;

            MapName = new ValidatableProperty<string>(string.Empty, new Expression<Func<string, bool>>[] { ValidationRuleFactory.StringMandatoryValidationRule });
            MapName.ValueChangedListener = () => NotifyPropertyChanged(nameof(MapName));

            CancelCommand = new RelayCommandAsync(ExecuteCancelCommand);
            KeepLearningCommand = new RelayCommandAsync(ExecuteKeepLearningCommand);
            // Only the save-name command has a CanExecute check, which needs a non-blank name, a
            // robot with an item id and a map id.
            SaveMapNameCommand = new RelayCommandAsync(SaveMapNameChanges, CanSaveMapNameChanges);
            SaveMapCommand = new RelayCommandAsync(ExecuteSaveMapCommand);
        }

        /// <summary>
        /// Declared async void, so the caller does not wait for it: labels are set at once while
        /// the map fetch continues, and each early return leaves the later fields at their
        /// defaults.
        /// </summary>
        public override async void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);

            // A missing payload leaves the screen without labels, robot or map.
            var payload = LoadPayload<RobotMappingCompletedPayload>(payloadId);
            if (payload == null)
            {
                return;
            }

            entryPoint = payload.EntryPoint;
            // Example: an Interstitial entry point gives no back button, shows Keep Learning and
            // uses the interstitial friendly name, while MapsList gives the opposite on all three.
            BackButtonVisible = entryPoint == RobotMappingCompleteEntryPointTypes.MapsList;
            PersistentMapId = payload.PersistentMapId;
            FriendlyName = entryPoint == RobotMappingCompleteEntryPointTypes.Interstitial ? "Map Ready Interstitial" : "Rename Map";
            ShowKeepLearning = entryPoint == RobotMappingCompleteEntryPointTypes.Interstitial;

            mapPersistentBackgroundColor = SKColor.Parse(colors.Background.ColorString);
            DescriptionTitle = languageService.GetResourceString(StringKey.MapsCleanableAreaHeader);
            Description = languageService.GetResourceString(StringKey.MapsCleanableAreaBody);
            SaveMapButtonTitle = languageService.GetResourceString(StringKey.SaveMapButton);
            KeepLearningButtonTitle = languageService.GetResourceString(StringKey.KeepLearningButton);
            MapNameTitle = languageService.GetResourceString(StringKey.MapsNameMapHeader);
            // Set as a key rather than a resolved string, unlike the other labels.
            MapNameInputLabel = StringKey.AccountManagementName;
            MapNameSaveButtonTitle = languageService.GetResourceString(StringKey.SaveButton);

            Appliance = applianceStateService.GetAppliance<IRobotViewModel>(payload.ApplianceID);
            if (Appliance == null)
            {
                return;
            }

            Title = Appliance.ApplianceName;
            // The robot icon colour and the fill paint for the map body both come from the robot's
            // own colour values.
            robotIconColor = SKColor.Parse(Appliance.RobotColorHex?.ColorString);
            mapPersistentBodyPaint = new SKPaint
            {
                Color = SKColor.Parse(Appliance.RobotPersistentMapColorHex?.ColorString),
                Style = SKPaintStyle.Fill
            };

            // Without a map id nothing is fetched, so interactiveMap, FloorPlannerMap, the map
            // name and the capability flag all stay at their defaults.
            if (string.IsNullOrWhiteSpace(PersistentMapId))
            {
                return;
            }

            // ConfigureAwait(true) resumes on the captured context, so the property setters below
            // raise their notifications on the same context as before the await.
            var interactiveMapResponse = await cloudRvcService.GetInteractiveMap(Appliance.ItemId, PersistentMapId).ConfigureAwait(true);
            // A failed or empty response ends initialization silently; the screen keeps its labels
            // but has no map to draw.
            if (!interactiveMapResponse.Success || interactiveMapResponse.Data == null)
            {
                return;
            }

            interactiveMap = interactiveMapResponse.Data;
            // The maps handler builds the drawable map from the robot id, map id and sequence
            // number; assigning it notifies the view to draw.
            FloorPlannerMap = await mapsHandler.SetFloorPlannerMap(Appliance.ItemId, interactiveMap.Id, interactiveMap.SequenceNumber).ConfigureAwait(true);
            // Name precedence is the payload's name, then the map's own name, then empty. Example:
            // a null payload name and a map named "Kitchen" give "Kitchen".
            MapName.Value = payload.PersistentMapName ?? interactiveMap?.Name ?? string.Empty;
            // The capability flag is set only after a successful map load; every early return
            // above leaves it false.
            HasInteractiveMapCapability = Appliance.Capabilities.HasFlag(RobotCapabilityTypes.InteractiveMap);
        }

        /// <summary>
        /// Does nothing until FloorPlannerMap is set, so the view can call it on every paint while
        /// the map is still loading; the two nulls and the two true flags go to the drawer service
        /// unchanged.
        /// </summary>
        public void DrawMapIfCan(SKCanvas canvas, float width, float height, float oneDpInPx)
        {
            if (FloorPlannerMap != null)
            {
                mapDrawerService.DrawMapIfCan(canvas, width, height,
                    oneDpInPx, mapPersistentBackgroundColor, FloorPlannerMap.Bounds,
                    FloorPlannerMap.IsoSets, mapPersistentBodyPaint,
                    null, null, FloorPlannerMap.ObjectPosition,
                    appDataService.RobotIconPath, robotIconColor,
                    true, true);
            }
        }

        private bool CanSaveMapNameChanges(object param)
        {
            // Example: a name of only spaces fails; so does a robot whose ItemId is null, or a
            // null PersistentMapId, even with a valid name.
            return !string.IsNullOrWhiteSpace(MapName.Value) && Appliance is { ItemId: { } } && PersistentMapId is { };
        }

        private async Task ExecuteCancelCommand()
        {
            // The cloud update happens only from the interstitial and only with a loaded map,
            // sending false for both flags; its result is not awaited for success, and back
            // navigation happens in every case.
            if (Appliance is { ItemId: { } } && interactiveMap != null && entryPoint == RobotMappingCompleteEntryPointTypes.Interstitial)
            {
                analyticsService?.TrackEvent(Event.EngagementRvcCloseInterstitial);
                await cloudRvcService.UpdateInteractiveMapKeepAndFreeze(Appliance.ItemId, interactiveMap, false, false);
            }

            Navigation?.NavigateBack();
        }

        private async Task ExecuteKeepLearningCommand()
        {
            if (Appliance is { ItemId: { } } && interactiveMap != null)
            {
                analyticsService?.TrackEvent(Event.EngagementRvcKeepLearning);
                // Sends true then false; back navigation happens only when the update succeeds,
                // otherwise the user stays on this screen.
                var response = await cloudRvcService.UpdateInteractiveMapKeepAndFreeze(Appliance.ItemId, interactiveMap, true, false);
                if (response.Success)
                {
                    Navigation?.NavigateBack();
                }
            }
        }

        private async Task ExecuteSaveMapCommand()
        {
            if (Appliance is { ItemId: { } } && interactiveMap != null)
            {
                analyticsService?.TrackEvent(Event.EngagementRvcSaveMap);
                // Sends true for both flags; on success the robot's interactive maps are reloaded
                // before the naming panel opens.
                var response = await cloudRvcService.UpdateInteractiveMapKeepAndFreeze(Appliance.ItemId, interactiveMap, true, true);
                if (response.Success)
                {
                    await Appliance.GetInteractiveMaps();

                    // The panel is given this view model, so its name field and save button use
                    // MapName and SaveMapNameCommand defined here.
                    Navigation?.ShowPanel(PanelTypes.RobotMapName, this, new ApplianceIdPayload
                    {
                        ApplianceID = Appliance.ItemId
                    });
                }
            }
        }

        private async Task SaveMapNameChanges(object param)
        {
            // Sends the current name for the loaded map, then chooses a navigation branch from
            // PanelType.
            var response = await cloudRvcService.UpdateMapName(Appliance.ItemId, interactiveMap, MapName.Value);

            switch (PanelType)
            {
                case PanelTypes.RobotMapName:
                    // From the maps list: close the panel, go back without animation, then push
                    // only the floor-planner map screen for the same map.
                    if (entryPoint == RobotMappingCompleteEntryPointTypes.MapsList)
                    {
                        Navigation.DismissPanel();
                        // The queue is built inside the NavigateBack callback, so the new screen
                        // is started as part of leaving this one.
                        Navigation.NavigateBack(() =>
                        {
                            var navigationQueue = new BatchNavigationPayload
                            {
                                NavigationQueue = new Queue<NavigationQueueItem>()
                            };
                            navigationQueue.NavigationQueue.Enqueue(new NavigationQueueItem
                            {
                                WellbeingBaseViewModelType = typeof(IFloorPlannerMapViewModel),
                                Payload = new FloorPlannerMapPayload
                                {
                                    ApplianceID = Appliance.ItemId,
                                    ModelType = ApplianceModel.PureI9,
                                    PersistentMap = interactiveMap
                                }
                            });

                            StartNavigationQueue(navigationQueue);
                        }, animated: false);

                        return;
                    }

                    // Any other entry point, such as the interstitial, closes the panel, leaves
                    // this screen and queues the robot menu, map list and floor-planner map
                    // screens in that order.
                    Navigation.DismissPanel();

                    Navigation?.NavigateBack(() =>
                    {
                        var navigationQueue = new BatchNavigationPayload
                        {
                            NavigationQueue = new Queue<NavigationQueueItem>()
                        };

                        navigationQueue.NavigationQueue.Enqueue(new NavigationQueueItem
                        {
                            WellbeingBaseViewModelType = typeof(IRobotMeatBallMenuViewModel),
                            Payload = new ApplianceIdPayload
                            {
                                ApplianceID = Appliance.ItemId,
                                ModelType = ApplianceModel.PureI9
                            }
                        });

                        navigationQueue.NavigationQueue.Enqueue(new NavigationQueueItem
                        {
                            WellbeingBaseViewModelType = typeof(IMapListViewModel),
                            Payload = new ApplianceIdPayload
                            {
                                ApplianceID = Appliance.ItemId,
                                ModelType = ApplianceModel.PureI9
                            }
                        });

                        navigationQueue.NavigationQueue.Enqueue(new NavigationQueueItem
                        {
                            WellbeingBaseViewModelType = typeof(IFloorPlannerMapViewModel),
                            Payload = new FloorPlannerMapPayload()
                            {
                                ApplianceID = Appliance.ItemId,
                                ModelType = ApplianceModel.PureI9,
                                PersistentMap = interactiveMap
                            }
                        });

                        StartNavigationQueue(navigationQueue);
                    }, animated: false);

                    break;
                // Rename mode hands the name to the callback and only closes the panel, with no
                // back navigation.
                case PanelTypes.RobotMapRename:

                    if (RenameMapCallbackAction != null)
                    {
                        RenameMapCallbackAction.Invoke(MapName.Value);
                    }

                    Navigation.DismissPanel();
                    break;
                // Any other panel type leaves the panel open after the name update.
                default:
                    break;
            }
        }
    }
}
