// Stand-in for the Adjust SDK: it records what the app hands it (its config, session parameters,
// lifecycle calls, opened links, events, push token) and sends nothing. With no server it has no
// adid. It reads the Google ad id for GetGoogleAdId as the SDK does.
using System.Collections.Generic;
using Android.Content;
using Google.Ads.Identifier;

namespace Com.Adjust.Sdk
{
    public enum LogLevel { Verbose = 1, Debug, Info, Warn, Error, Assert, Suppress }

    public class AdjustAttribution : Java.Lang.Object { }
    public class AdjustSessionFailure : Java.Lang.Object { }
    public class AdjustSessionSuccess : Java.Lang.Object { }
    public class AdjustEventFailure : Java.Lang.Object { }
    public class AdjustEventSuccess : Java.Lang.Object { }

    public interface IOnAttributionChangedListener { void OnAttributionChanged(AdjustAttribution attribution); }
    public interface IOnSessionTrackingFailedListener { void OnFinishedSessionTrackingFailed(AdjustSessionFailure sessionFailure); }
    public interface IOnSessionTrackingSucceededListener { void OnFinishedSessionTrackingSucceeded(AdjustSessionSuccess sessionSuccess); }
    public interface IOnEventTrackingFailedListener { void OnFinishedEventTrackingFailed(AdjustEventFailure eventFailure); }
    public interface IOnEventTrackingSucceededListener { void OnFinishedEventTrackingSucceeded(AdjustEventSuccess eventSuccess); }
    public interface IOnDeeplinkResponseListener { bool LaunchReceivedDeeplink(Android.Net.Uri deeplink); }
    public interface IOnDeviceIdsRead { void OnGoogleAdIdRead(string googleAdId); }

    public class AdjustConfig : Java.Lang.Object
    {
        public const string EnvironmentProduction = "production";

        /// <summary>
        /// The context is ignored here, whereas the SDK's config keeps it for its work on the
        /// device.
        /// </summary>
        public AdjustConfig(Context context, string appToken, string environment)
        {
            AppToken = appToken;
            Environment = environment;
        }

        public string AppToken { get; }
        public string Environment { get; }
        public LogLevel? LogLevel { get; private set; }
        public bool SendInBackground { get; private set; }
        public IOnAttributionChangedListener OnAttributionChangedListener { get; private set; }
        public IOnSessionTrackingFailedListener OnSessionTrackingFailedListener { get; private set; }
        public IOnSessionTrackingSucceededListener OnSessionTrackingSucceededListener { get; private set; }
        public IOnEventTrackingFailedListener OnEventTrackingFailedListener { get; private set; }
        public IOnEventTrackingSucceededListener OnEventTrackingSucceededListener { get; private set; }
        public IOnDeeplinkResponseListener OnDeeplinkResponseListener { get; private set; }

        /// <summary>
        /// Only stored: this stub writes no log at any level.
        /// </summary>
        public void SetLogLevel(LogLevel logLevel) => LogLevel = logLevel;
        public void SetSendInBackground(bool sendInBackground) => SendInBackground = sendInBackground;
        public void SetOnAttributionChangedListener(IOnAttributionChangedListener listener) => OnAttributionChangedListener = listener;
        public void SetOnSessionTrackingFailedListener(IOnSessionTrackingFailedListener listener) => OnSessionTrackingFailedListener = listener;
        public void SetOnSessionTrackingSucceededListener(IOnSessionTrackingSucceededListener listener) => OnSessionTrackingSucceededListener = listener;
        public void SetOnEventTrackingFailedListener(IOnEventTrackingFailedListener listener) => OnEventTrackingFailedListener = listener;
        public void SetOnEventTrackingSucceededListener(IOnEventTrackingSucceededListener listener) => OnEventTrackingSucceededListener = listener;
        public void SetOnDeeplinkResponseListener(IOnDeeplinkResponseListener listener) => OnDeeplinkResponseListener = listener;
    }

    public class AdjustEvent : Java.Lang.Object
    {
        public AdjustEvent(string eventToken) { EventToken = eventToken; }

        public string EventToken { get; }
        public Dictionary<string, string> CallbackParameters { get; } = new Dictionary<string, string>();

        public void AddCallbackParameter(string key, string value) => CallbackParameters[key] = value;
    }

    public static class Adjust
    {
        static Adjust() => Reset();

        public static AdjustConfig Config { get; private set; }
        public static Dictionary<string, string> SessionCallbackParameters { get; private set; }
        public static List<string> LifecycleCalls { get; private set; }
        public static List<Android.Net.Uri> OpenedUrls { get; private set; }
        public static List<AdjustEvent> TrackedEvents { get; private set; }
        public static string PushToken { get; private set; }

        /// <summary>Given by Adjust's server after attribution; the stand-in has none.</summary>
        public static string Adid => null;

        /// <summary>
        /// Only stores the config. Unlike the SDK, nothing starts tracking, and none of the
        /// listeners set on the config is ever called.
        /// </summary>
        public static void OnCreate(AdjustConfig config) => Config = config;

        public static void AddSessionCallbackParameter(string key, string value) => SessionCallbackParameters[key] = value;

        public static void OnResume() => LifecycleCalls.Add("OnResume");

        public static void OnPause() => LifecycleCalls.Add("OnPause");

        public static void AppWillOpenUrl(Android.Net.Uri url, Context context) => OpenedUrls.Add(url);

        public static void GetGoogleAdId(Context context, IOnDeviceIdsRead onDeviceIdsRead)
        {
            onDeviceIdsRead.OnGoogleAdIdRead(AdvertisingIdClient.GetAdvertisingIdInfo(context).Id);
        }

        /// <summary>
        /// Only appended to TrackedEvents. Neither event listener is ever called, whereas the SDK
        /// calls one after its server answers.
        /// </summary>
        public static void TrackEvent(AdjustEvent adjustEvent) => TrackedEvents.Add(adjustEvent);

        public static void SetPushToken(string token) => PushToken = token;

        internal static void Reset()
        {
            Config = null;
            SessionCallbackParameters = new Dictionary<string, string>();
            LifecycleCalls = new List<string>();
            OpenedUrls = new List<Android.Net.Uri>();
            TrackedEvents = new List<AdjustEvent>();
            PushToken = null;
        }
    }
}
