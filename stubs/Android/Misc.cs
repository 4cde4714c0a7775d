// Stands in for Android.Animation, Android.Net(.Wifi), Android.Locations, Android.Media, Android.Provider and Android.Webkit.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Animation
{
    public interface ITimeInterpolator : Java.Lang.IJavaObject { float GetInterpolation(float input); }

    // Animations end at once, as with the animator duration scale set to off.
    public abstract class Animator : Java.Lang.Object
    {
        readonly List<IAnimatorListener> _listeners = new List<IAnimatorListener>();
        protected IReadOnlyList<IAnimatorListener> Listeners => _listeners;
        public void AddListener(IAnimatorListener listener) => _listeners.Add(listener);
        public void RemoveListener(IAnimatorListener listener) => _listeners.Remove(listener);
        public void RemoveAllListeners() => _listeners.Clear();
        public virtual bool IsRunning { get; protected set; }
        public virtual bool IsStarted => IsRunning;
        public virtual long Duration { get; protected set; } = 300;
        public virtual Animator SetDuration(long duration) { Duration = duration; return this; }
        /// <summary>
        /// The interpolator is ignored in this stub, unlike Android, which applies it to each
        /// frame's fraction.
        /// </summary>
        public void SetInterpolator(ITimeInterpolator value) { }
        public long StartDelay { get; set; }
        public virtual void Start()
        {
            IsRunning = true;
            foreach (var l in _listeners.ToList()) l.OnAnimationStart(this);
            AndroidHost.MainLoop.Post(() => { if (!IsRunning) return; Run(); IsRunning = false; foreach (var l in _listeners.ToList()) l.OnAnimationEnd(this); }, 0, this);
        }
        protected virtual void Run() { }
        public virtual void Cancel()
        {
            if (!IsRunning) return;
            IsRunning = false;
            foreach (var l in _listeners.ToList()) l.OnAnimationCancel(this);
            foreach (var l in _listeners.ToList()) l.OnAnimationEnd(this);
        }
        public virtual void End() { if (!IsRunning) return; Run(); IsRunning = false; foreach (var l in _listeners.ToList()) l.OnAnimationEnd(this); }

        public interface IAnimatorListener : Java.Lang.IJavaObject
        {
            void OnAnimationCancel(Animator animation);
            void OnAnimationEnd(Animator animation);
            void OnAnimationRepeat(Animator animation);
            void OnAnimationStart(Animator animation);
        }
    }

    public class AnimatorListenerAdapter : Java.Lang.Object, Animator.IAnimatorListener
    {
        public virtual void OnAnimationCancel(Animator animation) { }
        public virtual void OnAnimationEnd(Animator animation) { }
        public virtual void OnAnimationRepeat(Animator animation) { }
        public virtual void OnAnimationStart(Animator animation) { }
    }

    public class ValueAnimator : Animator
    {
        object[] _values;
        public event EventHandler<AnimatorUpdateEventArgs> Update;
        public static ValueAnimator OfInt(params int[] values) => new ValueAnimator { _values = values.Cast<object>().ToArray() };
        public static ValueAnimator OfFloat(params float[] values) => new ValueAnimator { _values = values.Cast<object>().ToArray() };
        public Java.Lang.Object AnimatedValue { get; private set; }
        public float AnimatedFraction { get; private set; }
        public new ValueAnimator SetDuration(long duration) { base.SetDuration(duration); return this; }
        public override void Start()
        {
            if (_values?.Length > 0) { AnimatedValue = Java.Lang.Object.FromValue(_values[0]); AnimatedFraction = 0; Update?.Invoke(this, new AnimatorUpdateEventArgs(this)); }
            base.Start();
        }
        /// <summary>
        /// Update only ever sees the first and last values here, while Android also sends the
        /// values in between on each frame. For OfInt(0, 50, 100), Update sees 0 at fraction 0 on
        /// Start, then 100 at fraction 1 when it ends, and never 50.
        /// </summary>
        protected override void Run()
        {
            if (_values?.Length > 0) { AnimatedValue = Java.Lang.Object.FromValue(_values[_values.Length - 1]); AnimatedFraction = 1; Update?.Invoke(this, new AnimatorUpdateEventArgs(this)); }
        }
        public class AnimatorUpdateEventArgs : EventArgs
        {
            public AnimatorUpdateEventArgs(ValueAnimator animation) => Animation = animation;
            public ValueAnimator Animation { get; }
        }
    }
}

