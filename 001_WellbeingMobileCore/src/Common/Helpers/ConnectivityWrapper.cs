/*
 * Answers network questions from Xamarin.Essentials Connectivity and, only when the phone is
 * online, asks the cloud delta service for health checks; it holds no other state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using WellbeingMobile.Core.Services.Cloud;
using Xamarin.Essentials;

namespace WellbeingMobile.Core.Common.Helpers
{
    /// <summary>
    /// Network state from Xamarin.Essentials; the cloud counts as available when its health checks
    /// all report success.
    /// </summary>
    public class ConnectivityWrapper : IConnectivityWrapper
    {
        private const int PollIntervalMs = 100;

        private readonly ICloudDeltaInformationService _cloudDeltaInformationService;

        public ConnectivityWrapper(ICloudDeltaInformationService cloudDeltaInformationService)
        {
            _cloudDeltaInformationService = cloudDeltaInformationService;
        }

        /// <summary>
        /// Handlers go straight to the static Connectivity event and are not stored here, so a
        /// subscriber stays referenced until it is removed.
        /// </summary>
        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
        {
            add { Connectivity.ConnectivityChanged += value; }
            remove { Connectivity.ConnectivityChanged -= value; }
        }

        public IEnumerable<ConnectionProfile> ConnectionTypes => Connectivity.ConnectionProfiles;

        public async Task<CloudServiceStatus> GetCloudServiceStatus()
        {
            // Without internet access, the cloud is not queried at all.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return CloudServiceStatus.UnavailableWithNoInternet;
            }

            var response = await _cloudDeltaInformationService.GetHealthChecks().ConfigureAwait(false);

            // A null response, a failed call or null Data gives UnavailableWithInternet, while an
            // empty Data list passes All and gives Available. For example, codes 200 and 204 give
            // Available; a single 503 does not.
            return response?.Success == true && response.Data != null && response.Data.All(h => h.StatusCode >= 200 && h.StatusCode < 300)
                ? CloudServiceStatus.Available
                : CloudServiceStatus.UnavailableWithInternet;
        }

        /// <summary>
        /// Polls the connection profiles until Wi-Fi is (or is no longer) among them; false when
        /// the timeout passes first.
        /// </summary>
        public async Task<bool> WaitForWiFiConnection(bool waitForConnected, int timeout_ms)
        {
            var stopwatch = Stopwatch.StartNew();

            while (Connectivity.ConnectionProfiles.Contains(ConnectionProfile.WiFi) != waitForConnected)
            {
                // The Wi-Fi state is checked before the clock, so with a timeout of 0 the method
                // returns true if Wi-Fi is already as wanted, otherwise false at once.
                if (stopwatch.ElapsedMilliseconds >= timeout_ms)
                {
                    return false;
                }

                // At 100 ms per round, a 1000 ms timeout allows about ten checks.
                await Task.Delay(PollIntervalMs).ConfigureAwait(false);
            }

            return true;
        }
    }
}
