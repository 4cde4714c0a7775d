/*
 * Carries a map's crumb list and transform list for JSON; opt-in serialization reads and writes
 * only these two marked lists.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RvcMapBasicData
    {
        [JsonProperty("Crumbs")]
        public List<Crumb> Crumbs {get;set;}

        [JsonProperty("Transforms")]
        public List<CrumbTransformation> Transforms { get; set; }
    }
}
