/*
 * Supplies the shared cloud REST base addresses, keyed by CloudId, to a cloud service through
 * ICloudServiceConfig.
 */
using WellbeingMobile.Core.Common.Helpers;

using System.Collections.Generic;

namespace WellbeingMobile.Core.Services.Cloud
{
    public class CloudConnectivityServiceConfig : ICloudServiceConfig
    {
        public IReadOnlyDictionary<CloudId, string> BaseAddresses { get; } = CloudConstants.RestServiceUrls;

        public CloudConnectivityServiceConfig()
        {
        }
    }
}
