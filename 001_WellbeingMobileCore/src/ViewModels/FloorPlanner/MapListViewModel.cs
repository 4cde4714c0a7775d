/*
 * Lists a robot's interactive maps from the cloud and sends a tapped map to one of two screens.
 * The appliance id comes in through InitWithPayload, and every activation reloads the maps for it.
 * Each reload joins the cloud map list with per-map RvcMapCherry flags from app storage to decide
 * which rows set ShowCherry. Locked (frozen) maps open in the floor planner. Unlocked maps first
 * flip their storage flag to true, then open the mapping-completed screen and ask the appliance's
 * robot view model to run UpdateMapCherry.
 */
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Mvvm.Api;
using MvvmMobile.Core.ViewModel;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.ViewModels.ApplianceControl;

namespace WellbeingMobile.Core.ViewModels.FloorPlanner
{
    public class MapListViewModel : WellbeingBaseViewModel, IMapListViewModel
    {
        private readonly ICloudRvcService _cloudRvcService;
        private readonly IAppStorageService _appStorageService;
        private readonly IApplianceStateService _applianceStateService;

        /// <summary>
        /// Set only by InitWithPayload; if no payload was found it keeps its default value, and
        /// OnActivated still loads maps with it.
        /// </summary>
        private ApplianceID _applianceID;
        private List<MapItem> _maps;

        public MapListViewModel(IWellbeingNavigation navigation,
                                ICloudRvcService cloudRvcService,
                                IAppStorageService appStorageService,
                                IApplianceStateService applianceStateService) : base(navigation)
        {
            FriendlyName = "RVC Map List";

            _cloudRvcService = cloudRvcService;
            _appStorageService = appStorageService;
            _applianceStateService = applianceStateService;

            Maps = new List<MapItem>();

            ShowMapCommand = new RelayCommandAsync<MapItem>(ExecuteShowMapCommand);
        }

        /// <summary>
        /// Any payload that derives from ApplianceIdPayload is accepted here; a null payload leaves
        /// the previous appliance id in place.
        /// </summary>
        public override void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);

            var payload = LoadPayload<ApplianceIdPayload>(payloadId);

            if (payload == null)
            {
                return;
            }