namespace Android.Net
{
    public abstract class Uri : Java.Lang.Object
    {
        /// <summary>
        /// A null string becomes an empty URI here, while Android's Uri.parse throws
        /// NullPointerException.
        /// </summary>
        public static Uri Parse(string uriString) => new StringUri(uriString);
        public abstract string Scheme { get; }
        public abstract string Host { get; }
        public abstract string Path { get; }
        public string GetQueryParameter(string key)
        {
            var q = ToString(); var i = q.IndexOf('?');
            if (i < 0) return null;
            foreach (var part in q.Substring(i + 1).Split('&'))
            {
                var kv = part.Split(new[] { '=' }, 2);
                if (System.Uri.UnescapeDataString(kv[0]) == key) return kv.Length > 1 ? System.Uri.UnescapeDataString(kv[1]) : "";
            }
            return null;
        }
        sealed class StringUri : Uri
        {
            readonly string _s;
            public StringUri(string s) => _s = s ?? "";
            public override string Scheme { get { var i = _s.IndexOf(':'); return i > 0 ? _s.Substring(0, i) : null; } }
            public override string Host => System.Uri.TryCreate(_s, UriKind.Absolute, out var u) ? u.Host : null;
            public override string Path => System.Uri.TryCreate(_s, UriKind.Absolute, out var u) ? u.AbsolutePath : _s;
            public override string ToString() => _s;
            public override bool Equals(object obj) => obj is StringUri o && o._s == _s;
            public override int GetHashCode() => _s.GetHashCode();
        }
    }

    public enum NetCapability { Mms = 0, Internet = 12, NotRestricted = 13, Trusted = 14, NotVpn = 15, Validated = 16 }
    public enum TransportType { Cellular = 0, Wifi = 1, Bluetooth = 2, Ethernet = 3, Vpn = 4 }

    /// <summary>
    /// Network has no Equals override here, so two objects with the same NetId, such as two reads
    /// of ActiveNetwork, compare unequal. Android compares networks by netId.
    /// </summary>
    public class Network : Java.Lang.Object
    {
        internal Network(int id, TransportType transport, string ssid) { NetId = id; Transport = transport; Ssid = ssid; }
        public int NetId { get; }
        public TransportType Transport { get; }
        internal string Ssid { get; }
        public override string ToString() => NetId.ToString();
    }

    public class NetworkSpecifier : Java.Lang.Object { }

    public class NetworkRequest : Java.Lang.Object
    {
        internal NetworkRequest(HashSet<TransportType> transports, HashSet<NetCapability> caps, NetworkSpecifier spec) { Transports = transports; Capabilities = caps; Specifier = spec; }
        internal HashSet<TransportType> Transports { get; }
        internal HashSet<NetCapability> Capabilities { get; }
        internal NetworkSpecifier Specifier { get; }
        public class Builder : Java.Lang.Object
        {
            readonly HashSet<TransportType> _transports = new HashSet<TransportType>();
            readonly HashSet<NetCapability> _caps = new HashSet<NetCapability> { NetCapability.Internet, NetCapability.NotRestricted, NetCapability.Trusted, NetCapability.NotVpn };
            NetworkSpecifier _spec;
            public Builder() { }
            public Builder AddTransportType(TransportType transportType) { _transports.Add(transportType); return this; }
            public Builder AddCapability(NetCapability capability) { _caps.Add(capability); return this; }
            public Builder RemoveCapability(NetCapability capability) { _caps.Remove(capability); return this; }
            public Builder SetNetworkSpecifier(NetworkSpecifier networkSpecifier) { _spec = networkSpecifier; return this; }
            public NetworkRequest Build() => new NetworkRequest(_transports, _caps, _spec);
        }
    }

