/*
 * Reads a twin metadata block: the overall $lastUpdated time, plus the firmware value under the
 * FrmVer_NIU key with its own $lastUpdated.
 */
using System;
using Newtonsoft.Json;
using WellbeingMobile.Core.Common.Helpers;

namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public class PurifierMetadataValue
    {
        /// <summary>
        /// Parsed with IsoDateTimeInvariantCultureConverter, unlike the outer LastUpdated, which
        /// uses default date parsing.
        /// </summary>
        [JsonConverter(typeof(IsoDateTimeInvariantCultureConverter))]
        [JsonProperty("$lastUpdated")]
        public DateTime LastUpdated { get; set; }
    }

    public class PurifierMetadata
    {
        [JsonProperty("FrmVer_NIU")]
        public PurifierMetadataValue Firmware { get; set; }
        [JsonProperty("$lastUpdated")]
        public DateTime LastUpdated { get; set; }
    }
}
