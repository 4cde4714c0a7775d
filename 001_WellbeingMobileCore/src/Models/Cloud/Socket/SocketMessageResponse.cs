/*
 * One socket message for an appliance: its id, the payload as a string and whether that payload is
 * binary.
 */
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Models.Cloud.Socket
{
    public class SocketMessageResponse
    {
        public ApplianceID Id { get; set; }

        public string Data { get; set; }

        public bool IsBinaryData { get; set; }
    }
}
