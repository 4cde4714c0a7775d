/*
 * Receives Firebase Cloud Messaging events as an Android service. A new registration token is
 * saved into IAppDataService.DeviceToken, but only when Google Play Services reports success. Each
 * incoming message is logged, and its data is handed to WellbeingPushHandler, which stores it and
 * raises a local notification.
 */
using System;
using Android.App;
using Android.Gms.Common;
using Firebase.Messaging;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Droid.Code.Common.Push
{
    /// <summary>
    /// The Service attribute and the MESSAGING_EVENT intent filter register this class in the
    /// Android manifest, so the system delivers Firebase messaging events to it.
    /// </summary>
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class WellbeingFirebaseMessagingService : FirebaseMessagingService
    {
        public override void OnNewToken(string p0)
        {
            base.OnNewToken(p0);
            Resolver.Resolve<ILoggerService>().LogTrace($"{nameof(WellbeingFirebaseMessagingService)}.OnTokenRefresh");
            
            try
            {
                var playServicesAvailable = IsPlayServicesAvailable();
                // If Play Services is missing or unusable, the new token is dropped and
                // DeviceToken keeps whatever value it had before.
                if (!playServicesAvailable)
                {
                    return;
                }

                var appDataService = Resolver.Resolve<IAppDataService>();
                appDataService.DeviceToken = p0;
            }
            catch (Exception exception)
            {
                // Failures from resolving services or storing the token are only logged; they are
                // not rethrown to the Firebase runtime.
                Resolver
                    .Resolve<ILoggerService>()
                    .LogTrace($"{nameof(WellbeingFirebaseMessagingService)}.OnTokenRefresh.ERROR: {exception.Message}");
            }
        }

        public override void OnMessageReceived(RemoteMessage p0)
        {
            Resolver.Resolve<ILoggerService>().LogTrace($"{nameof(WellbeingFirebaseMessagingService)}.{nameof(OnMessageReceived)}: {p0.Data}");

            // Both flags are true, so every received message is stored, marked to show a confirm,
            // and also posted as a local notification.
            WellbeingPushHandler.HandleIncomingMessage(p0?.Data, true, true, ApplicationContext);
        }
        
        private bool IsPlayServicesAvailable()
        {
            // Any result code other than Success counts as unavailable, whether or not the user
            // could resolve it.
            var resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode != Android.Gms.Common.ConnectionResult.Success)
            {
                // A user-resolvable error is only logged with its description; this service never
                // shows a resolution dialog.
                if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                {
                    Resolver.Resolve<ILoggerService>().LogTrace($"Failed to get Google Play Services: {GoogleApiAvailability.Instance.GetErrorString(resultCode)}");
                }
                else
                {
                    Resolver.Resolve<ILoggerService>().LogTrace("Google Play Services: This device is not supported");
                }
                return false;
            }
            return true;
        }
    }
}
