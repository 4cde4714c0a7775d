/*
 * Certificate record for one appliance: SHA-1 and SHA-256 thumbprints plus an SSID, returned as
 * response data.
 */
using Newtonsoft.Json;
using WellbeingMobile.Core.Common.Constants;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Models.Cloud.Domains
{
    public class CertificateData : IResponseData
    {
        /// <summary>
        /// Read from and written to the JSON field PncId.
        /// </summary>
        [JsonProperty(PropertyName = "PncId")]
        public ApplianceID ApplianceID { get; set; }

        public string SHA1Thumbprint { get; set; }

        public string SHA256Thumbprint { get; set; }

        public string SSID { get; set; }
    }
}
