// Stands in for Android.App of the Mono.Android API: Application, Activity, Dialog, AlertDialog, Service, notifications.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result { Canceled = 0, FirstUser = 1, Ok = -1 }

    public enum DialogFragmentStyle { Normal = 0, NoTitle = 1, NoFrame = 2, NoInput = 3 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public string Label { get; set; }
        public string Name { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public bool Exported { get; set; }
        public bool NoHistory { get; set; }
        public bool HardwareAccelerated { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly)]
    public sealed class ApplicationAttribute : Attribute
    {
        public bool Debuggable { get; set; }
        public bool AllowBackup { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) => Actions = actions;
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
        public string DataPath { get; set; }
        public string DataPathPrefix { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name) => Name = name;
        public string Name { get; }
        public string Value { get; set; }
        public string Resource { get; set; }
    }

    public class Application : ContextWrapper
    {
        readonly List<IActivityLifecycleCallbacks> _callbacks = new List<IActivityLifecycleCallbacks>();
        public Application() => AndroidHost.ApplicationConstructed(this);
        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) => AndroidHost.ApplicationConstructed(this);
        public static Android.Content.Context Context => AndroidHost.Application ?? AndroidHost.LastApplication;
        public override Android.Content.Context ApplicationContext => this;
        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }
        public virtual void OnLowMemory() { }
        public virtual void OnTrimMemory([GeneratedEnum] TrimMemory level) { }
        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { lock (_callbacks) _callbacks.Add(callback); }
        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { lock (_callbacks) _callbacks.Remove(callback); }
        internal void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            IActivityLifecycleCallbacks[] all;
            lock (_callbacks) all = _callbacks.ToArray();
            foreach (var c in all) call(c);
        }

        public interface IActivityLifecycleCallbacks : Java.Lang.IJavaObject
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }

    public class Service : ContextWrapper
    {
        public Service() { }
        protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual void OnCreate() { }
        public virtual void OnDestroy() { }
        /// <summary>
        /// Android declares OnBind abstract, so every service must override it; this stub gives a
        /// default that returns null.
        /// </summary>
        public virtual IBinder OnBind(Intent intent) => null;
        /// <summary>
        /// StopSelf here runs OnDestroy at once, on the calling thread, and runs it again on every
        /// call; the Android Service only asks the system to stop it, and the system then calls
        /// OnDestroy once, later.
        /// </summary>
        public void StopSelf() => OnDestroy();
    }

    public enum ActivityState { Initialized, Created, Started, Resumed, Paused, Stopped, Destroyed }

    public class Activity : ContextThemeWrapper, View.IOnCreateContextMenuListener
    {
        Window _window;
        FrameLayout _content;
        Intent _intent;
        public Activity() { }
        protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        // Where the stand-in host has taken this activity in its lifecycle.
        public ActivityState State { get; internal set; } = ActivityState.Initialized;
        internal int RequestCode { get; set; } = -1;
        internal Activity ResultTo { get; set; }
        internal Result ResultCode { get; private set; } = Result.Canceled;
        internal Intent ResultData { get; private set; }
        internal StandInMenu OptionsMenu { get; private set; }
        internal bool OptionsMenuInvalid { get; set; } = true;

        public Intent Intent { get => _intent ??= new Intent(); set => _intent = value; }
        public virtual Application Application => AndroidHost.Application;
        public Window Window => _window ??= CreateWindow();
        Window CreateWindow()
        {
            var decor = new FrameLayout(this) { Id = Android.Resource.Id.DecorView };
            _content = new FrameLayout(this) { Id = Android.Resource.Id.Content };
            decor.AddView(_content, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            return new Window(this, decor);
        }
        internal FrameLayout ContentParent { get { _ = Window; return _content; } }
        public LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public virtual MenuInflater MenuInflater => new MenuInflater(this);
        public View CurrentFocus => Window.CurrentFocus;
        string _title;
        public string Title { get => _title; set { _title = value; OnTitleChanged(value); } }
        public Java.Lang.ICharSequence TitleFormatted { get => _title == null ? null : new Java.Lang.String(_title); set => Title = value?.ToString(); }
        internal virtual void OnTitleChanged(string title) { }
        public void SetTitle(int titleId) => Title = Resources.GetString(titleId);
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed => State == ActivityState.Destroyed;
        /// <summary>
        /// This stub always returns false. On Android the value is true while the activity is being
        /// destroyed for a configuration change, such as a rotation, so that it can be recreated.
        /// </summary>
        public bool IsChangingConfigurations => false;
        public ScreenOrientation RequestedOrientation { get; set; }
        public WindowFeatures? RequestedFeatures { get; private set; }
        /// <summary>
        /// This stub returns true for every feature and keeps only the latest one asked for.
        /// Android reports whether the feature is supported and expects the call before content is
        /// set.
        /// </summary>
        public bool RequestWindowFeature(WindowFeatures featureId) { RequestedFeatures = featureId; return true; }
        public (int Enter, int Exit) PendingTransition { get; private set; }
        public void OverridePendingTransition(int enterAnim, int exitAnim) => PendingTransition = (enterAnim, exitAnim);

        protected virtual void OnCreate(Bundle savedInstanceState) => AndroidHost.Application?.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));
        protected virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() => AndroidHost.Application?.Dispatch(c => c.OnActivityStarted(this));
        protected virtual void OnRestart() { }
        protected virtual void OnResume() => AndroidHost.Application?.Dispatch(c => c.OnActivityResumed(this));
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() => AndroidHost.Application?.Dispatch(c => c.OnActivityPaused(this));
        protected virtual void OnStop() => AndroidHost.Application?.Dispatch(c => c.OnActivityStopped(this));
        protected virtual void OnDestroy() => AndroidHost.Application?.Dispatch(c => c.OnActivityDestroyed(this));
        protected virtual void OnSaveInstanceState(Bundle outState) => AndroidHost.Application?.Dispatch(c => c.OnActivitySaveInstanceState(this, outState));
        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        public virtual void OnBackPressed() => Finish();
        public virtual void OnWindowFocusChanged(bool hasFocus) { }
        public virtual void OnAttachedToWindow() { }
        public virtual void OnDetachedFromWindow() { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo) { }
        public virtual bool OnContextItemSelected(IMenuItem item) => false;
        public void RegisterForContextMenu(View view) => view.SetOnCreateContextMenuListener(this);
        public void UnregisterForContextMenu(View view) => view.SetOnCreateContextMenuListener(null);
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
        public virtual bool DispatchTouchEvent(MotionEvent ev) => Window.DecorView.DispatchTouchEvent(ev);
        public virtual void OnUserInteraction() { }

        // Lifecycle steps driven by the host.
        internal void PerformCreate(Bundle state) { State = ActivityState.Created; OnCreate(state); OnPostCreate(state); }
        internal virtual void PerformStart() { State = ActivityState.Started; OnStart(); }
        internal void PerformRestart() { OnRestart(); PerformStart(); }
        internal virtual void PerformResume()
        {
            State = ActivityState.Resumed;
            OnResume();
            OnPostResume();
            if (!Window.DecorView.IsAttachedToWindow) { Window.DecorView.DispatchAttached(true); OnAttachedToWindow(); }
            OnWindowFocusChanged(true);
            if (OptionsMenuInvalid) BuildOptionsMenu();
        }
        internal virtual void PerformPause() { State = ActivityState.Paused; OnWindowFocusChanged(false); OnPause(); }
        internal virtual void PerformStop() { State = ActivityState.Stopped; OnStop(); if (!IsFinishing) OnSaveInstanceState(new Bundle()); }
        internal virtual void PerformDestroy()
        {
            State = ActivityState.Destroyed;
            OnDestroy();
            if (Window.DecorView.IsAttachedToWindow) { Window.DecorView.DispatchAttached(false); OnDetachedFromWindow(); }
        }
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
        internal void PerformNewIntent(Intent intent) { Intent = intent; OnNewIntent(intent); }

        internal void BuildOptionsMenu()
        {
            OptionsMenuInvalid = false;
            var menu = new StandInMenu(this);
            if (OnCreateOptionsMenu(menu)) { OnCreateFragmentOptionsMenus(menu); OnPrepareOptionsMenu(menu); OptionsMenu = menu; }
            else OptionsMenu = null;
        }
        internal virtual void OnCreateFragmentOptionsMenus(IMenu menu) { }
        internal virtual bool DispatchFragmentOptionsItemSelected(IMenuItem item) => false;
        internal bool PerformOptionsItemSelected(IMenuItem item) => OnOptionsItemSelected(item) || DispatchFragmentOptionsItemSelected(item);
        /// <summary>
        /// If the activity is not resumed, the rebuild waits for PerformResume, which checks
        /// OptionsMenuInvalid. The posted check runs again in case the menu was rebuilt before the
        /// post ran.
        /// </summary>
        public void InvalidateOptionsMenu() { OptionsMenuInvalid = true; if (State == ActivityState.Resumed) AndroidHost.MainLoop.Post(() => { if (OptionsMenuInvalid && State == ActivityState.Resumed) BuildOptionsMenu(); }, 0, this); }

        public virtual void SetContentView(int layoutResID)
        {
            ContentParent.RemoveAllViews();
            AndroidHost.Inflate(this, layoutResID, ContentParent, true);
        }
        public virtual void SetContentView(View view) => SetContentView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        public virtual void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
            ContentParent.RemoveAllViews();
            ContentParent.AddView(view, @params);
        }
        public virtual View FindViewById(int id) => Window.DecorView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            AndroidHost.FinishActivity(this);
        }
        public void FinishAffinity() { foreach (var a in AndroidHost.Activities.ToList()) a.Finish(); }
        /// <summary>
        /// The nonRoot argument is ignored and the result is always true. On Android, false means
        /// the task was not moved.
        /// </summary>
        public bool MoveTaskToBack(bool nonRoot) { AndroidHost.MoveTaskToBack(); return true; }
        public void RunOnUiThread(Action action) { var loop = AndroidHost.MainLoop; if (AndroidHost.IsMainThread && !loop.IsClosed) action(); else loop.Post(action, 0, this); }
        public void RunOnUiThread(Java.Lang.IRunnable action) => RunOnUiThread(action.Run);
        public virtual void StartActivityForResult(Intent intent, int requestCode) => AndroidHost.StartActivity(this, intent, requestCode);
        public void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);
        public void SetResult([GeneratedEnum] Result resultCode) => ResultCode = resultCode;
        public void SetResult([GeneratedEnum] Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }
        /// <summary>
        /// No prompt is shown here. Each permission is judged by AndroidHost.IsPermissionGranted,
        /// and the result arrives through the main loop. On Android the user answers a system
        /// dialog first.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode) =>
            AndroidHost.MainLoop.Post(() => OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => AndroidHost.IsPermissionGranted(p) ? Permission.Granted : Permission.Denied).ToArray()), 0, this);
        public Permission CheckSelfPermission(string permission) => AndroidHost.IsPermissionGranted(permission) ? Permission.Granted : Permission.Denied;
        /// <summary>
        /// This stub always returns false. Android can return true after the user has turned a
        /// request down.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => false;
        public override string ToString() => GetType().Name + " [" + State + "]";
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        readonly FrameLayout _decor;
        readonly FrameLayout _content;
        bool _created;
        IDialogInterfaceOnShowListener _showListener;
        IDialogInterfaceOnDismissListener _dismissListener;
        public Dialog(Context context) : this(context, 0) { }
        public Dialog(Context context, int themeResId)
        {
            Context = context;
            ThemeResId = themeResId;
            _decor = new FrameLayout(context) { Id = Android.Resource.Id.DecorView };
            _content = new FrameLayout(context) { Id = Android.Resource.Id.Content };
            _decor.AddView(_content);
            Window = new Window(context, _decor);
        }
        protected Dialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Context Context { get; }
        public int ThemeResId { get; }
        public Window Window { get; }
        internal FrameLayout ContentParent => _content;
        public bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;
        public bool CanceledOnTouchOutside { get; private set; } = true;
        public string Title { get; private set; }
        // The fragment that owns the dialog, when a DialogFragment shows it.
        public object Owner { get; internal set; }
        public event EventHandler ShowEvent;
        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;
        public void SetCancelable(bool flag) => Cancelable = flag;
        public void SetCanceledOnTouchOutside(bool cancel) => CanceledOnTouchOutside = cancel;
        public virtual void SetTitle(string title) => Title = title;
        public virtual void SetTitle(int titleId) => Title = Context.Resources.GetString(titleId);
        public void SetOnShowListener(IDialogInterfaceOnShowListener listener) => _showListener = listener;
        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => _dismissListener = listener;
        public virtual void SetContentView(int layoutResID) { _content.RemoveAllViews(); AndroidHost.Inflate(Context, layoutResID, _content, true); }
        public virtual void SetContentView(View view) { _content.RemoveAllViews(); _content.AddView(view); }
        public virtual void SetContentView(View view, ViewGroup.LayoutParams @params) { _content.RemoveAllViews(); _content.AddView(view, @params); }
        public View FindViewById(int id) => _decor.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)_decor.FindViewById(id);
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnStop() { }
        public virtual void OnBackPressed() { if (Cancelable) Cancel(); }
        public virtual void Show()
        {
            if (IsShowing) return;
            if (!_created) { _created = true; OnCreate(null); }
            OnStart();
            IsShowing = true;
            AndroidHost.OpenWindow(new HostWindow(this is AlertDialog ? "alert" : "dialog", _decor, this, Dismiss));
            _decor.DispatchAttached(true);
            AndroidHost.MainLoop.Post(() => { if (IsShowing) { _showListener?.OnShow(this); ShowEvent?.Invoke(this, EventArgs.Empty); } }, 0, this);
        }
        /// <summary>
        /// Hide does nothing in this stub. Android's Dialog.Hide takes the window off screen but
        /// keeps the dialog showing, so it can be shown again later.
        /// </summary>
        public void Hide() { }
        public virtual void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            AndroidHost.CloseWindow(this);
            _decor.DispatchAttached(false);
            OnStop();
            _dismissListener?.OnDismiss(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }
        public virtual void Cancel()
        {
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }
    }

    public class AlertDialog : Dialog
    {
        public const int ButtonPositive = -1;
        public const int ButtonNegative = -2;
        public const int ButtonNeutral = -3;
        readonly Dictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> _buttons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
        protected AlertDialog(Context context) : base(context) { }
        protected AlertDialog(Context context, int themeResId) : base(context, themeResId) { }
        public string Message { get; private set; }
        public View CustomView { get; private set; }
        public void SetMessage(string message) => Message = message;
        public void SetView(View view) => CustomView = view;
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => _buttons[whichButton] = (text, handler);
        public Button GetButton(int whichButton) => FindViewById<Button>(whichButton == ButtonPositive ? Android.Resource.Id.Button1 : whichButton == ButtonNegative ? Android.Resource.Id.Button2 : Android.Resource.Id.Button3);
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var panel = new LinearLayout(Context) { Orientation = Orientation.Vertical };
            if (Title != null) panel.AddView(new TextView(Context) { Id = Android.Resource.Id.Title, Text = Title });
            if (Message != null) panel.AddView(new TextView(Context) { Id = Android.Resource.Id.Message, Text = Message });
            if (CustomView != null) panel.AddView(CustomView);
            var bar = new LinearLayout(Context) { Orientation = Orientation.Horizontal };
            foreach (var which in new[] { ButtonNeutral, ButtonNegative, ButtonPositive })
            {
                if (!_buttons.TryGetValue(which, out var b)) continue;
                var button = new Button(Context) { Id = which == ButtonPositive ? Android.Resource.Id.Button1 : which == ButtonNegative ? Android.Resource.Id.Button2 : Android.Resource.Id.Button3, Text = b.Text };
                var w = which;
                button.Click += (s, e) => { b.Handler?.Invoke(this, new DialogClickEventArgs(w)); Dismiss(); };
                bar.AddView(button);
            }
            panel.AddView(bar);
            SetContentView(panel);
        }

        public class Builder : Java.Lang.Object
        {
            readonly Context _context;
            readonly int _theme;
            string _title, _message;
            View _view;
            bool _cancelable = true;
            readonly List<(int Which, string Text, EventHandler<DialogClickEventArgs> Handler)> _buttons = new List<(int, string, EventHandler<DialogClickEventArgs>)>();
            public Builder(Context context) : this(context, 0) { }
            public Builder(Context context, int themeResId) { _context = context; _theme = themeResId; }
            public Context Context => _context;
            public Builder SetTitle(string title) { _title = title; return this; }
            public Builder SetTitle(int titleId) { _title = _context.Resources.GetString(titleId); return this; }
            public Builder SetMessage(string message) { _message = message; return this; }
            public Builder SetMessage(int messageId) { _message = _context.Resources.GetString(messageId); return this; }
            public Builder SetView(View view) { _view = view; return this; }
            public Builder SetView(int layoutResId) { _view = LayoutInflater.From(_context).Inflate(layoutResId, null); return this; }
            public Builder SetCancelable(bool cancelable) { _cancelable = cancelable; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { _buttons.Add((ButtonPositive, text, handler)); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { _buttons.Add((ButtonNegative, text, handler)); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { _buttons.Add((ButtonNeutral, text, handler)); return this; }
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(_context.Resources.GetString(textId), handler);
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(_context.Resources.GetString(textId), handler);
            public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNeutralButton(_context.Resources.GetString(textId), handler);
            public AlertDialog Create()
            {
                var d = new AlertDialog(_context, _theme);
                d.SetTitle(_title);
                d.SetMessage(_message);
                d.SetView(_view);
                d.SetCancelable(_cancelable);
                foreach (var b in _buttons) d.SetButton(b.Which, b.Text, b.Handler);
                return d;
            }
            public AlertDialog Show() { var d = Create(); d.Show(); return d; }
        }
    }

    public class TimePickerDialog : AlertDialog
    {
        readonly IOnTimeSetListener _listener;
        readonly TimePicker _picker;
        public TimePickerDialog(Context context, int themeResId, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView) : base(context, themeResId)
        {
            _listener = listener;
            _picker = new TimePicker(context) { Hour = hourOfDay, Minute = minute };
            _picker.SetIs24HourView(new Java.Lang.Boolean(is24HourView));
            SetView(_picker);
            SetButton(ButtonNegative, "Cancel", null);
            // The button labels are fixed English text here, while Android uses the device's
            // localized strings. Only the positive button calls the listener, with the picker's
            // hour and minute at the moment of the click.
            SetButton(ButtonPositive, "OK", (s, e) => _listener?.OnTimeSet(_picker, _picker.Hour, _picker.Minute));
        }
        public TimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView) : this(context, 0, listener, hourOfDay, minute, is24HourView) { }
        public TimePicker Picker => _picker;
        public void UpdateTime(int hourOfDay, int minuteOfHour) { _picker.Hour = hourOfDay; _picker.Minute = minuteOfHour; }
        public interface IOnTimeSetListener : Java.Lang.IJavaObject { void OnTimeSet(TimePicker view, int hourOfDay, int minute); }
    }

    public enum NotificationImportance { Unspecified = -1000, None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public NotificationChannel(string id, Java.Lang.ICharSequence name, NotificationImportance importance) : this(id, name?.ToString(), importance) { }
        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public string Description { get; set; }
    }

    public class Notification : Java.Lang.Object
    {
        public string ChannelId { get; internal set; }
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public int SmallIcon { get; internal set; }
        public bool AutoCancel { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        internal NotificationManager() { }
        public List<NotificationChannel> NotificationChannels { get; } = new List<NotificationChannel>();
        /// <summary>
        /// This stub replaces an existing channel that has the same Id with the new object.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel) { NotificationChannels.RemoveAll(c => c.Id == channel.Id); NotificationChannels.Add(channel); }
        public void Notify(int id, Notification notification) => AndroidHost.PostNotification(id, null, notification);
        public void Notify(string tag, int id, Notification notification) => AndroidHost.PostNotification(id, tag, notification);
        public void Cancel(int id) => AndroidHost.CancelNotification(id, null);
        public void CancelAll() => AndroidHost.CancelNotification(null, null);
        /// <summary>
        /// This stub always returns true. On Android the user can turn off an app's notifications,
        /// and then this is false.
        /// </summary>
        public bool AreNotificationsEnabled() => true;
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 1073741824, NoCreate = 536870912, CancelCurrent = 268435456, UpdateCurrent = 134217728, Immutable = 67108864, Mutable = 33554432 }

    public class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Context context, int requestCode, Intent intent, PendingIntentFlags flags) { Context = context; RequestCode = requestCode; Intent = intent; Flags = flags; }
        public Context Context { get; }
        public int RequestCode { get; }
        public Intent Intent { get; }
        public PendingIntentFlags Flags { get; }
        /// <summary>
        /// This stub makes a new object on every call and ignores the flags, so NoCreate never
        /// gives null. Android reuses a matching pending intent and returns null for NoCreate when
        /// none exists.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, requestCode, intent, flags);
        /// <summary>
        /// Send starts the activity at once, through the stored context, with NewTask added to a
        /// copy of the intent; on Android the system delivers it.
        /// </summary>
        public void Send() => Context.StartActivity(new Intent(Intent).AddFlags(ActivityFlags.NewTask));
    }
}
