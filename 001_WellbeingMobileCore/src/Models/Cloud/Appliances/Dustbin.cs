/*
 * Serialized through DustbinEnumConverter; NotSet is zero, the default value.
 */
using Newtonsoft.Json;

namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    [JsonConverter(typeof(DustbinEnumConverter))]
    public enum Dustbin
    {
        NotSet,
        NotConnected,
        Connected,
        Full,
        Empty
    }
}
