/*
 * A top-level FAQ type with an id and a name, holding the categories from the JSON field
 * categoryDTOs; it also serves as a payload for the MVVM library.
 */
using System.Collections.Generic;
using MvvmMobile.Core.ViewModel;
using Newtonsoft.Json;

namespace WellbeingMobile.Core.Models.Cloud.FAQ
{
    public class FaqType : IPayload
    {
        public int  Id { get; set; }

        public string Name { get; set; }

        [JsonProperty("categoryDTOs")]
        public List<FaqCategory> Categories { get; set; }
    }
}
