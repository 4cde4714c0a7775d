/*
 * Backs a screen that shows a robot's saved floor map. On it the user can rename or delete the map
 * and add, reshape, rename or delete clean and avoid zones. InitWithPayload loads the appliance
 * and map from a stored payload, builds the paints and then fetches the drawable map
 * asynchronously; until that fetch ends, DrawMapIfCan only clears the canvas. The view writes
 * touch state into the public gesture properties and calls DrawMapIfCan each frame, which passes
 * them to the map drawer service and then resets them, so each gesture delta is applied once.
 * FloorPlannerMode switches between plain map view and adding or editing a zone, and a zone tapped
 * in map mode switches into edit mode. Zone details travel through a container-resolved zone
 * payload whose Done callback either saves the zone or records edits, after which the map is
 * fetched again and the appliance's map list is reloaded.
 */
using MvvmMobile.Core;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Navigation;
using MvvmMobile.Core.ViewModel;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Analytics.Abstractions;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.ViewModels.ApplianceControl;

namespace WellbeingMobile.Core.ViewModels.FloorPlanner
{
    /// <summary>
    /// Keeps the per-screen gesture, mode and zone state itself, and does all cloud, drawing and
    /// navigation work through the injected services.
    /// </summary>
    public class FloorPlannerMapViewModel : WellbeingBaseViewModel, IFloorPlannerMapViewModel
    {
        private readonly ILanguageService languageService;
        private readonly IApplianceStateService applianceStateService;
        private readonly ICloudRvcService cloudRvcService;
        private readonly IPlatformService platformService;
        private readonly IMapDrawerService mapDrawerService;
        private readonly IColors colors;
        private readonly IMapsHandler mapsHandler;
        private readonly IAnalyticsService analyticsService;
        private readonly IAppDataService appDataService;

        /// <summary>
        /// Loaded in InitWithPayload. RefreshInteractiveMap reads the persistent map id from it, so
        /// it must be set before any zone is saved or deleted.
        /// </summary>
        private FloorPlannerMapPayload payload;

        // graphics
        private SKColor mapPersistentBackgroundColor;
        private SKColor robotIconColor;
        /// <summary>
        /// Fill paints for the persistent and live map bodies. They are built from the appliance's
        /// colours only when an appliance is found, and stay null otherwise.
        /// </summary>
        private SKPaint mapPersistentBodyPaint;
        private SKPaint mapSessionBodyPaint;
        /// <summary>
        /// Set once the fetch in InitWithPayload completes. While it is null, DrawMapIfCan only
        /// clears the canvas with the background colour.
        /// </summary>
        private IMarchingSquareMapGenerator floorPlannerMap;

        // zones
        private IMapZonePayload zonePayload;
        private SKColor cleanZoneColor;
        private SKColor avoidZoneColor;
        /// <summary>
        /// Working copy of the zone being edited. ChangeZone writes the name, category and power
        /// mode into it, and SaveZone sends it with the new vertices. It is cleared whenever the
        /// mode becomes Map or an add mode.
        /// </summary>
        private Zone editZone;
        /// <summary>
        /// Separate copy of the tapped zone, taken at the same moment as editZone and never
        /// modified. ChangeZone compares against it to decide whether the zone's details changed.
        /// </summary>
        private Zone initialTappedZone;

        // states
        public bool TapBegan { get; set; } = true;
        /// <summary>
        /// Tap position set by the view. It is passed to the drawer only while TapBegan is true,
        /// and it is cleared after every draw.
        /// </summary>
        private (float x, float y)? _tapFocus = null;
        public (float x, float y)? TapFocus { get => _tapFocus; set => _tapFocus = value; }

        /// <summary>
        /// The gesture inputs below are written by the view between frames and read once by
        /// DrawMapIfCan. After drawing, it resets them to neutral values: scale 1, zero offsets,
        /// focus and rotation, and false flags. The 0.8 start scale therefore reaches the drawer
        /// only on the first draw.
        /// </summary>
        public float Scaling { get; set; } = .8f;
        public (float x, float y) ScalingFocus { get; set; } = (0f, 0f);
        public bool NewScalingTouch { get; set; } = true;
        public bool ScalingBegan { get; set; } = true;
        public (float x, float y) PanningOffset { get; set; } = (0f, 0f);
        public (float x, float y) PanningFocus { get; set; } = (0f, 0f);
        public bool NewPanningTouch { get; set; } = true;
        public bool PanningBegan { get; set; } = true;
        public float Rotation { get; set; } = 0f;
        public (float x, float y) RotationFocus { get; set; } = (0f, 0f);
        public bool NewRotationTouch { get; set; }
        public bool RotationBegan { get; set; }

        /// <summary>
        /// Touch points for the current frame, used only when drawing in an add or edit zone mode.
        /// The list is replaced with an empty one after each draw.
        /// </summary>
        public List<(float x, float y)> GestureTouches { get; set; } = new List<(float x, float y)>();

