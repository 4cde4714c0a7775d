/*
 * Serialized by member name, for example "Celsius", through StringEnumConverter, rather than as 0
 * or 1.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace WellbeingMobile.Core.Models.Account
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum TempMeasurementUnitType
    {
        Celsius,
        Fahrenheit
    }
}
