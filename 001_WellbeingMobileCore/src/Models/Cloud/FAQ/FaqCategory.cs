/*
 * An FAQ category with an id and a name; its questions come from the JSON field questionDTOs.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WellbeingMobile.Core.Models.Cloud.FAQ
{
    public class FaqCategory
    {
        public int Id { get; set; }

        public string Name { get; set; }

        [JsonProperty("questionDTOs")]
        public List<FaqQuestion> Questions { get; set; }
    }
}
