/*
 * Models robot map data returned by the cloud. RvcMapBasicData holds the crumbs and transforms
 * that both map kinds share. RvcMapCleaningSession adds the live session's robot pose, charger
 * poses, map match and zone statuses. RvcMapPersistent adds a single charger pose, a UUID with a
 * sequence number, and a timestamp that records whether it is reliable. Point data travels as
 * float arrays rather than named fields.
 */
using System;
using System.Collections.Generic;

namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public class RvcMapBasicData: IResponseData
    {
        public List<Crumb> Crumbs { get; set; }
        public List<CrumbTransformation> Transforms { get; set; }
    }

    public class RvcMapCleaningSession : RvcMapBasicData
    {
        public List<ChargerPos> ChargerPoses { get; set; }
        public int CleaningComplete { get; set; }
        public RobotPose RobotPose { get; set; }
        public bool RobotPoseReliable { get; set; }
        public int SessionId { get; set; }
        public DateTime Timestamp { get; set; }
        public bool CrumbCollectionDelta { get; set; }
        public MapMatch MapMatch { get; set; }
        public List<ZoneStatus> ZoneStatus { get; set; }
    }

    public class RvcMapPersistent : RvcMapBasicData
    {
        public ChargerPos ChargerPose { get; set; }
        public string UUID { get; set; }
        public int SequenceNo { get; set; }
        public int MapState { get; set; }
        /// <summary>
        /// Uses the Timestamp class below rather than DateTime, so a reliability flag comes with
        /// the time.
        /// </summary>
        public Timestamp Timestamp { get; set; }
    }

    public class CrumbTransformation
    {
        public int T { get; set; }
        public float[] XYA { get; set; }
    }

    public class ChargerPos
    {
        public int T { get; set; }
        public float[] XYA { get; set; }
    }
    
    public class Crumb
    {
        public int T { get; set; }
        public float[] XY { get; set; }
    }

    public class RobotPose
    {
        public float[] XYA { get; set; }
    }

    public class MapMatch
    {
        public string UUID { get; set; }
        public int SequenceNo { get; set; }
        public List<MapMatchZone> Zones { get; set; }
    }

    /// <summary>
    /// This ZoneStatus, and the Vertex below, are separate from the same-named types in the
    /// RobotInteractiveMaps namespace; code in this namespace must qualify those to reach them.
    /// </summary>
    public class ZoneStatus
    {
        public string UUID { get; set; }
        public int Status { get; set; }
    }
    
    public class MapMatchZone
    {
        public string UUID { get; set; }
        public int Type { get; set; }
        public List<Vertex> Vertices { get; set; }
    }
    
    public class Vertex
    {
        public int T { get; set; }
        public float[] XY { get; set; }
    }

    public class Timestamp
    {
        public DateTime Time { get; set; }
        public bool IsReliable { get; set; }
    }
}
