/*
 * Key-value storage records exchanged with the cloud, each optionally tagged with DomainId and
 * PncId and holding typed dictionaries of strings, booleans and integers.
 */
using System.Collections.Generic;

namespace WellbeingMobile.Core.Models.Cloud
{
    /// <summary>
    /// A list type, so a batch of records can be sent or received as one JSON array.
    /// </summary>
    public class AppStorages : List<AppStorage>, IRequestData, IResponseData
    {
        public AppStorages()
        {
        }
    }

    public class AppStorage : IRequestData, IResponseData
    {
        /// <summary>
        /// With NullValueHandling.Ignore, null members are left out when writing and JSON nulls are
        /// skipped when reading, so the pre-created empty defaults survive a null in the input.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? DomainId { get; set; }

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string PncId { get; set; }

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public AppStorageData Data { get; set; } = new AppStorageData();
    }

    public class AppStorageData
    {
        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public Dictionary<string, string> KeyValueStringPairs { get; set; } = new Dictionary<string, string>();

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public Dictionary<string, bool> KeyValueBoolPairs { get; set; } = new Dictionary<string, bool>();

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public Dictionary<string, int> KeyValueIntPairs { get; set; } = new Dictionary<string, int>();

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public Dictionary<string, bool> RvcMapCherry { get; set; } = new Dictionary<string, bool>();
    }
}