        public Brands Brand { get; set; }
        public IRobotViewModel Appliance { get; private set; }

        private string _title;
        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                NotifyPropertyChanged();
            }
        }

        private string _description;
        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Read once in the constructor; these labels do not raise change notifications.
        /// </summary>
        public string RenameMapMeatballOption { get; private set; }
        public string DeleteMapMeatballOption { get; private set; }
        public string PlaceZoneButtonTitle { get; private set; }

        /// <summary>
        /// The map on screen. RefreshInteractiveMap replaces it after a zone change, and the rename
        /// callback changes its name in place.
        /// </summary>
        public InteractiveMap InteractiveMap { get; private set; }

        private bool _isZonesEnabled;
        /// <summary>
        /// True only when the appliance reports the interactive map capability. While it is false,
        /// DrawMapIfCan hands the drawer no zones.
        /// </summary>
        public bool IsZonesEnabled
        {
            get
            {
                return _isZonesEnabled;
            }

            set
            {
                _isZonesEnabled = value;
                NotifyPropertyChanged();
            }
        }

        private bool _savingZone;
        /// <summary>
        /// True while a zone started by AddCleanZone or AddAvoidZone is being saved, so the view
        /// can reflect the pending save.
        /// </summary>
        public bool SavingZone
        {
            get
            {
                return _savingZone;
            }

            set
            {
                _savingZone = value;
                NotifyPropertyChanged();
            }
        }

        private FloorPlannerMode floorPlannerMode;
        /// <summary>
        /// The setter always clears IsZoneDirty first and raises notifications even when the value
        /// is unchanged. Setting Map again therefore still drops the zone copies and restores the
        /// map title.
        /// </summary>
        public FloorPlannerMode FloorPlannerMode
        {
            get => floorPlannerMode;
            set
            {
                IsZoneDirty = false;
                floorPlannerMode = value;
                switch (floorPlannerMode)
                {
                    case FloorPlannerMode.Map:
                        initialTappedZone = editZone = null;
                        // In map mode the header shows the map name, or null when no map is
                        // loaded.
                        Title = this.InteractiveMap?.Name;
                        Description = languageService.GetResourceString(StringKey.MapsAddZonesBody);
                        break;
                    case FloorPlannerMode.AddCleanZone:
                    case FloorPlannerMode.AddAvoidZone:
                        initialTappedZone = editZone = null;
                        Title = languageService.GetResourceString(StringKey.MapsCleanZoneHeader);
                        Description = languageService.GetResourceString(StringKey.MapsZoneBody);
                        break;
                    case FloorPlannerMode.EditCleanZone:
                        analyticsService?.TrackEvent(Event.EngagementRvcClickCleanZone);
                        // Two separate deep copies of the drawer's tapped zone are taken. Changes
                        // to editZone then never touch the baseline in initialTappedZone or the
                        // zone held by the drawer.
                        editZone = this.mapDrawerService.TappedZone?.DeepCopy();
                        initialTappedZone = this.mapDrawerService.TappedZone?.DeepCopy();
                        Title = this.mapDrawerService.TappedZone?.Name;
                        Description = languageService.GetResourceString(StringKey.MapsZoneBody);
                        break;
                    case FloorPlannerMode.EditAvoidZone:
                        analyticsService?.TrackEvent(Event.EngagementRvcClickAvoidZone);
                        editZone = this.mapDrawerService.TappedZone?.DeepCopy();
                        initialTappedZone = this.mapDrawerService.TappedZone?.DeepCopy();
                        Title = this.mapDrawerService.TappedZone?.Name;
                        Description = languageService.GetResourceString(StringKey.MapsZoneBody);
                        break;
                }

                NotifyPropertyChanged();
            }
        }

        private bool _isZoneDirty;
        /// <summary>
        /// Set by gestures in edit modes and by ChangeZone. GoBack asks for confirmation before
        /// leaving an edit mode while this is true.
        /// </summary>
        public bool IsZoneDirty
        {
            get => _isZoneDirty;
            private set
            {
                _isZoneDirty = value;
                NotifyPropertyChanged();
            }
        }

        public RelayCommand OpenMapMeatballCommand { get; }
        public RelayCommand RenameMapCommand { get; }
        public RelayCommand DeleteMapCommand { get; }
        public RelayCommand AddCleanZoneCommand { get; }
        public RelayCommand AddAvoidZoneCommand { get; }
        public RelayCommand ChangeZoneCommand { get; }
        public RelayCommand DeleteZoneCommand { get; }
        public RelayCommandAsync SaveZoneCommand { get; }
        public RelayCommandAsync SaveRotationCommand { get; }
        public RelayCommand<Action> NavigateBackCommand { get; }

        public RelayCommand<float> InformAboutMapGesturesCommand { get; }

        /// <summary>
        /// Map view model constructor.
        /// </summary>
        /// <param name="wellbeingNavigation">The navigation object.</param>
        /// <param name="languageService">The <see cref="ILanguageService"/> object.</param>
        /// <param name="applianceStateService"> The appliance state service object.</param>
        /// <param name="cloudRvcService">The <see cref="ICloudRvcService"/> object.</param>
        /// <param name="platformService">The <see cref="IPlatformService"/> object.</param>
        /// <param name="mapDrawerService">The <see cref="IMapDrawerService"/> object.</param>
        /// <param name="colors">The <see cref="IColors"/> object.</param>
        /// <param name="mapsHandler">The <see cref="IMapsHandler"/> object.</param>
        /// <param name="analyticsService">The analytics service.</param>
        /// <param name="appDataService">app data service.</param>
        public FloorPlannerMapViewModel(
            IWellbeingNavigation wellbeingNavigation,
            ILanguageService languageService,
            IApplianceStateService applianceStateService,
            ICloudRvcService cloudRvcService,
            IPlatformService platformService,
            IMapDrawerService mapDrawerService,
            IColors colors,
            IMapsHandler mapsHandler,
            IAnalyticsService analyticsService,
            IAppDataService appDataService)
            : base(wellbeingNavigation)
        {
            FriendlyName = "FloorPlanner map";

            this.languageService = languageService;
            this.applianceStateService = applianceStateService;
            this.cloudRvcService = cloudRvcService;
            this.platformService = platformService;
            this.mapDrawerService = mapDrawerService;
            this.colors = colors;
            this.mapsHandler = mapsHandler;
            this.analyticsService = analyticsService;
            this.appDataService = appDataService;

            // Zone colours are parsed once here. The map body colours depend on the appliance and
            // are parsed later, in InitWithPayload.
            this.cleanZoneColor = SKColor.Parse(colors.RobotCleanZone.ColorString);
            this.avoidZoneColor = SKColor.Parse(colors.RobotAvoidZone.ColorString);

            Brand = appDataService.BootSettings.Brand;
            RenameMapMeatballOption = languageService.GetResourceString(StringKey.RenameMapButton);
            DeleteMapMeatballOption = languageService.GetResourceString(StringKey.DeleteMapButton);
            PlaceZoneButtonTitle = languageService.GetResourceString(StringKey.PlaceZoneButton);

            // Each command is bound to a private handler below. SaveZone and SaveRotation are
            // wrapped as async commands because they await cloud calls.
            OpenMapMeatballCommand = new RelayCommand(OpenMapMeatball);
            RenameMapCommand = new RelayCommand(RenameMap);
            DeleteMapCommand = new RelayCommand(DeleteMap);
            AddCleanZoneCommand = new RelayCommand(AddCleanZone);
            AddAvoidZoneCommand = new RelayCommand(AddAvoidZone);
            ChangeZoneCommand = new RelayCommand(ChangeZone);
            DeleteZoneCommand = new RelayCommand(DeleteZone);
            SaveZoneCommand = new RelayCommandAsync(SaveZone);
            SaveRotationCommand = new RelayCommandAsync(SaveRotation);
            NavigateBackCommand = new RelayCommand<Action>(GoBack);
            InformAboutMapGesturesCommand = new RelayCommand<float>(InformAboutMapGestures);
            // Bold map labels are used only for the Sytavio brand.
            this.mapDrawerService.TypeFaceBold = this.Brand == Models.Brands.Sytavio;
            // Icon path for each cleaning mode icon type, handed to the drawer. EcoOff reuses the
            // power mode icon path.
            this.mapDrawerService.RobotModeIconPaths =
                new Dictionary<RobotCleaningModeIconType, SKPath>()
                {
                    { RobotCleaningModeIconType.Quiet, appDataService.RobotQuietModeIconPath },
                    { RobotCleaningModeIconType.Smart, appDataService.RobotSmartModeIconPath },
                    { RobotCleaningModeIconType.Power, appDataService.RobotPowerModeIconPath },
                    { RobotCleaningModeIconType.EcoOn, appDataService.RobotEcoModeIconPath },
                    { RobotCleaningModeIconType.EcoOff, appDataService.RobotPowerModeIconPath }
                };
        }

        /// <summary>
        /// Declared async void so it can await the map fetch; callers regain control at the first
        /// await. A missing payload or an unmatched appliance id leaves floorPlannerMap null, so
        /// the screen stays cleared.
        /// </summary>
        public override async void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);
            payload = LoadPayload<FloorPlannerMapPayload>(payloadId);
            if (payload == null) { return; }

            // Matches the payload's appliance id against the robots held by the state service. It
            // is null when none matches, and then all of the appliance-dependent setup below is
            // skipped.
            Appliance = applianceStateService.GetAppliances<IRobotViewModel>().FirstOrDefault(a => a.ItemId.Equals(payload.ApplianceID));

            InteractiveMap = payload.PersistentMap;

            // Need to make sure the maps are refreshed (zone colors, map name, etc)
            mapDrawerService.ZonesNeedUpdate = true;
            mapDrawerService.GesturesEnabled = true;
            // Rotation saved with the map, or null when there is no map.
            mapDrawerService.NormalizedRotation = this.InteractiveMap?.Rotation;

            mapPersistentBackgroundColor = SKColor.Parse(colors.Background.ColorString);

            if (Appliance != null)
            {
                // Zones are shown only for appliances whose capability flags include the
                // interactive map.
                IsZonesEnabled = Appliance.Capabilities.HasFlag(RobotCapabilityTypes.InteractiveMap);
                mapDrawerService.HasRobotPowerLevels = Appliance.HasPowerLevels;

                robotIconColor = SKColor.Parse(Appliance.RobotColorHex.ColorString);
                mapPersistentBodyPaint = new SKPaint()
                {
                    Color = SKColor.Parse(Appliance.RobotPersistentMapColorHex.ColorString),
                    Style = SKPaintStyle.Fill
                };
                mapSessionBodyPaint = new SKPaint()
                {
                    Color = SKColor.Parse(Appliance.RobotLiveMapColorHex.ColorString),
                    Style = SKPaintStyle.Fill
                };

                // ConfigureAwait(true) resumes on the captured context, so the mode notifications
                // raised next happen there. Setting Map also sets the title to the map name and
                // the description to the add-zones text.
                floorPlannerMap = await mapsHandler.SetFloorPlannerMap(Appliance.ItemId, InteractiveMap?.Id, InteractiveMap?.SequenceNumber).ConfigureAwait(true);
                FloorPlannerMode = FloorPlannerMode.Map;
            }
        }

        /// <summary>
        /// Called once per frame by the view. In map mode it draws the full map with zones and tap
        /// hit-testing. In add or edit modes it draws the zone being placed, in the clean or avoid
        /// colour. Afterwards, any gesture that began marks an edited zone dirty, and all gesture
        /// inputs are reset.
        /// </summary>
        public void DrawMapIfCan(SKCanvas canvas, float width, float height, float oneDpInPx, SKTypeface typeFace)
        {
            if (floorPlannerMap != null)
            {
                if (this.FloorPlannerMode == FloorPlannerMode.Map)
                {
                    // While a tap is in progress its focus goes to the drawer for hit-testing.
                    // Once the tap has ended, the drawer's tapped zone is cleared so that an old
                    // hit does not reopen edit mode on later frames.
                    if (TapBegan)
                    {
                        this.mapDrawerService.TapFocus = TapFocus;
                    }
                    else
                    {
                        this.mapDrawerService.TappedZone = null;
                    }

                    // Zones are drawn only when IsZonesEnabled is true; otherwise null is passed.
                    this.mapDrawerService.Zones = IsZonesEnabled ? InteractiveMap?.Zones : null;

                    this.mapDrawerService.AvoidZoneColor = avoidZoneColor;
                    this.mapDrawerService.AvoidZoneBackgroundAlpha = appDataService.RobotAvoidZoneBackgroundAlpha;
                    this.mapDrawerService.TypeFace = typeFace;
                    this.mapDrawerService.TypeFaceColor = SKColor.Parse(colors.RemoteControlTint.ColorString);

                    mapDrawerService.DrawMapIfCan(canvas, width, height, oneDpInPx, mapPersistentBackgroundColor, floorPlannerMap.Bounds, floorPlannerMap.IsoSets, mapPersistentBodyPaint, null, mapSessionBodyPaint, floorPlannerMap.ObjectPosition, appDataService.RobotIconPath, robotIconColor, true, true, Scaling, ScalingFocus.x, ScalingFocus.y, ScalingBegan, PanningOffset.x, PanningOffset.y, PanningBegan, Rotation, RotationFocus.x, RotationFocus.y, RotationBegan);

                    // A zone hit by the tap switches straight into the matching edit mode. The
                    // mode setter then copies that zone into editZone and initialTappedZone.
                    if (this.mapDrawerService.TappedZone != null)
                    {
                        FloorPlannerMode = this.mapDrawerService.TappedZone.ZoneType == ZoneTypes.Clean ? FloorPlannerMode.EditCleanZone : FloorPlannerMode.EditAvoidZone;
                    }
                }
                else if (this.FloorPlannerMode == FloorPlannerMode.AddCleanZone || this.FloorPlannerMode == FloorPlannerMode.EditCleanZone)
                {
                    mapDrawerService.DrawAddEditZoneIfCan(canvas, cleanZoneColor, Scaling, ScalingFocus.x, ScalingFocus.y, NewScalingTouch, ScalingBegan, PanningOffset.x, PanningOffset.y, PanningFocus.x, PanningFocus.y, NewPanningTouch, PanningBegan, Rotation, RotationFocus.x, RotationFocus.y, NewRotationTouch, RotationBegan, GestureTouches);
                }
                else if (this.FloorPlannerMode == FloorPlannerMode.AddAvoidZone || this.FloorPlannerMode == FloorPlannerMode.EditAvoidZone)
                {
                    mapDrawerService.DrawAddEditZoneIfCan(canvas, avoidZoneColor, Scaling, ScalingFocus.x, ScalingFocus.y, NewScalingTouch, ScalingBegan, PanningOffset.x, PanningOffset.y, PanningFocus.x, PanningFocus.y, NewPanningTouch, PanningBegan, Rotation, RotationFocus.x, RotationFocus.y, NewRotationTouch, RotationBegan, GestureTouches);
                }

                // Example: a pan during EditCleanZone sets PanningBegan, so this frame marks the
                // zone dirty. In add modes the flag is left as it is.
                if (PanningBegan || ScalingBegan || RotationBegan)
                {
                    if (this.FloorPlannerMode == FloorPlannerMode.EditAvoidZone || this.FloorPlannerMode == FloorPlannerMode.EditCleanZone) { IsZoneDirty = true; }
                }

                // Resets every per-frame gesture input after drawing, so each value from the view
                // is applied once. The view must set the values again before the next draw for a
                // gesture to continue.
                GestureTouches = new List<(float x, float y)>();

                TapFocus = null;
                TapBegan = false;

                Scaling = 1;
                ScalingFocus = (0f, 0f);
                NewScalingTouch = false;
                ScalingBegan = false;

                PanningOffset = (0f, 0f);
                PanningFocus = (0f, 0f);
                NewPanningTouch = false;
                PanningBegan = false;

                Rotation = 0f;
                RotationFocus = (0f, 0f);
                NewRotationTouch = false;
                RotationBegan = false;
            }
            else
            {
                // Shown until the drawable map is available.
                canvas.Clear(mapPersistentBackgroundColor);
            }
        }

        /// <summary>
        /// Shows the zoom and rotate hint once per appliance and map pair. The acknowledged list is
        /// stored under a key made of the lower-cased property name plus an underscore. The pair id
        /// is the appliance id, an underscore and the map id. The hint is shown when no stored
        /// entry starts with that id, and only the snackbar's OK callback stores it.
        /// </summary>
        private void InformAboutMapGestures(float marginToBottomBaseline)
        {
            var acknowledgedMapsKey = $"{nameof(appDataService.AcknowledgedGestureEducationMaps).ToLower()}_";
            var acknowledgedMaps = appDataService.AcknowledgedGestureEducationMaps.GetData(acknowledgedMapsKey);
            var acknowledgedMapId = $"{Appliance?.ItemId}_{InteractiveMap?.Id}";
            if (acknowledgedMaps == null || !acknowledgedMaps.Any(x => x?.StartsWith(acknowledgedMapId) ?? false))
            {
                platformService.ShowSnackBar(StringKey.SnackbarMapsZoomAndRotateBody, StringKey.OkButton, () =>
                {
                    appDataService.AcknowledgedGestureEducationMaps.AddToArray(acknowledgedMapsKey, acknowledgedMapId);
                }, -2, marginToBottomBaseline + 32f);
            }
        }

        /// <summary>
        /// Opens the map options panel with this view model as its context. The rename and delete
        /// commands are then run from that panel.
        /// </summary>
        private void OpenMapMeatball()
        {
            if (Appliance == null) { return; }

            Navigation?.ShowPanel(PanelTypes.RobotMapMeatball, this, new ApplianceIdPayload { ApplianceID = Appliance.ItemId });
        }

        /// <summary>
        /// Builds and initialises the rename view model here, so the rename callback is attached to
        /// the same instance that the panel then shows. Its payload is stored under a fresh Guid in
        /// the shared payload store and read back by InitWithPayload. The callback renames the
        /// local map, and it changes the title only in Map mode, because other modes show the zone
        /// name.
        /// </summary>
        private void RenameMap()
        {
            analyticsService?.TrackEvent(Event.EngagementRvcRenameMap);
            if (Appliance == null || InteractiveMap == null) { return; }

            var renameMapViewModel = MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<IRobotMappingCompletedViewModel>();
            renameMapViewModel.PanelType = PanelTypes.RobotMapRename;

            var payload = new RobotMappingCompletedPayload
            {
                ApplianceID = Appliance.ItemId,
                ModelType = ApplianceModel.PureI9,
                EntryPoint = RobotMappingCompleteEntryPointTypes.Interstitial,
                PersistentMapId = InteractiveMap.Id,
                PersistentMapName = InteractiveMap.Name
            };

            var payloads = MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<IPayloads>();
            var payloadId = Guid.NewGuid();
            payloads.Add(payloadId, payload);
            renameMapViewModel.InitWithPayload(payloadId);

            renameMapViewModel.OnActivated();

            renameMapViewModel.RenameMapCallbackAction += new Action<string>((name) =>
            {
                InteractiveMap.Name = name;
                if (FloorPlannerMode == FloorPlannerMode.Map)
                {
                    Title = name;
                }
            });

            // Closes the options panel before the rename panel is shown.
            Navigation?.DismissPanel();
            Navigation?.ShowPanel(PanelTypes.RobotMapRename, renameMapViewModel, new ApplianceIdPayload { ApplianceID = Appliance.ItemId });
        }

        /// <summary>
        /// Asks for confirmation first. Cancel only closes the open panel. Delete awaits the cloud
        /// deletion, then closes the panel, hides the snackbar and leaves the screen.
        /// </summary>
        private void DeleteMap()
        {
            analyticsService?.TrackEvent(Event.EngagementRvcDeleteMap);
            if (Appliance == null) { return; }

            platformService.ShowConfirm
            (
                StringKey.MapsDeleteMapHeader,
                StringKey.MapsDeleteMapBody,
                PopupDialogButton.Create(PopupDialogButtonTypes.Positive, StringKey.CancelButton, () =>
                {
                    Navigation?.DismissPanel();
                }),
                PopupDialogButton.Create(PopupDialogButtonTypes.Destructive, StringKey.DeleteMapButton, async () =>
                {
                    var response = await cloudRvcService.DeleteMapName(Appliance.ItemId, InteractiveMap.Id);

                    Navigation?.DismissPanel();
                    platformService.HideSnackBar();
                    Navigation?.NavigateBack();
                })
            );
        }

        /// <summary>
        /// Starts adding a clean zone by filling the shared zone payload and opening the category
        /// panel; AddAvoidZone starts at the name panel instead. The mode is not changed here. The
        /// payload's Done callback performs the save.
        /// </summary>
        private void AddCleanZone()
        {
            if (InteractiveMap == null) { return; }
            analyticsService?.TrackEvent(Event.EngagementRvcAddCleanZone);

            // The payload is resolved from the container and disposed before its fields are set.
            // The panel shown afterwards is given only its own resolved view model.
            this.zonePayload = MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<IMapZonePayload>();
            this.zonePayload.Dispose();
            this.zonePayload.HasPowerModes = Appliance?.HasPowerLevels ?? false;
            this.zonePayload.InteractiveMap = InteractiveMap;
            this.zonePayload.Type = ZoneTypes.Clean;

            // Runs as an async lambda behind a plain Action. SavingZone is true while SaveZone
            // runs, and SaveZone returns the mode to Map before the flag is cleared.
            zonePayload.Done = new Action(async () =>
            {
                SavingZone = true;
                analyticsService?.TrackEvent(Event.EngagementRvcAddCleanZoneSave);
                await SaveZone().ConfigureAwait(true);
                SavingZone = false;
            });

            var categoryVM = MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<IMapZoneCategoryViewModel>();
            this.Navigation.ShowPanel(PanelTypes.RobotMapZoneCategory, categoryVM);
        }

        /// <summary>
        /// Works like AddCleanZone, but with the avoid zone type, avoid analytics events and the
        /// name panel as the first step.
        /// </summary>
        private void AddAvoidZone()
        {
            if (InteractiveMap == null) { return; }
            analyticsService?.TrackEvent(Event.EngagementRvcAddAvoidZone);

            this.zonePayload = MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<IMapZonePayload>();
            this.zonePayload.Dispose();
            this.zonePayload.HasPowerModes = Appliance?.HasPowerLevels ?? false;
            this.zonePayload.InteractiveMap = InteractiveMap;
            this.zonePayload.Type = ZoneTypes.Avoid;
            zonePayload.Done = new Action(async () =>
            {
                SavingZone = true;
                analyticsService?.TrackEvent(Event.EngagementRvcAddAvoidZoneSave);
                await SaveZone().ConfigureAwait(true);
                SavingZone = false;
            });

            var nameVM = MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<IMapZoneNameViewModel>();
            this.Navigation.ShowPanel(PanelTypes.RobotMapZoneName, nameVM);
        }

        /// <summary>
        /// Opens the change panel prefilled from editZone, with EditMode set. The stored integer
        /// power mode is converted to the enum by TransformPowerMode.
        /// </summary>
        private void ChangeZone()
        {
            if (InteractiveMap == null) { return; }
            this.zonePayload = MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<IMapZonePayload>();
            this.zonePayload.Dispose();
            this.zonePayload.HasPowerModes = Appliance?.HasPowerLevels ?? false;
            this.zonePayload.InteractiveMap = InteractiveMap;
            this.zonePayload.Type = editZone?.ZoneType;
            this.zonePayload.Category = editZone?.RoomCategory;
            this.zonePayload.Name = editZone?.Name;
            this.zonePayload.PowerMode = TransformPowerMode(editZone?.PowerMode);
            this.zonePayload.EditMode = true;
            // Values are compared with initialTappedZone, the state when editing began, not with
            // editZone. Details are copied into editZone only when something differs. A category
            // counts only when it has a value, and a missing one is stored as __Undefined.
            // Example: changing the name from "Kitchen" to "Hall" marks the zone dirty and puts
            // "Hall" in editZone, which reaches the cloud only when SaveZone runs.
            this.zonePayload.Done = new Action(() =>
            {
                if (this.editZone != null && this.zonePayload != null)
                {
                    if ((zonePayload.Category.HasValue && zonePayload.Category.Value != initialTappedZone.RoomCategory) || zonePayload.PowerMode != TransformPowerMode(initialTappedZone.PowerMode) || zonePayload.Name != initialTappedZone.Name)
                    {
                        IsZoneDirty = true;
                        editZone.RoomCategory = zonePayload.Category ?? ZoneRoomCategoryTypes.__Undefined;
                        editZone.Name = zonePayload.Name;
                        editZone.PowerMode = TransformPowerMode(zonePayload.PowerMode);
                    }
                    else
                    {
                        IsZoneDirty = false;
                    }
                }
            });

            IMapZoneChangeViewModel zoneVM;

            // The event logged depends on the type of the zone being changed.
            if (zonePayload.Type == ZoneTypes.Avoid)
            {
                analyticsService.TrackEvent(Event.EngagementRvcClickAvoidZone);
            }

            else if (zonePayload.Type == ZoneTypes.Clean)
            {
                analyticsService.TrackEvent(Event.EngagementRvcClickCleanZone);
            }

            zoneVM = MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<IMapZoneChangeViewModel>();

            this.Navigation.ShowPanel(PanelTypes.RobotMapZoneChange, zoneVM);
        }

        /// <summary>
        /// Asks for confirmation, then deletes the zone being edited. The map is fetched again and
        /// the appliance's maps are reloaded, and the screen then returns to Map mode, which drops
        /// the zone copies.
        /// </summary>
        private void DeleteZone()
        {
            analyticsService?.TrackEvent(Event.EngagementRvcDeleteZone);
            platformService.ShowConfirm
            (
                StringKey.MapsDeleteZoneHeader,
                StringKey.MapsDeleteZoneBody,
                PopupDialogButton.Create(PopupDialogButtonTypes.Positive, StringKey.CancelButton),
                PopupDialogButton.Create(PopupDialogButtonTypes.Destructive, StringKey.DeleteButton, async () =>
                    {
                        // Without an appliance, a map or a zone being edited, it only reloads the
                        // appliance's maps and stays in the current mode.
                        if (Appliance == null || InteractiveMap == null || editZone == null) { await Notify(); return; }
                        await cloudRvcService?.DeleteZone(Appliance.ItemId, InteractiveMap, editZone.Id);
                        await RefreshInteractiveMap().ConfigureAwait(true);
                        await Notify();

                        FloorPlannerMode = FloorPlannerMode.Map;
                    })
                );
        }

        /// <summary>
        /// Saves the outline currently held by the drawer. When editing, it reuses editZone, which
        /// keeps its id and any detail changes from ChangeZone, and gives it the new vertices. When
        /// adding, it creates a zone with a new Guid id and the trimmed name. Without vertices
        /// nothing is sent, and in every case the mode ends as Map.
        /// </summary>
        private async Task SaveZone()
        {
            if (this.mapDrawerService.AddEditZoneVertices?.Any() ?? false)
            {
                Zone zone = null;
                if (editZone != null)
                {
                    zone = editZone;
                    zone.Vertices = this.mapDrawerService.AddEditZoneVertices;
                }
                else if (zonePayload != null)
                {
                    zone = new Zone
                    {
                        Id = Guid.NewGuid().ToString(),
                        Name = zonePayload.Name.Trim(),
                        Vertices = this.mapDrawerService.AddEditZoneVertices,
                    };

                    // Category, type and power mode are copied only when the payload holds a
                    // value; otherwise the new zone keeps its defaults.
                    if (zonePayload.Category.HasValue) { zone.RoomCategory = zonePayload.Category.Value; }
                    if (zonePayload.Type.HasValue) { zone.ZoneType = zonePayload.Type.Value; }
                    if (zonePayload.PowerMode.HasValue) { zone.PowerMode = TransformPowerMode(zonePayload.PowerMode.Value); }
                }

                if (zone != null)
                {
                    // Updates the zone first, then fetches the map again so that InteractiveMap
                    // holds the saved zone, and then reloads the appliance's map list.
                    await cloudRvcService.UpdateZone(Appliance.ItemId, InteractiveMap, zone).ConfigureAwait(true);
                    await RefreshInteractiveMap().ConfigureAwait(true);
                    await Notify();
                }
            }

            // The mode is reset last because its setter nulls editZone, which the save above
            // reads.
            FloorPlannerMode = FloorPlannerMode.Map;
        }

        /// <summary>
        /// Reads the drawer's current normalized rotation and stores it with the map in the cloud.
        /// InteractiveMap is not fetched again here.
        /// </summary>
        private async Task SaveRotation()
        {
            var rotation = this.mapDrawerService?.GetNormalizedRotation();
            await cloudRvcService.SaveMapRotation(Appliance.ItemId, InteractiveMap, rotation).ConfigureAwait(true);
        }

        /// <summary>
        /// Back handling depends on the mode. In Map mode it hides the snackbar and leaves the
        /// screen. Add modes return to Map and run the given action. Edit modes do the same, but
        /// ask first while IsZoneDirty is set. The view's action runs only when returning to Map
        /// mode, never when leaving the screen.
        /// </summary>
        private void GoBack(Action goBack)
        {
            switch (FloorPlannerMode)
            {
                case FloorPlannerMode.Map:
                    platformService.HideSnackBar();
                    Navigation.NavigateBack();
                    break;
                case FloorPlannerMode.AddCleanZone:
                case FloorPlannerMode.AddAvoidZone:
                    GoBackToMapMode(goBack);
                    break;
                case FloorPlannerMode.EditCleanZone:
                case FloorPlannerMode.EditAvoidZone:
                    if (IsZoneDirty)
                    {
                        // The No button carries no action, so the screen stays in edit mode. Yes
                        // returns to Map mode, which drops the edits held in editZone.
                        platformService.ShowConfirm(StringKey.ExitNoSaveHeader, StringKey.ExitNoSaveBody, new PopupDialogButton
                        {
                            Title = StringKey.NoButton,
                            Type = PopupDialogButtonTypes.Positive,
                        },
                     new PopupDialogButton
                     {
                         Title = StringKey.YesButton,
                         Type = PopupDialogButtonTypes.Destructive,
                         Action = () => GoBackToMapMode(goBack)
                     });
                    }
                    else
                    {
                        GoBackToMapMode(goBack);
                    }

                    break;
            }
        }

        /// <summary>
        /// The mode is set before the action runs, so the action already sees Map mode.
        /// </summary>
        private void GoBackToMapMode(Action action)
        {
            // Go to Map Mode.
            FloorPlannerMode = FloorPlannerMode.Map;

            action?.Invoke();
        }

        /// <summary>
        /// Fetches the map using the id from the original payload. On failure the current
        /// InteractiveMap and the drawer's zones are kept. On success the drawer is told to rebuild
        /// its zones.
        /// </summary>
        private async Task RefreshInteractiveMap()
        {
            var imResponse = await cloudRvcService.GetInteractiveMap(Appliance.ItemId, payload.PersistentMap.Id).ConfigureAwait(true);
            if (imResponse.Success)
            {
                InteractiveMap = imResponse.Data;

                mapDrawerService.ZonesNeedUpdate = true;
            }
        }

        /// <summary>
        /// Zone integer to enum. On robots with power levels the value is cast directly. Otherwise,
        /// 2 maps to Power and every other value maps to Regular (for example, 0 or 1 gives Regular). A
        /// null value is treated as 0.
        /// </summary>
        private RobotPowerModes TransformPowerMode(int? powerMode)
        {
            int normalPowerMode = powerMode ?? 0;
            if (Appliance?.HasPowerLevels ?? false)
            {
                return (RobotPowerModes)normalPowerMode;
            }
            else
            {
                return normalPowerMode == 2 ? RobotPowerModes.Power : RobotPowerModes.Regular;
            }
        }

        /// <summary>
        /// Reverse of the integer-to-enum conversion above. Null becomes the enum's default value.
        /// With power levels the enum is cast to int; otherwise Power gives 2 and every other value
        /// gives 1. Example without power levels: a stored 2 becomes Power and then 2 again, while
        /// a stored 0 becomes Regular and then 1.
        /// </summary>
        private int TransformPowerMode(RobotPowerModes? powerMode)
        {
            RobotPowerModes intPowerMode = powerMode ?? default;
            if (Appliance?.HasPowerLevels ?? false)
            {
                return (int)intPowerMode;
            }
            else
            {
                return intPowerMode == RobotPowerModes.Power ? 2 : 1;
            }
        }

        /// <summary>
        /// Asks the appliance to reload its interactive maps after a zone change; nothing happens
        /// when there is no appliance.
        /// </summary>
        private async Task Notify()
        {
            if (Appliance != null)
            {
                await Appliance.GetInteractiveMaps();
            }
        }
    }
}
