/*
 * Supplies the health check service with the DIS URLs, one per CloudId.
 */
using System.Collections.Generic;

using WellbeingMobile.Core.Common.Helpers;

namespace WellbeingMobile.Core.Services.Cloud
{
    public class CloudHealthServiceConfig : ICloudServiceConfig
    {
        public IReadOnlyDictionary<CloudId, string> BaseAddresses { get; } = CloudConstants.DISUrls;
    }
}
