/*
 * Wraps Xamarin.Essentials connectivity. It offers a change event, the current connection
 * profiles, an async cloud service status check and an async Wi-Fi wait with a timeout.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace WellbeingMobile.Core.Common.Helpers
{
    public interface IConnectivityWrapper
    {
        event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        IEnumerable<ConnectionProfile> ConnectionTypes { get; }

        Task<CloudServiceStatus> GetCloudServiceStatus();

        Task<bool> WaitForWiFiConnection(bool waitForConnected, int timeout_ms);
    }
}
