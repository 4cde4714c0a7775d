/*
 * Lets the user choose between cleaning everywhere and cleaning selected zones, listing the
 * Clean-type zones of the view model's maps in a list the user can check and drag to reorder.
 * OnViewCreated filters the maps, SetupUI wires the radio buttons and rows, and SetZones applies
 * the view model's current choice. Choosing zones builds the list through CreateZoneChoices and
 * GetAllZones. Checking a zone sends an add or remove command and updates the adapter, and a
 * reorder writes the new order back to the view model. Choosing everywhere clears every selected
 * clean zone in the view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.Services;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.UI.Task;
using WellbeingMobile.Droid.Code.UI.Task.RobotReorderableZones;
using AndroidX.RecyclerView.Widget;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps;
using WellbeingMobile.Core.ViewModels.FloorPlanner;
using Exception = System.Exception;
using RadioButton = Android.Widget.RadioButton;
using Timer = System.Timers.Timer;
using Thread = System.Threading.Thread;

namespace WellbeingMobile.Droid.Code.UI.ApplianceControl
{
    public class RobotZonesBottomSheet : CustomBottomSheet
    {
        /// <summary>
        /// A deferred LINQ query, not a list, so each Any, Count or foreach re-runs the filter
        /// against ViewModel.Maps.
        /// </summary>
        private IEnumerable<MapItem> _mapsWithCleanZones;

        private RadioButton _radioEverywhere;
        private RadioButton _radioZones;
        private RelativeLayout _layoutZones;
        private RecyclerView _recyclerZones;
        private ReorderableZonesAdapter _zoneAdapter;
        private ItemTouchHelper _touchHelper;
        private Button _goToMapsButton;

        /// <summary>
        /// Instance method returning a new fragment. Unlike RobotModesBottomSheet, it subscribes to
        /// no property changes.
        /// </summary>
        public RobotZonesBottomSheet NewInstance(IRobotViewModel vm)
        {
            var fragment = new RobotZonesBottomSheet();
            fragment.ViewModel = vm;
            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.bottom_sheet_robot_zones, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Keeps only maps with at least one zone of type Clean. Null maps or null zone
            // lists are dropped because the comparison with true fails on null.
            _mapsWithCleanZones = ViewModel?.Maps?.Where(m => m?.InteractiveMap?.Zones?.Any(z => z.ZoneType == WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps.ZoneTypes.Clean) == true);

            SetupUI();
            // Runs after SetupUI, so the radio buttons, layouts and recycler that SetZones touches
            // already exist.
            SetZones(ViewModel?.CleanZonesSelected ?? false);
        }

        protected IRobotViewModel ViewModel { get; set; }

        public LanguageService LanguageService => (LanguageService)Resolver.Resolve<ILanguageService>();
        
        void SetupUI()
        {
            View.FindViewById<TextView>(Resource.Id.tv_title).Text = LanguageService.GetResourceString(StringKey.RemoteCleanTitle);
            View.FindViewById<TextView>(Resource.Id.tv_everywhere_title).Text = LanguageService.GetResourceString(StringKey.RemoteCleanEverywhere);
            View.FindViewById<TextView>(Resource.Id.tv_everywhere_description).Text = LanguageService.GetResourceString(StringKey.RemoteCleanEverywhereDescription);
            View.FindViewById<TextView>(Resource.Id.tv_zones_title).Text = LanguageService.GetResourceString(StringKey.RemoteCleanZones);
            // Falls back to the no-zones text when the filtered map list is null or empty.
            View.FindViewById<TextView>(Resource.Id.tv_zones_description).Text = _mapsWithCleanZones?.Any() == true ? LanguageService.GetResourceString(StringKey.RemoteCleanZonesDescription) :  
                                                                                                                        LanguageService.GetResourceString(StringKey.RemoteCleanNoZonesDescription);
            _layoutZones = View.FindViewById<RelativeLayout>(Resource.Id.layout_zones);
            View everywhereLayout = View.FindViewById(Resource.Id.layout_everywhere);
            // The whole row and its radio button both call SetZones with the same value, so
            // tapping either one gives the same result.
            everywhereLayout.Click += (s, e) =>
            {
                SetZones(false);
            };
            
            _radioEverywhere = View.FindViewById<RadioButton>(Resource.Id.radio_everywhere);
            _radioEverywhere.Click += (s, e) =>
            {
                SetZones(false);
            };
            
            _layoutZones.Click += (s, e) =>
            {
                SetZones(true);
            };
            
            _radioZones = View.FindViewById<RadioButton>(Resource.Id.radio_zones);
            _radioZones.Click += (s, e) =>
            {
                SetZones(true);
            };
            
            _recyclerZones = View.FindViewById<RecyclerView>(Resource.Id.recycler_zones);
            LinearLayoutManager layoutManager = new LinearLayoutManager(Activity) { Orientation = LinearLayoutManager.Vertical };
            _recyclerZones.SetLayoutManager(layoutManager);
            // Drags move items within the list and don't change the list's size.
            _recyclerZones.HasFixedSize = true;
            
            _goToMapsButton = View.FindViewById<Button>(Resource.Id.buttonEditMaps);
            _goToMapsButton.Text = LanguageService.GetResourceString(StringKey.ButtonEditMaps);
            _goToMapsButton.Click += (s, e) =>
            {
                // Shown only when no map has clean zones (see SetZones), as a route to the maps
                // screen.
                ViewModel?.GoToMapsFromDetailsCommand?.Execute();
            };
        }
        
        /// <summary>
        /// Builds the zone list. An adapter that already has items is rebuilt from the maps' current
        /// zone order, so reopening the zones option does not lose the user's order.
        /// </summary>
        void CreateZoneChoices()
        {
            if (_mapsWithCleanZones == null) {
                return;
            }

            // Later builds sync only the selected map's order. On the first build forceUpdateOrder
            // is true, so every map's zone order is updated from the view model's ordered zones.
            if (_recyclerZones?.GetAdapter()?.ItemCount > 0)
            {
                SetZoneRecyclerView(GetAllZones(null, false));
                return;
            }

            var zones = GetAllZones(null, true);
            SetZoneRecyclerView(zones);
        }
        
        void SetZones(bool cleanZonesSelected)
        {
            // Choosing everywhere clears all zone selections in the view model, so reselecting
            // zones later starts with nothing checked.
            if (!cleanZonesSelected)
            {
                ViewModel?.RemoveAllCleanZoneCommand?.Execute();
            }
            // With an empty map set, a request for zones is forced back to everywhere. When the
            // set is null, the comparison gives false and nothing is forced.
            if (_mapsWithCleanZones?.Any() == false)
            {
                cleanZonesSelected = false;
            }
            
            _radioEverywhere.Checked = !cleanZonesSelected;
            _radioZones.Checked = cleanZonesSelected;
            _radioZones.Enabled = _mapsWithCleanZones?.Any() == true;
            _layoutZones.SetBackgroundColor(_mapsWithCleanZones?.Any() == true ? Android.Graphics.Color.Transparent : Util.GetColor(Activity, Resource.Color.coolGreyLine));
            // The list shows when zones are chosen and the map set is non-empty or null. With null
            // it stays visible, but CreateZoneChoices returns without filling it.
            _recyclerZones.Visibility = cleanZonesSelected && _mapsWithCleanZones?.Any() != false ? ViewStates.Visible : ViewStates.Gone;
            _goToMapsButton.Visibility = _mapsWithCleanZones?.Any() == true ? ViewStates.Gone : ViewStates.Visible;

            if (cleanZonesSelected)
            {
                CreateZoneChoices();
            }
        }
        
        /// <summary>
        /// Builds a RobotZoneCleanItem for the tapped zone, sends it to the add or remove command,
        /// then rebuilds the list and hands the adapter both the tapped index and the zone's
        /// position in the rebuilt list.
        /// </summary>
        private void ToggleZone(bool selected, string mapId, Zone zone, int index)
        {
          
            RobotZoneCleanItem item = new RobotZoneCleanItem()
            {
                MapId = mapId,
                ZoneId = zone?.Id,
                ZoneName = zone?.Name,
                PowerMode = zone?.PowerMode,
                Index = index
            };
            
            if (selected)
            {
                ViewModel.AddCleanZoneCommand.Execute(item);
            }
            else
            {
                ViewModel.RemoveCleanZoneCommand.Execute(item);
            }

            // Passing mapId makes GetAllZones re-apply the view model's zone order to this map, so
            // the rebuilt list reflects the add or remove. previousIndex stays null if the zone
            // isn't found.
            var zones = GetAllZones(mapId, false);
            var previousZone = zones?.FirstOrDefault(x => x?.ZoneId == zone.Id);
            int? previousIndex = new int?();
            if (previousZone != null)
            {
                // The index counts header rows too. With two maps, the list [header A, z1, z2,
                // header B, z3] puts z3 at 4.
                previousIndex = zones?.IndexOf(previousZone);
            }

            _zoneAdapter?.Update(zones, index, previousIndex);
        }
        
        
        private List<ReorderableZone> GetAllZones(string mapId, bool forceUpdateOrder)
        {
            var zones = new List<ReorderableZone>();

            foreach (var map in _mapsWithCleanZones)
            {
                // A map is enabled when no map is selected yet or when its persistent id matches
                // the selected one. Zones on other maps are still listed but marked disabled.
                bool mapEnabled = string.IsNullOrWhiteSpace(ViewModel.SelectedZoneClean.MapId) 
                    || ViewModel.SelectedZoneClean.MapId == map.PersistentMapId;
                
                // This test compares the interactive map id, while mapEnabled above compares the
                // persistent id. The map's zone order is updated when either id matches, or when
                // forced.
                if (map?.InteractiveMap?.Id == ViewModel.SelectedZoneClean.MapId 
                    || map?.PersistentMapId == mapId || forceUpdateOrder)
                {
                    map?.InteractiveMap.UpdateZoneOrders(ViewModel.SelectedZoneClean.OrderedZones.ToList());
                }

                // Header rows are added only when more than one map has clean zones; with a single
                // map, the list holds only its zones.
                if (_mapsWithCleanZones.Count() > 1)
                {
                    zones.Add(new ReorderableZone()
                    {
                        IsHeaderItem = true, 
                        Content = map.Name,
                        IsEnabled = mapEnabled,
                    });
                }

                
                foreach (var zone in map?.InteractiveMap?.Zones?.Where(z => z.ZoneType == ZoneTypes.Clean))
                {
                    zones.Add(new ReorderableZone() 
                    {
                        IsHeaderItem = false, 
                        Content = zone.Name, 
                        IsChecked = ViewModel?.IsZoneSelected(zone.Id) ?? false, 
                        IsEnabled = mapEnabled,
                        ZoneId = zone.Id,
                        InteractiveMapId = map.InteractiveMap.Id,
                        PersistentMapId = map.PersistentMapId
                    });
                }



            }

            return zones;
        }
        
        private void SetZoneRecyclerView(List<ReorderableZone> zones)
        {
            // The toggle callback unpacks a tuple (selected, map id, zone, index) into ToggleZone.
            // The reorder callback stores the new order in the view model and then calls
            // GetAllZones only so the map's zone order gets updated; the returned list is
            // discarded.
            _zoneAdapter = new ReorderableZonesAdapter(zones, _mapsWithCleanZones.ToList(), (args) =>
            {
                ToggleZone(args.Item1, args.Item2, args.Item3, args.Item4);
            }, (zoneIdsInOrder, mapId) =>
            {
                ViewModel.UpdateZoneOrders(zoneIdsInOrder);
                GetAllZones(mapId, false);
            });
            _recyclerZones?.SetAdapter(_zoneAdapter);
            // The callback wraps the adapter so that drag gestures reach it for reordering.
            ItemTouchHelper.Callback callback = new SimpleItemTouchHelperCallback(_zoneAdapter);
            // The previous helper is detached before a new one is attached, so a rebuilt adapter
            // never ends up with two drag handlers on the recycler.
            _touchHelper?.AttachToRecyclerView(null);
            _touchHelper = new ItemTouchHelper(callback);
            _touchHelper.AttachToRecyclerView(_recyclerZones);
        }
    }
}