            _applianceID = payload.ApplianceID;
        }

        /// <summary>
        /// Being async void, this returns to the caller before the maps arrive. Reloading on each
        /// activation lets ShowCherry reflect storage changes made after a map was opened.
        /// </summary>
        public override async void OnActivated()
        {
            base.OnActivated();

            await LoadMaps(_applianceID);
        }

        /// <summary>
        /// The list is replaced as a whole rather than changed in place, so the change notification
        /// is what tells bindings to refresh.
        /// </summary>
        public List<MapItem> Maps
        {
            get { return _maps; }
            set
            {
                _maps = value;
                NotifyPropertyChanged(nameof(Maps));
            }
        }

        public RelayCommandAsync<MapItem> ShowMapCommand { get; }

        /// <summary>
        /// Null items are ignored, and Locked alone picks the screen: locked maps go to the floor
        /// planner, all others to the mapping-completed flow.
        /// </summary>
        private async Task ExecuteShowMapCommand(MapItem mapItem)
        {
            if (mapItem == null)
            {
                return;
            }

            if (mapItem.Locked)
            {
                ShowSavedmap(mapItem);
            }
            else
            {
                await ShowUnsavedMap(mapItem);
            }
        }

        /// <summary>
        /// Passes the map object already held in the row, so the floor planner gets the name given
        /// to it in LoadMaps without fetching again.
        /// </summary>
        private void ShowSavedmap(MapItem mapItem)
        {
            Navigation.NavigateTo<IFloorPlannerMapViewModel>(new FloorPlannerMapPayload
            {
                ApplianceID = mapItem.ApplianceId,
                ModelType = Models.Cloud.Appliances.ApplianceModel.PureI9,
                PersistentMap = mapItem.InteractiveMap
            });
        }

        /// <summary>
        /// The storage flag changes only when the map's key already exists with value false, so it
        /// flips once from false to true and missing keys are never added. Navigation happens even
        /// when reading storage fails.
        /// </summary>
        private async Task ShowUnsavedMap(MapItem mapItem)
        {
            var appStorageResponse = await _appStorageService.GetAppStorage(mapItem.ApplianceId);

            if (appStorageResponse.Success)
            {
                // Falls back to an empty storage object when the response carries no data.
                var appStorageData = appStorageResponse.Data?.Data ?? new Models.Cloud.AppStorageData();

                if (appStorageData.RvcMapCherry.ContainsKey(mapItem.PersistentMapId)
                    && !appStorageData.RvcMapCherry[mapItem.PersistentMapId])
                {
                    appStorageData.RvcMapCherry[mapItem.PersistentMapId] = true;

                    // Writes the whole storage object back for the same appliance, and is awaited
                    // before navigating.
                    await _appStorageService.SetAppStorageData(appStorageData, mapItem.ApplianceId);
                }
            }

            Navigation.NavigateTo<IRobotMappingCompletedViewModel>(new RobotMappingCompletedPayload
            {
                ApplianceID = mapItem.ApplianceId,
                ModelType = Models.Cloud.Appliances.ApplianceModel.PureI9,
                PersistentMapId = mapItem.PersistentMapId,
                PersistentMapName = mapItem.Name ?? string.Empty,
                EntryPoint = RobotMappingCompleteEntryPointTypes.MapsList
            });

            // Null when the state service tracks no robot view model for this appliance, in which
            // case nothing is refreshed.
            var robotViewModel = _applianceStateService.GetAppliance<IRobotViewModel>(mapItem.ApplianceId);
            robotViewModel?.UpdateMapCherry();
        }

        /// <summary>
        /// On failure or null data the progress state is Failed and the list is emptied. Otherwise
        /// the progress is hidden once the list is built.
        /// </summary>
        private async Task LoadMaps(ApplianceID applianceId)
        {
            ProgressIndication = ViewModelProgressIndication.Show;

            var response = await _cloudRvcService.GetInteractiveMaps(applianceId);

            if ((response.Success == false) ||
                (response.Data == null))
            {
                ProgressIndication = ViewModelProgressIndication.Failed;
                Maps = new List<MapItem>();

                return;
            }

            // Only the data is used here, not Success, so a failed storage read just leads to no
            // row showing the cherry.
            var appStorageResponse = await _appStorageService.GetAppStorage(applianceId);
            var appStorageData = appStorageResponse.Data?.Data ?? new Models.Cloud.AppStorageData();

            // Because of the null-conditional call, an unresolved service leaves unnamed maps with
            // a null Name.
            var languageService = Resolver.Resolve<ILanguageService>();
            var items = new List<MapItem>();

            // Counts only maps without a name. For maps named "Kitchen", blank, blank, the two
            // blank ones get the predefined string with 1 and 2. Maps skipped for a null Id do not
            // use up a number.
            int index = 1;
            foreach (var item in response.Data.RemoveNulls())
            {
                if (item?.Id == null)
                {
                    continue;
                }

                // map and item are the same object, so the fallback name is written into the cloud
                // map itself and item.Name below reads that value.
                var map = item;
                map.Name = !string.IsNullOrWhiteSpace(item.Name) ?
                                item.Name :
                                languageService?.GetResourceString(StringKey.MapPredefined, index++);

                // A null Freeze counts as unlocked. ShowCherry is true only for unfrozen maps
                // whose id is in RvcMapCherry with value false. For example, a stored false gives
                // true, while a stored true or a missing key gives false.
                items.Add(new MapItem
                {
                    ApplianceId = applianceId,
                    PersistentMapId = item.Id,
                    InteractiveMap = item,
                    Name = item.Name,
                    SequenceNumber = item.SequenceNumber,
                    Locked = item.Freeze ?? false,
                    ShowCherry = (item.Freeze != true) &&
                                        (appStorageData?.RvcMapCherry?.ContainsKey(item.Id) == true) &&
                                        (appStorageData?.RvcMapCherry?[item.Id] == false)
                });
            }

            // Set once after the loop, so bindings see only the finished list.
            Maps = items;
            ProgressIndication = ViewModelProgressIndication.Hide;
        }

    }

    /// <summary>
    /// One row in the list. PersistentMapId is the key into RvcMapCherry, and InteractiveMap is
    /// handed to the floor planner for locked maps.
    /// </summary>
    public class MapItem
    {
        public ApplianceID ApplianceId { get; set; }
        public string PersistentMapId { get; set; }
        public int? SequenceNumber { get; set; }
        public string Name { get; set; }
        public bool Locked { get; set; }
        public Models.Cloud.Appliances.RobotInteractiveMaps.InteractiveMap InteractiveMap { get; set; }
        public bool ShowCherry { get; set; }
    }
}
