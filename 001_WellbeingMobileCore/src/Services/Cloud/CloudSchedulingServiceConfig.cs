/*
 * Gives the scheduling cloud service its base address for each CloudId, taken directly from
 * CloudConstants.RestServiceUrls.
 */
using System.Collections.Generic;
using WellbeingMobile.Core.Common.Helpers;

namespace WellbeingMobile.Core.Services.Cloud
{
    public class CloudSchedulingServiceConfig : ICloudServiceConfig
    {
        public IReadOnlyDictionary<CloudId, string> BaseAddresses { get; } = CloudConstants.RestServiceUrls;
    }
}
