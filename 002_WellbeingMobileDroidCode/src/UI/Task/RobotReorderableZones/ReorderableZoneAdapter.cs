/*
 * Backs a drag-to-reorder list of cleaning zones grouped under map headers. The adapter holds a
 * flat list of ReorderableZone rows, with headers and zones mixed, plus the MapItem list whose
 * InteractiveMap.Zones is the model it edits. SimpleItemTouchHelperCallback turns a long-press
 * vertical drag into OnItemMove calls. Each accepted move swaps the two rows, moves the zone
 * within its map's Zones list, and reports the map's new clean-zone id order through the move
 * listener. Tapping a row's checkbox or name reports the selection, with the zone and its indices,
 * through the selection listener.
 */
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Java.Lang;
using System;
using System.Collections.Generic;
using System.Linq;
using WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps;
using WellbeingMobile.Core.ViewModels.FloorPlanner;

namespace WellbeingMobile.Droid.Code.UI.Task.RobotReorderableZones
{
    public class ReorderableZonesAdapter : RecyclerView.Adapter, ITemTouchHelperAdapter
    {
        /// <summary>
        /// These view-type values are returned by GetItemViewType and checked in OnCreateViewHolder
        /// to choose the header layout or the zone layout.
        /// </summary>
        private const int ViewTypeHeader = 0;
        private const int ViewTypeItem = 1;
        /// <summary>
        /// Flat display list in which headers and zones share one index space, so a zone's position
        /// counts the headers above it.
        /// </summary>
        private List<ReorderableZone> _items;
        /// <summary>
        /// Source of each map's Zones list, which ReorderZones edits in place and from which
        /// GetCleanZones derives the clean-zone order.
        /// </summary>
        private List<MapItem> _mapItems;
        private readonly Action<(bool isChecked, string persistentMapId, Zone zone, int zoneIndex)> _zoneSelectionListener;
        private readonly Action<List<string>, string> _moveZoneListener;

        public ReorderableZonesAdapter(List<ReorderableZone> items,
                                       List<MapItem> mapItems,
                                       Action<(bool, string, Zone, int )> selectedListener,
                                       Action<List<string>, string> moveZoneListener)
        {
            _items                = items;
            _mapItems             = mapItems;
            _zoneSelectionListener = selectedListener;
            _moveZoneListener      = moveZoneListener;
        }

        public override int ItemCount => _items.Count;

        public override int GetItemViewType(int position)
        {
            var item = _items[position];

            if (item.IsHeaderItem)
            {
                return ViewTypeHeader;
            }

            return ViewTypeItem;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (viewType == ViewTypeHeader)
            {
                var headerLayout = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ListItemReorderableZonesHeader, parent, false);
                return new ReorderableZoneHeaderViewHolder(headerLayout);
            }

            var itemLayout = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ListItemReorderableZones, parent, false);
            return new ReorderableZoneContentViewHolder(itemLayout);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            holder.IsRecyclable = true;

            if (holder is ReorderableZoneHeaderViewHolder)
            {
                var headerHolder = holder as ReorderableZoneHeaderViewHolder;
                headerHolder?.Update(_items[position]);
                return;
            }

            var itemHolder = holder as ReorderableZoneContentViewHolder;

            // Handlers are attached only once per holder. Because holders are reused for other
            // rows, each handler reads its row from LayoutPosition at click time instead of
            // capturing position.
            if (!itemHolder.ZoneCheckBox.HasOnClickListeners)
            {
                itemHolder.ZoneCheckBox.Click += delegate(object sender, EventArgs e)
                {
                    var zone     = _items[itemHolder.LayoutPosition];
                    var zones    = GetCleanZones(zone?.InteractiveMapId);
                    // GetZoneIndex gives the zone's place among its map's clean zones, which is
                    // the index into the list GetCleanZones returns.
                    var arrayZone = zones?[GetZoneIndex(zone)];

                    // The index sent is the row's position in the full display list, with headers
                    // counted; for example, the first zone under a single header is sent as 1, not
                    // 0.
                    _zoneSelectionListener.Invoke(((sender as CheckBox).Checked,
                                                   zone.PersistentMapId,
                                                   arrayZone,
                                                   GetZoneIndexWithinAllItems(zone)));
                };
            }

