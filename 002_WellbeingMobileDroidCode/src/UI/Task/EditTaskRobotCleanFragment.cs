/*
 * Lets the user edit where a robot clean task runs: "everywhere" or a chosen, reorderable set of
 * clean zones. Work starts when the view model reports a Maps change. The fragment then keeps only
 * maps with clean zones, builds the screen and applies the view model's zone-clean flag. The radio
 * buttons go through SetZones, and the first switch to zones builds a flat list of map headers and
 * zone rows into a reorderable adapter. Ticking a zone or dragging one sends the change to the
 * view model, then rebuilds the rows so they match its order.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;

using Android.OS;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Content.Res;
using Android.Media;

using AndroidX.RecyclerView.Widget;

using WellbeingMobile.Core;
using WellbeingMobile.Core.Models;
using Color = Android.Graphics.Color;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.Tasks;
using WellbeingMobile.Core.ViewModels.FloorPlanner;
using WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps;

using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.UI.Task.RobotReorderableZones;

namespace WellbeingMobile.Droid.Code.UI.Task
{
    public class EditTaskRobotCleanFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IEditTaskRobotCleanViewModel>
    {
        #region Properties
        /// <summary>
        /// Only maps that have at least one zone of type Clean. Null until the Maps property
        /// changes, and it is a deferred query, so it re-evaluates against the current Maps each
        /// time it is enumerated.
        /// </summary>
        private IEnumerable<MapItem> _mapsWithCleanZones;
        #endregion

        #region Views
        private RadioButton _radioEverywhere;
        private RadioButton _radioZones;
        private RelativeLayout _layoutZones;
        private RecyclerView _recyclerZones;
        /// <summary>
        /// Created only by SetZoneRecyclerView, so it stays null until zones are first shown;
        /// ToggleZone therefore uses ?. on it.
        /// </summary>
        private ReorderableZonesAdapter _zoneAdapter;
        #endregion

        #region Lifecycle
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            return inflater.Inflate(Resource.Layout.fragment_edit_task_robot_clean, null);
        }

        public override bool OnBackPressed()
        {
            // Returning true marks the back press as handled, so leaving the screen depends on
            // ReturnCommand alone.
            ViewModel?.ReturnCommand?.Execute();

            return true;
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            // Only a Maps change rebuilds the screen, because the filtered map list and every view
            // state below depend on it.
            if (e.PropertyName == nameof(IEditTaskRobotCleanViewModel.Maps))
            {
                _mapsWithCleanZones = ViewModel?.Maps?.Where(m => 
                    m?.InteractiveMap?.Zones?.Any(z => z.ZoneType == ZoneTypes.Clean) == true);

                SetUpUI();
                SetZones(ViewModel.CleanZonesSelected);
            }
        }
        #endregion

        #region Local Functions
        private void SetUpUI()
        {
            InitCommonUIElements(LanguageService.GetResourceString(StringKey.RemoteCleanTitle));

            View.FindViewById<TextView>(Resource.Id.lblEverywhere).Text = LanguageService.GetResourceString(StringKey.RemoteCleanEverywhere);
            View.FindViewById<TextView>(Resource.Id.lblEverywhereDescription).Text = LanguageService.GetResourceString(StringKey.RemoteCleanEverywhereDescription);
            View.FindViewById<TextView>(Resource.Id.lblZones).Text = LanguageService.GetResourceString(StringKey.RemoteCleanZones);
            // A null or empty filtered list both choose the "no zones" description.
            View.FindViewById<TextView>(Resource.Id.lblZonesDescription).Text = _mapsWithCleanZones?.Any() == true ?
                LanguageService.GetResourceString(StringKey.RemoteCleanZonesDescription) :
                LanguageService.GetResourceString(StringKey.RemoteCleanNoZonesDescription);

            _layoutZones = View.FindViewById<RelativeLayout>(Resource.Id.layoutZones);

            _radioEverywhere = View.FindViewById<RadioButton>(Resource.Id.radioEverywhere);
            // Choosing "everywhere" goes through SetZones(false), which also clears every selected
            // zone in the view model.
            _radioEverywhere.Click += (s, e) => SetZones(false);

            _radioZones = View.FindViewById<RadioButton>(Resource.Id.radioZones);
            _radioZones.Click += (s, e) => SetZones(true);

            _recyclerZones = View.FindViewById<RecyclerView>(Resource.Id.recyclerZones);

            var layoutManager = new LinearLayoutManager(Activity)
            {
                Orientation = LinearLayoutManager.Vertical
            };
            
            _recyclerZones.SetLayoutManager(layoutManager);
            _recyclerZones.HasFixedSize = true;
        }

        private void CreateZoneChoices()
        {
            // Maps have not arrived yet, so there is nothing to list.
            if (_mapsWithCleanZones == null)
            {
                return;
            }

            // Rows are built only once; choosing Zones again keeps the existing rows and their
            // order.
            if (_recyclerZones?.GetAdapter()?.ItemCount > 0)
            {
                return;
            }

            // forceUpdateOrder true reapplies the view model's stored order to every map before
            // the rows are read.
            var zones = GetAllZones(null, true);

            SetZoneRecyclerView(zones);
        }

        /// <summary>
        /// Null and empty lists behave differently here. With an empty list, Any() == false holds,
        /// so the selection is forced to "everywhere", the Zones radio is disabled, the zone area
        /// is greyed and the list is hidden. With a null list, ?.Any() gives null, so nothing is
        /// forced and the list may still show, but the Zones radio is still disabled.
        /// </summary>
        private void SetZones(bool cleanZonesSelected)
        {
            if (!cleanZonesSelected)
            {
                // The view model is cleared before the views change, so turning zones off never
                // leaves stale selections behind.
                ViewModel?.RemoveAllCleanZoneCommand?.Execute();
            }

            //Always check "Everywhere" if no maps/clean zones
            if (_mapsWithCleanZones?.Any() == false)
            {
                cleanZonesSelected = false;
            }

            _radioEverywhere.Checked = !cleanZonesSelected;
            _radioZones.Checked = cleanZonesSelected;
            _radioZones.Enabled = _mapsWithCleanZones?.Any() == true;
            _layoutZones.SetBackgroundColor(_mapsWithCleanZones?.Any() == true ? 
                    Color.Transparent :
                    Util.GetColor(Activity, Resource.Color.gray_lighter_background));

            _recyclerZones.Visibility = cleanZonesSelected && _mapsWithCleanZones?.Any() != false ?
                    ViewStates.Visible : 
                    ViewStates.Gone;

            if (cleanZonesSelected)
            {
                CreateZoneChoices();
            }
        }

        private void ToggleZone(bool selected, string mapId, Zone zone, int index)
        {
            // index is the row position reported by the adapter and is stored with the zone so the
            // view model can keep its order.
            var zoneCleanItem = new RobotZoneCleanItem()
            {
                MapId = mapId,
                ZoneId = zone?.Id,
                ZoneName = zone?.Name,
                PowerMode = zone?.PowerMode,
                Index = index,
            };

            if (selected)
            {
                ViewModel.AddCleanZoneCommand.Execute(zoneCleanItem);
            }
            else
            {
                ViewModel.RemoveCleanZoneCommand.Execute(zoneCleanItem);
            }

            // Rebuilding with this mapId reapplies the stored order to the toggled map. Then the
            // clicked zone's place in the new list, or null if it is missing, goes to the adapter
            // with the reported index.
            var zones = GetAllZones(mapId, false);
            var clickedZone = zones?.FirstOrDefault(x => x?.ZoneId == zone.Id);
            int? oldIndex = clickedZone != null ? zones?.IndexOf(clickedZone) : null;
            _zoneAdapter?.Update(zones, index, oldIndex);
        }

        private List<ReorderableZone> GetAllZones(string mapId, bool forceUpdateOrder)
        {
            var zones = new List<ReorderableZone>();

            foreach (var map in _mapsWithCleanZones)
            {
                // A map's rows are enabled while no zone-clean map is chosen or when it is that
                // map, so once a zone is picked, other maps' rows show disabled.
                var isEnabled = string.IsNullOrWhiteSpace(ViewModel.SelectedZoneClean.MapId) || 
                    ViewModel.SelectedZoneClean.MapId == map.PersistentMapId;

                // UpdateZoneOrders runs before Zones is read below, so any order it sets shows in
                // the rows built here.
                if (map?.InteractiveMap?.Id == ViewModel.SelectedZoneClean.MapId || map?.PersistentMapId == mapId || forceUpdateOrder)
                {
                    map?.InteractiveMap.UpdateZoneOrders(ViewModel.SelectedZoneClean.OrderedZones.ToList());
                }
                
                // Headers appear only with more than one map. For example, maps with 2 and 3 clean
                // zones give 7 rows (2 headers + 5 zones), while a single map with 3 zones gives 3
                // rows. Count() re-runs the deferred filter on each pass.
                if (_mapsWithCleanZones.Count() > 1)
                {
                    zones.Add(new ReorderableZone()
                    {
                        IsHeaderItem = true,
                        Content = map.Name,
                        IsEnabled = isEnabled
                    });
                }
                
                // Only Clean zones become rows, matching the filter that admitted the map. Each
                // row's tick comes from the view model's IsZoneSelected.
                foreach (var zone in map?.InteractiveMap?.Zones?.Where(z => z.ZoneType == ZoneTypes.Clean))
                {
                    zones.Add(new ReorderableZone()
                    {
                        IsHeaderItem = false,
                        Content = zone.Name,
                        IsChecked = ViewModel?.IsZoneSelected(zone.Id) ?? false,
                        IsEnabled = isEnabled,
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
            // The toggle callback unpacks a tuple of (selected, mapId, zone, index). The reorder
            // callback sends the new zone-id order to the view model. It then calls GetAllZones
            // only so the maps' zone order is reapplied, and it discards the returned list.
            _zoneAdapter = new ReorderableZonesAdapter(zones, _mapsWithCleanZones.ToList(),
                args => ToggleZone(args.Item1, args.Item2, args.Item3, args.Item4),
                (zoneIdsInOrder, mapId) =>
                {
                    ViewModel.UpdateZoneOrders(zoneIdsInOrder);
                    GetAllZones(mapId, false);
                });

            _recyclerZones?.SetAdapter(_zoneAdapter);

            // Drag handling is attached through SimpleItemTouchHelperCallback, which is built on
            // the same adapter that holds the rows.
            ItemTouchHelper.Callback callback = new SimpleItemTouchHelperCallback(_zoneAdapter);
            ItemTouchHelper mItemTouchHelper = new ItemTouchHelper(callback);
            mItemTouchHelper.AttachToRecyclerView(_recyclerZones);
        }
        #endregion
    }
}
