/*
 * Query aggregation levels: raw values, time buckets, then single, last and last-changed points.
 */
namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public enum QueryRequestAggregateLevel
    {
        Value,
        Minute,
        Minute15,
        Minute30,
        Hour,
        Day,
        Month,
        Year,
        SingelPoint,
        Last,
        LastChanged
    }
}
