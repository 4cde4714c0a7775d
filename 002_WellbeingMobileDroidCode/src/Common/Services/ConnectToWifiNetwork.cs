/*
 * Connects the device to a named Wi-Fi network, mainly an open appliance network, and later
 * releases it, with separate paths for Android 10 and later and for older versions. On Android 10+
 * a network request with a specifier is made, and its callback reports the outcome. On older
 * versions a WifiConfiguration is added and enabled, and the connected network id is polled. For
 * open networks the process is bound to Wi-Fi through CustomNetworkAvailableCallBack, so app
 * traffic uses it even without Internet. The callbacks, a deferred unregistration task and the
 * last open network id are shared state: disconnect clears them, and the next connect first waits
 * for any deferred unregistration.
 */
#nullable enable

using Android.App;
using Android.Content;
using Android.Net;
using Android.Net.Wifi;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Core.Services;
using System.Threading;
using WiFi = Android.Net.Wifi;
using WellbeingMobile.Core.Models;


namespace WellbeingMobile.Droid.Code.Common.Services
{
	public class ConnectToWifiNetwork : IConnectToWifiNetwork
	{
		private readonly IConnectivityWrapper _connectivityWrapper;
		private readonly ILoggerService _loggerService;
		private readonly IApplianceService _applianceService;

		/// <summary>
		/// Callback of the Android 10+ network request, kept so UnregisterNetworkCallback can
		/// release it.
		/// </summary>
		private RequestWifiNetworkCallback? _wifiConnectionCallback;
		/// <summary>
		/// Callback that binds the process to Wi-Fi once a Wi-Fi network is available. At most one
		/// is registered at a time.
		/// </summary>
		private CustomNetworkAvailableCallBack? _foreceWifiCallback;
		/// <summary>
		/// Set when disconnect does not await the unregistration. TryConnectToWifiAsync awaits it
		/// before connecting, so that teardown cannot run over a new connection.
		/// </summary>
		private Task? _pendingUnregistration;

		private readonly Android.Net.Wifi.WifiManager wifiManager;
		private readonly Android.Net.ConnectivityManager connectivityManager;

		/// <summary>
		/// Network id of the open network joined last, or null. Disconnect reads it to forget that
		/// network on older Android versions.
		/// </summary>
		private int? lastUsedOpenNetworkId;

		public ConnectToWifiNetwork(IConnectivityWrapper connectivityWrapper,
			ILoggerService loggerService,
			IApplianceService applianceService)
		{
			_connectivityWrapper = connectivityWrapper;
			_loggerService = loggerService;
			_applianceService = applianceService;
			wifiManager = (Android.Net.Wifi.WifiManager)Android.App.Application.Context.GetSystemService(Context.WifiService);
			connectivityManager = (Android.Net.ConnectivityManager)Android.App.Application.Context.GetSystemService(Context.ConnectivityService);
		}

		public async Task<(bool? requestRoutedOverWifi, bool? connectedToWifi, bool connectedToWifiWithInternet)> ConnectToUnprotectedWifi(string ssid, int initialDelay = 0, CancellationToken ct = default)
		{
			// A null passphrase selects the open-network path. The tuple is returned as is, and
			// its elements match by position, not by name.
			var result = await TryConnectToWifiAsync(ssid, null, ct).ConfigureAwait(true);
			return result;
		}

		public async Task<bool> IsConnectedToInternet()
		{
			//In order to save some requests,
			//we dot not check each time internet request and instead just unregister the callback
			//This is important for the user experience in presence of custom pnp networks with no Internet connection, as we have to
			//add several sec of delay to register the makereques callback

			await UnregisterNetworkCallback().ConfigureAwait(true);

			// The unregistration above also unbinds the process from Wi-Fi. The cloud status is
			// then polled up to 20 times with 1 s pauses, about 20 s plus request time before
			// false is returned.
			var maxTries = 20;
			for (int i = 0; i < maxTries; i++)
			{
				var connectivity = await _connectivityWrapper.GetCloudServiceStatus().ConfigureAwait(true);

				if (connectivity == CloudServiceStatus.Available || connectivity == CloudServiceStatus.Degraded)
				{
					// Available and Degraded both count as online, and true is returned only after
					// a further 3 s pause.
					await Task.Delay(3000);

					return true;
				}

				await Task.Delay(1000);
			}

			return false;
		}

