// Stand-in for Firebase Iid and Messaging: the instance id and token are made once per device;
// a test hands the messaging service its new token and messages as Firebase would.
using System;
using System.Collections.Generic;
using Android;

namespace Firebase.Iid
{
    public class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance => new FirebaseInstanceId();

        public string Id => DeviceStorage.Id("firebase_id", () => Guid.NewGuid().ToString("N").Substring(0, 11));

        public string Token => DeviceStorage.Id("firebase_token", () => Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N"));
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnNewToken(string token)
        {
        }

        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }

    public class RemoteMessage : Java.Lang.Object
    {
        readonly Notification notification;

        /// <summary>A message as Firebase delivers it: its data, and a notification part if any.</summary>
        public RemoteMessage(string from, IDictionary<string, string> data, string notificationBody)
        {
            From = from;
            Data = data;
            if (notificationBody != null) notification = new Notification(notificationBody);
        }

        public string From { get; }
        public IDictionary<string, string> Data { get; }

        public Notification GetNotification() => notification;

        public class Notification
        {
            internal Notification(string body) { Body = body; }

            public string Body { get; }
        }
    }
}
