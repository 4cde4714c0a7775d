/*
 * Socket connections addressed by ApplianceID: connect with a cancellation source, disconnect,
 * query connection state. Incoming messages arrive through the ApplienceMessageReceived event. The
 * service is disposable.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Socket;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Services.Cloud
{
    public interface ICloudSocketService: IDisposable
    {
        Task Connect(ApplianceID applianceId, CancellationTokenSource cancellationTokenSource);

        void Disconnect(ApplianceID applianceId);

        bool IsConnected(ApplianceID applianceId);
        
        event EventHandler<EventArgs<SocketMessageResponse>> ApplienceMessageReceived;
    }
}
