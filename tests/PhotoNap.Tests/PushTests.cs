/*
 * Tests the wiring for push messages and attribution. Starting the app configures Adjust with the
 * Application as every listener and with a device-id session parameter, and resumes and pauses are
 * passed on to Adjust. PhotoNapFCMService saves a new Firebase token, tracks it and registers it
 * with Adjust. For an incoming message it saves the deeplink and posts a notification only once
 * the app has started, and tapping that notification reopens SplashActivity carrying the message
 * data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Com.Adjust.Sdk;
using Firebase.Iid;
using Firebase.Messaging;
using PhotoNap.Droid;
using Xunit;

namespace PhotoNap.Tests
{
    public class PushTests
    {
        /// <summary>Keeps the first activity that the app creates after it is registered.</summary>
        class FirstCreated : Java.Lang.Object, Application.IActivityLifecycleCallbacks
        {
            public Activity Activity;
            /// <summary>
            /// The ?? keeps the first activity created and ignores any created later.
            /// </summary>
            public void OnActivityCreated(Activity activity, Bundle savedInstanceState) => Activity = Activity ?? activity;
            public void OnActivityDestroyed(Activity activity) { }
            public void OnActivityPaused(Activity activity) { }
            public void OnActivityResumed(Activity activity) { }
            public void OnActivitySaveInstanceState(Activity activity, Bundle outState) { }
            public void OnActivityStarted(Activity activity) { }
            public void OnActivityStopped(Activity activity) { }
        }

        [Fact]
        public void App_start_configures_Adjust_tells_it_of_resumes_and_pauses_and_the_launcher_opens_MainActivity()
        {
            TestDevice.New();
            var main = TestDevice.Start();
            var app = main.Application;

            var config = Adjust.Config;
            Assert.Equal("YOUR_ADJUST_APP_TOKEN", config.AppToken);
            Assert.Equal(AdjustConfig.EnvironmentProduction, config.Environment);
            Assert.Equal(LogLevel.Verbose, config.LogLevel);
            Assert.True(config.SendInBackground);
            Assert.All(new object[]
            {
                config.OnAttributionChangedListener, config.OnSessionTrackingFailedListener, config.OnSessionTrackingSucceededListener,
                config.OnEventTrackingFailedListener, config.OnEventTrackingSucceededListener, config.OnDeeplinkResponseListener,
            }, listener => Assert.Same(app, listener));
            // Every session sends the Android id under "App_To_Adjust_DeviceId".
            Assert.Equal(Settings.Secure.GetString(app.ContentResolver, Settings.Secure.AndroidId), Adjust.SessionCallbackParameters["App_To_Adjust_DeviceId"]);

            // The launcher opens SplashActivity, which then starts MainActivity. Only the first
            // two lines are checked.
            Assert.Equal(new[] { "start SplashActivity", "start MainActivity" }, Screen.Lines.Take(2));
            Assert.Equal(new[] { "OnResume" }, Adjust.LifecycleCalls);
            main.StartActivity(new Intent(main, typeof(PhotoNapActivity)));
            // Starting a second activity sends Adjust an OnPause for MainActivity and an OnResume
            // for the new one.
            Assert.Equal(new[] { "OnResume", "OnPause", "OnResume" }, Adjust.LifecycleCalls);
        }

        [Fact]
        public void New_token_is_saved_tracked_with_the_device_id_and_set_as_the_push_token()
        {
            TestDevice.New();
            var main = TestDevice.Start();
            string token = FirebaseInstanceId.Instance.Token;

            new PhotoNapFCMService().OnNewToken(token);
            Assert.Equal(token, SharedPrefrence.GetLink("fbtoken"));
            var tracked = Adjust.TrackedEvents.Single();
            Assert.Equal("ADJUST_EVENT_TOKEN", tracked.EventToken);
            Assert.Equal(new Dictionary<string, string>
            {
                ["deeplink"] = "",
                ["eventValue"] = token,
                ["App_To_Adjust_DeviceId"] = Settings.Secure.GetString(main.ContentResolver, Settings.Secure.AndroidId),
            }, tracked.CallbackParameters);
            Assert.Equal(token, Adjust.PushToken);
        }

        [Fact]
        public void Message_saves_its_deeplink_and_once_the_channel_exists_posts_a_notification_that_opens_SplashActivity_with_its_data()
        {
            TestDevice.New();
            // Built with a zero handle and without starting the app, so no notification channel
            // exists yet.
            var app = new PhotoNapAppComponent(IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer);
            var data = new Dictionary<string, string> { ["deeplink"] = "photonap://promo", ["campaign"] = "spring" };
            var message = new RemoteMessage("sender", data, "New wallpapers");
            var notifications = (NotificationManager)app.GetSystemService(Context.NotificationService);

            new PhotoNapFCMService().OnMessageReceived(message);
            Assert.Equal("photonap://promo", SharedPrefrence.GetLink("fbdeeplink"));
            // Before the app has started, the deeplink is saved but nothing is posted.
            Assert.Empty(notifications.GetActiveNotifications());

            var main = TestDevice.Start();
            new PhotoNapFCMService().OnMessageReceived(message);
            Assert.Contains("notification: FCM Message: New wallpapers", Screen.Lines);
            var posted = notifications.GetActiveNotifications().Single();
            Assert.Equal(SplashActivity.NOTIFICATION_ID, posted.Id);

            var opened = new FirstCreated();
            main.Application.RegisterActivityLifecycleCallbacks(opened);
            // Sends the content intent as a tap would. SplashActivity must be the first activity
            // created, and it must carry every data entry as an extra.
            posted.Notification.ContentIntent.Send();
            var splash = Assert.IsType<SplashActivity>(opened.Activity);
            Assert.Equal("photonap://promo", splash.Intent.GetStringExtra("deeplink"));
            Assert.Equal("spring", splash.Intent.GetStringExtra("campaign"));

            // A message without a deeplink, and a data-only one, are still shown.
            new PhotoNapFCMService().OnMessageReceived(new RemoteMessage("sender", new Dictionary<string, string>(), "Hello"));
            Assert.Contains("notification: FCM Message: Hello", Screen.Lines);
            // A message without a deeplink overwrites the saved one with an empty string.
            Assert.Equal("", SharedPrefrence.GetLink("fbdeeplink"));
            new PhotoNapFCMService().OnMessageReceived(new RemoteMessage("sender", data, null));
            // A null body still posts a notification, with nothing after the prefix.
            Assert.Contains("notification: FCM Message: ", Screen.Lines);
        }
    }
}
