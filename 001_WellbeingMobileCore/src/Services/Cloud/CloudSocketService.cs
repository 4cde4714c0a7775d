/*
 * Keeps one socket endpoint per appliance for the currently selected cloud and turns their
 * listener callbacks into events. Connect builds an endpoint through the factory, wires its three
 * listeners and starts it on the push URL. An endpoint enters EndPoints only when it reports a
 * connection, and its disconnected callback disposes it and removes the entry. A change of the
 * current cloud closes every endpoint before the base address is swapped, so no socket stays open
 * on the previous cloud.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Socket;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Services.Cloud
{
    public class CloudSocketService : ICloudSocketService
    {
        private readonly ILoggerService _loggerService;

        private readonly ICloudSocketEndpointFactory _cloudSocketEndpointFactory;

        /// <summary>
        /// Replaced on each change of cloud; Connect builds every endpoint URL from it.
        /// </summary>
        private string _baseAddress;

        private readonly IReadOnlyDictionary<CloudId, string> _baseAddresses = CloudConstants.WebSocketUrls;

        public CloudSocketService(ILoggerService loggerService, IAppDataService appDataService, ICloudSocketEndpointFactory cloudSocketEndpointFactory)
        {
            EndPoints = new ConcurrentDictionary<ApplianceID, ICloudSocketEndpoint>();
            _loggerService = loggerService;
            _cloudSocketEndpointFactory = cloudSocketEndpointFactory;

            // The handler reads CurrentCloud again instead of using the event args, and the direct
            // call sets the address for the cloud current at construction.
            appDataService.CurrentCloudChanged += (sender, e) => SetBaseAddress(appDataService.CurrentCloud);
            SetBaseAddress(appDataService.CurrentCloud);
        }

        public ConcurrentDictionary<ApplianceID, ICloudSocketEndpoint> EndPoints { get; private set; }

        public event EventHandler<Models.Cloud.EventArgs<SocketMessageResponse>> ApplienceMessageReceived;

        public event EventHandler<Models.Cloud.EventArgs<string>> ApplianceConnected;

        public event EventHandler<Models.Cloud.EventArgs<string>> ApplianceDisconnected;

        /// <summary>
        /// False for an id with no entry, which includes an endpoint that is still retrying, since
        /// it is added only on connect.
        /// </summary>
        public bool IsConnected(ApplianceID applianceId) => EndPoints.ContainsKey(applianceId) ? EndPoints[applianceId].IsConnected : false;

        /// <summary>
        /// Returns without action when the token is already cancelled, the id prints as blank or
        /// the appliance is already connected; otherwise the await lasts through the endpoint's
        /// 10-second retry loop until it connects or is disconnected, and exceptions are logged.
        /// </summary>
        public async Task Connect(ApplianceID applianceId, CancellationTokenSource cancellationTokenSource)
        {
            this._loggerService.LogTrace($"SocketService.Connect: Number of endpoints = {EndPoints?.Count}");

            try
            {
                if (cancellationTokenSource.Token.IsCancellationRequested || string.IsNullOrWhiteSpace(applianceId.ToString()) || IsConnected(applianceId))
                {
                    return;
                }

                ICloudSocketEndpoint endpoint = this._cloudSocketEndpointFactory?.NewInstance(applianceId, cancellationTokenSource);

                // The endpoint is not stored here; the connected listener adds it, so an endpoint
                // that never connects stays untracked.
                endpoint.ApplianceConnectedListener = new Action<SocketConnectionResponse>(EndpointApplianceConnectedListener);
                endpoint.ApplianceDisconnectedListener = new Action<SocketConnectionResponse>(EndpointApplianceDisconnectedListener);
                endpoint.ApplianceMessageReceivedListener = new Action<SocketMessageResponse>(response =>
                {
                    this.ApplienceMessageReceived?.Invoke(this, new Models.Cloud.EventArgs<SocketMessageResponse>(response));
                });

                // The path is appended directly, so any separator has to come from the base
                // address.
                await endpoint.Connect(new Uri($"{this._baseAddress}push/?pncId={applianceId}"));
            }
            catch (Exception ex)
            {
                this._loggerService.LogException(ex, null);
            }
        }

        /// <summary>
        /// Only a connected, tracked appliance is handled; the endpoint's Disconnect raises its
        /// disconnected listener, which disposes the endpoint and removes the entry.
        /// </summary>
        public void Disconnect(ApplianceID applianceId)
        {
            this._loggerService.LogTrace($"SocketService.Disconnect: Number of endpoints = {EndPoints?.Count}");

            if (!IsConnected(applianceId))
            {
                return;
            }

            try
            {
                EndPoints[applianceId]?.Disconnect();
            }
            catch (Exception ex)
            {
                this._loggerService.LogException(ex, null);
            }
        }

        public void DisconnectAll()
        {
            this._loggerService.LogTrace($"SocketService.DisconnectAll: Number of endpoints = {EndPoints?.Count}");

            // Each Disconnect removes its entry through the disconnected listener, so the entries
            // are copied first and every copied endpoint is closed.
            var endpoints = EndPoints?.ToArray();
            for (int i = 0; i < endpoints?.Length; i++)
            {
                var endpoint = endpoints?[i];

                try
                {
                    endpoint?.Value?.Disconnect();
                }
                catch (Exception ex)
                {
                    this._loggerService.LogException(ex, null);
                }
            }
        }

        public void Dispose()
        {
            this._loggerService.LogTrace($"SocketService.Dispose: Number of endpoints = {EndPoints?.Count}");

            DisconnectAll();
        }

        /// <summary>
        /// A cloud id missing from the table leaves the current address and connections as they
        /// are; otherwise every endpoint is closed before the switch.
        /// </summary>
        private void SetBaseAddress(CloudId cloudId)
        {
            if (_baseAddresses == null || !_baseAddresses.ContainsKey(cloudId))
            {
                return;
            }
            DisconnectAll();
            _baseAddress = _baseAddresses[cloudId];
        }

        /// <summary>
        /// When an endpoint already in the map reconnects, its entry is kept and only
        /// ApplianceConnected is raised again.
        /// </summary>
        private void EndpointApplianceConnectedListener(SocketConnectionResponse response)
        {
            if (!EndPoints.ContainsKey(response.Id))
            {
                EndPoints.TryAdd(response.Id, response.Endpoint);
            }
            this._loggerService.LogTrace($"SocketService.EndpointApplianceConnectedListener: Number of endpoints = {EndPoints?.Count}");
            ApplianceConnected?.Invoke(this, new Models.Cloud.EventArgs<string>(response.Id.ToString()));
        }

        /// <summary>
        /// Disposes whichever endpoint is stored under the id and drops it; the event is raised
        /// even when no entry existed.
        /// </summary>
        private void EndpointApplianceDisconnectedListener(SocketConnectionResponse response)
        {
            if (EndPoints.ContainsKey(response.Id))
            {
                ICloudSocketEndpoint endpoint = EndPoints[response.Id];
                endpoint.Dispose();
                EndPoints.Remove(response.Id, out ICloudSocketEndpoint _);
            }
            this._loggerService.LogTrace($"--- SocketService.EndpointApplianceDisconnectedListener: Number of endpoints = {EndPoints?.Count}");
            ApplianceDisconnected?.Invoke(this, new Models.Cloud.EventArgs<string>(response.Id.ToString()));
        }
    }
}
