// Stands in for the Android system side of the phone: starts the app, runs its main loop, its activity stack and windows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    // A window on top of the activities: a dialog, a bottom sheet, a popup list or a context menu.
    public sealed class HostWindow
    {
        public HostWindow(string kind, View root, object owner, Action close) { Kind = kind; Root = root; Owner = owner; Close = close; }
        public string Kind { get; }
        public View Root { get; }
        public object Owner { get; }
        public Action Close { get; }
        public StandInMenu Menu { get; internal set; }
        public override string ToString() => Kind + ": " + (Owner?.GetType().Name ?? "");
    }

    // The main thread's message queue; it is also the main thread's SynchronizationContext.
    public sealed class MainLoop
    {
        sealed class Item { public long Seq; public long Due; public Action Action; public object Owner; public object Token; }
        readonly object _lock = new object();
        readonly List<Item> _items = new List<Item>();
        readonly AutoResetEvent _signal = new AutoResetEvent(false);
        readonly System.Diagnostics.Stopwatch _clock = System.Diagnostics.Stopwatch.StartNew();
        long _seq;
        int _operations;
        internal long Now => _clock.ElapsedMilliseconds;
        bool _closed;
        // Closed when its app stops: like a dead process's queue, it takes nothing more.
        public bool IsClosed { get { lock (_lock) return _closed; } }
        public void Post(Action action, long delayMillis = 0, object owner = null, object token = null)
        {
            lock (_lock)
            {
                if (_closed) return;
                var item = new Item { Seq = _seq++, Due = Now + Math.Max(0, delayMillis), Action = action, Owner = owner, Token = token };
                var i = _items.FindLastIndex(x => x.Due <= item.Due);
                _items.Insert(i + 1, item);
            }
            _signal.Set();
        }
        public void Remove(object owner, object token)
        {
            lock (_lock) _items.RemoveAll(x => x.Owner == owner && (token == null || x.Token == token));
        }
        public int PendingCount { get { lock (_lock) return _items.Count; } }
        public int OutstandingOperations => Volatile.Read(ref _operations);
        internal void OperationStarted() => Interlocked.Increment(ref _operations);
        internal void OperationCompleted() { Interlocked.Decrement(ref _operations); _signal.Set(); }
        internal void Close() { lock (_lock) { _items.Clear(); _closed = true; } Interlocked.Exchange(ref _operations, 0); }
        internal bool RunOneDue()
        {
            Item item = null;
            lock (_lock)
            {
                if (_items.Count > 0 && _items[0].Due <= Now) { item = _items[0]; _items.RemoveAt(0); }
            }
            if (item == null) return false;
            item.Action();
            return true;
        }
        internal long? NextDue { get { lock (_lock) return _items.Count > 0 ? _items[0].Due : (long?)null; } }
        internal void Wait(int millis) => _signal.WaitOne(Math.Max(0, millis));
    }

    sealed class MainSynchronizationContext : SynchronizationContext
    {
        readonly MainLoop _loop;
        public MainSynchronizationContext(MainLoop loop) => _loop = loop;
        public override void Post(SendOrPostCallback d, object state) => _loop.Post(() => d(state));
        public override void Send(SendOrPostCallback d, object state)
        {
            if (AndroidHost.IsMainThread) { d(state); return; }
            if (_loop.IsClosed) return;
            using var done = new ManualResetEventSlim();
            Exception error = null;
            _loop.Post(() => { try { d(state); } catch (Exception e) { error = e; } finally { done.Set(); } });
            done.Wait();
            if (error != null) throw error;
        }
        public override void OperationStarted() => _loop.OperationStarted();
        public override void OperationCompleted() => _loop.OperationCompleted();
        public override SynchronizationContext CreateCopy() => this;
    }

    public static class AndroidHost
    {
        static readonly List<Activity> _activities = new List<Activity>();
        static readonly List<HostWindow> _windows = new List<HostWindow>();
        static readonly List<Intent> _externalIntents = new List<Intent>();
        static readonly List<string> _toasts = new List<string>();
        static readonly List<(int Id, string Tag, Notification Notification)> _notifications = new List<(int, string, Notification)>();
        static readonly Dictionary<string, Java.Lang.Object> _services = new Dictionary<string, Java.Lang.Object>();
        static int _mainThreadId = -1;
        static Resources _resources, _systemResources;

        static MainLoop _mainLoop = new MainLoop();
        // The app's own loop for the work that the app started (it flows with that work), so the
        // work of an app that has stopped posts into its closed loop, never into the next app's.
        static readonly AsyncLocal<MainLoop> _flowLoop = new AsyncLocal<MainLoop>();
        public static MainLoop MainLoop { get => _flowLoop.Value ?? _mainLoop; private set { _mainLoop = value; _flowLoop.Value = value; } }
        public static Application Application { get; private set; }
        // The last application started: like the process on a phone, it outlives Stop for work still under way (socket handlers).
        internal static Application LastApplication { get; private set; }
        public static string AppDirectory { get; private set; }
        public static string PackageName { get; private set; } = "app.standin";
        public static Resources Resources => _resources ??= new Resources(new ResourceTable(null, null, false), new AssetManager(null), false);
        public static Resources SystemResources => _systemResources ??= new Resources(ResourceTable.Framework, new AssetManager(null), true);
        internal static PackageManager PackageManager { get; } = new PackageManager();
        public static bool IsMainThread => _mainThreadId == -1 || Thread.CurrentThread.ManagedThreadId == _mainThreadId;
        public static IReadOnlyList<Activity> Activities => _activities.ToList();
        public static Activity CurrentActivity => _activities.LastOrDefault(a => !a.IsFinishing && a.State != ActivityState.Destroyed);
        public static IReadOnlyList<HostWindow> Windows => _windows.ToList();
        public static HostWindow TopWindow => _windows.LastOrDefault();
        // What the user sees on top: the top window's view, else the current activity's decor view.
        public static View CurrentRoot => TopWindow?.Root ?? CurrentActivity?.Window.DecorView;
        public static IReadOnlyList<Intent> ExternalIntents => _externalIntents.ToList();
        public static IReadOnlyList<string> Toasts => _toasts.ToList();
        public static IReadOnlyList<(int Id, string Tag, Notification Notification)> Notifications => _notifications.ToList();
        // Runtime permissions the "user" grants; every permission is granted unless a test says otherwise.
        public static Func<string, bool> PermissionPolicy { get; set; } = p => true;
        // Called with an exception thrown on the main loop; return true to go on, false (or no handler) to rethrow.
        public static Func<Exception, bool> UncaughtException { get; set; }
        public static event Action<string> LogWritten;
        public static void Log(string message) => LogWritten?.Invoke(message);
        internal static bool IsPermissionGranted(string permission) => PermissionPolicy?.Invoke(permission) ?? true;
        internal static int WrapContentHeight => (int)(48 * Resources.DisplayMetrics.Density);
        internal static Context CurrentContext => (Context)CurrentActivity ?? Application;

        // Starts the app as the phone does: the application object, its OnCreate, then the launcher activity.
        public static Application Start(Type applicationType, string appDirectory)
        {
            Stop();
            MainLoop = new MainLoop();
            _mainThreadId = Thread.CurrentThread.ManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(new MainSynchronizationContext(MainLoop));
            Xamarin.Essentials.StoreWrites.Allowed = () => _flowLoop.Value?.IsClosed != true;
            AppDirectory = appDirectory;
            // The app's own files folder, which Environment answers for Personal (MyDocuments) as on a phone:
            // files/ in the stand-in's data folder, beside the preferences.
            var files = System.IO.Path.Combine(Xamarin.Essentials.StoreWrites.Folder, "files");
            System.IO.Directory.CreateDirectory(files);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", files);
            var manifest = Manifest.Load(appDirectory);
            PackageName = manifest.Package ?? applicationType.Namespace?.ToLowerInvariant() ?? "app.standin";
            PackageManager.OwnPackage = PackageName;
            PackageManager.VersionName = manifest.VersionName ?? applicationType.Assembly.GetName().Version?.ToString(3);
            PackageManager.VersionCode = manifest.VersionCode;
            var resourceClass = ResourceTable.FindResourceClass(applicationType.Assembly);
            ResourceTable.UpdateLibraryIds(resourceClass);
            var table = new ResourceTable(resourceClass, System.IO.Path.Combine(appDirectory, "Resources"), false);
            _resources = new Resources(table, new AssetManager(System.IO.Path.Combine(appDirectory, "Assets")), false);
            _starting = true;
            try { Application = (Application)Activator.CreateInstance(applicationType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer }, null); }
            catch (TargetInvocationException e) when (e.InnerException != null) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            finally { _starting = false; }
            Application.OnCreate();
            Firebase.Messaging.FirebaseMessagingService.AppStarted(applicationType.Assembly);
            var launcher = manifest.LauncherActivity(applicationType.Assembly) ?? throw new InvalidOperationException("No MAIN/LAUNCHER activity in AndroidManifest.xml or [Activity(MainLauncher = true)]");
            var intent = new Intent(Application, launcher).SetAction(Intent.ActionMain).AddCategory(Intent.CategoryLauncher).AddFlags(ActivityFlags.NewTask);
            StartActivity(Application, intent, -1);
            return Application;
        }

        // The same, with the application class named by AndroidManifest.xml (<application android:name>) in the app's assembly.
        public static Application Start(Assembly appAssembly, string appDirectory)
        {
            var name = Manifest.Load(appDirectory).ApplicationName ?? throw new InvalidOperationException("AndroidManifest.xml names no application class");
            return Start(appAssembly.GetType(name, true), appDirectory);
        }

        // The app goes away as on a phone (tests start the next one afresh): its UI is hidden (the app
        // hears OnTrimMemory(UiHidden) and stops its sockets and monitoring), every activity and window
        // is taken down, and its process ends: its main loop is closed, so its pending work and
        // whatever its remaining work posts there never run.
        public static void Stop()
        {
            if (IsMainThread)
            {
                foreach (var w in _windows.ToList()) { try { w.Close(); } catch { } }
                var shown = _activities.Any(a => a.State == ActivityState.Resumed || a.State == ActivityState.Paused || a.State == ActivityState.Started);
                foreach (var a in _activities.AsEnumerable().Reverse().ToList())
                {
                    try
                    {
                        if (a.State == ActivityState.Resumed) a.PerformPause();
                        if (a.State == ActivityState.Paused || a.State == ActivityState.Started) a.PerformStop();
                    }
                    catch { }
                }
                if (shown) { try { Application?.OnTrimMemory(Android.Content.TrimMemory.UiHidden); } catch { } }
                foreach (var a in _activities.AsEnumerable().Reverse().ToList())
                {
                    try { if (a.State != ActivityState.Destroyed) a.PerformDestroy(); }
                    catch { }
                }
            }
            _activities.Clear(); _windows.Clear(); _externalIntents.Clear(); _toasts.Clear(); _notifications.Clear(); _services.Clear();
            _mainLoop.Close();
            // The thread that was the main thread is one no more: work it runs later (a pooled thread's)
            // must not hand its continuations to the closed loop.
            if (SynchronizationContext.Current is MainSynchronizationContext) SynchronizationContext.SetSynchronizationContext(null);
            SharedPreferences.ClearAll();
            LastApplication = Application ?? LastApplication;
            Application = null;
            _resources = null;
        }

        // Runs the main loop until nothing is left to do now: no message due, no async void method still running,
        // and no delayed message due before the timeout. Returns false when the timeout came first.
        public static bool RunUntilIdle(TimeSpan timeout) => Pump(null, timeout);

        // Runs the main loop until the condition holds (checked between messages). Returns false on timeout.
        public static bool RunUntil(Func<bool> condition, TimeSpan timeout) => Pump(condition, timeout);

        // Runs the main loop for that long (real time), whatever is pending.
        public static void RunFor(TimeSpan duration) => Pump(() => false, duration);

        static bool Pump(Func<bool> condition, TimeSpan timeout)
        {
            if (!IsMainThread) throw new InvalidOperationException("The main loop runs on the thread that called Start.");
            var deadline = MainLoop.Now + (long)timeout.TotalMilliseconds;
            long quietSince = -1;
            while (true)
            {
                if (condition != null && condition()) return true;
                bool ran;
                try { ran = MainLoop.RunOneDue(); }
                catch (Exception e) when (UncaughtException?.Invoke(e) == true) { ran = true; }
                if (ran) { quietSince = -1; continue; }
                var now = MainLoop.Now;
                if (now >= deadline) return false;
                var next = MainLoop.NextDue;
                if (condition == null && MainLoop.OutstandingOperations == 0 && (next == null || next > deadline))
                {
                    if (quietSince < 0) quietSince = now;
                    else if (now - quietSince >= 30) return true;
                }
                else quietSince = -1;
                var wait = (int)Math.Min(deadline - now, next.HasValue ? Math.Max(0, next.Value - now) : 10);
                MainLoop.Wait(Math.Min(wait, 10));
            }
        }

        // The back key: the top window first, else the current activity.
        public static bool Back()
        {
            var top = TopWindow;
            if (top != null)
            {
                if (top.Owner is Dialog d) d.OnBackPressed(); else top.Close();
                return true;
            }
            var activity = CurrentActivity;
            if (activity == null) return false;
            activity.OnBackPressed();
            return true;
        }

        // A tap as the user makes it: only on a shown, enabled view; one that takes no touch leaves it to its parent.
        public static bool Tap(View view)
        {
            if (view == null || !view.IsShown || !view.Enabled) return false;
            var down = MotionEvent.Obtain(0, 0, MotionEventActions.Down, 1, 1, 0);
            var up = MotionEvent.Obtain(0, 0, MotionEventActions.Up, 1, 1, 0);
            var handled = view.DispatchTouchEvent(down);
            if (!handled) return view.PerformClick() || (view.Parent is View parent && Tap(parent));
            return view.DispatchTouchEvent(up);
        }

        public static bool LongPress(View view) => view != null && view.IsShown && view.Enabled && view.PerformLongClick();

        // Typing: focus the field, then replace its text.
        public static void Type(TextView view, string text)
        {
            view.RequestFocus();
            // The text changes in one step, where typing on a phone keyboard reaches the field as
            // a series of edits that text watchers see one by one.
            view.Text = text;
        }

        public static void Slide(SeekBar seekBar, int progress) => seekBar.Drag(progress);

        // A touch at a point of the view (fractions of its width and height): the view takes it, else the views around it, each in its own coordinates.
        public static bool TapAt(View view, float fx, float fy)
        {
            if (view == null || !view.IsShown || !view.Enabled) return false;
            var at = new int[2];
            view.GetLocationOnScreen(at);
            float x = at[0] + fx * view.Width, y = at[1] + fy * view.Height;
            for (var v = view; v != null; v = v.Parent as View)
            {
                v.GetLocationOnScreen(at);
                MotionEvent Touch(MotionEventActions action) { var e = MotionEvent.Obtain(0, 0, action, x - at[0], y - at[1], 0); e.RawX = x; e.RawY = y; return e; }
                if (v.DispatchTouchEvent(Touch(MotionEventActions.Down))) return v.DispatchTouchEvent(Touch(MotionEventActions.Up));
            }
            return false;
        }

        // The user turns the shown time picker to that time; false when none is shown.
        public static bool SetTime(int hour, int minute)
        {
            var picker = CurrentRoot?.AllViews().OfType<TimePicker>().FirstOrDefault(v => v.IsShown);
            if (picker == null) return false;
            picker.Hour = hour;
            picker.Minute = minute;
            return true;
        }

        // A tap on an item of the current options menu (toolbar).
        public static bool SelectOptionsItem(int itemId)
        {
            var activity = CurrentActivity;
            if (activity == null) return false;
            if (activity.OptionsMenu == null || activity.OptionsMenuInvalid) activity.BuildOptionsMenu();
            var item = activity.OptionsMenu?.FindItem(itemId);
            if (item == null) return false;
            return activity.PerformOptionsItemSelected(item);
        }

        public static IMenu OptionsMenu { get { var a = CurrentActivity; if (a == null) return null; if (a.OptionsMenu == null || a.OptionsMenuInvalid) a.BuildOptionsMenu(); return a.OptionsMenu; } }

        // A tap on an item of the open context menu.
        public static bool SelectContextMenuItem(int itemId)
        {
            var w = _windows.LastOrDefault(x => x.Menu != null);
            var item = w?.Menu.FindItem(itemId) as StandInMenuItem;
            if (item == null) return false;
            w.Close();
            return item.Invoke() || (CurrentActivity?.OnContextItemSelected(item) ?? false);
        }

        public static void TrimMemory(TrimMemory level) => Application?.OnTrimMemory(level);

        // The id of that name: the app's resource id (e.g. "btnLogin"), Android's, or a runtime id written 0xHEX; 0 when none.
        public static int IdOf(string idName)
        {
            if (idName.StartsWith("0x") && int.TryParse(idName.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out var runtimeId)) return runtimeId;
            var id = Resources.GetIdentifier(idName, "id", PackageName);
            return id != 0 ? id : SystemResources.GetIdentifier(idName, "id", "android");
        }

        // On what the user sees now: the view with that id (IdOf), the shown view whose text is TEXT ("=TEXT") or that draws the drawable NAME ("@NAME"); or null.
        public static View FindView(string idName) => FindView<View>(idName);
        public static T FindView<T>(string idName) where T : View
        {
            if (idName.StartsWith("=")) return FindText(idName.Substring(1)) as T;
            if (idName.StartsWith("@")) return CurrentRoot?.AllViews().OfType<T>().FirstOrDefault(v => v.IsShown && v is ImageView i && i.Drawable?.ResourceName == idName.Substring(1));
            var id = IdOf(idName);
            return id == 0 ? null : CurrentRoot?.AllViews().OfType<T>().FirstOrDefault(v => v.Id == id && v.IsShown) ?? CurrentRoot?.AllViews().OfType<T>().FirstOrDefault(v => v.Id == id);
        }

        // The first shown text view (button, field...) whose text is exactly that.
        public static TextView FindText(string text) => CurrentRoot?.AllViews().OfType<TextView>().FirstOrDefault(v => v.IsShown && v.Text == text);

        // What the user sees, as indented text: one line per shown view with its id, text and state.
        public static string Dump(View root = null)
        {
            root ??= CurrentRoot;
            var sb = new System.Text.StringBuilder();
            void Walk(View v, int depth)
            {
                if (v.Visibility != ViewStates.Visible) return;
                sb.Append(new string(' ', depth * 2)).Append(v.GetType().Name);
                if (v.Id != View.NoId) sb.Append(" #").Append(v.Resources.NameOf(v.Id));
                if (v is TextView t)
                {
                    if (!string.IsNullOrEmpty(t.Text)) sb.Append(" \"").Append(t.Text.Replace("\n", "\\n")).Append('"');
                    else if (!string.IsNullOrEmpty(t.Hint)) sb.Append(" hint=\"").Append(t.Hint).Append('"');
                }
                if (v is CompoundButton c) sb.Append(c.Checked ? " [x]" : " [ ]");
                if (v is ProgressBar p && !(v is SeekBar) && p.Indeterminate) sb.Append(" (busy)");
                if (v is ProgressBar pb && !pb.Indeterminate) sb.Append(" ").Append(pb.Progress).Append('/').Append(pb.Max);
                if (v is ImageView iv && iv.Drawable?.ResourceName != null) sb.Append(" @").Append(iv.Drawable.ResourceName);
                if (!v.Enabled) sb.Append(" (disabled)");
                if (v.HasOnClickListeners) sb.Append(" (tap)");
                sb.AppendLine();
                if (v is ViewGroup g) foreach (var child in g.Children) Walk(child, depth + 1);
            }
            if (root != null) Walk(root, 0);
            return sb.ToString();
        }

        // The user leaves the app with the home key: the current activity pauses and stops.
        public static void MoveTaskToBack()
        {
            var top = CurrentActivity;
            if (top == null) return;
            if (top.State == ActivityState.Resumed) top.PerformPause();
            if (top.State == ActivityState.Paused) top.PerformStop();
            Application?.OnTrimMemory(Android.Content.TrimMemory.UiHidden);
        }

        // The user comes back to the app.
        public static void BringToFront()
        {
            var top = CurrentActivity;
            if (top == null) return;
            if (top.State == ActivityState.Stopped) top.PerformRestart();
            if (top.State == ActivityState.Started || top.State == ActivityState.Paused) top.PerformResume();
        }

        internal static void ApplicationConstructed(Application app) { if (_starting) Application = app; }
        static bool _starting;

        internal static void ShowToast(string text) { _toasts.Add(text); Log("toast: " + text); }
        internal static void PostNotification(int id, string tag, Notification n) { _notifications.RemoveAll(x => x.Id == id && x.Tag == tag); _notifications.Add((id, tag, n)); Log("notification: " + n.Title + " " + n.Text); }
        internal static void CancelNotification(int? id, string tag) => _notifications.RemoveAll(x => id == null || (x.Id == id && x.Tag == tag));
        internal static void OpenWindow(HostWindow window) => _windows.Add(window);
        internal static void CloseWindow(object owner) => _windows.RemoveAll(w => w.Owner == owner);
        internal static void ShowContextMenu(StandInMenu menu)
        {
            HostWindow w = null;
            w = new HostWindow("context-menu", null, menu, () => _windows.Remove(w)) { Menu = menu };
            _windows.Add(w);
        }

        internal static Android.Net.Wifi.WifiManager Wifi => (Android.Net.Wifi.WifiManager)GetSystemService(null, Context.WifiService);

        internal static Java.Lang.Object GetSystemService(Context context, string name)
        {
            if (name == Context.LayoutInflaterService) return LayoutInflater.From(context);
            lock (_services)
            {
                if (_services.TryGetValue(name, out var s)) return s;
                // Only the services listed here give an object, made once and then shared by every
                // context; any other name, such as the alarm or audio service, gives null, where
                // Android returns that service's manager.
                s = name switch
                {
                    Context.ClipboardService => new ClipboardManager(),
                    Context.ConnectivityService => new Android.Net.ConnectivityManager(),
                    Context.InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
                    Context.LocationService => new Android.Locations.LocationManager(),
                    Context.VibratorService => new Vibrator(),
                    Context.WifiService => new Android.Net.Wifi.WifiManager(),
                    Context.NotificationService => new NotificationManager(),
                    _ => null
                };
                if (s != null) _services[name] = s;
                return s;
            }
        }

        // ---- activities ----

        internal static void StartActivity(Context from, Intent intent, int requestCode)
        {
            var type = intent.Component?.Type ?? ResolveActivityType(intent);
            if (type == null)
            {
                // An intent whose activity type is not found here is recorded in ExternalIntents
                // and starts nothing, unless it names another package, which throws; on a phone
                // the system hands it to another app, and startActivity throws
                // ActivityNotFoundException only when no app takes it.
                if (intent.Package != null && intent.Package != PackageName) throw new ActivityNotFoundException("No Activity found to handle " + intent);
                _externalIntents.Add(intent);
                Log("external intent: " + intent);
                return;
            }
            var caller = from as Activity;
            MainLoop.Post(() => Launch(type, new Intent(intent), caller, requestCode));
        }

        static Type ResolveActivityType(Intent intent)
        {
            var name = intent.Component?.ClassName;
            if (name == null || Application == null) return null;
            return Application.GetType().Assembly.GetType(name) ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
        }

        static void Launch(Type type, Intent intent, Activity caller, int requestCode)
        {
            var flags = intent.Flags;
            var top = CurrentActivity;
            if ((flags & ActivityFlags.SingleTop) != 0 && top != null && top.GetType() == type)
            {
                top.PerformNewIntent(intent);
                return;
            }
            if ((flags & ActivityFlags.ClearTop) != 0 && (flags & ActivityFlags.ClearTask) == 0)
            {
                var existing = _activities.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
                if (existing != null)
                {
                    foreach (var above in _activities.Skip(_activities.IndexOf(existing) + 1).ToList()) Destroy(above);
                    if ((flags & ActivityFlags.SingleTop) != 0)
                    {
                        existing.PerformNewIntent(intent);
                        if (existing.State == ActivityState.Stopped) existing.PerformRestart();
                        if (existing.State != ActivityState.Resumed) existing.PerformResume();
                        return;
                    }
                    Destroy(existing);
                    top = CurrentActivity;
                }
            }
            if (top != null && top.State == ActivityState.Resumed) top.PerformPause();
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            activity.RequestCode = requestCode;
            activity.ResultTo = requestCode >= 0 ? caller : null;
            _activities.Add(activity);
            // Creation always gets null as its saved state here, because this host never recreates
            // an activity; Android passes the saved bundle when it recreates one after a
            // configuration change or after the process was killed.
            activity.PerformCreate(null);
            if (!activity.IsFinishing)
            {
                activity.PerformStart();
                if (!activity.IsFinishing) activity.PerformResume();
            }
            if ((flags & ActivityFlags.ClearTask) != 0 && (flags & ActivityFlags.NewTask) != 0)
                foreach (var old in _activities.Where(a => a != activity).ToList()) Destroy(old);
            else if (top != null && top.State == ActivityState.Paused && top != CurrentActivity) top.PerformStop();
        }

        internal static void FinishActivity(Activity activity) => MainLoop.Post(() => Finish(activity));

        static void Finish(Activity activity)
        {
            if (!_activities.Contains(activity)) return;
            var wasTop = activity == _activities.Last();
            if (activity.State == ActivityState.Resumed) activity.PerformPause();
            var below = _activities.Where(a => a != activity && !a.IsFinishing && a.State != ActivityState.Destroyed).LastOrDefault();
            if (activity.ResultTo != null && activity.RequestCode >= 0 && activity.ResultTo.State != ActivityState.Destroyed)
                activity.ResultTo.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
            if (wasTop && below != null)
            {
                if (below.State == ActivityState.Stopped) below.PerformRestart();
                if (below.State == ActivityState.Started || below.State == ActivityState.Paused) below.PerformResume();
            }
            Destroy(activity);
            if (wasTop && below == null) Application?.OnTrimMemory(Android.Content.TrimMemory.UiHidden);
        }

        static void Destroy(Activity activity)
        {
            if (activity.State == ActivityState.Resumed) activity.PerformPause();
            if (activity.State == ActivityState.Paused || activity.State == ActivityState.Started) activity.PerformStop();
            if (activity.State != ActivityState.Destroyed) activity.PerformDestroy();
            _activities.Remove(activity);
            foreach (var w in _windows.Where(w => (w.Owner as Dialog)?.Context == activity).ToList()) w.Close();
        }

        // ---- inflation ----

        internal static View Inflate(Context context, int layoutId, ViewGroup root, bool attachToRoot)
        {
            var table = context.Resources.Table;
            var doc = table.LoadLayout(layoutId);
            return new Inflater(context, table).Inflate(doc.Root, root, attachToRoot);
        }

        internal static void InflateMenu(Context context, int menuId, IMenu menu)
        {
            var table = context.Resources.Table;
            var doc = table.LoadXml("menu", menuId);
            var ns = XmlAttributeSet.AndroidNs;
            var order = 0;
            foreach (var item in doc.Root.Descendants().Where(e => e.Name.LocalName == "item"))
            {
                var id = item.Attribute(XName.Get("id", ns))?.Value;
                var title = item.Attribute(XName.Get("title", ns))?.Value;
                var mi = menu.Add(0, id == null ? 0 : table.ReferenceId(id) ?? 0, order++, title == null ? null : table.ResolveString(title));
                var icon = item.Attribute(XName.Get("icon", ns))?.Value;
                if (icon != null && table.ReferenceId(icon) is int iconId) mi.SetIcon(iconId);
                var visible = item.Attribute(XName.Get("visible", ns))?.Value;
                if (visible != null) mi.SetVisible(visible == "true");
                var enabled = item.Attribute(XName.Get("enabled", ns))?.Value;
                if (enabled != null) mi.SetEnabled(enabled == "true");
                if (item.Attribute(XName.Get("checkable", ns))?.Value == "true") mi.SetCheckable(true);
                if (item.Attribute(XName.Get("checked", ns))?.Value == "true") mi.SetChecked(true);
            }
        }

        sealed class Inflater
        {
            readonly Context _context;
            readonly ResourceTable _table;
            public Inflater(Context context, ResourceTable table) { _context = context; _table = table; }

            public View Inflate(XElement element, ViewGroup root, bool attachToRoot)
            {
                if (element.Name.LocalName == "merge")
                {
                    if (root == null || !attachToRoot) throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                    InflateChildren(element, root);
                    return root;
                }
                var attrs = new XmlAttributeSet(element, _table);
                var view = CreateView(element, attrs);
                var lp = root != null ? root.GenerateLayoutParams(attrs) : null;
                if (view is ViewGroup g) InflateChildren(element, g);
                view.FinishInflate();
                if (root != null && attachToRoot) { root.AddView(view, lp); return root; }
                if (lp != null) view.LayoutParameters = lp;
                return view;
            }

            void InflateChildren(XElement element, ViewGroup parent)
            {
                foreach (var child in element.Elements())
                {
                    switch (child.Name.LocalName)
                    {
                        // These children are skipped, unlike Android's inflater, which gives the
                        // parent focus for <requestFocus> and sets a keyed tag on the parent for
                        // <tag>.
                        case "requestFocus":
                        case "tag":
                            continue;
                        case "include":
                            var layout = child.Attribute("layout")?.Value;
                            var id = _table.ReferenceId(layout) ?? throw new InflateException("<include> without a valid layout: " + layout);
                            var included = _table.LoadLayout(id).Root;
                            if (included.Name.LocalName == "merge") { InflateChildren(included, parent); continue; }
                            var includeAttrs = new XmlAttributeSet(child, _table);
                            var incAttrs = new XmlAttributeSet(included, _table);
                            var view = CreateView(included, incAttrs);
                            if (view is ViewGroup g) InflateChildren(included, g);
                            view.FinishInflate();
                            var lp = includeAttrs.GetAndroid("layout_width") != null && includeAttrs.GetAndroid("layout_height") != null ? parent.GenerateLayoutParams(includeAttrs) : parent.GenerateLayoutParams(incAttrs);
                            var includeId = includeAttrs.GetAndroid("id");
                            if (includeId != null) view.Id = _table.ReferenceId(includeId) ?? view.Id;
                            var vis = includeAttrs.GetAndroid("visibility");
                            if (vis != null) view.Visibility = ParseVisibility(vis);
                            parent.AddView(view, lp);
                            continue;
                        default:
                            Inflate(child, parent, true);
                            continue;
                    }
                }
            }

            View CreateView(XElement element, XmlAttributeSet attrs)
            {
                var name = element.Name.LocalName == "view" ? element.Attribute("class")?.Value : element.Name.LocalName;
                var type = ViewTypes.Resolve(name) ?? throw new InflateException("Binary XML file: Error inflating class " + name);
                View view;
                var ctor2 = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
                if (ctor2 != null) view = (View)Invoke(ctor2, _context, attrs);
                else
                {
                    // A view with only a (Context) constructor is accepted here; Android's
                    // inflater needs the (Context, AttributeSet) constructor and fails to inflate
                    // without it.
                    var ctor1 = type.GetConstructor(new[] { typeof(Context) }) ?? throw new InflateException("Error inflating class " + name + ": no (Context, IAttributeSet) constructor");
                    view = (View)Invoke(ctor1, _context);
                }
                ApplyAttributes(view, attrs);
                return view;
            }

            static object Invoke(ConstructorInfo ctor, params object[] args)
            {
                try { return ctor.Invoke(args); }
                catch (TargetInvocationException e) when (e.InnerException != null) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            }
        }

        static ViewStates ParseVisibility(string v) => v == "gone" ? ViewStates.Gone : v == "invisible" ? ViewStates.Invisible : ViewStates.Visible;

        // The common android: attributes of a layout element.
        internal static void ApplyAttributes(View view, IAttributeSet set)
        {
            // The attributes below are set from outside, after the view's constructor has run, and
            // any other android: attribute has no effect unless an entry of AttributeAppliers
            // handles it; on Android each view class reads its own attributes, through its style
            // and the theme, inside its constructor.
            if (!(set is XmlAttributeSet a)) return;
            var t = a.Table;
            string A(string n) => a.GetAndroid(n);
            if (A("id") is string id) view.Id = t.ReferenceId(id) ?? View.NoId;
            if (A("visibility") is string vis) view.Visibility = ParseVisibility(vis);
            if (A("enabled") is string en) view.Enabled = en == "true";
            if (A("clickable") is string cl) view.Clickable = cl == "true";
            if (A("focusable") is string fo) view.Focusable = fo == "true";
            if (A("alpha") is string al) view.Alpha = float.Parse(t.ResolveString(al), System.Globalization.CultureInfo.InvariantCulture);
            if (A("tag") is string tag) view.Tag = new Java.Lang.String(t.ResolveString(tag));
            if (A("contentDescription") is string cd) view.ContentDescription = t.ResolveString(cd);
            if (A("background") is string bg)
            {
                if (bg.StartsWith("#") || bg.StartsWith("@color/") || bg.StartsWith("@android:color/")) view.SetBackgroundColor(new Android.Graphics.Color(t.ColorValue(bg)));
                else if (t.ReferenceId(bg) is int bgId) view.SetBackgroundResource(bgId);
            }
            var padding = A("padding");
            if (padding != null || A("paddingLeft") != null || A("paddingTop") != null || A("paddingRight") != null || A("paddingBottom") != null || A("paddingStart") != null || A("paddingEnd") != null || A("paddingHorizontal") != null || A("paddingVertical") != null)
            {
                // Each side takes the first of its named attributes that is set, and
                // android:padding only when none of them is; Android does the reverse, so that
                // android:padding, when present, wins over every side. With padding="8dp" and
                // paddingTop="2dp", the top gets 2dp here and 8dp on a phone.
                int P(params string[] names) { foreach (var n in names) if (A(n) is string v) return (int)t.DimensionPixels(t.ResolveString(v)); return padding == null ? 0 : (int)t.DimensionPixels(t.ResolveString(padding)); }
                view.SetPadding(P("paddingLeft", "paddingStart", "paddingHorizontal"), P("paddingTop", "paddingVertical"), P("paddingRight", "paddingEnd", "paddingHorizontal"), P("paddingBottom", "paddingVertical"));
            }
            if (view is TextView tv)
            {
                if (A("text") is string text) tv.Text = t.ResolveString(text);
                if (A("hint") is string hint) tv.Hint = t.ResolveString(hint);
                if (A("textColor") is string tc && (tc.StartsWith("#") || tc.StartsWith("@color/") || tc.StartsWith("@android:color/"))) tv.SetTextColor(new Android.Graphics.Color(t.ColorValue(tc)));
                if (A("textSize") is string ts) tv.TextSize = t.DimensionPixels(t.ResolveString(ts));
                if (A("maxLength") is string ml) tv.SetFilters(new Android.Text.IInputFilter[] { new Android.Text.InputFilterLengthFilter(int.Parse(ml)) });
                if (A("maxLines") is string mx) tv.SetMaxLines(int.Parse(mx));
                if (A("singleLine") == "true") tv.SetSingleLine(true);
                // Of android:inputType, only a value containing Password has an effect, and it
                // hides the text; on Android every input type also chooses the keyboard and the
                // characters the field accepts.
                if (A("inputType") is string it && it.Contains("Password")) tv.TransformationMethod = Android.Text.Method.PasswordTransformationMethod.Instance;
            }
            if (view is CompoundButton cb && A("checked") is string ch) cb.Checked = ch == "true";
            if (view is ImageView iv)
            {
                var src = A("src") ?? a.GetValueByLocalName("srcCompat");
                if (src != null && t.ReferenceId(src) is int srcId) iv.SetImageResource(srcId);
            }
            if (view is ProgressBar pb)
            {
                if (A("max") is string max) pb.Max = int.Parse(max);
                if (A("min") is string min) pb.Min = int.Parse(min);
                if (A("progress") is string pr) pb.Progress = int.Parse(pr);
                if (A("indeterminate") is string ind) pb.Indeterminate = ind == "true";
            }
            if (view is LinearLayout ll && A("orientation") is string o) ll.Orientation = o == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
            foreach (var extra in AttributeAppliers) extra(view, a);
        }

        // Libraries of the stand-in add their own attribute handling here (e.g. app:hint of a text input layout).
        public static List<Action<View, XmlAttributeSet>> AttributeAppliers { get; } = new List<Action<View, XmlAttributeSet>>();
    }

    public class InflateException : Exception
    {
        public InflateException(string message) : base(message) { }
    }

    // Element name -> view type: Android short names, Java names of the AndroidX/Material/library views, .NET full names.
    static class ViewTypes
    {
        static readonly Dictionary<string, Type> _cache = new Dictionary<string, Type>();
        static Dictionary<string, Type> _byLowerName;
        static int _assemblyCount;
        static readonly string[] ShortNamespaces = { "Android.Widget.", "Android.Views.", "Android.Webkit." };

        public static Type Resolve(string name)
        {
            if (name == null) return null;
            lock (_cache)
            {
                if (_cache.TryGetValue(name, out var t)) return t;
                t = Find(name);
                if (t != null) _cache[name] = t;
                return t;
            }
        }

        static Type Find(string name)
        {
            if (!name.Contains('.'))
            {
                foreach (var ns in ShortNamespaces) { var t = typeof(View).Assembly.GetType(ns + name); if (t != null) return t; }
                return null;
            }
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (_byLowerName == null || assemblies.Length != _assemblyCount)
            {
                _assemblyCount = assemblies.Length;
                _byLowerName = new Dictionary<string, Type>();
                foreach (var asm in assemblies)
                {
                    Type[] types;
                    try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                    foreach (var type in types)
                        if (typeof(View).IsAssignableFrom(type) && type.FullName != null)
                            _byLowerName[type.FullName.Replace('+', '.').ToLowerInvariant()] = type;
                }
            }
            // Names match here regardless of case, and a leading "com." may be dropped, whereas
            // Android's inflater loads exactly the named Java class.
            var lower = name.ToLowerInvariant();
            foreach (var candidate in new[] { lower, lower.StartsWith("com.") ? lower.Substring(4) : null })
                if (candidate != null && _byLowerName.TryGetValue(candidate, out var t)) return t;
            // Xamarin's generated Java names (crc64…/md5… package): match on the class name.
            var simple = "." + lower.Substring(lower.LastIndexOf('.') + 1);
            var matches = _byLowerName.Where(kv => kv.Key.EndsWith(simple)).Select(kv => kv.Value).Distinct().ToList();
            return matches.Count == 1 ? matches[0] : null;
        }
    }

    // What the stand-in reads from AndroidManifest.xml.
    sealed class Manifest
    {
        XDocument _doc;
        public string Package { get; private set; }
        public string VersionName { get; private set; }
        public long VersionCode { get; private set; }
        public string ApplicationName { get; private set; }

        public static Manifest Load(string dir)
        {
            var m = new Manifest();
            var path = System.IO.Path.Combine(dir ?? "", "AndroidManifest.xml");
            if (!System.IO.File.Exists(path)) return m;
            m._doc = XDocument.Load(path);
            var ns = XmlAttributeSet.AndroidNs;
            m.Package = m._doc.Root?.Attribute("package")?.Value;
            m.VersionName = m._doc.Root?.Attribute(XName.Get("versionName", ns))?.Value;
            long.TryParse(m._doc.Root?.Attribute(XName.Get("versionCode", ns))?.Value, out var code);
            m.VersionCode = code;
            m.ApplicationName = m._doc.Root?.Element("application")?.Attribute(XName.Get("name", ns))?.Value;
            if (m.ApplicationName != null && m.ApplicationName.StartsWith(".")) m.ApplicationName = m.Package + m.ApplicationName;
            return m;
        }

        public Type LauncherActivity(Assembly appAssembly)
        {
            var ns = XmlAttributeSet.AndroidNs;
            if (_doc != null)
            {
                foreach (var activity in _doc.Descendants("activity"))
                {
                    var filters = activity.Elements("intent-filter");
                    var isLauncher = filters.Any(f => f.Elements("action").Any(a => a.Attribute(XName.Get("name", ns))?.Value == Intent.ActionMain)
                                                   && f.Elements("category").Any(c => c.Attribute(XName.Get("name", ns))?.Value == Intent.CategoryLauncher));
                    if (!isLauncher) continue;
                    var name = activity.Attribute(XName.Get("name", ns))?.Value;
                    if (name == null) continue;
                    if (name.StartsWith(".")) name = Package + name;
                    var type = appAssembly.GetType(name) ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
                               ?? appAssembly.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase));
                    if (type != null) return type;
                }
            }
            return appAssembly.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
        }
    }
}
