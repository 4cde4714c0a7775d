/*
 * Keeps one TLS-secured TCP session to an appliance on port 3002 and exchanges binary protocol
 * messages over it; it can also find an appliance on the local network over UDP. Connect opens the
 * socket and wraps it in an SslStream that accepts only the certificate whose SHA-1 thumbprint
 * matches the stored certificate data. It then starts a background receive loop and negotiates a
 * protocol version. The receive loop is the only reader: it parses each framed message and raises
 * OnMessageReceived, and SendAwaitResponse listens on that event for a reply of a given kind after
 * writing its request. A send lock serializes writes, a receive lock keeps handler changes apart
 * from dispatch, and Disconnect cancels a per-connection cancellation source to end pending lock
 * waits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.Security;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

using MvvmMobile.Core.Services.Interfaces;

using WellbeingMobile.Core.Common.Exceptions;
using WellbeingMobile.Core.Common.Extensions;
using WellbeingMobile.Core.Models.Cloud.Domains;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Models.Domain;
using WellbeingMobile.Core.Models.OsirisBinaryProtocol;
using WellbeingMobile.Core.Services.Interfaces;


namespace WellbeingMobile.Core.Services
{
    public class ApplianceService : IApplianceService, IDisposable
    {
        #region Constants:

        /// <summary>
        /// Milliseconds allowed for the TLS handshake, enforced by racing AuthenticateAsClientAsync
        /// against a delay in ElevateConnectionToTls.
        /// </summary>
        const int AUTHENTICATION_TIMEOUT = 20000;
        /// <summary>
        /// Milliseconds used as the stream read timeout, as the wait for a reply in
        /// SendAwaitResponse, and as the lock wait in the receive loop.
        /// </summary>
        const int READ_TIMEOUT = 10000;
        const int SEND_TIMEOUT = 5000;
        /// <summary>
        /// Milliseconds between successive discovery packets in FindRobot.
        /// </summary>
        const int POLL_INTERVAL = 100;
        /// <summary>
        /// Retries allowed after a SocketException in Connect; with 3, a connection is attempted up
        /// to four times in all.
        /// </summary>
        const int NUM_CONNECTION_RETRIES = 3;
        /// <summary>
        /// Upper bound on the first buffer ReadFromStream allocates; larger payloads grow it by
        /// doubling as data arrives.
        /// </summary>
        const int READ_BUFFER_SIZE = 65536;

        #endregion

        #region Data members:

        readonly IAppDataService _appDataService;
        readonly ILoggerService _loggerService;

        /// <summary>
        /// Taken from the certificate data in ConnectWithTcp; its string form is the TLS target
        /// host name and the key for the stored local password.
        /// </summary>
        ApplianceID _applianceID;

        IPAddress _ipAddress;

        TcpClient _tcpClient;
        SslStream _client;

        /// <summary>
        /// Certificate data of the appliance being connected; its SHA1Thumbprint is the only
        /// certificate the TLS validation accepts.
        /// </summary>
        CertificateData _applianceCert;

        /// <summary>
        /// Base64 of the raw certificate the appliance presented in the last validation, set even
        /// when the thumbprint then fails to match.
        /// </summary>
        public string RemoteCertificatesRawData64 { get; set; } = null;

        /// <summary>
        /// Created anew for each connection in ConnectWithTcp and cancelled and disposed by
        /// Disconnect.
        /// </summary>
        CancellationTokenSource _finishAllTokenSource;

        /// <summary>
        /// Lets one writer at a time use the stream, so the bytes of two serialized messages never
        /// interleave.
        /// </summary>
        readonly SemaphoreSlim _sendLock = new SemaphoreSlim(1);
        /// <summary>
        /// Held by the receive loop while it raises OnMessageReceived and by SendAwaitResponse
        /// while it adds or removes its handler, so the handler list does not change during
        /// dispatch.
        /// </summary>
        readonly SemaphoreSlim _receiveLock = new SemaphoreSlim(1);

        /// <summary>
        /// Stays CancellationToken.None until the first connection, so lock waits that use it can't
        /// be cancelled before then.
        /// </summary>
        CancellationToken _finishAllToken = CancellationToken.None;

        /// <summary>
        /// Counts down as Connect retries and is reset to NUM_CONNECTION_RETRIES whenever a Connect
        /// call exits.
        /// </summary>
        int _numConnectionTriesLeft = NUM_CONNECTION_RETRIES;

        public bool IsConnecting {get; private set; }
        /// <summary>
        /// True only while the underlying socket reports connected; false when no client exists.
        /// </summary>
        public bool IsConnected { get { return _tcpClient?.Client?.Connected == true; } }

        #endregion

        #region Events:

        /// <summary>
        /// Raised by the receive loop for each parsed, non-null message; SendAwaitResponse
        /// subscribes short-lived handlers here to pick out replies.
        /// </summary>
        public event EventHandler<OBPMessage> OnMessageReceived;

        #endregion
        #region Inialization:
        public ApplianceService(IAppDataService appDataService, ILoggerService loggerService)
        {
            _appDataService = appDataService;
            _loggerService = loggerService;
        }
        #endregion
        #region Connection:

        /// <summary>
        /// Turns any connection failure into false; on success the result still reflects the socket
        /// state at that moment.
        /// </summary>
        public async Task<bool> TryConnect(IPAddress iPAddress, CertificateData certificateData, int timeout_ms = 0)
        {
            try
            {
                await Connect(iPAddress, certificateData, timeout_ms);
            }
            catch { return false; }

            return IsConnected;
        }

        /// <summary>
        /// Does nothing when a connection is already open or being opened. The steps run in a fixed
        /// order: TCP, then TLS over that socket, then the receive loop, then the version
        /// handshake. The handshake depends on the loop already running, because replies arrive
        /// only through OnMessageReceived.
        /// </summary>
        public async Task Connect(IPAddress anAddress, CertificateData anApplianceCert, int timeout_ms = 0)
        {
            try
            {
                if (!IsConnecting && !IsConnected)
                {
                    try
                    {
                        await ConnectWithTcp(anAddress, anApplianceCert, timeout_ms);

                        //---- if TCP connection successed, then we setup a TLS stream.
                        await ElevateConnectionToTls();
                        // Not awaited: the loop runs for the life of the connection while this
                        // method goes on to the handshake.
                        ReceiverLoop(); // asynchronously receive messages.
                        await DoHandshake();
                    }
                    catch (Exception ex)
                    {
                        // Only socket errors are retried; each retry replaces the TCP client and
                        // calls Connect recursively. With 3 retries, failures drop the count to 2,
                        // 1 and 0, and the fourth failure falls to the else branch.
                        if (ex is SocketException && _numConnectionTriesLeft > 0)
                        {
                            _numConnectionTriesLeft--;
                            SetupTCPClient();
                            await Connect(anAddress, anApplianceCert, timeout_ms);
                        }
                        else
                        {
                            // Tears down any partial TLS or TCP state and replaces the cause with
                            // a generic exception; failures in the TCP and TLS steps have already
                            // been logged with their step name.
                            Disconnect();
                            throw new Exception("Connection to appliance failed.");
                        }
                    }
                }
            }
            finally { _numConnectionTriesLeft = NUM_CONNECTION_RETRIES; }
        }

        /// <summary>
        /// Stores the certificate, ID and address, creates a fresh TCP client and cancellation
        /// source, then connects to port 3002. A timeout of zero or less means no time limit; a
        /// positive one goes through TcpClientConnectAsync. IsConnecting is cleared in finally
        /// whether the connect succeeds or fails.
        /// </summary>
        public async Task ConnectWithTcp(IPAddress anAddress, CertificateData anApplianceCert, int timeout_ms = 0)
        {
            // Tracks the current step so a logged exception records how far the connection got.
            string connectionStep = "Setting up TCP client";

            try
            {
                if (!IsConnecting && !IsConnected)
                {
                    IsConnecting = true;

                    _applianceCert = anApplianceCert;
                    _applianceID = _applianceCert.ApplianceID;
                    _ipAddress = anAddress;

                    // Open TCP client:
                    SetupTCPClient();
                    _finishAllTokenSource = new CancellationTokenSource();
                    _finishAllToken = _finishAllTokenSource.Token;
                    connectionStep = string.Format("Connecting to {0}", _ipAddress);

                    if (timeout_ms <= 0)
                    {
                        await _tcpClient.ConnectAsync(_ipAddress, 3002);
                    }
                    else
                    {
                        await TcpClientConnectAsync(_tcpClient, _ipAddress, 3002, timeout_ms).ConfigureAwait(true);
                    }
                }
            }
            catch (Exception exception)
            {
                _loggerService.LogException(exception, new Dictionary<string, string> {{ "connectionStep", connectionStep },});
                // Rethrown with its original type so Connect can decide whether to retry by
                // exception type.
                throw exception;
            }
            finally
            {
                IsConnecting = false;
            }
        }

        /// <summary>
        /// Wraps the connected socket's stream in an SslStream whose certificate check is
        /// HandleRemoteCertificateValidationCallback, then authenticates as client using the
        /// appliance ID as the target host name. Needs ConnectWithTcp to have run first.
        /// </summary>
        public async Task ElevateConnectionToTls()
        {
            string connectionStep = "Setting up TLS stream";

            try
            {
                // Connect TLS stream:
                NetworkStream stream = _tcpClient.GetStream(); // We must not dispose this here. It will be disposed when we dispose the sslStream on the next line. Otherwise we get a null exception.
                _client = new SslStream
                    (
                    stream,
                    false,
                    new RemoteCertificateValidationCallback(HandleRemoteCertificateValidationCallback),
                    null
                    ) { ReadTimeout = READ_TIMEOUT, WriteTimeout = SEND_TIMEOUT };

                connectionStep = "Authenticating TLS stream";

                Task authTask = _client.AuthenticateAsClientAsync(_applianceID.ToString());
                // Races the handshake against a 20000 ms delay; if the delay finishes first, a
                // TimeoutException carrying the step name is thrown.
                Task awaited = await Task.WhenAny(new Task[] {authTask, Task.Delay(AUTHENTICATION_TIMEOUT)});
                if (awaited != authTask) throw new TimeoutException(connectionStep);
                // Awaiting the finished task again surfaces any exception from the handshake
                // itself.
                await awaited;
            }
            catch (Exception exception)
            {
                _loggerService.LogException(exception, new Dictionary<string, string> {{ "connectionStep", connectionStep },});
                throw exception;
            }
        }

        /// <summary>
        /// Makes an 8-digit numeric password, stores it for this appliance and sends it, requiring
        /// a SET_LOCAL_ROBOT_PASSWORD_RESPONSE. GetInt32(100000000) yields 0 to 99999999 and D8
        /// zero-pads, so 42 becomes 00000042. Needs a completed connection, since the appliance ID
        /// and send path come from Connect.
        /// </summary>
        public async Task SetLocalAppliancePassword()
        {
            // Generate new password:
            string newAppliancePassword = RandomNumberGenerator.GetInt32(100000000).ToString("D8");

            _loggerService.LogTrace("Generated local password.");

            var timeStamp = DateTime.Now;

            LocalAppliancePassword oldPassword = _appDataService.LocalAppliancePasswords[_applianceID.ToString()];
            // Replaces the stored password when there is none or when its timestamp lies before
            // now; it is stored before the appliance confirms it.
            if (oldPassword == null || (timeStamp - oldPassword.PasswordTimestamp) > TimeSpan.Zero)
            {
                // Store locally:
                _appDataService.LocalAppliancePasswords[_applianceID.ToString()] = new LocalAppliancePassword(newAppliancePassword, timeStamp);
            }

            // Send new password to appliance and wait for response.
            OBPMessageText request = new OBPMessageText(OBPMessageKind.SET_LOCAL_ROBOT_PASSWORD_REQUEST, newAppliancePassword);
            OBPMessageHeaderOnly response = await SendAwaitResponse<OBPMessageHeaderOnly>(request, OBPMessageKind.SET_LOCAL_ROBOT_PASSWORD_RESPONSE);

            if (response == null)
            {
                throw new OBPDeserializationException(OBPMessageType.HeaderOnly, OBPMessageKind.SET_LOCAL_ROBOT_PASSWORD_RESPONSE, "Could not set local password");
            }
        }

        /// <summary>
        /// Subscribes a handler for the expected reply kind before sending, so a reply that comes
        /// back at once is not missed, then waits up to READ_TIMEOUT for it. The first lock wait
        /// uses the connection token, so Disconnect cancels it.
        /// </summary>
        public async Task<Response> SendAwaitResponse<Response>(OBPMessage aMessageToSend, OBPMessageKind anExpectedResponse) where Response : OBPMessage
        {
            await _receiveLock.WaitAsync(_finishAllToken).ConfigureAwait(false);
            TaskCompletionSource<Response> responseAwaiter = new TaskCompletionSource<Response>();
            void MessageReceivedHandler(object sender, OBPMessage aResponse)
            {
                // The first message whose minor kind matches completes the awaiter; a second
                // matching message is ignored.
                if (aResponse.MessageMinor == anExpectedResponse)
                {
                    responseAwaiter.TrySetResult((Response)aResponse);
                }
            }
            OnMessageReceived += MessageReceivedHandler;
            // Released right after subscribing so the receive loop keeps dispatching while this
            // call sends and waits.
            _receiveLock.Release();

            // Holds any failure so the handler is removed before the failure is rethrown.
            object caughtException = null;
            Response result = default;

            try
            {
                // Send request:
                await SendMessage(aMessageToSend).ConfigureAwait(false);

                // Wait for response:
                var timeoutTimer = Task.Delay(READ_TIMEOUT);
                Task message = null;
                try // Don't throw
                {
                    // The empty catch keeps the wait from ending abnormally; which task finished
                    // decides the outcome below.
                    message = await Task.WhenAny(new Task[] { responseAwaiter.Task, timeoutTimer}).ConfigureAwait(false);
                }
                catch { }

                // Anything other than the awaiter finishing first is treated as a timeout.
                if(message == responseAwaiter.Task)
                {
                    result = await responseAwaiter.Task.ConfigureAwait(false);
                }
                else throw new TimeoutException("Timed out waiting for " + anExpectedResponse.ToString());
                
            }
            catch(Exception e) { caughtException = e; }
            finally // Handler must be removed even when there's an exception.
            {
                // Removal takes the receive lock again with a plain READ_TIMEOUT wait that ignores
                // the connection token, so cleanup still runs after Disconnect.
                await _receiveLock.WaitAsync(READ_TIMEOUT).ConfigureAwait(false);
                OnMessageReceived -= MessageReceivedHandler;
                _receiveLock.Release();

                if (caughtException != null)
                {
                    // ExceptionDispatchInfo rethrows with the original stack trace kept.
                    if (caughtException is Exception e) ExceptionDispatchInfo.Capture(e).Throw();
                    else throw (Exception) caughtException;
                }
            }

            return result;
        }

        /// <summary>
        /// Serializes before taking the lock so only the write and flush are serialized between
        /// callers; the flush completes before another sender may write.
        /// </summary>
        public async Task SendMessage(OBPMessage aMessage)
        {
            var serializedMessage = aMessage.Serialize();

            await _sendLock.WaitAsync(_finishAllToken);
            try
            {
                await _client.WriteAsync(serializedMessage, 0, serializedMessage.Length);
                await _client.FlushAsync();
            }
            finally
            {
                _sendLock.Release();
            }
        }

        /// <summary>
        /// Sends this device's local time zone ID as given by TimeZoneInfo.Local.Id and requires a
        /// SET_TIME_ZONE_RESPONSE.
        /// </summary>
        public async Task SendSetTimeZone()
        {
            string timezone = TimeZoneInfo.Local.Id;

            OBPMessageText request = new OBPMessageText(OBPMessageKind.SET_TIME_ZONE_REQUEST, timezone);
            OBPMessageHeaderOnly response = await SendAwaitResponse<OBPMessageHeaderOnly>(request, OBPMessageKind.SET_TIME_ZONE_RESPONSE);

            if (response == null)
            {
                throw new OBPDeserializationException(OBPMessageType.HeaderOnly, OBPMessageKind.SET_TIME_ZONE_RESPONSE, "Could not set time zone");
            }
        }

        /// <summary>
        /// A name change is answered with ROBOT_NAME_EVENT, which serves as the awaited reply here.
        /// </summary>
        public async Task SetRobotName(string robotName)
        {
            OBPMessageText request = new OBPMessageText(OBPMessageKind.SET_ROBOT_NAME_REQUEST, robotName);
            OBPMessageText response = await SendAwaitResponse<OBPMessageText>(request, OBPMessageKind.ROBOT_NAME_EVENT);

            if (response == null)
            {
                throw new OBPDeserializationException(OBPMessageType.HeaderOnly, OBPMessageKind.ROBOT_NAME_EVENT, "Could not set robot's name");
            }
        }

        /// <summary>
        /// Searches the local network for the appliance with the given ID and returns its address,
        /// or null if none answers. A receiving loop and a sending loop run in parallel; the first
        /// match sets robotIPAddress, which both loops check to stop. The search ends when either
        /// loop ends or after 120000 ms, whichever comes first.
        /// </summary>
        public async Task<IPAddress> FindRobot(ApplianceID applianceID)
        {
            UdpClient udpReceiver;
            IPAddress robotIPAddress = null;
            CancellationToken ct;
            byte[] data;

            // Listens on the receiver's own port for GET_ADDRESS_RESPONSE datagrams; each
            // all-digit value of the returned map is parsed as an appliance ID and compared. A
            // short or unrecognized datagram throws inside the try, is logged, and listening goes
            // on.
            async Task UdpReceiverLoop()
            {
                while (robotIPAddress == null && udpReceiver?.Client != null && !ct.IsCancellationRequested)
                {
                    try
                    {
                        var received = await udpReceiver.ReceiveAsync().ConfigureAwait(true);
                        OBPMessage msg = ReadNextMessageFromBytes(received.Buffer);
                        if (msg.MessageMinor == OBPMessageKind.GET_ADDRESS_RESPONSE)
                        {
                            var stringStringResponse = (OBPMessageStringStringMap)msg;

                            foreach (string nameKey in stringStringResponse.Keys)
                            {
                                string anApplianceIDString = stringStringResponse[nameKey];
                                if (anApplianceIDString.IsDigitsOnly())
                                {
                                    ApplianceID anApplianceID = ApplianceID.FromString(anApplianceIDString);
                                    if (anApplianceID == applianceID)
                                    {
                                        robotIPAddress = received.RemoteEndPoint.Address;
                                    }
                                }

                            }
                            
                        }
                    }
                    catch (Exception ex) 
                    {
                        _loggerService.LogException(ex);
                    }
                }
            }

            // Each round broadcasts the request to port 3000, then sends it unicast to hosts 1 to
            // 254 of every private /24 network of this device, then pauses one second. With the
            // 100 ms gap one /24 sweep takes about 25.4 seconds, so each extra network lengthens a
            // round by that much.
            async Task BroadcastListenerThread()
            {
                var ip = new IPEndPoint(IPAddress.Broadcast, 3000);
                
                using (UdpClient udpListener = new UdpClient(0) { EnableBroadcast = true })
                {
                    // Connecting to the broadcast endpoint sets the destination for Send calls
                    // that give no endpoint.
                    udpListener.Connect(ip);

                    using (UdpClient udpSender = new UdpClient(0))
                    {
                        while (robotIPAddress == null && udpListener?.Client != null && udpSender?.Client != null && !ct.IsCancellationRequested)
                        {
                            try
                            {
                                udpListener.Send(data, data.Length);
                            }
                            catch (Exception ex)
                            {
                                _loggerService.LogException(ex);
                            }
                            await Task.Delay(POLL_INTERVAL).ConfigureAwait(true);

                            // Send to each host of the local private networks:
                            var localIPv4Addresses = GetLocalIPv4Addresses();
                            if(localIPv4Addresses != null)
                            {
                                foreach (var localIPv4 in localIPv4Addresses)
                                {
                                    // GetLocalIPv4Addresses ends its sequence with null, which is
                                    // skipped here.
                                    if(localIPv4 == null) continue;

                                    for (byte i = 1; i < 255 && robotIPAddress == null && udpListener?.Client != null && udpSender?.Client != null && !ct.IsCancellationRequested; ++i)
                                    {
                                        try
                                        {
                                            // Keeps the first three octets of the local address
                                            // and substitutes the host byte, so for a.b.c.d the
                                            // loop tries a.b.c.1 to a.b.c.254.
                                            byte[] ipBytes = { localIPv4[0], localIPv4[1], localIPv4[2], i };
                                            ip = new IPEndPoint(new IPAddress(ipBytes), 3000);
                                            udpSender.Send(data, data.Length, ip);
                                        }
                                        catch (Exception ex) 
                                        {
                                            _loggerService.LogException(ex);
                                        }

                                        await Task.Delay(POLL_INTERVAL).ConfigureAwait(true);
                                    }
                                }
                            }

                            await Task.Delay(1000).ConfigureAwait(true);
                        }
                    }
                }
            }

            // Leaving this block disposes the token source and the receiver, closing the socket
            // the receiving loop reads from.
            using (var cancellationTokenSource = new CancellationTokenSource())
            {
                ct = cancellationTokenSource.Token;

                using (udpReceiver = new UdpClient(0)) // By specifying port 0, the OS will assign a free port for us.
                {
                    // The receiving loop starts before any request goes out.
                    Task udpReceiverTask = Task.Run(UdpReceiverLoop, ct);

                    // Prepare request:
                    OBPMessageHeaderOnly request = new OBPMessageHeaderOnly(OBPMessageKind.GET_ADDRESS_REQUEST);
                    request.UserDefinedHeader1 = (uint)(((IPEndPoint)udpReceiver.Client.LocalEndPoint).Port); // UDP port on which to send response. When bound to port 0 explicitly, this will instruct the OS to assign a free port for us.
                    request.UserDefinedHeader2 = 1; // Device type = Android
                    // One serialized request is shared by the broadcast and all unicast sends.
                    data = request.Serialize();

                    Task listenerThread = Task.Run(BroadcastListenerThread, ct);
                    await Task.WhenAny(new Task[] { udpReceiverTask, listenerThread, Task.Delay(120000) });
                    // Cancelling stops whichever loop is still running at its next check.
                    cancellationTokenSource.Cancel();

                    // Null when nothing matched before the search ended.
                    return robotIPAddress;
                }
            }
        }

        /// <summary>
        /// Cancels the connection token first, ending lock waits that observe it, then closes the
        /// TLS stream before the TCP client it wraps. Each step checks for null, so a repeated call
        /// or a call before any connection does nothing further.
        /// </summary>
        public void Disconnect()
        {
            _finishAllTokenSource?.Cancel();
            _finishAllTokenSource?.Dispose();
            _finishAllTokenSource = null;

            // Close secure connection:
            _client?.Close();
            _client?.Dispose();
            _client = null;

            // Close TCP client:
            _tcpClient?.Close();
            _tcpClient?.Dispose();
            _tcpClient = null;
        }

        public void Dispose()
        {
            Disconnect();
        }

        /// <summary>
        /// Closes any existing client and loops until it no longer reports connected, then creates
        /// a new client with the read and send timeouts. A NullReferenceException from the closed
        /// client's state also ends the wait.
        /// </summary>
        void SetupTCPClient()
        {
            if (_tcpClient != null)
            {
                _tcpClient.Close();
                try
                {
                    while (_tcpClient.Connected) { Task.Delay(POLL_INTERVAL); }
                }
                catch (NullReferenceException) { }
            }

            _tcpClient = new TcpClient
            {
                ReceiveTimeout = READ_TIMEOUT,
                SendTimeout = SEND_TIMEOUT
            };
        }

        /// <summary>
        /// Runs BeginConnect on a thread-pool thread and waits up to timeout_ms; on timeout the
        /// client is closed. The TimeoutException is caught by the empty catch, so the failure
        /// reaches the caller from EndConnect in the finally block, as with any other connect
        /// error.
        /// </summary>
        Task TcpClientConnectAsync(TcpClient tcpClient, IPAddress iPAddress, int tcpPort, int timeout_ms)
        {
            return Task.Run(() => 
            {
                IAsyncResult result = tcpClient.BeginConnect(iPAddress, tcpPort, null, null);
                try
                {
                    if (!result.AsyncWaitHandle.WaitOne(TimeSpan.FromMilliseconds(timeout_ms), false))
                    {
                        tcpClient.Close();
                        throw new TimeoutException();
                    }
                }
                catch (Exception) { }
                finally
                {
                    tcpClient.EndConnect(result);
                    result.AsyncWaitHandle.Close();
                }
            });
        }

        /// <summary>
        /// The only reader of the TLS stream for a connection: reads one framed message at a time
        /// and raises OnMessageReceived under the receive lock, dropping null messages from
        /// ParseMessage. It ends when the socket stops reporting connected or an exception occurs;
        /// an ObjectDisposedException is only logged, while any other exception also disconnects.
        /// </summary>
        async Task ReceiverLoop()
        {
           try
           {
                while (_tcpClient.Connected)
                {
                    OBPMessage message = await ReadNextMessage();
                    await _receiveLock.WaitAsync(READ_TIMEOUT, _finishAllToken);
                    if (message != null)
                    {
                        // raise OnMessageReceived event:
                        OnMessageReceived?.Invoke(this, message);
                    }

                    _receiveLock.Release();
                }
            }
            catch(Exception exception)
            {
                _loggerService.LogException(exception);
                if (!(exception is ObjectDisposedException)) { Disconnect(); throw exception; } // Pass the exception on unless it's caused by us (down below by Disconnect) deliberately calling Dispose in between our reads and writes.
            }
            finally { if (_receiveLock.CurrentCount == 0) _receiveLock.Release(); } // In case we've thrown an exception.
        }

        /// <summary>
        /// A frame is a 24-byte header followed by PayloadLength bytes of payload, read in that
        /// order from the stream.
        /// </summary>
        async Task<OBPMessage> ReadNextMessage()
        {
            OBPMessageHeader header = await ReadWBPHeader();
            byte[] payload = await ReadFromStream((int)header.PayloadLength);

            return ParseMessage(header, payload);
        }

        /// <summary>
        /// Parses one whole UDP datagram as a frame: the first 24 bytes are the header and the
        /// rest, if any, the payload.
        /// </summary>
        OBPMessage ReadNextMessageFromBytes(byte[] bytes)
        {
            // Null for datagrams under 24 bytes; ParseMessage then throws, and FindRobot's
            // receiving loop logs it.
            OBPMessageHeader header = ReadWBPHeaderFromBytes(bytes);
            byte[] payload = ReadFromBytes(bytes, 24);

            return ParseMessage(header, payload);
        }

        async Task<OBPMessageHeader> ReadWBPHeader()
        {
            byte[] rawData = await ReadFromStream(24);
            OBPMessageHeader header = new OBPMessageHeader();
            header.Deserialize(rawData);
            return header;
        }

        /// <summary>
        /// Returns null when fewer than 24 bytes are given.
        /// </summary>
        OBPMessageHeader ReadWBPHeaderFromBytes(byte[] bytes)
        {
            if (bytes.Length >= 24)
            {
                byte[] rawdata = bytes[..24];
                OBPMessageHeader header = new OBPMessageHeader();
                header.Deserialize(rawdata);
                return header;
            }

            return null;
        }

        /// <summary>
        /// Reads exactly aSize bytes unless the stream ends first. For aSize 200000 the buffer
        /// starts at 65536, doubles to 131072, then stops at 200000 through the Math.Min cap. For
        /// aSize 0 it returns an empty array without reading.
        /// </summary>
        async Task<byte[]> ReadFromStream(int aSize)
        {
            // Negative sizes are rejected before any buffer is allocated.
            if (aSize < 0) throw new ProtocolViolationException("Invalid message length: " + aSize);

            // The buffer grows with the data actually received instead of being sized up front from the header.
            byte[] rawData = new byte[Math.Min(aSize, READ_BUFFER_SIZE)];

            int offset = 0;
            while (offset < aSize)
            {
                if (offset == rawData.Length)
                {
                    Array.Resize(ref rawData, (int)Math.Min(aSize, (long)rawData.Length * 2));
                }

                int bytesRead = await _client.ReadAsync(rawData, offset, rawData.Length - offset);
                // At end of stream the connection is closed and the buffer is returned with only
                // offset bytes filled.
                if (bytesRead == 0) { Disconnect(); break; } // <-- 0 means that we've lost the connection.
                offset += bytesRead;
            }
            return rawData;
        }

        /// <summary>
        /// Returns the bytes after offset, or null when nothing follows, as for a header-only
        /// datagram.
        /// </summary>
        byte[] ReadFromBytes(byte[] bytes, int offset)
        {
            if (bytes.Length > offset)
            {
                byte[] rawdata = bytes[offset..];
                return rawdata;
            }

            return null;
        }

        /// <summary>
        /// Picks the message class from the header's major type and, for the two map types, from a
        /// fixed list of minor kinds; any other combination yields null. Header-only messages
        /// ignore the payload.
        /// </summary>
        OBPMessage ParseMessage(OBPMessageHeader header, byte[] payload)
        {
            switch (header.Major)
            {
                case OBPMessageType.HeaderOnly:
                    return new OBPMessageHeaderOnly(header);

                case OBPMessageType.Text:
                    return new OBPMessageText(header, payload);

                case OBPMessageType.StringBlobMap:
                    switch (header.Minor)
                    {
                        // Expected responses:
                        case OBPMessageKind.SOFTWARE_DOWNLOAD_REQUEST:
                        case OBPMessageKind.SOFTWARE_VERSION_RESPONSE:
                        case OBPMessageKind.SET_LOCAL_ENGINEER_CERTIFICATE_REQUEST:
                        case OBPMessageKind.NETWORKS_LIST:
                        case OBPMessageKind.COOKIE_SIGN_RESPONSE:

                        // Expected requests:
                        case OBPMessageKind.INITIATE_SOFTWARE_UPDATE_REQUEST:
                        case OBPMessageKind.PROMOTE_OPERATOR_REQUEST:
                            return new OBPMessageStringBlobMap<OBPBlob>(header, payload);
                    }
                    return null;

                case OBPMessageType.StringStringMap:
                    switch (header.Minor)
                    {
                        // Expected responses:
                        case OBPMessageKind.GET_SOFTWARE_VERSION_RESPONSE:
                        case OBPMessageKind.GET_ADDRESS_RESPONSE:
                        case OBPMessageKind.FIRMWARE_VERSION_RESPONSE:

                        // Expected requests:
                        case OBPMessageKind.PROMOTE_OPERATOR_RESPONSE:
                            return new OBPMessageStringStringMap(header, payload);
                    }
                    return null;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Offers each version in OBPConstants.SupportedOBPVersions in order and stops at the first
        /// one the appliance echoes back. A differing reply moves on to the next version; a missing
        /// reply times out in SendAwaitResponse and ends the handshake with that exception.
        /// </summary>
        async Task DoHandshake()
        {
            // Attempt to communicate version, deferring to the lower version if the appliance doesn't recognize a version provided.
            foreach (OBPVersion ver in OBPConstants.SupportedOBPVersions)
            {
                OBPVersion version = await SendHelloMessage(ver.Version.ToString());
                if (version == ver)
                {
                    // we match version
                    return;
                }
            }

            // At this point we know that the appliance and this system are not compatible.
            string reason = "Incompatible protocol versions.";
            throw new OBPDeserializationException(OBPMessageType.Text, OBPMessageKind.HELLO, reason);
        }

        #endregion
        
        #region Validation:

        /// <summary>
        /// Ignores the chain and policy errors and decides only by CheckIfCertificateIsValid,
        /// logging the outcome.
        /// </summary>
        bool HandleRemoteCertificateValidationCallback(object aSender, X509Certificate aCertificate, X509Chain aChain, SslPolicyErrors someSSLPolicyErrors)
        {
            bool valid = CheckIfCertificateIsValid(aCertificate);
            _loggerService.LogTrace("HandleRemoteCertificateValidationCallback return: " + valid.ToString());
            return valid;
        }

        /// <summary>
        /// Accepts the presented certificate only when its SHA-1 thumbprint string equals the one
        /// stored for this connection. Any exception, including the mismatch thrown below, becomes
        /// false.
        /// </summary>
        bool CheckIfCertificateIsValid(X509Certificate aCertificate)
        {
            try
            {
                X509Certificate2 certificate = aCertificate as X509Certificate2;
                if (certificate == null)
                {
                    // Converts a plain X509Certificate so RawData and Thumbprint are available.
                    certificate = new X509Certificate2(aCertificate.GetRawCertData());
                }

                RemoteCertificatesRawData64 = Convert.ToBase64String(certificate.RawData);

                // Compare Thumbprint with the one from Hybris
                string cert1Thumbprint = _applianceCert.SHA1Thumbprint;
                _loggerService.LogTrace("Compare " + certificate.Thumbprint + " with " + cert1Thumbprint);
                if (certificate.Thumbprint != cert1Thumbprint)
                {
                    throw new Exception($"Compare {certificate.Thumbprint} with {cert1Thumbprint}. ApplianceID={_applianceID}");
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Sends HELLO with the version number in UserDefinedHeader1 and the platform name as text;
        /// the appliance's version comes back in the reply's UserDefinedHeader1.
        /// </summary>
        async Task<OBPVersion> SendHelloMessage(string aVersion)
        {
            OBPMessageText helloMessage = new OBPMessageText(OBPMessageKind.HELLO) {
                UserDefinedHeader1 = uint.Parse(aVersion),
                Text = _appDataService.PlatformName
            };
            OBPMessageText response = await SendAwaitResponse<OBPMessageText>(helloMessage, OBPMessageKind.HELLO);

            // OBPVersion.Default is used when no reply object is produced.
            return response != null ? new OBPVersion(response.UserDefinedHeader1) : OBPVersion.Default;
        }

        /// <summary>
        /// Yields the 4-byte form of each local IPv4 address in a private range, then a final null.
        /// A lookup error is logged and leaves only the trailing null.
        /// </summary>
        IEnumerable<byte[]> GetLocalIPv4Addresses()
        {
            IEnumerable<IPAddress> localIPAddresses = null;
            try
            {
                localIPAddresses = Dns.GetHostAddresses("")?.Where(x => x?.AddressFamily == AddressFamily.InterNetwork);
            }
            catch(Exception ex)
            {
                _loggerService.LogException(ex);
            }
            
            if(localIPAddresses != null)
            {
                foreach (IPAddress localIPAddress in localIPAddresses)
                {
                    // A null address gives null bytes and fails the length check below. For
                    // example 172.20.x.x passes range (2), while 172.32.x.x does not.
                    var adressBytes = localIPAddress?.GetAddressBytes();
                    
                    // Check that IPv4 is in the form of a Private address (accoring to RFC 1918). 

                    // Source: https://www.arin.net/knowledge/address_filters.html
                    // Source: https://datatracker.ietf.org/doc/html/rfc1918#section-3

                    // (1) 10.0.0.0/8:          First Octet = 10           
                    // (2) 172.16.0.0/12:       First Octet = 172, Second Octet = 16 to Second Octet = 31
                    // (3) 192.168.0.0/16:      First Octet = 192, Second Octet = 168

                    if (adressBytes?.Length == 4
                        && (
                            // (1)
                            adressBytes[0] == 10
                            // (2)
                            || (adressBytes[0] == 172 && adressBytes[1] >= 16 && adressBytes[1] <= 31)
                            // (3)
                            || (adressBytes[0] == 192 && adressBytes[1] == 168)
                            )
                        )
                    {
                        yield return adressBytes;
                    }
                }
            }

            // The trailing null is always yielded; FindRobot skips it.
            yield return null;
        }

        #endregion
    }
}
