/*
 * Joins an open Wi‑Fi network by SSID and reports three results: whether requests are routed over
 * Wi‑Fi, whether it connected (both nullable), and whether the link has internet.
 */
using System.Threading;
using System.Threading.Tasks;

namespace WellbeingMobile.Core.Services
{
    public interface IConnectToWifiNetwork
    {
        Task<(bool? requestRoutedOverWifi, bool? connectedToWifi, bool connectedToWifiWithInternet)> ConnectToUnprotectedWifi(string ssid, int initialDelay = 0, CancellationToken ct = default);
        Task<bool> IsConnectedToInternet();
        Task DisconnectFromUnprotectedWifiAndReleaseNetworkResources(bool awaitUnregistration = true);
        bool IsEnableWiFiRequired();
    }
}
