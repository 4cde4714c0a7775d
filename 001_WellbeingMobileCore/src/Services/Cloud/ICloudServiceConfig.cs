/*
 * Exposes a read-only lookup from CloudId values to base address strings.
 */
using System.Collections.Generic;
using WellbeingMobile.Core.Common.Helpers;

namespace WellbeingMobile.Core.Services.Cloud
{
    public interface ICloudServiceConfig
    {
        IReadOnlyDictionary<CloudId, string> BaseAddresses { get; }
    }
}
