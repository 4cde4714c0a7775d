/*
 * Request and response shapes for a robot's cleaning history. The request picks one metric and a
 * day or month grouping over an optional time window. The response is a list of value and
 * timestamp pairs, while RobotLifetimeHistory carries totals.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public class RobotCleaningHistoryRequest : IRequestData
    {
        public enum RobotHistoryAggregateLevel
        {
            Day,
            Month
        }

        public enum RobotHistoryProperty
        {
            CleanedArea,
            SessionCount
        }
        
        /// <summary>
        /// Serialized under the key "pncId" rather than the property name.
        /// </summary>
        [JsonProperty("pncId")]
        public ApplianceID ApplianceId { get; set; }
        
        [JsonProperty("start")]
        public DateTime? StartDateTime { get; set; }
        
        [JsonProperty("end")]
        public DateTime? EndDateTime { get; set; }
        
        /// <summary>
        /// Neither enum has a converter attached, so whether they go out as names or numbers
        /// depends on the serializer settings in use.
        /// </summary>
        public RobotHistoryProperty Property { get; set; }
        
        public RobotHistoryAggregateLevel AggregateLevel { get; set; }
    }

    public class RobotCleaningHistory : List<RobotCleaningHistoryResponse>, IResponseData
    {

    }

    public class RobotCleaningHistoryResponse : IResponseData
    {
        public double Value { get; set; }
        public DateTime Timestamp { get; set; }
    }

    public class RobotLifetimeHistory : IResponseData
    {
        public double CleanedArea { get; set; }
        public int SessionCount { get; set; }
        public long CleaningDuration { get; set; }
    }
}
