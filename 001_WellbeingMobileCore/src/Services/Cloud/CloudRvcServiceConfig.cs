/*
 * Supplies per-CloudId base addresses by exposing the shared REST service URL table.
 */
using System.Collections.Generic;
using WellbeingMobile.Core.Common.Helpers;

namespace WellbeingMobile.Core.Services.Cloud
{
    public class CloudRvcServiceConfig : ICloudServiceConfig
    {
        /// <summary>
        /// Getter-only, so the reference is fixed when the instance is built.
        /// </summary>
        public IReadOnlyDictionary<CloudId, string> BaseAddresses { get; } = CloudConstants.RestServiceUrls;
    }
}
