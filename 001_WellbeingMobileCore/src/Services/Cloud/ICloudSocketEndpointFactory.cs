/*
 * Creates a socket endpoint for a given appliance and cancellation token source.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Services.Cloud
{
    public interface ICloudSocketEndpointFactory
    {
        ICloudSocketEndpoint NewInstance(ApplianceID applianceId, CancellationTokenSource cancellationTokenSource);
    }
}
