/*
 * Shapes a time-series query for one appliance and the generic response to it. The request names
 * the properties wanted, a start and an optional end time, an aggregate level and an optional UTC
 * offset. The response returns, for each datapoint start time, a list of property values of type
 * T, plus metadata giving each property's type and the range covered.
 */
using System;
using System.Collections.Generic;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public class QueryRequest : IRequestData
    {
        public ApplianceID ApplianceId { get; set; }
        
        public DateTimeOffset StartDateTime { get; set; }

        public DateTimeOffset? EndDateTime { get; set; }

        public List<string> Properties { get; set; }

        /// <summary>
        /// Settable only through SetAggregateLevel, so the wire value always comes from the enum's
        /// ToString rather than free text.
        /// </summary>
        public string AggregateLevel { get; private set; }

        public int? UtcOffset { get; set; }

        public void SetAggregateLevel(QueryRequestAggregateLevel aggregateLevel)
        {
            // Enum.ToString yields the member's name; an undefined numeric value would yield its
            // digits instead.
            AggregateLevel = aggregateLevel.ToString();
        }
    }

    public class QueryRange
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
    }

    public class QueryPropertyType
    {
        public string Property { get; set; }
        public string Type { get; set; }
    }

    public class QueryMetaData
    {
        public List<QueryPropertyType> PropertyTypes { get; set; }
    }

    public class QueryProperty<T>
    {
        public string Property { get; set; }
        public T Value { get; set; }
        public DateTimeOffset? EndDateTime { get; set; }
    }

    public class QueryDatapoint<T>
    {
        public DateTimeOffset StartDateTime { get; set; }
        public List<QueryProperty<T>> Properties { get; set; }
    }

    /// <summary>
    /// T is the value type of every property in every datapoint, so one response cannot mix value
    /// types.
    /// </summary>
    public class QueryResponse<T> : IResponseData
    {
        public string ApplianceId { get; set; }
        public string AggregateLevel { get; set; }

        public QueryRange Range { get; set; }
        public QueryMetaData MetaData { get; set; }
        public List<QueryDatapoint<T>> Datapoints { get; set; }
    }
}
