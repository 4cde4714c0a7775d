/*
 * Builds socket endpoints for appliances, handing each one the shared authorization and logger
 * services along with the appliance id and cancellation source supplied per call.
 */
using System.Threading;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Services.Cloud
{
    public class CloudSocketEndpointFactory : ICloudSocketEndpointFactory
    {
        private readonly ICloudAuthorizationService _cloudAuthorizationService;
        private readonly ILoggerService _loggerService;

        public CloudSocketEndpointFactory(ICloudAuthorizationService cloudAuthorizationService, ILoggerService loggerService)
        {
            _cloudAuthorizationService = cloudAuthorizationService;
            _loggerService = loggerService;
        }

        public ICloudSocketEndpoint NewInstance(ApplianceID applianceId, CancellationTokenSource cancellationTokenSource)
        {
            // Each call creates a new endpoint. The cancellation source comes from the caller and
            // is passed through unchanged, so the caller controls cancelling it.
            return new CloudSocketEndpoint(_cloudAuthorizationService, _loggerService, applianceId, cancellationTokenSource);
        }
    }
}
