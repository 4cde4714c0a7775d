// Stands in for Firebase.Messaging: the service base the app's push receiver derives from, and the message it is handed. It hands the app a token on its first start (OnNewToken); the host delivers messages (OnMessageReceived).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Android.App.Service
    {
        public override Android.OS.IBinder OnBind(Android.Content.Intent intent) => null;

        public virtual void OnNewToken(string p0) { }

        public virtual void OnMessageReceived(RemoteMessage p0) { }

        // The app's messaging service, as Firebase finds it to hand it tokens and messages; null when it has none.
        public static Type ServiceTypeOf(Assembly app) => app.GetTypes().FirstOrDefault(t => typeof(FirebaseMessagingService).IsAssignableFrom(t) && !t.IsAbstract);

        // Firebase at the app's start: the first start of an install makes the device's token (kept with the phone's other
        // files) and hands it to the app's messaging service, created for it on a worker thread.
        internal static void AppStarted(Assembly app)
        {
            var file = Path.Combine(Xamarin.Essentials.StoreWrites.Folder, "firebase-token");
            var type = File.Exists(file) ? null : ServiceTypeOf(app);
            if (type == null) return;
            var token = Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, token);
            new Thread(() =>
            {
                try
                {
                    var service = (FirebaseMessagingService)Activator.CreateInstance(type);
                    service.OnCreate();
                    service.OnNewToken(token);
                    service.OnDestroy();
                }
                catch (Exception e) { Android.App.AndroidHost.Log("Firebase: " + e.Message); }
            }) { IsBackground = true, Name = "Firebase-Messaging" }.Start();
        }
    }

    public class RemoteMessage : Java.Lang.Object
    {
        public RemoteMessage(IDictionary<string, string> data) => Data = data ?? new Dictionary<string, string>();

        public IDictionary<string, string> Data { get; }
    }
}
