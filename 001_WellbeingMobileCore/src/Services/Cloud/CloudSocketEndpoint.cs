/*
 * Holds one authenticated WebSocket to the cloud for a single appliance and passes what arrives on
 * it to listener callbacks. Connect fetches an authorization header and retries the handshake
 * every 10 seconds until the socket opens or Disconnect is called. It then starts a long-running
 * receive loop that joins frames into text or unzipped binary messages. When that loop ends
 * without cancellation or Disconnect, it waits 10 seconds and runs Connect again; otherwise it
 * reports the disconnect. The isDisconnecting flag, shared by both loops, is what stops the
 * retries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models.Cloud.Socket;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Services.Cloud
{
    public class CloudSocketEndpoint : ICloudSocketEndpoint
    {
        private ClientWebSocket _client;

        /// <summary>
        /// Supplied by the caller but disposed by Dispose, so this endpoint owns it once
        /// constructed; its token goes to every connect and receive call.
        /// </summary>
        private CancellationTokenSource _cts;

        private ICloudAuthorizationService _cloudAuthorizationService;

        private ILoggerService _loggerService;
        /// <summary>
        /// Set by Disconnect, and by the receive loop when it reports a disconnect; it stops both
        /// retry loops and prevents a second disconnected call. Connect clears it.
        /// </summary>
        private bool isDisconnecting = false;

        public CloudSocketEndpoint(ICloudAuthorizationService cloudAuthorizationService, ILoggerService loggerService, ApplianceID applianceId, CancellationTokenSource cancellationTokenSource)
        {
            ApplianceId = applianceId;
            _client = new ClientWebSocket();
            _cts = cancellationTokenSource;
            _cloudAuthorizationService = cloudAuthorizationService;
            _loggerService = loggerService;
        }

        /// <summary>
        /// CloseSent still counts as connected because frames can arrive until the peer answers;
        /// CloseReceived, Closed and Aborted do not, which is what ends the receive loop after a
        /// close frame.
        /// </summary>
        public bool IsConnected => _client != null && (_client.State == WebSocketState.Open || _client.State == WebSocketState.CloseSent);

        public ApplianceID ApplianceId { get; set; }

        public Action<SocketMessageResponse> ApplianceMessageReceivedListener { get; set; }

        public Action<SocketConnectionResponse> ApplianceConnectedListener { get; set; }

        public Action<SocketConnectionResponse> ApplianceDisconnectedListener { get; set; }

        /// <summary>
        /// Completes once the retry loop has ended, by success or by Disconnect, and the receive
        /// loop has been started; with a missing dependency or no authorization header it returns
        /// without connecting.
        /// </summary>
        public async Task Connect(
            Uri endpointUri)
        {
            this.isDisconnecting = false;
            if (endpointUri != null && _loggerService != null && _cloudAuthorizationService != null && _client != null && _cts != null)
            {
                AuthenticationHeaderValue header = await _cloudAuthorizationService?.GetAuthenticationHeader("Connect");
                if (header == null)
                {
                    return;
                }

                // A ClientWebSocket can be connected only once, so a used one is replaced.
                if (_client.State != WebSocketState.None)
                {
                    _client.Dispose();
                    _client = new ClientWebSocket();
                }

                // The header must be on the options before ConnectAsync, because it is sent with
                // the handshake request.
                _client?.Options?.SetRequestHeader("Authorization", $"{header.Scheme} {header.Parameter}");
                _loggerService?.LogTrace($"SocketEndpoint.Connect: Connect to appliance with ID = '{ApplianceId}' and URL = '{endpointUri}' and header = '{header.Scheme}'");

                do
                {
                    try
                    {
                        // A failed ConnectAsync leaves the socket out of the None state, so each
                        // retry needs a fresh socket with the header set again.
                        if (_client.State != WebSocketState.None)
                        {
                            _client.Dispose();
                            _client = new ClientWebSocket();
                            _client.Options.SetRequestHeader("Authorization", $"{header.Scheme} {header.Parameter}");
                        }

                        await _client.ConnectAsync(endpointUri, _cts.Token);
                    }
                    catch (WebSocketException ex)
                    {
                        _loggerService?.LogException(ex, null);
                    }

                    if (IsConnected)
                    {
                        ApplianceConnectedListener?.Invoke(new SocketConnectionResponse() { Id = ApplianceId, Endpoint = this });
                        break;
                    }

                    _loggerService?.LogTrace($"SocketEndpoint.Connect: NOT connected to appliance with ID = '{ApplianceId}' and URL = '{endpointUri}' and header = '{header.Scheme}'");

                    // Retries are 10 seconds apart and go on until the socket opens or Disconnect
                    // sets isDisconnecting.
                    await Task.Delay(10000).ConfigureAwait(true);

                    _loggerService?.LogTrace($"SocketEndpoint.Connect: Try connect to appliance with ID = '{ApplianceId}' and URL = '{endpointUri}' and header = '{header.Scheme}'");
                }
                while (_client != null && _cts != null && !IsConnected && !this.isDisconnecting);

                _loggerService?.LogTrace($"SocketEndpoint.Connect: Connection for ID = '{ApplianceId}' was successfull = {IsConnected}");

                var ct = _cts.Token;
                // StartNew with an async lambda yields a Task<Task>, so this await does not wait
                // for the loop to end; the loop also starts after Disconnect stopped the retries,
                // and then leaves after one pass because IsConnected is false.
                await Task.Factory.StartNew(() => Connect(endpointUri, ct), ct, TaskCreationOptions.LongRunning, TaskScheduler.Default).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// The flag is set before aborting so neither loop reconnects, and the disconnected
        /// listener is raised even if Abort throws.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                this.isDisconnecting = true;
                _loggerService?.LogTrace($"SocketEndpoint.Disconnect: {ApplianceId}");
                _client.Abort();
            }
            catch (Exception ex)
            {
                _loggerService.LogException(ex, null);
            }
            finally
            {
                // The listener still sees the old ApplianceId, which is reset to default only
                // afterwards.
                ApplianceDisconnectedListener?.Invoke(new SocketConnectionResponse() { Id = ApplianceId, Endpoint = this });
                ApplianceId = default(ApplianceID);
            }
        }

        /// <summary>
        /// Listeners are cleared first so the Disconnect below calls nothing back into the owner,
        /// whose disconnected handler may itself be what is disposing this endpoint.
        /// </summary>
        public void Dispose()
        {
            ApplianceMessageReceivedListener = null;
            ApplianceConnectedListener = null;
            ApplianceDisconnectedListener = null;

            if (_client != null && IsConnected)
            {
                Disconnect();
            }

            _loggerService = null;
            _cloudAuthorizationService = null;

            _cts?.Dispose();
            _cts = null;

            _client?.Dispose();
            _client = null;
        }

        /// <summary>
        /// Each outer pass reads one whole message, possibly spread over several frames, and hands
        /// it to the message listener; it repeats while IsConnected holds, and an exception in a
        /// pass is logged without ending the loop.
        /// </summary>
        private async Task Connect(Uri endpointUri, CancellationToken ct)
        {
            do
            {
                try
                {
                    if (ct.IsCancellationRequested)
                    {
                        _loggerService?.LogTrace($"SocketEndpoint.Connect: Will disconnect ID = '{ApplianceId}'");
                        break;
                    }

                    WebSocketReceiveResult result = null;
                    StringBuilder stringBuilder = new StringBuilder();
                    List<byte> receivedBytes = new List<byte>();

                    do
                    {
                        // A new 4096-byte buffer is used per frame, so a longer message arrives as
                        // several results that are joined below.
                        ArraySegment<byte> buffer = new ArraySegment<byte>(new byte[4096]);
                        result = null;
                        try
                        {
                            result = await _client.ReceiveAsync(buffer, ct);
                        }
                        catch (InvalidOperationException)
                        {
                        }
                        catch (OperationCanceledException)
                        {
                        }

                        // A null result means ReceiveAsync threw InvalidOperationException or was
                        // cancelled; whatever was gathered is still delivered below.
                        if (result == null)
                        {
                            break;
                        }

                        if (result.MessageType != WebSocketMessageType.Close)
                        {
                            byte[] receivedData = buffer.Skip(buffer.Offset).Take(result.Count).ToArray();

                            if (result.MessageType == WebSocketMessageType.Binary)
                            {
                                receivedBytes.AddRange(receivedData);
                            }
                            else
                            {
                                stringBuilder.Append(Encoding.UTF8.GetString(receivedData));
                            }

                            buffer = default(ArraySegment<byte>);
                            receivedData = null;
                        }
                        else
                        {
                            _loggerService?.LogTrace($"SocketEndpoint.Connect: Asked by remote service to close socket for ID = '{ApplianceId}'");
                            break;
                        }
                    } while (result != null && !result.EndOfMessage);

                    // Non-blank text takes precedence; whitespace-only text, and binary data whose
                    // first byte is not 1, is not passed on.
                    if (!string.IsNullOrWhiteSpace(stringBuilder.ToString()))
                    {
                        _loggerService?.LogTrace($"SocketEndpoint.Connect: Raw response for ID = '{ApplianceId}' with message = '{stringBuilder}'");
                        ApplianceMessageReceivedListener?.Invoke(new SocketMessageResponse() { Id = ApplianceId, Data = stringBuilder.ToString(), IsBinaryData = false });
                    }
                    else if (receivedBytes.Any() && receivedBytes[0] == 1)
                    {
                        // The first four bytes are dropped and the rest is unzipped into text, so
                        // for a 10-byte message bytes 4 to 9 are unzipped.
                        string text = await Helper.UnzipText(receivedBytes.Skip(4).ToArray()).ConfigureAwait(true);
                        ApplianceMessageReceivedListener?.Invoke(new SocketMessageResponse() { Id = ApplianceId, Data = text, IsBinaryData = true });
                        text = null;
                    }
                    result = null;
                    stringBuilder = null;
                    receivedBytes = null;
                }
                catch (Exception ex)
                {
                    _loggerService.LogException(ex, null);
                }
            }
            while (IsConnected);

            // The socket is no longer open; unless cancellation or Disconnect caused this, wait 10
            // seconds and run the public Connect again, which fetches a new header and replaces
            // the socket.
            if (this._cts != null && !this._cts.IsCancellationRequested && !this.IsConnected && !this.isDisconnecting)
            {
                await Task.Delay(10000).ConfigureAwait(true);
                // This task is not awaited, so this loop ends while the reconnect runs on its own,
                // and its errors are only logged.
                Task.Run(async () =>
                {
                    try
                    {
                        await Connect(endpointUri).ConfigureAwait(true);
                    }
                    catch (Exception ex)
                    {
                        _loggerService?.LogException(ex, new Dictionary<string, string>() { { nameof(ApplianceId), $"{ApplianceId}" } });
                    }
                });
            }
            else if (!this.isDisconnecting)
            {
                // Set before raising the listener so the disconnect is reported once; when
                // Disconnect set the flag, it has already raised the listener itself.
                this.isDisconnecting = true;
                ApplianceDisconnectedListener?.Invoke(new SocketConnectionResponse() { Id = ApplianceId, Endpoint = this });
            }
        }
    }
}
