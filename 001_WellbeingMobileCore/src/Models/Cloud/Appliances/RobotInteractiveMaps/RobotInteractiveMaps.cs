/*
 * Models a robot's interactive maps. Each map holds zones, programs, and identification and timing
 * data, and serves both as request and response. UpdateZoneOrders reorders a map's Zones in place,
 * so zones chosen for cleaning come first in their chosen order and the rest follow by position.
 * Zones carry transient Index and IndexForSelected values that are never serialized. Zone and
 * Vertex have DeepCopy, so a map's zones can be edited on a copy without touching the original.
 * GetCategoryStringKey turns a room category into a display-string key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps
{
    public class InteractiveMaps : List<InteractiveMap>, IResponseData
    {
    }

    public class InteractiveMap : IResponseData, IRequestData
    {
        /// <summary>
        /// Internal handling of zone indexes to handle indexes/orders longer than the length of the number of zones as well as
        /// having independent order for selected zones.
        /// </summary>
        public void UpdateZoneOrders(List<RobotOrderedZone> selectedZoneIdsInOrder)
        {
            // Zones must be non-null here. Unselected zones get Index set to their current
            // position and IndexForSelected cleared. Selected zones keep whatever Index they had
            // before.
            for (var i = 0; i < Zones.Count; i++)
            {
                var zone = Zones[i];
                // A null selection list treats every zone as unselected.
                var selectedZone = selectedZoneIdsInOrder != null ? selectedZoneIdsInOrder.FirstOrDefault(x => x.ZoneId == zone.Id) : null;
                if (selectedZone != null)
                {
                    zone.IndexForSelected = selectedZone.Index;
                }
                else
                {
                    zone.IndexForSelected = null;
                    zone.Index = i;
                }
            }

            // The sort key is IndexForSelected minus Zones.Count for selected zones and Index for
            // the rest. While IndexForSelected stays below the count, this puts selected zones at
            // negative keys ahead of all others. Example: zones A, B, C, D with C selected at 0
            // and A at 1 give keys A −3, B 1, C −4, D 3, so the result is C, A, B, D.
            Zones.Sort((a,b) => (a.IndexForSelected.HasValue ? a.IndexForSelected.GetValueOrDefault() - Zones.Count : a.Index.GetValueOrDefault()).CompareTo(b.IndexForSelected.HasValue ? b.IndexForSelected.GetValueOrDefault() - Zones.Count : b.Index.GetValueOrDefault()));
        }

        public List<Zone>    Zones               { get; set; }
        public int?          Status              { get; set; }
        public List<Program> Programs            { get; set; }
        public string        Name                { get; set; }
        public float?        Rotation            { get; set; }
        public DateTime?     InteractiveTimeStamp{ get; set; }
        public string        InteractiveId       { get; set; }
        public string        InteractiveMapMessageUuid { get; set; }
        public string        InteractiveAuthor   { get; set; }
        public string        Id                  { get; set; }
        public int?          SequenceNumber      { get; set; }
        public DateTime?     Timestamp           { get; set; }

        public bool? Keep
        {
            get;
            set;
        }

        public bool? Freeze
        {
            get;
            set;
        }

        /// <summary>
        /// Unlisted values return null, so callers must handle a missing key; the null arm also
        /// means StringKey is a reference type.
        /// </summary>
        public static StringKey GetCategoryStringKey(ZoneRoomCategoryTypes categoryType)
        {
            return categoryType switch
            {
                ZoneRoomCategoryTypes.Kitchen    => StringKey.RemoteRoomListKitchen,
                ZoneRoomCategoryTypes.DiningRoom => StringKey.RemoteRoomListDiningRoom,
                ZoneRoomCategoryTypes.Hall       => StringKey.RemoteRoomListHall,
                ZoneRoomCategoryTypes.LivingRoom => StringKey.RemoteRoomListLivingRoom,
                ZoneRoomCategoryTypes.Bedroom    => StringKey.RemoteRoomListBedroom,
                ZoneRoomCategoryTypes.TVRoom     => StringKey.RemoteRoomListTVRoom,
                ZoneRoomCategoryTypes.Bathroom   => StringKey.RemoteRoomListBathroom,
                ZoneRoomCategoryTypes.ChildrenRoom => StringKey.RemoteRoomListChildrenRoom,
                ZoneRoomCategoryTypes.Office => StringKey.RemoteRoomListOffice,
                ZoneRoomCategoryTypes.Storage => StringKey.RemoteRoomListStorage,
                ZoneRoomCategoryTypes.Other => StringKey.RemoteRoomListOther,
                _                                => null
            };

        }
    }

    public class Zone
    {
        public string   Name        { get; set; }
        public string   Id          { get; set; }
        public ZoneTypes ZoneType    { get; set; }
        public List<Vertex> Vertices    { get; set; }
        /// <summary>
        /// When the JSON has no room category, Json.NET fills in Other instead of the enum's zero
        /// value.
        /// </summary>
        [System.ComponentModel.DefaultValue(ZoneRoomCategoryTypes.Other)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)] 
        public ZoneRoomCategoryTypes RoomCategory { get; set; }

        /// <summary>
        /// JsonIgnore keeps Index and IndexForSelected out of both request and response JSON, so
        /// ordering state lives only in the app.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public int? Index { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public int? IndexForSelected { get; set; }

        public int? PowerMode { get; set; }

        /// <summary>
        /// Copies each vertex into a new list, so edits to the copy's geometry don't reach the
        /// original. Index and IndexForSelected are not copied and stay null. Vertices must be
        /// non-null or the loop throws.
        /// </summary>
        public Zone DeepCopy()
        {
            var copy = new Zone()
            {
                Name = Name,
                Id = Id,
                ZoneType = ZoneType,
                RoomCategory = RoomCategory,
                PowerMode = PowerMode
            };
            
            copy.Vertices = new List<Vertex>();
            foreach (var vertex in Vertices)
            {
                copy.Vertices.Add(vertex.DeepCopy());
            }

            return copy;
        }
    }

    public class ZoneStatus
    {
        public string Id { get; set; }

        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public CleaningSessionZoneStatus Status { get; set; }
    }
    
    public class Vertex
    {
        public float X { get; set; }
        public float Y { get; set; }

        public Vertex DeepCopy()
        {
            var copy = new Vertex()
            {
                X = this.X,
                Y = this.Y
            };

            return copy;
        }
    }

    public class Program
    {
        public string      Id    { get; set; }
        public string      Name  { get; set; }
        public List<Step>  Steps { get; set; }
    }
}