    // The phone's networks: one Wi-Fi network, always available; a requested network comes up at once.
    public class ConnectivityManager : Java.Lang.Object
    {
        readonly List<NetworkCallback> _callbacks = new List<NetworkCallback>();
        internal ConnectivityManager() { }
        public Network BoundNetwork { get; private set; }
        public Network ActiveNetwork => new Network(100, TransportType.Wifi, null);
        public bool BindProcessToNetwork(Network network) { BoundNetwork = network; return true; }
        /// <summary>
        /// The request is ignored, so each callback hears of the current Wi-Fi network. Android
        /// reports only the networks that match the request.
        /// </summary>
        public void RegisterNetworkCallback(NetworkRequest request, NetworkCallback networkCallback)
        {
            if (_callbacks.Contains(networkCallback)) throw new Java.Lang.IllegalArgumentException("NetworkCallback was already registered");
            _callbacks.Add(networkCallback);
            var wifi = AndroidHost.Wifi;
            AndroidHost.MainLoop.Post(() => { if (_callbacks.Contains(networkCallback)) networkCallback.OnAvailable(new Network(100 + wifi.CurrentNetworkId, TransportType.Wifi, wifi.CurrentSsid)); }, 0, this);
        }
        /// <summary>
        /// The timeout is ignored. OnUnavailable comes only when the SSID cannot be joined, and it
        /// comes at once, whereas Android calls it when the timeout ends.
        /// </summary>
        public void RequestNetwork(NetworkRequest request, NetworkCallback networkCallback, int timeoutMs)
        {
            if (_callbacks.Contains(networkCallback)) throw new Java.Lang.IllegalArgumentException("NetworkCallback was already registered");
            _callbacks.Add(networkCallback);
            var ssid = (request.Specifier as Android.Net.Wifi.WifiNetworkSpecifier)?.Ssid;
            AndroidHost.MainLoop.Post(() =>
            {
                if (!_callbacks.Contains(networkCallback)) return;
                if (ssid != null && !AndroidHost.Wifi.CanJoin(ssid)) { networkCallback.OnUnavailable(); return; }
                var id = ssid != null ? AndroidHost.Wifi.Join(ssid) : AndroidHost.Wifi.CurrentNetworkId;
                networkCallback.OnAvailable(new Network(100 + id, TransportType.Wifi, ssid));
            }, 0, this);
        }
        public void RequestNetwork(NetworkRequest request, NetworkCallback networkCallback) => RequestNetwork(request, networkCallback, 0);
        public void UnregisterNetworkCallback(NetworkCallback networkCallback)
        {
            if (!_callbacks.Remove(networkCallback)) throw new Java.Lang.IllegalArgumentException("NetworkCallback was not registered");
        }

        public class NetworkCallback : Java.Lang.Object
        {
            public NetworkCallback() { }
            public virtual void OnAvailable(Network network) { }
            public virtual void OnLost(Network network) { }
            public virtual void OnUnavailable() { }
        }
    }
}

namespace Android.Net.Wifi
{
    public enum WifiStatus { Current = 0, Disabled = 1, Enabled = 2 }
    public enum KeyManagementType { None = 0, WpaPsk = 1, WpaEap = 2, Ieee8021x = 3 }

    public class WifiConfiguration : Java.Lang.Object
    {
        public WifiConfiguration() { }
        public string Ssid { get; set; }
        public string PreSharedKey { get; set; }
        public int NetworkId { get; set; } = -1;
        public WifiStatus StatusField { get; set; }
        public Java.Util.BitSet AllowedKeyManagement { get; } = new Java.Util.BitSet();
    }

    public class WifiInfo : Java.Lang.Object
    {
        internal WifiInfo(string ssid, int networkId) { SSID = ssid; NetworkId = networkId; }
        public string SSID { get; }
        public int NetworkId { get; }
        public string BSSID => "02:00:00:00:00:00";
    }

    public class WifiNetworkSpecifier : Android.Net.NetworkSpecifier
    {
        internal string Ssid { get; private set; }
        internal string Passphrase { get; private set; }
        public class Builder : Java.Lang.Object
        {
            string _ssid, _pass;
            public Builder() { }
            public Builder SetSsid(string ssid) { _ssid = ssid; return this; }
            public Builder SetWpa2Passphrase(string passphrase) { _pass = passphrase; return this; }
            public WifiNetworkSpecifier Build() => new WifiNetworkSpecifier { Ssid = _ssid, Passphrase = _pass };
        }
    }

    public class WifiNetworkSuggestion : Java.Lang.Object { }