		public async Task DisconnectFromUnprotectedWifiAndReleaseNetworkResources(bool awaitUnregistration = true)
		{
			try
			{
				_loggerService.LogTrace($"DisconnectFromUnprotectedWifiAndReleaseNetworkResources: Try disconnect from the appliance");
				// Appliance disconnect errors are only logged, so the network cleanup below still
				// runs.
				_applianceService.Disconnect();
				_loggerService.LogTrace($"DisconnectFromUnprotectedWifiAndReleaseNetworkResources: Has disconnected from the appliance");
			}
			catch (Exception ex)
			{
				_loggerService.LogTrace($"{nameof(DisconnectFromUnprotectedWifiAndReleaseNetworkResources)}: Could not disconnect from the appliance: {ex}");
			}

			try
			{
				// Only a real network id is acted on. Null or -1 skips straight to the log.
				if (lastUsedOpenNetworkId != null && lastUsedOpenNetworkId > -1)
				{
					_loggerService.LogTrace($"{nameof(DisconnectFromUnprotectedWifiAndReleaseNetworkResources)}: Try disconnect from {lastUsedOpenNetworkId}");

					//Prevent that Android auto connects to the PnP Wifi again 
					if (!Util.IsAndroid10OrHigher())
					{
						// The saved configuration is disabled and removed only below Android 10.
						// On 10+ the requested network is released by unregistering its callback
						// below.
						wifiManager.DisableNetwork((int)lastUsedOpenNetworkId);
						wifiManager.RemoveNetwork((int)lastUsedOpenNetworkId);
					}

					_loggerService.LogTrace($"{nameof(DisconnectFromUnprotectedWifiAndReleaseNetworkResources)}: Disconnected from {lastUsedOpenNetworkId}");

					// Cleared so that a later disconnect does not act on the same id again.
					lastUsedOpenNetworkId = null;
				}
				else
				{
					_loggerService.LogTrace($"{nameof(DisconnectFromUnprotectedWifiAndReleaseNetworkResources)}: {nameof(lastUsedOpenNetworkId)} is null");
				}

				if (awaitUnregistration)
				{
					await UnregisterNetworkCallback().ConfigureAwait(true);
				}
				else
				{
					// The unregistration runs in the background. The continuation only logs a
					// fault, so awaiting _pendingUnregistration later does not throw.
					_pendingUnregistration = UnregisterNetworkCallback().ContinueWith(t =>
					{
						if (t.IsFaulted)
						{
							_loggerService.LogTrace($"{nameof(DisconnectFromUnprotectedWifiAndReleaseNetworkResources)}: Could not unregister network callback: {t.Exception}");
						}
					});
				}
			}
			catch (Exception ex)
			{
				_loggerService.LogTrace($"{nameof(DisconnectFromUnprotectedWifiAndReleaseNetworkResources)}: Could not disconnect from {lastUsedOpenNetworkId}: {ex.ToString()}");
			}
		}

		public bool IsEnableWiFiRequired()
		{
			// Older versions switch Wi-Fi on themselves in EnableWiFi. On 10+,
			// TryConnectToWifiAsync returns a failure without trying when Wi-Fi is off.
			bool result = Util.IsAndroid10OrHigher() && !wifiManager.IsWifiEnabled;
			return result;
		}

		#region Private

		/// <summary>
		/// Polls the current connection's network id every 500 ms, up to 20 times (about 10 s). On
		/// a match it waits 5 s more and returns true. Cancellation ends the polling early.
		/// </summary>
		private async Task<bool> IsConnected(int networkId, CancellationToken ct = default)
		{
			var connected = false;
			var tries = 20;

			for (int i = 0; i < tries && !ct.IsCancellationRequested; i++)
			{
				if (wifiManager.ConnectionInfo.NetworkId == networkId)
				{
					connected = true;
					await Task.Delay(5000);
					break;
				}

				await Task.Delay(500);
			}


			return connected;
		}

