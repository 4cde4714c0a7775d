/*
 * FAQ content for a tenant: a tenant name and the question types, read from the JSON field
 * typeDTOs.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Models.Cloud.FAQ
{
    public class Faq : IResponseData
    {
        public string TenantName { get; set; }
        [JsonProperty("typeDTOs")]
        public List<FaqType> Types { get; set; }
    }
}
