/*
 * A network callback that reports the outcome of a network request through NetworkAvailable. It
 * reports true on the first OnAvailable, and false from OnUnavailable when no OnAvailable came
 * first. A second OnAvailable, or any OnUnavailable, unregisters the callback. When
 * ConnectionTimeoutMs is positive, OnUnavailable sets Timeout to whether the time since
 * ConnectionStartAttempt reached that limit; otherwise Timeout stays null.
 */
using System;
using Android.App;
using Android.Net;

namespace WellbeingMobile.Droid.Code.Common.Services
{
    public class RequestWifiNetworkCallback : ConnectivityManager.NetworkCallback
    {
        private ConnectivityManager connectivityManager = (ConnectivityManager)Application.Context
            .GetSystemService(Android.Content.Context.ConnectivityService);
        /// <summary>
        /// Ensures true is reported at most once and makes later OnAvailable calls unregister
        /// instead of notifying.
        /// </summary>
        private bool isOnAvailableCalled = false;

        public Action<bool> NetworkAvailable { get; set; }

        public int ConnectionTimeoutMs { get; set; }
        public DateTime ConnectionStartAttempt { get; set; }
        public bool? Timeout { get; private set; }

        public override void OnAvailable(Network network)
        {
            if (!isOnAvailableCalled)
            {
                isOnAvailableCalled = true;
                base.OnAvailable(network);
                NetworkAvailable?.Invoke(true);
                return;
            }

            // A repeated OnAvailable unregisters the callback without invoking NetworkAvailable
            // again.
            connectivityManager.UnregisterNetworkCallback(this);
        }

        public override void OnUnavailable()
        {
            connectivityManager.UnregisterNetworkCallback(this);

            if (!isOnAvailableCalled)
            {
                base.OnUnavailable();

                if (ConnectionTimeoutMs > 0)
                {
                    // Uses local time, so ConnectionStartAttempt must also come from DateTime.Now.
                    // For example, a limit of 10000 ms with 12000 ms elapsed sets Timeout to true.
                    var diff = (DateTime.Now - ConnectionStartAttempt).TotalMilliseconds;

                    if (diff > 0)
                    {
                        Timeout = diff >= ConnectionTimeoutMs;
                    }
                }

                NetworkAvailable?.Invoke(false);
            }
        }
    }
}
