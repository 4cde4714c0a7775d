/*
 * Turns push payloads into PushMessage objects, stores them through IPushMessageService, and can
 * post a local notification that opens LandingActivity. The Bundle overload copies seven known
 * keys into a dictionary. The dictionary overload then validates, parses, stores and optionally
 * notifies. On Android 8.0 and later, CreateNotificationChannel must have run before any
 * notification is posted with NotificationChannelId, or the system will not show it.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using WellbeingMobile.Core.Models.Push;
using WellbeingMobile.Core.Services;
using AndroidX.Core.App;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Droid.Code.UI;
using AndroidResource = WellbeingMobile.Droid.Resource;
using R = WellbeingMobile.Droid.Resource;

namespace WellbeingMobile.Droid.Code.Common.Push
{
    public static class WellbeingPushHandler
    {
        /// <summary>
        /// The same fixed ID is used both to create the channel and to build every notification.
        /// Changing it makes a new channel.
        /// </summary>
        private static readonly string NotificationChannelId = "b6e9845b-7f2d-45b2-9d2f-2a34a916fbf1";

        /// <summary>
        /// Every local notification uses this one ID, so each new notification replaces the one
        /// before it instead of stacking.
        /// </summary>
        private static readonly int MessageId = 376423543;

        public static void CreateNotificationChannel(Context applicationContext)
        {
            // Notification channels exist only from API 26. On older versions NotificationCompat
            // ignores the channel ID given to the builder.
            if (Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                return;
            }

            var channel = new NotificationChannel(NotificationChannelId, "Wellbeing", NotificationImportance.Default);
            if (channel == null)
            {
                return;
            }

            var notificationManager = applicationContext.GetSystemService("notification") as NotificationManager;
            if (notificationManager != null)
            {
                // Calling this again with the same channel ID does not create a second channel, so
                // it can safely run on every start.
                notificationManager.CreateNotificationChannel(channel);
            }
        }

        public static void HandleIncomingMessage(Bundle bundle, bool sendLocalNotification, bool shouldShowConfirm, Context applicationContext)
        {
            Dictionary<string, string> formData;
            try
            {
                // Each key is added even when the bundle lacks it, because GetString returns null
                // for a missing key. As a result, the ContainsKey checks in ParsePushMessageData
                // always pass on this path, and an absent title or body arrives as null. A null
                // bundle throws here instead.
                formData = new Dictionary<string, string>
                {
                    { "title", bundle.GetString("title") },
                    { "body", bundle.GetString("body") },
                    { "categoryId", bundle.GetString("categoryId") },
                    { "pncid", bundle.GetString("pncid") },
                    { "appliancename", bundle.GetString("appliancename") },
                    { "filtertype", bundle.GetString("filtertype") },
                    { "filterlife", bundle.GetString("filterlife") }
                };
            }
            catch
            {
                Resolver.Resolve<ILoggerService>().LogTrace($"{nameof(WellbeingPushHandler)}: Invalid message loading data!");
                // A null dictionary makes the overload below log the problem and return without
                // storing anything.
                formData = null;
            }

            HandleIncomingMessage(formData, sendLocalNotification, shouldShowConfirm, applicationContext);
        }

        public static void HandleIncomingMessage(IDictionary<string, string> data, bool sendLocalNotification, bool shouldShowConfirm, Context applicationContext)
        {
            if (data == null)
            {
                Resolver.Resolve<ILoggerService>().LogTrace($"{nameof(WellbeingPushHandler)}: Push Message data was empty");
                return;
            }

            Resolver.Resolve<ILoggerService>().LogTrace($"{nameof(WellbeingPushHandler)}: Push Message = {data}");
            
            var pushMessage = ParsePushMessageData(data);
            if (pushMessage == null)
            {
                Resolver.Resolve<ILoggerService>().LogTrace($"{nameof(WellbeingPushHandler)}: Invalid message data!");
                return;
            }

            // The confirm flag is set after parsing because ParsePushMessageData does not take it.
            pushMessage.ShouldShowConfirm = shouldShowConfirm;
            
            var pushMessageService = Resolver.Resolve<IPushMessageService>();
            // The message is stored before any notification is posted, so it is kept even when
            // sendLocalNotification is false.
            pushMessageService.StoreMessage(pushMessage);

            if (sendLocalNotification)
            {
                SendLocalNotification(pushMessage.Title, data, applicationContext);
            }
        }

        private static PushMessage ParsePushMessageData(IDictionary<string, string> data)
        {
            // Only these three keys must be present, and their values may still be null. The
            // remaining keys are optional.
            if (!data.ContainsKey("title") || !data.ContainsKey("body") || !data.ContainsKey("categoryId"))
            {
                Resolver.Resolve<ILoggerService>().LogTrace($"{nameof(WellbeingPushHandler)}.HandlePushMessageData: Missing keys in message!");
                return null;
            }
            
            try
            {
                var title = data["title"];
                var body = data["body"];
                var type = PushMessageTypes.Other;

                // Matching ignores case. A null or unknown category stays Other.
                switch (data["categoryId"]?.ToLower())
                {
                    case "filterlife":
                        type = PushMessageTypes.FilterLife;
                        break;
                    case "filterlifeaspen":
                        type = PushMessageTypes.FilterLifeAspen;
                        break;
                }

                // Optional text fields default to an empty string when the key is absent.
                var id = data.ContainsKey("pncid") ? data["pncid"] : string.Empty;
                var name = data.ContainsKey("appliancename") ? data["appliancename"] : string.Empty;
                // A missing, null or non-numeric value gives 0. For example, "80" becomes 80,
                // while "80%" or null becomes 0.
                if (!int.TryParse(data.ContainsKey("filtertype") ? data["filtertype"] : string.Empty, out var filterType))
                {
                    filterType = 0;
                }
                if (!int.TryParse(data.ContainsKey("filterlife") ? data["filterlife"] : string.Empty, out var filterLife))
                {
                    filterLife = 0;
                }

                // Received is stamped with the device's local time when parsing happens, not with
                // any time from the payload.
                return new PushMessage
                {
                    Title = title,
                    Body = body,
                    Type = type,
                    ApplianceID = id,
                    ApplianceName = name,
                    FilterType = filterType,
                    FilterLife = filterLife,
                    Received = DateTime.Now
                };
            }
            catch (Exception error)
            {
                Resolver.Resolve<ILoggerService>().LogTrace($"{nameof(WellbeingPushHandler)}.{nameof(ParsePushMessageData)}: Error parsing data: {error.Message}");
            }
            // A parse exception is logged and yields null, and the caller treats null as invalid
            // data.
            return null;
        }
        private static void SendLocalNotification(string title, IDictionary<string, string> data, Context applicationContext)
        {
            var intent = new Intent(applicationContext, typeof(LandingActivity));
            // ClearTop reuses an existing LandingActivity in the task and removes any activities
            // above it.
            intent.AddFlags(ActivityFlags.ClearTop);
            var bundle = new Bundle();

            // The title travels to LandingActivity as the "_msg" extra.
            bundle.PutString("_msg", title);
            intent.PutExtras(bundle);

            // OneShot lets this pending intent be used only once.
            var pendingIntent = PendingIntent.GetActivity(applicationContext, 0, intent, PendingIntentFlags.OneShot);

            // Only the title is set as notification content. AutoCancel removes the notification
            // when the user taps it.
            var notificationBuilder = new NotificationCompat.Builder(applicationContext, NotificationChannelId)
                .SetAutoCancel(true)
                .SetContentTitle(title)
                .SetContentIntent(pendingIntent)
                .SetSmallIcon(AndroidResource.Mipmap.app_logoV2);

            var notificationManager = (NotificationManager)applicationContext.GetSystemService("notification");
            notificationManager.Notify(MessageId, notificationBuilder.Build());

            Resolver.Resolve<ILoggerService>().LogTrace($"{nameof(WellbeingPushHandler)}: Local notification sent with ID: {MessageId}");
        }
    }
}
