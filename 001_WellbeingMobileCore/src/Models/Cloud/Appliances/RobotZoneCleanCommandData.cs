/*
 * Keeps the ordered list of zones picked for a zone-clean command on one map. AddZone, RemoveZone
 * and UpdateZoneOrders change Index values and then call SortZones, which renumbers the indexes to
 * 0..n−1 and sorts the list by them, so after each call list position and Index agree. Every
 * access locks on OrderedZones itself. Each added zone's PropertyChanged is forwarded as
 * ZoneChanged until the zone is removed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json;

namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public class RobotZoneClean
    {
        public string MapId { get; set; }

        public List<RobotOrderedZone> OrderedZones { get; private set; } = new List<RobotOrderedZone>();
        /// <summary>
        /// Raised synchronously on the thread that changed a zone's PowerMode, with this object as
        /// the sender, not the zone.
        /// </summary>
        public event EventHandler ZoneChanged;

        public void AddZone(RobotOrderedZone zone)
        {
            if (zone.ZoneId == null)
                return;

            lock (OrderedZones)
            {
                // Example: A0, B1, C2 plus D at index 1 moves B to 2 and C to 3, then D is added,
                // and the sort gives A, D, B, C. Renumbering in list order works because the list
                // is already sorted by Index.
                if (OrderedZones.Select(z=>z.Index).Contains(zone.Index))
                {
                    // Shift all items after the added zone one step
                    var newIndex = zone.Index+1;
                    foreach (var orderedZone in OrderedZones.Where(z => z.Index >= zone.Index))
                    {
                        orderedZone.Index = newIndex++;
                    }
                }

                // Subscribing here lets a PowerMode change on this zone surface as ZoneChanged.
                zone.PropertyChanged += Zone_PropertyChanged;

                OrderedZones.Add(zone);
                SortZones();
            }
        }

        private void Zone_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ZoneChanged?.Invoke(this, new EventArgs());
        }

        public void RemoveZone(string zoneId)
        {
            lock (OrderedZones)
            {
                var removedEntry = OrderedZones.FirstOrDefault(o => o.ZoneId == zoneId);
                if (removedEntry != null)
                {
                    removedEntry.PropertyChanged -= Zone_PropertyChanged;
                    OrderedZones.RemoveAll(o => o.ZoneId == zoneId);

                }
                
                // Renumbers to close the gap: A0, B1, C2 minus B gives A0, C1. An unknown ID
                // changes nothing beyond this renumbering.
                SortZones();
            }
        }

        public bool HasAnyZones()
        {
            lock (OrderedZones)
            {
                var hasZones = OrderedZones.Any(z => z.ZoneId != null);
                return hasZones;
            }
        }

        public bool ContainsZone(string zoneId)
        {
            lock (OrderedZones)
            {
                var containsZone = OrderedZones.Any(o => o.ZoneId == zoneId);
                return containsZone;
            }
        }

        public List<string> GetAllZoneIds()
        {
            lock (OrderedZones)
            {
                // Returns a new list, so later changes to OrderedZones do not alter what the
                // caller holds.
                var zoneIds = OrderedZones.Select(z => z.ZoneId).ToList();
                return zoneIds;
            }
        }

        public void UpdateZoneOrders(List<string> zoneIdsInOrder)
        {
            lock (OrderedZones)
            {
                // IDs not found are skipped, and zones not named keep their old Index, so they may
                // tie with reassigned ones; SortZones then breaks ties by the current list order.
                for (var i = 0; i < zoneIdsInOrder.Count; i++)
                {
                    var zoneId = zoneIdsInOrder[i];
                    var zone = OrderedZones.FirstOrDefault(o => o.ZoneId == zoneId);
                    if (zone == null)
                        continue;

                    zone.Index = i;
                }

                SortZones();
            }
        }

        private void SortZones()
        {
            // Monitor locks are re-entrant, so calling this from the already locked public methods
            // does not deadlock.
            lock (OrderedZones)
            {
                var i = 0;
                // OrderBy is stable, so zones with equal Index keep their relative list order when
                // renumbered.
                foreach (var zone in OrderedZones.OrderBy(z=>z.Index))
                {
                    zone.Index = i++;
                }

                OrderedZones.Sort((a, b) => a.Index.CompareTo(b.Index));
            }
        }
    }
    
    public class RobotZoneCleanItem
    {
        public string MapId { get; set; }
        public string ZoneId { get; set; }
        public string ZoneName { get; set; }
        public int Index { get; set; }
        public int? PowerMode { get; set; }
    }
    
    public class RobotOrderedZone : INotifyPropertyChanged
    {
        public string ZoneId { get; set; }
        public string ZoneName { get; set; }
        public int Index { get; set; }

        private int? _powerMode;
        public int? PowerMode
        {
            get => _powerMode;
            set
            {
                _powerMode = value;
                // Raised even when the value is unchanged; changes to ZoneId, ZoneName or Index
                // raise nothing.
                NotifyPropertyChanged("PowerMode");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
