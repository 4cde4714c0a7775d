/*
 * Defines the JSON shapes for notification tags. A tag name with an enabled flag is sent in PATCH
 * bodies as NotificationTagList. The same item, extended with header and body text, is received as
 * NotificationTagTextList. JsonProperty attributes fix the lowercase wire names.
 */
using System.Collections.Generic;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models.Cloud;

namespace WellbeingMobile.Core.Services.Cloud
{
    public class TagText : IResponseData
    {
        [JsonProperty("header")]
        public string Header { get; set; }

        [JsonProperty("body")]
        public string Body { get; set; }
    }

    public class NotificationTagItem : IResponseData, IRequestData
    {
        [JsonProperty("tag")]
        public string Tag { get; set; }

        [JsonProperty("enabled")]
        public bool Enabled { get; set; }
    }

    public class NotificationTagTextItem : NotificationTagItem
    {
        [JsonProperty("text")]
        public TagText Text { get; set; }
    }

    public class NotificationTagList : List<NotificationTagItem>, IRequestData { }

    public class NotificationTagTextList : List<NotificationTagTextItem>, IResponseData { }
}
