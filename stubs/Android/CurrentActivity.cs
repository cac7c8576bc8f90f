// Stand-in for Plugin.CurrentActivity: after Init it follows the activity in front through the
// application's activity lifecycle callbacks.
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public static class CrossCurrentActivity
    {
        public static CurrentActivity Current { get; } = new CurrentActivity();
    }

    public class CurrentActivity : Java.Lang.Object, Application.IActivityLifecycleCallbacks
    {
        Application registeredWith;

        /// <summary>
        /// This stub keeps a strong reference to the activity, where Plugin.CurrentActivity keeps a
        /// weak one.
        /// </summary>
        public Activity Activity { get; set; }

        public void Init(Activity activity, Bundle bundle)
        {
            Activity = activity;
            if (registeredWith == activity.Application) return;
            registeredWith = activity.Application;
            registeredWith.RegisterActivityLifecycleCallbacks(this);
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState) => Activity = activity;

        public void OnActivityResumed(Activity activity) => Activity = activity;

        public void OnActivityDestroyed(Activity activity)
        {
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        public void OnActivityStarted(Activity activity)
        {
        }

        public void OnActivityStopped(Activity activity)
        {
        }
    }
}