    // The phone's Wi-Fi radio: joining a network succeeds (there is no radio here); the host can list networks in range.
    public class WifiManager : Java.Lang.Object
    {
        readonly List<WifiConfiguration> _configured = new List<WifiConfiguration>();
        int _nextId = 1;
        internal WifiManager() { }
        public bool IsWifiEnabled { get; private set; } = true;
        /// <summary>
        /// Here this always returns true and switches the radio. From API 29, which SdkInt reports,
        /// Android returns false for ordinary apps and leaves Wi-Fi as it is.
        /// </summary>
        public bool SetWifiEnabled(bool enabled) { IsWifiEnabled = enabled; return true; }
        internal string CurrentSsid { get; private set; } = "\"home-network\"";
        internal int CurrentNetworkId { get; private set; }
        // SSIDs the phone can see; null means every network is in range.
        public static ISet<string> NetworksInRange { get; set; }
        internal bool CanJoin(string ssid) => IsWifiEnabled && (NetworksInRange == null || NetworksInRange.Contains(ssid.Trim('"')));
        internal int Join(string ssid)
        {
            var quoted = ssid.StartsWith("\"") ? ssid : "\"" + ssid + "\"";
            var c = _configured.FirstOrDefault(x => x.Ssid == quoted || x.Ssid == ssid);
            if (c == null) { c = new WifiConfiguration { Ssid = quoted, NetworkId = _nextId++ }; }
            CurrentSsid = quoted;
            CurrentNetworkId = c.NetworkId;
            AndroidHost.Log("wifi: joined " + quoted);
            return c.NetworkId;
        }
        public WifiInfo ConnectionInfo => new WifiInfo(IsWifiEnabled ? CurrentSsid : "<unknown ssid>", IsWifiEnabled ? CurrentNetworkId : -1);
        public IList<WifiConfiguration> ConfiguredNetworks => _configured.ToList();
        /// <summary>
        /// Android returns -1 for apps that target API 29 or later, and ConfiguredNetworks is empty
        /// for them. This stub adds the network and gives it the next id.
        /// </summary>
        public int AddNetwork(WifiConfiguration config)
        {
            if (!IsWifiEnabled) return -1;
            config.NetworkId = _nextId++;
            _configured.Add(config);
            return config.NetworkId;
        }
        public bool RemoveNetwork(int netId) => _configured.RemoveAll(c => c.NetworkId == netId) > 0;
        public bool DisableNetwork(int netId)
        {
            if (CurrentNetworkId == netId) { CurrentSsid = "\"home-network\""; CurrentNetworkId = 0; }
            return _configured.Any(c => c.NetworkId == netId);
        }
        public bool EnableNetwork(int netId, bool attemptConnect)
        {
            var c = _configured.FirstOrDefault(x => x.NetworkId == netId);
            if (c == null || !CanJoin(c.Ssid)) return false;
            if (attemptConnect) { CurrentSsid = c.Ssid; CurrentNetworkId = netId; AndroidHost.Log("wifi: joined " + c.Ssid); }
            return true;
        }
        public bool Disconnect() { CurrentSsid = "<unknown ssid>"; CurrentNetworkId = -1; return true; }
        public bool Reconnect() => true;
        /// <summary>
        /// Both report success (0) without storing anything, so suggestions never lead to a
        /// connection here.
        /// </summary>
        public int RemoveNetworkSuggestions(IList<WifiNetworkSuggestion> networkSuggestions) => 0;
        public int AddNetworkSuggestions(IList<WifiNetworkSuggestion> networkSuggestions) => 0;
    }
}

namespace Android.Locations
{
    // Location providers are switched on; there is no position source here.
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";
        internal LocationManager() { }
        public static bool ProvidersEnabled { get; set; } = true;
        /// <summary>
        /// The provider name is ignored here, while Android reports each provider on its own.
        /// </summary>
        public bool IsProviderEnabled(string provider) => ProvidersEnabled;
        public bool IsLocationEnabled => ProvidersEnabled;
    }
}

namespace Android.Media
{
    public class MediaPlayer : Java.Lang.Object
    {
        public MediaPlayer() { }
        public bool Looping { get; set; }
        public bool IsPlaying { get; private set; }
        public void SetVolume(float left, float right) { }
        public void Start() => IsPlaying = true;
        public void Pause() => IsPlaying = false;
        public void Stop() => IsPlaying = false;
        /// <summary>
        /// IsPlaying still answers after Release here, while Android throws IllegalStateException
        /// for a released player. No sound plays at any time in this stub.
        /// </summary>
        public void Release() => IsPlaying = false;
        public interface IOnPreparedListener : Java.Lang.IJavaObject { void OnPrepared(MediaPlayer mp); }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
        public const string ActionWifiSettings = "android.settings.WIFI_SETTINGS";
        public const string ActionSettings = "android.settings.SETTINGS";
    }
}

namespace Android.Webkit
{
    public class WebView : ViewGroup
    {
        public WebView(Context context) : base(context) { }
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public string Url { get; private set; }
        public void LoadUrl(string url) => Url = url;
    }
}
