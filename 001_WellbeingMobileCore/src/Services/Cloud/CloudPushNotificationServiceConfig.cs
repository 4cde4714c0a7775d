/*
 * Gives push-notification requests the shared CloudConstants.RestServiceUrls table, keyed by
 * CloudId, as base addresses.
 */
using System.Collections.Generic;
using WellbeingMobile.Core.Common.Helpers;

namespace WellbeingMobile.Core.Services.Cloud
{
    public class CloudPushNotificationServiceConfig : ICloudServiceConfig
    {
        public IReadOnlyDictionary<CloudId, string> BaseAddresses { get; } = CloudConstants.RestServiceUrls;
    }
}
