using System;
using System.Net;
using System.Threading.Tasks;
using WellbeingMobile.Core.Models.Cloud.Domains;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Models.OsirisBinaryProtocol;

namespace WellbeingMobile.Core.Services
{
  /// <summary>
  /// Local link to one robot; IsConnecting and IsConnected report the link state.
  /// </summary>
  public interface IApplianceService : IDisposable
  {
    /// <summary>
    /// Base64 text of the remote certificates.
    /// </summary>
    string RemoteCertificatesRawData64 { get; set; }
    bool IsConnecting { get; }
    bool IsConnected { get; }
    event EventHandler<OBPMessage> OnMessageReceived;
    /// <summary>
    /// Connect throws on failure; TryConnect returns false instead. A timeout of 0 takes the
    /// implementation default.
    /// </summary>
    Task<bool> TryConnect(IPAddress iPAddress, CertificateData certificateData, Int32 timeout_ms = 0);
    Task Connect(IPAddress anAddress, CertificateData anApplianceCert, int timeout_ms = 0);

        /// <summary>
        /// This will only connect with tcp and never attempt to elevate to TLS. Using this, it is your responsibility to never send confidential information to the appliance.
        /// </summary>
        Task ConnectWithTcp(IPAddress anAddress, CertificateData anApplianceCert, int timeout_ms = 0);
        /// <summary>
        /// Upgrades an open TCP link to TLS; call it before sending passwords or other confidential
        /// data.
        /// </summary>
        Task ElevateConnectionToTls();
        Task SetLocalAppliancePassword();
        Task SendSetTimeZone();
        void Disconnect();
        Task SetRobotName(string robotName);
        /// <summary>
        /// Sends a message and completes when a reply of the expected kind arrives, cast to
        /// Response.
        /// </summary>
        Task<Response> SendAwaitResponse<Response>(OBPMessage aMessageToSend, OBPMessageKind anExpectedResponse) where Response : OBPMessage;
        Task SendMessage(OBPMessage aMessage);
    /// <summary>
    /// Finds the robot's address on the local network from its appliance ID.
    /// </summary>
    Task<IPAddress> FindRobot(ApplianceID applianceID);
  }
}
