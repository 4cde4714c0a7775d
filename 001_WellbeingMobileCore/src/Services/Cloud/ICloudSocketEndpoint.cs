/*
 * One disposable socket connection bound to an appliance. Connect opens it to a given Uri and
 * Disconnect closes it. Incoming messages, connects and disconnects are reported through settable
 * Action callbacks.
 */
using System;
using System.Threading.Tasks;
using WellbeingMobile.Core.Models.Cloud.Socket;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Services.Cloud
{
    public interface ICloudSocketEndpoint : IDisposable
    {
        bool IsConnected { get; }
        ApplianceID ApplianceId { get; set; }
        Action<SocketMessageResponse> ApplianceMessageReceivedListener { get; set; }
        Action<SocketConnectionResponse> ApplianceConnectedListener { get; set; }
        Action<SocketConnectionResponse> ApplianceDisconnectedListener { get; set; }

        Task Connect(Uri endpointUri);

        void Disconnect();
    }
}