		/// <summary>
		/// Registers a callback for any Wi-Fi network and replaces an earlier one, so only one
		/// stays registered. With waitForCallback the call polls every second until OnAvailable has
		/// run.
		/// </summary>
		private async Task ForceWifiOverCellurar(bool waitForCallback = false)
		{
			var wifiNetwork = new NetworkRequest.Builder();
			wifiNetwork.AddTransportType(TransportType.Wifi);
			if (_foreceWifiCallback != null)
			{
				connectivityManager.UnregisterNetworkCallback(_foreceWifiCallback);
			}
			_foreceWifiCallback = new CustomNetworkAvailableCallBack();

			connectivityManager.RegisterNetworkCallback(wifiNetwork.Build(), _foreceWifiCallback);

			if (waitForCallback)
			{
				while (!_foreceWifiCallback.IsCalled)
				{
					await Task.Delay(1000).ConfigureAwait(true);
				}
			}
		}

		#endregion

		private void EnableWiFi()
		{
			if (!wifiManager.IsWifiEnabled)
			{
				wifiManager.SetWifiEnabled(true);
			}
		}

		private async Task UnregisterNetworkCallback()
		{
			// On Android 10+ the app's network suggestions are removed with an empty list, and the
			// request callback is unregistered, which releases the requested network.
			if (Util.IsAndroid10OrHigher())
			{
				//API level 29 (Android 10/minSdk API 28)
				wifiManager!.RemoveNetworkSuggestions(new List<WifiNetworkSuggestion>());

				if (_wifiConnectionCallback != null)
				{
					connectivityManager!.UnregisterNetworkCallback(_wifiConnectionCallback);

					//This delay is 3000msec based on tests with API 26 and 29 
					await Task.Delay(3000).ConfigureAwait(true);
					_wifiConnectionCallback = null;
				}

			}

			// The force-Wi-Fi callback is unregistered on every Android version.
			if (_foreceWifiCallback != null)
			{
				connectivityManager!.UnregisterNetworkCallback(_foreceWifiCallback);
				_foreceWifiCallback = null;
			}

			// Unbinding returns app traffic to the system default network. The whole call takes at
			// least 3 s, and 6 s on Android 10+ when a request callback was registered.
			await Task.Delay(3000).ConfigureAwait(true);
			connectivityManager!.BindProcessToNetwork(null);

		}

