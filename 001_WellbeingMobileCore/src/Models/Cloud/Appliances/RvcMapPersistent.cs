/*
 * Persistent map data that reuses the base crumb and transform lists unchanged.
 */
using Newtonsoft.Json;

namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RvcMapPersistent : RvcMapBasicData { }
}
