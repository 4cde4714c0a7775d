// Stands in for Android.Content and Android.Content.PM of the Mono.Android API (Context, Intent, preferences, clipboard, package info).
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Util;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0, Append = 32768 }

    public abstract class Context : Java.Lang.Object
    {
        public const string ClipboardService = "clipboard";
        public const string ConnectivityService = "connectivity";
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string LocationService = "location";
        public const string VibratorService = "vibrator";
        public const string WifiService = "wifi";
        public const string NotificationService = "notification";
        public const string WindowService = "window";
        protected Context() { }
        protected Context(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
        public virtual Resources Resources => AndroidHost.Resources;
        public virtual AssetManager Assets => Resources.Assets;
        public virtual Context ApplicationContext => AndroidHost.Application;
        public virtual string PackageName => AndroidHost.PackageName;
        public virtual PackageManager PackageManager => AndroidHost.PackageManager;
        public virtual Resources.Theme Theme => Resources.CurrentTheme;
        public virtual Java.Lang.Object GetSystemService(string name) => AndroidHost.GetSystemService(this, name);
        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);
        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs) => ObtainStyledAttributes(set, attrs, 0, 0);
        /// <summary>
        /// The style defaults defStyleAttr and defStyleRes are ignored in this stub, unlike
        /// Android, which falls back to them for attributes the set does not give.
        /// </summary>
        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) => new TypedArray(Resources, set, attrs);
        public virtual void StartActivity(Intent intent) => AndroidHost.StartActivity(this, intent, -1);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
        /// <summary>
        /// The mode is ignored in this stub and values live in a static in-memory map per name,
        /// unlike Android, which stores preferences in a file that outlasts the process.
        /// </summary>
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper() { }
        /// <summary>
        /// This stub only stores the base context, and other members still come from Context,
        /// unlike Android's ContextWrapper, which forwards its calls to the base context.
        /// </summary>
        public ContextWrapper(Context baseContext) => BaseContext = baseContext;
        protected ContextWrapper(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
        public Context BaseContext { get; }
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() { }
        /// <summary>
        /// The theme id is ignored in this stub, unlike Android, which applies that theme to the
        /// wrapper.
        /// </summary>
        public ContextThemeWrapper(Context baseContext, int themeResId) : base(baseContext) { }
        protected ContextThemeWrapper(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public interface IDialogInterface : Java.Lang.IJavaObject
    {
        void Cancel();
        void Dismiss();
    }

    public interface IDialogInterfaceOnShowListener : Java.Lang.IJavaObject { void OnShow(IDialogInterface dialog); }
    public interface IDialogInterfaceOnDismissListener : Java.Lang.IJavaObject { void OnDismiss(IDialogInterface dialog); }
    public interface IDialogInterfaceOnClickListener : Java.Lang.IJavaObject { void OnClick(IDialogInterface dialog, int which); }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) => Which = which;
        public int Which { get; }
    }

    [Flags]
    public enum ActivityFlags
    {
        NoHistory = 0x40000000, SingleTop = 0x20000000, NewTask = 0x10000000, MultipleTask = 0x08000000, ClearTop = 0x04000000,
        ForwardResult = 0x02000000, PreviousIsTop = 0x01000000, ExcludeFromRecents = 0x00800000, BroughtToFront = 0x00400000,
        ResetTaskIfNeeded = 0x00200000, ClearWhenTaskReset = 0x00080000, NoUserAction = 0x00040000, ReorderToFront = 0x00020000,
        NoAnimation = 0x00010000, ClearTask = 0x00008000, TaskOnHome = 0x00004000
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }
        public ComponentName(Context context, string cls) : this(context.PackageName, cls) { }
        public ComponentName(Context context, Type cls) : this(context.PackageName, cls.FullName) => Type = cls;
        public string PackageName { get; }
        public string ClassName { get; }
        public Type Type { get; }
    }

    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionSend = "android.intent.action.SEND";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        readonly List<string> _categories = new List<string>();
        public Intent() { }
        public Intent(string action) => Action = action;
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) => Component = new ComponentName(packageContext, type);
        public Intent(Intent other)
        {
            Action = other.Action; Data = other.Data; Component = other.Component; Flags = other.Flags; Package = other.Package;
            if (other.Extras != null) Extras = new Bundle(other.Extras);
            _categories.AddRange(other._categories);
        }
        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public ComponentName Component { get; set; }
        public ActivityFlags Flags { get; set; }
        public string Package { get; set; }
        public Bundle Extras { get; private set; }
        public ICollection<string> Categories => _categories;
        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetComponent(ComponentName component) { Component = component; return this; }
        public Intent SetPackage(string packageName) { Package = packageName; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent AddCategory(string category) { _categories.Add(category); return this; }
        Bundle EnsureExtras() => Extras ??= new Bundle();
        public Intent PutExtras(Bundle extras) { EnsureExtras().PutAll(extras); return this; }
        public Intent PutExtra(string name, string value) { EnsureExtras().PutString(name, value); return this; }
        public Intent PutExtra(string name, int value) { EnsureExtras().PutInt(name, value); return this; }
        public Intent PutExtra(string name, long value) { EnsureExtras().PutLong(name, value); return this; }
        public Intent PutExtra(string name, bool value) { EnsureExtras().PutBoolean(name, value); return this; }
        public Intent PutExtra(string name, double value) { EnsureExtras().PutDouble(name, value); return this; }
        public Intent PutExtra(string name, Bundle value) { EnsureExtras().PutBundle(name, value); return this; }
        public string GetStringExtra(string name) => Extras?.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => Extras?.GetInt(name, defaultValue) ?? defaultValue;
        public long GetLongExtra(string name, long defaultValue) => Extras?.GetLong(name, defaultValue) ?? defaultValue;
        public bool GetBooleanExtra(string name, bool defaultValue) => Extras?.GetBoolean(name, defaultValue) ?? defaultValue;
        public double GetDoubleExtra(string name, double defaultValue) => Extras?.GetDouble(name, defaultValue) ?? defaultValue;
        public Bundle GetBundleExtra(string name) => Extras?.GetBundle(name);
        public bool HasExtra(string name) => Extras?.ContainsKey(name) ?? false;
        public override string ToString() => "Intent { " + (Action != null ? "act=" + Action + " " : "") + (Data != null ? "dat=" + Data + " " : "") + (Component != null ? "cmp=" + Component.ClassName + " " : "") + (Package != null ? "pkg=" + Package + " " : "") + "}";
    }

    public class IntentFilter : Java.Lang.Object
    {
        public IntentFilter() { }
        public IntentFilter(string action) => Actions.Add(action);
        public List<string> Actions { get; } = new List<string>();
        public void AddAction(string action) => Actions.Add(action);
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public interface ISharedPreferences : Java.Lang.IJavaObject
    {
        ISharedPreferencesEditor Edit();
        int GetInt(string key, int defValue);
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        bool Contains(string key);
    }

    public interface ISharedPreferencesEditor : Java.Lang.IJavaObject
    {
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor Remove(string key);
        void Apply();
        bool Commit();
    }

    class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> _all = new Dictionary<string, SharedPreferences>();
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        internal static SharedPreferences Get(string name) { lock (_all) { if (!_all.TryGetValue(name ?? "", out var p)) _all[name ?? ""] = p = new SharedPreferences(); return p; } }
        internal static void ClearAll() { lock (_all) _all.Clear(); }
        public ISharedPreferencesEditor Edit() => new Editor(this);
        /// <summary>
        /// Here and in the two getters below, a stored value of another type gives the default in
        /// this stub, unlike Android, which throws ClassCastException.
        /// </summary>
        public int GetInt(string key, int defValue) { lock (_values) return _values.TryGetValue(key, out var v) && v is int i ? i : defValue; }
        public string GetString(string key, string defValue) { lock (_values) return _values.TryGetValue(key, out var v) && v is string s ? s : defValue; }
        public bool GetBoolean(string key, bool defValue) { lock (_values) return _values.TryGetValue(key, out var v) && v is bool b ? b : defValue; }
        public bool Contains(string key) { lock (_values) return _values.ContainsKey(key); }

        class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences _owner;
            readonly Dictionary<string, object> _changes = new Dictionary<string, object>();
            readonly HashSet<string> _removed = new HashSet<string>();
            public Editor(SharedPreferences owner) => _owner = owner;
            public ISharedPreferencesEditor PutInt(string key, int value) { _changes[key] = value; return this; }
            public ISharedPreferencesEditor PutString(string key, string value) { _changes[key] = value; return this; }
            public ISharedPreferencesEditor PutBoolean(string key, bool value) { _changes[key] = value; return this; }
            public ISharedPreferencesEditor Remove(string key) { _removed.Add(key); return this; }
            public void Apply() => Commit();
            /// <summary>
            /// This stub applies removals before puts, so a key that is both removed and put keeps
            /// the put value whatever the call order, unlike Android, where the later call on that
            /// key wins.
            /// </summary>
            public bool Commit()
            {
                lock (_owner._values)
                {
                    foreach (var k in _removed) _owner._values.Remove(k);
                    foreach (var kv in _changes) _owner._values[kv.Key] = kv.Value;
                }
                // Always true here, unlike Android, which returns false when the write to storage
                // fails.
                return true;
            }
        }
    }

    public class ClipData : Java.Lang.Object
    {
        ClipData(string label, string text) { Label = label; Text = text; }
        public string Label { get; }
        public string Text { get; }
        public static ClipData NewPlainText(string label, string text) => new ClipData(label, text);
    }

    public class ClipboardManager : Java.Lang.Object
    {
        public ClipData PrimaryClip { get; set; }
        public bool HasPrimaryClip => PrimaryClip != null;
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Mcc = 1, Mnc = 2, Locale = 4, Touchscreen = 8, Keyboard = 16, KeyboardHidden = 32, Navigation = 64, Orientation = 128,
        ScreenLayout = 256, UiMode = 512, ScreenSize = 1024, SmallestScreenSize = 2048, Density = 4096, LayoutDirection = 8192
    }

    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5, FullSensor = 10, Locked = 14 }

    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum PackageInfoFlags { Activities = 1, Receivers = 2, Services = 4, Providers = 8, MetaData = 128 }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public long LongVersionCode { get; set; }
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }
        internal string OwnPackage { get; set; }
        internal string VersionName { get; set; }
        internal long VersionCode { get; set; }
        /// <summary>
        /// Only the app's own package is known in this stub; any other name throws
        /// NameNotFoundException, while Android answers for every installed package.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) =>
            packageName == OwnPackage ? new PackageInfo { PackageName = packageName, VersionName = VersionName, LongVersionCode = VersionCode } : throw new NameNotFoundException(packageName);
        public PackageInfo GetPackageInfo(string packageName, int flags) => GetPackageInfo(packageName, (PackageInfoFlags)flags);
        public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags) =>
            packageName == OwnPackage ? new ApplicationInfo { PackageName = packageName } : throw new NameNotFoundException(packageName);
        public ApplicationInfo GetApplicationInfo(string packageName, int flags) => GetApplicationInfo(packageName, (PackageInfoFlags)flags);
        /// <summary>Only this app is installed on the stand-in, so other packages have no launcher.</summary>
        public Intent GetLaunchIntentForPackage(string packageName) =>
            packageName == OwnPackage ? new Intent(Intent.ActionMain).AddCategory(Intent.CategoryLauncher).SetPackage(packageName) : null;
    }
}
