/*
 * Pairs an appliance id with a cloud socket endpoint object for that appliance.
 */
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Services.Cloud;

namespace WellbeingMobile.Core.Models.Cloud.Socket
{
    public class SocketConnectionResponse
    {
        public ApplianceID Id { get; set; }
        
        public ICloudSocketEndpoint Endpoint { get; set; }
    }
}
