/*
 * Models the cleaned-area records returned for a robot. Each entry ties a session ID, map name and
 * timestamp to the area cleaned then and the running lifetime total, and can carry the full
 * session record. RobotCleanedAreaList lets the whole list act as one response.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public class RobotCleanedAreaList : List<RobotCleanedArea>, IResponseData
    {
    }

    public class RobotCleanedArea
    {
        public string Id { get; set; }
        public int SessionId { get; set; }
        public DateTime TimeStamp { get; set; }
        public double CleanedArea { get; set; }
        public double TotalLifetimeCleanedArea { get; set; }
        public string MapName { get; set; }

        public RobotCleaningSession CleaningSession { get; set; }
    }
}
