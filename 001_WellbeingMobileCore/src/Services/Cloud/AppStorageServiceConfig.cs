/*
 * Gives app storage its cloud base addresses, reusing the REST service URLs keyed by cloud id.
 */
using System.Collections.Generic;
using WellbeingMobile.Core.Common.Helpers;

namespace WellbeingMobile.Core.Services.Cloud
{
    public class AppStorageServiceConfig : ICloudServiceConfig
    {
        public IReadOnlyDictionary<CloudId, string> BaseAddresses { get; } = CloudConstants.RestServiceUrls;
    }
}
