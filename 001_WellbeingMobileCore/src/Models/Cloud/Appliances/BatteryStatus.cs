/*
 * JSON goes through BatteryStatusEnumConverter, so the wire text follows that converter. NotSet is
 * zero, the default value.
 */
using Newtonsoft.Json;

namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    [JsonConverter(typeof(BatteryStatusEnumConverter))]
    public enum BatteryStatus
    {
        NotSet,
        Dead,
        CriticalLow,
        Low,
        Medium,
        Normal,
        High,
        BatteryChanging,
        ShipAssembly
    }
}
