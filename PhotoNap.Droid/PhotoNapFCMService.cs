/*
 * Receives Firebase Cloud Messaging events. On a token refresh it reports the token and the
 * Android ID to Adjust, registers the token for push, and saves it under "fbtoken". On a message
 * it saves the "deeplink" data value (or "") under "fbdeeplink". It then posts a notification that
 * opens SplashActivity with every data entry copied in as an extra.
 */
using System;

using Android.App;
using Android.Content;
using Android.Media;
using Android.Util;
using AndroidX.Core.App;
using Firebase.Messaging;
using PhotoNap;
using Android.Provider;
using Com.Adjust.Sdk;
using Android.OS;

namespace PhotoNap.Droid
{
    [Obsolete]
    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT", "com.google.firebase.MESSAGING_EVENT" })]
    public class PhotoNapFCMService : FirebaseMessagingService
    {
        const string TAG = "PhotoNapFCMService";
        public override void OnNewToken(string token)
        {
            // Custom Adjust event whose callback parameters carry the token and the device's
            // Android ID from Settings.Secure.
            AdjustEvent adjustEvent = new AdjustEvent("ADJUST_EVENT_TOKEN");
            adjustEvent.AddCallbackParameter("deeplink", "");
            adjustEvent.AddCallbackParameter("eventValue", token);
            adjustEvent.AddCallbackParameter("App_To_Adjust_DeviceId", Settings.Secure.GetString(this.ContentResolver, Settings.Secure.AndroidId));
            Adjust.TrackEvent(adjustEvent);
            Adjust.SetPushToken(token);
            Log.Debug(TAG, "Refreshed token received");
            SharedPrefrence.SaveLink("fbtoken", token);
            SendRegistrationToServer(token);
        }
        void SendRegistrationToServer(string token)
        {

        }

        public override void OnMessageReceived(RemoteMessage message)
        {
            Log.Debug(TAG, "From: " + message.From);
            RemoteMessage.Notification notification = message.GetNotification();
            // A message without a deeplink stores "", which overwrites any earlier saved link.
            string deeplink = message.Data.TryGetValue("deeplink", out var link) ? link : "";
            SharedPrefrence.SaveLink("fbdeeplink", deeplink);
            // Data-only messages have no notification payload, so the body is null and the
            // notification is posted with no text.
            Log.Debug(TAG, "Notification Message Body: " + notification?.Body);
            SendNotification(notification?.Body, message.Data);
        }
        // ClearTop brings an existing SplashActivity to the front instead of stacking a new one.
        // Because the notification ID is fixed, each new message replaces the previous
        // notification.
        private void SendNotification(string messageBody, System.Collections.Generic.IDictionary<string, string> data)
        {
            var intent = new Intent(this, typeof(SplashActivity));
            intent.AddFlags(ActivityFlags.ClearTop);
            foreach (var key in data.Keys)
            {
                intent.PutExtra(key, data[key]);
            }
            var pendingIntent = PendingIntent.GetActivity(this, SplashActivity.NOTIFICATION_ID, intent, PendingIntentFlags.OneShot);

            var notificationBuilder = new NotificationCompat.Builder(this, SplashActivity.CHANNEL_ID)
                .SetSmallIcon(Resource.Drawable.ic_PhotoNap_round)
                .SetContentTitle("FCM Message")
                .SetContentText(messageBody)
                .SetAutoCancel(true)
                .SetContentIntent(pendingIntent);

            var notificationManager = NotificationManagerCompat.From(this);
            notificationManager.Notify(SplashActivity.NOTIFICATION_ID, notificationBuilder.Build());
        }
    }
}
