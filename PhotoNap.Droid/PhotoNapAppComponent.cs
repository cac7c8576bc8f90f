/*
 * Sets up Adjust attribution tracking when Android creates the application object. OnCreate builds
 * the configuration, registers this object for attribution, session, event and deferred deeplink
 * callbacks, starts the SDK, and tags sessions with the device's Android ID. A nested lifecycle
 * listener forwards activity pauses and resumes to Adjust, so session timing follows the
 * foreground activity. A received deeplink is URL-encoded and passed to SharedPrefrence.SaveLink
 * under "referringLink".
 */
using System;

using Android.App;
using Android.Runtime;

using Com.Adjust.Sdk;
using Android.Content;
using Android.Net;
using System.Net;
using Android.Provider;

namespace PhotoNap.Droid
{
    [Application(AllowBackup = true)]
    public class PhotoNapAppComponent : Application, IOnAttributionChangedListener, IOnSessionTrackingFailedListener, IOnSessionTrackingSucceededListener,
    IOnEventTrackingFailedListener, IOnEventTrackingSucceededListener, IOnDeeplinkResponseListener
    {
        /// <summary>
        /// Xamarin calls this constructor when the Java side creates the application instance.
        /// </summary>
        public PhotoNapAppComponent(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
        public override void OnCreate()
        {
            base.OnCreate();
            AdjustConfig config = new AdjustConfig(this, "YOUR_ADJUST_APP_TOKEN", AdjustConfig.EnvironmentProduction);
            config.SetLogLevel(LogLevel.Verbose);
            config.SetSendInBackground(true);
            config.SetOnAttributionChangedListener(this);
            config.SetOnSessionTrackingFailedListener(this);
            config.SetOnSessionTrackingSucceededListener(this);
            config.SetOnEventTrackingFailedListener(this);
            config.SetOnEventTrackingSucceededListener(this);
            config.SetOnDeeplinkResponseListener(this);
            // All options and listeners are set on the config before Adjust.OnCreate receives it.
            Adjust.OnCreate(config);
            // Added after the SDK starts; the value is the secure Android ID, read through this
            // application's content resolver.
            Adjust.AddSessionCallbackParameter("App_To_Adjust_DeviceId", Settings.Secure.GetString(ContentResolver, Settings.Secure.AndroidId));
 		    // Registered last, so pause and resume forwarding begins only after Adjust is
 		    // configured.
 		    RegisterActivityLifecycleCallbacks(new ActivityLifecycleCallbacks());
        }

        public void OnAttributionChanged(AdjustAttribution attribution)
	    {
        }
        public void OnFinishedSessionTrackingFailed(AdjustSessionFailure sessionFailure)
        {
        }

        public void OnFinishedSessionTrackingSucceeded(AdjustSessionSuccess sessionSuccess)
        {
        }

        public void OnFinishedEventTrackingFailed(AdjustEventFailure eventFailure)
        {
        }

        public void OnFinishedEventTrackingSucceeded(AdjustEventSuccess eventSuccess)
        {
        }

        public bool LaunchReceivedDeeplink(Android.Net.Uri deeplink)
        {
            // Encoding turns characters such as & and = into percent escapes and a space into "+",
            // so "a b&c" is saved as "a+b%26c".
            SharedPrefrence.SaveLink("referringLink", WebUtility.UrlEncode(deeplink.ToString()));
            // Returning false tells Adjust not to open the deeplink itself.
            return false;
        }
        private sealed class ActivityLifecycleCallbacks : Java.Lang.Object, IActivityLifecycleCallbacks
        {
            public void OnActivityPaused(Android.App.Activity activity)
            {
                Adjust.OnPause();
            }

            public void OnActivityResumed(Android.App.Activity activity)
            {
                Adjust.OnResume();
            }

            public void OnActivityCreated(Android.App.Activity activity, global::Android.OS.Bundle savedInstanceState)
            {
            }

            public void OnActivityDestroyed(Android.App.Activity activity)
            {
            }

            public void OnActivitySaveInstanceState(Android.App.Activity activity, global::Android.OS.Bundle outState)
            {
            }

            public void OnActivityStarted(Android.App.Activity activity)
            {
            }

            public void OnActivityStopped(Android.App.Activity activity)
            {
            }
        }
    }

}
