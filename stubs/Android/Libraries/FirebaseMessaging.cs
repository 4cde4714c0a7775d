// Stands in for Firebase.Messaging: the service base the app's push receiver derives from, and the message it is handed. The host plays Firebase by calling OnNewToken and OnMessageReceived.
using System.Collections.Generic;

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Android.App.Service
    {
        public override Android.OS.IBinder OnBind(Android.Content.Intent intent) => null;

        public virtual void OnNewToken(string p0) { }

        public virtual void OnMessageReceived(RemoteMessage p0) { }
    }

    public class RemoteMessage : Java.Lang.Object
    {
        public RemoteMessage(IDictionary<string, string> data) => Data = data ?? new Dictionary<string, string>();

        public IDictionary<string, string> Data { get; }
    }
}