		private async Task<(bool? hasNoValidInternetConnection, bool? connectionActive, bool isWifiDisabled)> TryConnectToWifiAsync(string ssid, string? passPhrase = null, CancellationToken ct = default)
		{
			(bool? hasNoValidInternetConnection, bool? connectionActive, bool isWifiDisabled) result = (null, null, false);

			if (_pendingUnregistration != null)
			{
				await _pendingUnregistration.ConfigureAwait(true);
				_pendingUnregistration = null;
			}

			// ConnectionInfo.SSID is reported in double quotes when the name is valid UTF-8, so
			// both forms are compared. For example, "Lab" is also checked as "\"Lab\"".
			var ssidFormatted = "\"" + ssid + "\"";

			if (wifiManager.ConnectionInfo.SSID == ssid || wifiManager.ConnectionInfo.SSID == ssidFormatted)
			{
				// The device is already on the network, so nothing is requested.
				result.connectionActive = true;
				result.isWifiDisabled = true;
			}
			else
			{
				if (Util.IsAndroid10OrHigher())
				{
					//Android 10
					if (wifiManager.IsWifiEnabled)
					{
						// Earlier callbacks are released first, so only this request's callback is
						// live.
						await UnregisterNetworkCallback().ConfigureAwait(true);

						var specifier = new WifiNetworkSpecifier.Builder()
								.SetSsid(ssid);
						if (passPhrase != null) specifier.SetWpa2Passphrase(passPhrase);
						var specifierBuilded = specifier.Build();

						var networkRequestBuilder = new NetworkRequest.Builder()
							.AddTransportType(TransportType.Wifi)
							.SetNetworkSpecifier(specifierBuilded);

						if (passPhrase == null)
						{
							// For an open network the Internet capability is dropped from the
							// request, so a network without Internet can satisfy it.
							networkRequestBuilder.RemoveCapability(NetCapability.Internet);
						}

						var networkRequest = networkRequestBuilder.Build();

						bool? isConnected = null;

						// 30 000 ms, passed both to the callback and to RequestNetwork.
						var timeout = 30 * 1000;
						_wifiConnectionCallback = new RequestWifiNetworkCallback()
						{
							NetworkAvailable = (connected) =>
							{
								isConnected = connected;
							},
							ConnectionTimeoutMs = timeout,
							ConnectionStartAttempt = DateTime.Now
						};

						connectivityManager.RequestNetwork(networkRequest, _wifiConnectionCallback, timeout);

						//awaiting the connection result	
						while (isConnected == null)
						{
							// Polls once a second. The loop exits only when NetworkAvailable
							// assigns true or false.
							await Task.Delay(1000).ConfigureAwait(true);
						}

						result.connectionActive = isConnected;

						// hasNoValidInternetConnection becomes false only for a failure the
						// callback did not mark as a timeout. After a timeout it stays null.
						if (_wifiConnectionCallback.Timeout == false && isConnected == false)
						{
							result.hasNoValidInternetConnection = false;
						}

						if (isConnected == true && passPhrase == null)
						{
							//If the user connects to an appliance using the suggestions dialog, Android will mark that network as trusted,
							//and will stay connected even when it detects that the network is not giving you actual Internet access.
							await ForceWifiOverCellurar(true).ConfigureAwait(true);
						}
					}
					else
					{

						// With Wi-Fi switched off on Android 10+, the result is (false, false,
						// false) with no connection attempt.
						result.connectionActive = false;
						result.hasNoValidInternetConnection = false;
						result.isWifiDisabled = false;
					}
				}
				else
				{
					//Android 7
					EnableWiFi();

					// For an open network the force-Wi-Fi callback is registered without waiting,
					// so the binding happens whenever Wi-Fi comes up.
					if (passPhrase == null)
					{
						await ForceWifiOverCellurar(false).ConfigureAwait(true);
					}

					// The legacy configuration wraps the SSID and pre-shared key in double quotes.
					// An open network uses key management None, and a protected one uses WPA-PSK.
					WifiConfiguration wifiConfig = new WifiConfiguration();
					wifiConfig.Ssid = ssidFormatted;
					wifiConfig.StatusField = Android.Net.Wifi.WifiStatus.Enabled;

					if (passPhrase == null)
					{
						wifiConfig.AllowedKeyManagement.Set((int)KeyManagementType.None);
					}
					else
					{
						wifiConfig.PreSharedKey = "\"" + passPhrase + "\"";
						wifiConfig.AllowedKeyManagement.Set((int)KeyManagementType.WpaPsk);
					}

					var ret = wifiManager.AddNetwork(wifiConfig);

					if (ret == -1)
					{
						//When you tried to "AddNetwork" while connected to some other wifi network, it gave a return of -1 and stalled / failed at this point.

						var configurations = wifiManager.ConfiguredNetworks.Where(x => x.Ssid == wifiConfig.Ssid);
						// Each saved configuration with the same quoted SSID is enabled in turn,
						// with up to about 10 s of waiting each, until one becomes the active
						// connection.
						foreach (var wifiConfiguration in configurations)
						{
							wifiManager.EnableNetwork(wifiConfiguration.NetworkId, true);

							var isConnected = await IsConnected(wifiConfiguration.NetworkId, ct).ConfigureAwait(true);
							if (isConnected)
							{
								result.connectionActive = true;
								result.isWifiDisabled = true;
								break;
							}
						}
					}
					else
					{
						// EnableNetwork with true also disables other networks so the device joins
						// this one.
						wifiManager.EnableNetwork(ret, true);

						var isConnected = await IsConnected(ret, ct);
						result.connectionActive = isConnected;
					}
				}
			}

			if (passPhrase == null)
			{
				// Only an open network's id is remembered, read from the live connection. A
				// protected network leaves the field unchanged.
				if (wifiManager.ConnectionInfo.SSID == ssid || wifiManager.ConnectionInfo.SSID == ssidFormatted)
				{
					lastUsedOpenNetworkId = wifiManager.ConnectionInfo.NetworkId;
				}
			}

			return result;
		}
	}

	/// <summary>
	/// Binds the whole process to the network it is told about, so sockets opened afterwards use
	/// it, and records that this happened.
	/// </summary>
	public class CustomNetworkAvailableCallBack : ConnectivityManager.NetworkCallback
	{
		/// <summary>
		/// Polled by ForceWifiOverCellurar to wait for the first OnAvailable.
		/// </summary>
		public bool IsCalled { get; private set; }

		private ConnectivityManager connectivityManager = (ConnectivityManager)Android.App.Application.Context.GetSystemService(Context.ConnectivityService)!;

		public override void OnAvailable(Network? network)
		{
			connectivityManager.BindProcessToNetwork(network);

			IsCalled = true;
		}
	}
}
