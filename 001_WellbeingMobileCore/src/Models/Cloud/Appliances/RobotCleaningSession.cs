/*
 * Models one robot cleaning session as pushed by the cloud, plus the zone, pose and matrix types
 * it uses. Timing values are stored as given but read through IsTimeReliable: while that flag is
 * false, the getters return DateTime.MinValue or long.MinValue instead. Session zones turn into
 * interactive-map zones through ToInteractiveMapZone, which also maps the session zone type onto
 * the map's zone type.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public class RobotCleaningSession
    {
        private DateTime _startTime;
        private DateTime _eventTime;
        public long _pitStopDuration;
        public long _cleaningDuration;

        public string Id { get; set; }
        public long SessionId { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public CleaningSessionAction Action { get; set; }
        public DateTime LastUpdate { get; set; }

        public DateTime StartTime
        {
            // The setter stores the raw value regardless of the flag, so the JSON property order
            // does not matter; only reads see the sentinel.
            get => IsTimeReliable ? _startTime : DateTime.MinValue;
            set => _startTime = value;
        }
        
        public DateTime EventTime
        {
            get => IsTimeReliable ? _eventTime : DateTime.MinValue;
            set => _eventTime = value;
        }
        
        public long PitstopDuration
        {
            // Callers should check IsTimeReliable before doing arithmetic on this value, since
            // subtracting from long.MinValue overflows.
            get => IsTimeReliable ? _pitStopDuration : long.MinValue;
            set => _pitStopDuration = value;
        }

        public long CleaningDuration
        {
            get => IsTimeReliable ? _cleaningDuration : long.MinValue;
            set => _cleaningDuration = value;
        }
        
        public float AreaCovered { get; set; }
        public bool IsTimeReliable { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public CleaningSessionMessageType MessageType { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public CleaningSessionCompletion? Completion { get; set; }

        public int PitstopCount { get; set; }
        public string PersistentMapId { get; set; }
        public int PersistentMapSn { get; set; }
        public List<CleaningSessionZone> Zones { get; set; }
        public List<CleaningSessionZoneStatus> ZoneStatus { get; set; }
    }

    public class CleaningSessionZone
    {
        public string Id { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public CleaningSessionZoneType Type { get; set; }
        public List<RobotInteractiveMaps.Vertex> Vertices { get; set; }

        /// <summary>
        /// Any value other than CleanZone or AvoidZone falls back to Clean.
        /// </summary>
        public RobotInteractiveMaps.ZoneTypes InteractiveMapZoneType => Type switch
        {
            CleaningSessionZoneType.CleanZone => RobotInteractiveMaps.ZoneTypes.Clean,
            CleaningSessionZoneType.AvoidZone => RobotInteractiveMaps.ZoneTypes.Avoid,
            _ => RobotInteractiveMaps.ZoneTypes.Clean
        };

        public RobotInteractiveMaps.Zone ToInteractiveMapZone()
        {
            // The new zone shares this Vertices list rather than copying it. Name stays null,
            // RoomCategory takes the enum's zero value because the DefaultValue attribute only
            // affects Json.NET, and PowerMode stays null.
            return new RobotInteractiveMaps.Zone
            {
                Id = this.Id,
                Vertices = this.Vertices,
                ZoneType = this.InteractiveMapZoneType,
            };
        }
    }

    public class CleaningSessionZoneStatus
    {
        public string Id { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ZoneState Status { get; set; }
    }

    public class Pose
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Theta { get; set; }
    }

    /// <summary>
    /// Nine cells of a 3×3 matrix, named by row then column from M_1_1 to M_3_3.
    /// </summary>
    public class Matrix2D
    {
        public float M_1_1 { get; set; }
        public float M_1_2 { get; set; }
        public float M_1_3 { get; set; }
        public float M_2_1 { get; set; }
        public float M_2_2 { get; set; }
        public float M_2_3 { get; set; }
        public float M_3_1 { get; set; }
        public float M_3_2 { get; set; }
        public float M_3_3 { get; set; }
    }
}
