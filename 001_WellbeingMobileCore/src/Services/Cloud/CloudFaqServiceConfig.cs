/*
 * Supplies the FAQ service with the REST service URLs, one per CloudId.
 */
using System.Collections.Generic;
using WellbeingMobile.Core.Common.Helpers;

namespace WellbeingMobile.Core.Services.Cloud
{
    public class CloudFaqServiceConfig : ICloudServiceConfig
    {
        public IReadOnlyDictionary<CloudId, string> BaseAddresses { get; } = CloudConstants.RestServiceUrls;
    }
}