            if (!itemHolder.ZoneNameLbl.HasOnClickListeners)
            {
                itemHolder.ZoneNameLbl.Click += delegate(object sender, EventArgs e)
                {
                    var zone = _items[itemHolder.LayoutPosition];
                    var zones = GetCleanZones(zone?.InteractiveMapId);
                    var arrayZone = zones?[GetZoneIndex(zone)];

                    // Tapping the name toggles the checkbox itself and then reports the new
                    // checked state, so both tap targets send the same kind of event.
                    itemHolder.ZoneCheckBox.Checked = !itemHolder.ZoneCheckBox.Checked;
                    _zoneSelectionListener.Invoke((itemHolder.ZoneCheckBox.Checked,
                                                   zone.PersistentMapId,
                                                   arrayZone,
                                                   GetZoneIndexWithinAllItems(zone)));
                };
            }

            // The checked state is taken from the row model's IsChecked on every bind; the click
            // handlers above change only the checkbox and call the listener.
            itemHolder?.Update(_items[position], (_items[position]).IsChecked);
        }

        /// <summary>
        /// Replaces the row list. When two distinct positions are given, it refreshes every row and
        /// animates one move between them; otherwise, including when either position is null, it
        /// redraws the whole list.
        /// </summary>
        public void Update(List<ReorderableZone> zones, int? fromPosition, int? toPosition)
        {
            _items = zones;

            if (fromPosition.HasValue && toPosition.HasValue && fromPosition != toPosition)
            {
                // Every row is marked changed, not only the two that moved, so each one rebinds
                // from the replaced list.
                NotifyItemRangeChanged(0, _items.Count);
                NotifyItemMoved(fromPosition.Value, toPosition.Value);
            }
            else
            {
                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// The touch helper calls this for each step of a drag. A rejected step changes nothing but
        /// still returns true. An accepted step swaps the rows, animates the move, updates the
        /// map's Zones and then notifies the listener, so the listener sees the order after the
        /// move.
        /// </summary>
        public bool OnItemMove(int fromPosition, int toPosition)
        {
            var draggedItem = _items[fromPosition];
            var targetItem  = _items[toPosition];

            if (!IsValidDragDrop(draggedItem, targetItem))
            {
                return true;
            }

            Swap(_items, fromPosition, toPosition);
            NotifyItemMoved(fromPosition, toPosition);
            // targetItem and draggedItem were read before Swap, so they still name the two zones
            // even though their rows have exchanged places.
            ReorderZones(targetItem, draggedItem);
            NotifyZoneMoved(targetItem);

            return true;
        }

        /// <summary>
        /// Headers cannot be dragged, and a zone may only move within its own map; a header has no
        /// map id, so dropping onto a header is not allowed.
        /// </summary>
        private bool IsValidDragDrop(ReorderableZone draggedItem, ReorderableZone targetItem)
        {
            return !draggedItem.IsHeaderItem && 
                    draggedItem.InteractiveMapId == targetItem.InteractiveMapId;
        }

        private List<Zone> GetCleanZones(string interactiveMapId)
        {
            if (_mapItems == null)
            {
                return null;
            }

            var mapItem = _mapItems.First(m => m.InteractiveMap.Id == interactiveMapId);

            if (mapItem == null)
            {
                return null;
            }

            var map = mapItem.InteractiveMap;

            if (map?.Zones == null)
            {
                return null;
            }

            // Only clean zones are listed and reorderable; other zone types keep their place in
            // map.Zones.
            var zones = map.Zones.Where(z => z.ZoneType == ZoneTypes.Clean);

            return zones?.ToList();
        }

        private MapItem GetMap(string interactiveMapId)
        {
            return _mapItems?.First(m => m.InteractiveMap.Id == interactiveMapId);
        }

        private int GetZoneIndex(ReorderableZone zone)
        {
            // Position among the map's clean zones, not in the full Zones list; for example,
            // with Zones [clean A, other B, clean C], C gives 1.
            int? cleanZoneIndex = GetMap(zone.InteractiveMapId)?.InteractiveMap?.Zones?.Where(z => z.ZoneType == ZoneTypes.Clean)?.ToList()?.FindIndex(z => z.Id == zone.ZoneId);

            return cleanZoneIndex ?? -1;
        }

        private int GetZoneIndexWithinAllItems(ReorderableZone zone)
        {
            // Matches by ZoneId across the whole display list, headers included, and returns -1
            // when no row matches or the list is null.
            return _items?.FindIndex(x => x?.ZoneId == zone?.ZoneId) ?? -1;
        }

        private static void Swap(IList<ReorderableZone> list, int indexA, int indexB)
        {
            var tmp = list[indexA];
            list[indexA] = list[indexB];
            list[indexB] = tmp;
        }

        /// <summary>
        /// Moves the dragged zone in the map's own Zones list to the target zone's place,
        /// keeping the model in the order shown on screen.
        /// </summary>
        private void ReorderZones(ReorderableZone targetItem, ReorderableZone draggedItem)
        {
            string interactiveMapId   = targetItem.InteractiveMapId;
            // Both indices are positions among the map's clean zones, so they index the list from
            // GetCleanZones, not Zones directly.
            int indexOfTargetInArray = GetZoneIndex(targetItem);
            int indexOfDraggedInArray = GetZoneIndex(draggedItem);
            var map                  = GetMap(interactiveMapId);

            // The target index is checked against the full Zones count as a bound on the lists.
            if (indexOfTargetInArray < 0 || 
                indexOfDraggedInArray < 0 ||
                (indexOfTargetInArray >= map.InteractiveMap?.Zones?.Count))
            {
                return;
            }

            var cleanZones = GetCleanZones(interactiveMapId);
            var zone = cleanZones?[indexOfDraggedInArray];
            var targetZone = cleanZones?[indexOfTargetInArray];
            // The dragged zone is removed first, so the target's index is then looked up in the
            // shortened list.
            map.InteractiveMap?.Zones?.Remove(zone);
            int? targetIndexInZones = map.InteractiveMap?.Zones?.IndexOf(targetZone);
            if (targetIndexInZones.HasValue && targetIndexInZones.Value >= 0)
            {
                // Moving down inserts after the target, and moving up inserts before it. Example:
                // with Zones [A, x, B, C], where A, B and C are clean, dragging A onto C (clean
                // indices 0 and 2) removes A to give [x, B, C], finds C at 2 and inserts A at 3,
                // giving [x, B, C, A]. Dragging C onto A instead removes C, finds A at 0 and
                // inserts at 0, giving [C, A, x, B].
                map.InteractiveMap.Zones.Insert(targetIndexInZones.Value + (indexOfDraggedInArray < indexOfTargetInArray ? 1 : 0), zone);
            }
        }

        private void NotifyZoneMoved(ReorderableZone targetItem)
        {
            string interactiveMapId = targetItem.InteractiveMapId;
            // The ids are read after ReorderZones, so they list the map's clean zones in their new
            // order.
            var zoneIds            = GetCleanZones(interactiveMapId)?.Select(z => z.Id)?.ToList();

            _moveZoneListener?.Invoke(zoneIds, targetItem.PersistentMapId);
        }
    }

    /// <summary>
    /// Lets the user drag zone rows up or down after a long press. Swiping is turned off, and each
    /// drag step is handed to the adapter.
    /// </summary>
    public class SimpleItemTouchHelperCallback : ItemTouchHelper.Callback
    {
        private readonly ITemTouchHelperAdapter _adapter;

        public SimpleItemTouchHelperCallback(ITemTouchHelperAdapter adapter)
        {
            _adapter = adapter;
        }

        /// <summary>
        /// Every row, headers included, gets up and down drag flags; it is the adapter's
        /// IsValidDragDrop that keeps headers in place.
        /// </summary>
        public override int GetMovementFlags(RecyclerView recyclerView,
                                             RecyclerView.ViewHolder viewHolder) => MakeMovementFlags(dragFlags: ItemTouchHelper.Up |
                                                                                                                 ItemTouchHelper.Down, 
                                                                                                      swipeFlags: 0);

        public override bool OnMove(RecyclerView recyclerView,
                                    RecyclerView.ViewHolder viewHolder,
                                    RecyclerView.ViewHolder target)
        {
            // AdapterPosition reflects the adapter's latest data, including the swap made by the
            // previous drag step.
            _adapter.OnItemMove(viewHolder.AdapterPosition, target.AdapterPosition);
            return true;
        }

        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {
        }

        public override void OnSelectedChanged(RecyclerView.ViewHolder viewHolder, int actionState)
        {
            base.OnSelectedChanged(viewHolder, actionState);

            switch (actionState)
            {
                case ItemTouchHelper.ActionStateDrag:
                {
                    if (viewHolder is ReorderableZoneContentViewHolder holder)
                    {
                        // The dragged zone row is dimmed to half opacity, and ClearView restores
                        // full opacity when the drag ends.
                        holder.LayoutRoot.Alpha = 0.5f;
                    }
                    break;
                }
            }
        }

        public override void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            base.ClearView(recyclerView, viewHolder);

            if (viewHolder is ReorderableZoneContentViewHolder holder)
            {
                holder.LayoutRoot.Alpha = 1;
            }
        }

        public override bool IsLongPressDragEnabled => true;

        public override bool IsItemViewSwipeEnabled => false;
    }
}
