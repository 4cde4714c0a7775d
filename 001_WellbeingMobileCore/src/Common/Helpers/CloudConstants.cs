using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using WellbeingMobile.Core.Models.Cloud.Feed;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Common.Helpers
{
    /// <summary>
    /// Cloud addresses, ids and JSON converters per CloudId. Every cloud points at the one base
    /// address read from WELLBEING_CLOUD_URL (default http://127.0.0.1:5080/).
    /// </summary>
    public static class CloudConstants
    {
        private static readonly Uri BaseUri = new Uri(WithTrailingSlash(Environment.GetEnvironmentVariable("WELLBEING_CLOUD_URL") ?? "http://127.0.0.1:5080/"));

        /// <summary>
        /// First half of the settings key; IAppBootSettingsService.Key decodes it.
        /// </summary>
        public static readonly int[] EKA = new[] { 135, 116, 122, 121, 110, 112, 115, 119, 111, 52, 114, 116, 103, 100, 110, 50 };

        public static IReadOnlyDictionary<CloudId, string> RestServiceUrls { get; } = PerCloud(id => BaseUri.ToString());

        public static IReadOnlyDictionary<CloudId, string> DISUrls { get; } = PerCloud(id => new Uri(BaseUri, "dis/").ToString());

        /// <summary>
        /// The same host as the REST address, over ws://.
        /// </summary>
        public static IReadOnlyDictionary<CloudId, string> WebSocketUrls { get; } = PerCloud(id => $"ws://{BaseUri.Authority}/");

        /// <summary>
        /// Cloud ids sent to the appliance during set-up (OBP header User1); one distinct value per
        /// CloudId.
        /// </summary>
        public static IReadOnlyDictionary<CloudId, uint> OsirisCloudIds { get; } = PerCloud(id => (uint)id + 1);

        public static IReadOnlyDictionary<CloudId, uint> ApplianceCloudIds { get; } = PerCloud(id => (uint)id + 1);

        /// <summary>
        /// Converters for types the cloud sends that plain JSON cannot read: appliance ids, the
        /// polymorphic feed items and ISO dates in the invariant culture.
        /// </summary>
        public static IList<JsonConverter> JsonConverters { get; } = new List<JsonConverter>
        {
            new ApplianceIDJsonConverter(),
            new FeedItemDataConverter(),
            new IsoDateTimeInvariantCultureConverter(),
        };

        /// <summary>
        /// The cloud that CloudId.Default stands for.
        /// </summary>
        public static CloudId DefaultCloud { get; private set; } = CloudId.Production;

        /// <summary>
        /// A user in China always gets the China cloud.
        /// </summary>
        public static void SetDefaultCloud(CloudId cloud, bool isUserInChina)
        {
            DefaultCloud = isUserInChina ? CloudId.ProductionChina : cloud;
        }

        private static IReadOnlyDictionary<CloudId, T> PerCloud<T>(Func<CloudId, T> value)
        {
            return Enum.GetValues(typeof(CloudId)).Cast<CloudId>().ToDictionary(id => id, value);
        }

        private static string WithTrailingSlash(string url)
        {
            return url.EndsWith("/") ? url : url + "/";
        }
    }
}
