// Stands in for Android.OS of the Mono.Android API (Bundle, Handler/Looper on the stand-in main loop, Build, Vibrator).
using System;
using System.Collections.Generic;
using Android.App;

namespace Android.OS
{
    public interface IParcelable : Java.Lang.IJavaObject { }

    public interface IBinder : Java.Lang.IJavaObject { }

    public class Bundle : Java.Lang.Object, IParcelable
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        public Bundle() { }
        public Bundle(Bundle other) { if (other != null) foreach (var kv in other._values) _values[kv.Key] = kv.Value; }
        public ICollection<string> KeySet() => _values.Keys;
        public bool ContainsKey(string key) => _values.ContainsKey(key);
        public bool IsEmpty => _values.Count == 0;
        public int Size() => _values.Count;
        public void Remove(string key) => _values.Remove(key);
        public void PutAll(Bundle other) { foreach (var kv in other._values) _values[kv.Key] = kv.Value; }
        public void PutString(string key, string value) => _values[key] = value;
        public void PutInt(string key, int value) => _values[key] = value;
        public void PutLong(string key, long value) => _values[key] = value;
        public void PutBoolean(string key, bool value) => _values[key] = value;
        public void PutDouble(string key, double value) => _values[key] = value;
        public void PutFloat(string key, float value) => _values[key] = value;
        public void PutBundle(string key, Bundle value) => _values[key] = value;
        public void PutParcelable(string key, IParcelable value) => _values[key] = value;
        /// <summary>
        /// A value of another type comes back as its ToString() here, while Android's getString
        /// returns null for a value that is not a string.
        /// </summary>
        public string GetString(string key) => _values.TryGetValue(key, out var v) ? v?.ToString() : null;
        public string GetString(string key, string defaultValue) => _values.TryGetValue(key, out var v) && v != null ? v.ToString() : defaultValue;
        public int GetInt(string key, int defaultValue = 0) => _values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public long GetLong(string key, long defaultValue = 0) => _values.TryGetValue(key, out var v) && v is long l ? l : defaultValue;
        public bool GetBoolean(string key, bool defaultValue = false) => _values.TryGetValue(key, out var v) && v is bool b ? b : defaultValue;
        public double GetDouble(string key, double defaultValue = 0) => _values.TryGetValue(key, out var v) && v is double d ? d : defaultValue;
        public float GetFloat(string key, float defaultValue = 0) => _values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public Bundle GetBundle(string key) => _values.TryGetValue(key, out var v) ? v as Bundle : null;
        public Java.Lang.Object Get(string key) => _values.TryGetValue(key, out var v) ? Java.Lang.Object.FromValue(v) : null;
        public override string ToString() => "Bundle[" + string.Join(", ", System.Linq.Enumerable.Select(_values, kv => kv.Key + "=" + kv.Value)) + "]";
    }

    public sealed class Looper : Java.Lang.Object
    {
        internal Looper() { }
        public static Looper MainLooper { get; } = new Looper();
        public static Looper MyLooper() => AndroidHost.IsMainThread ? MainLooper : null;
        public Java.Lang.Thread Thread => null;
    }

    public class Handler : Java.Lang.Object
    {
        readonly Looper _looper;
        public Handler() : this(Looper.MainLooper) { }
        public Handler(Looper looper) => _looper = looper ?? Looper.MainLooper;
        public Looper Looper => _looper;
        public bool Post(Action action) { AndroidHost.MainLoop.Post(action, 0, this); return true; }
        public bool Post(Java.Lang.IRunnable runnable) { AndroidHost.MainLoop.Post(runnable.Run, 0, this, runnable); return true; }
        public bool PostDelayed(Action action, long delayMillis) { AndroidHost.MainLoop.Post(action, delayMillis, this); return true; }
        public bool PostDelayed(Java.Lang.IRunnable runnable, long delayMillis) { AndroidHost.MainLoop.Post(runnable.Run, delayMillis, this, runnable); return true; }
        public void RemoveCallbacks(Java.Lang.IRunnable runnable) => AndroidHost.MainLoop.Remove(this, runnable);
        /// <summary>
        /// The token is ignored here, and all of this handler's posts are removed. Android removes
        /// only the posts with that token, unless the token is null.
        /// </summary>
        public void RemoveCallbacksAndMessages(Java.Lang.Object token) => AndroidHost.MainLoop.Remove(this, null);
    }

    public enum BuildVersionCodes
    {
        Base = 1, Lollipop = 21, LollipopMr1 = 22, M = 23, N = 24, NMr1 = 25, O = 26, OMr1 = 27, P = 28, Q = 29, R = 30, S = 31, SV2 = 32, Tiramisu = 33, UpsideDownCake = 34
    }

    public static class Build
    {
        public static string Manufacturer => "StandIn";
        public static string Model => "Android stand-in";
        public static string Brand => "standin";
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.UpsideDownCake;
            public static string Release => "14";
        }
    }

    public class LocaleList : Java.Lang.Object
    {
        readonly Java.Util.Locale[] _locales;
        public LocaleList(params Java.Util.Locale[] locales) => _locales = locales;
        public static LocaleList Default => new LocaleList(Java.Util.Locale.Default);
        public Java.Util.Locale Get(int index) => _locales[index];
        public int Size() => _locales.Length;
        public bool IsEmpty => _locales.Length == 0;
    }

    public class VibrationEffect : Java.Lang.Object
    {
        public const int DefaultAmplitude = -1;
        VibrationEffect(long[] timings) => Timings = timings;
        public long[] Timings { get; }
        public static VibrationEffect CreateOneShot(long milliseconds, int amplitude) => new VibrationEffect(new[] { milliseconds });
        /// <summary>
        /// Amplitudes and the repeat index are dropped, and Vibrator only logs the timings; nothing
        /// vibrates.
        /// </summary>
        public static VibrationEffect CreateWaveform(long[] timings, int repeat) => new VibrationEffect(timings);
        public static VibrationEffect CreateWaveform(long[] timings, int[] amplitudes, int repeat) => new VibrationEffect(timings);
    }

    public class Vibrator : Java.Lang.Object
    {
        public bool HasVibrator => true;
        public void Vibrate(long milliseconds) => AndroidHost.Log("vibrate " + milliseconds + " ms");
        public void Vibrate(long[] pattern, int repeat) => AndroidHost.Log("vibrate pattern");
        public void Vibrate(VibrationEffect effect) => AndroidHost.Log("vibrate " + string.Join("/", effect.Timings) + " ms");
        public void Cancel() { }
    }
}
