// Stand-in for the AndroidX libraries (AppCompat, Core, DrawerLayout, Fragment): only what the
// app's code calls. Committing a fragment transaction puts each fragment's view in its container
// at once and resumes the fragment.
using System.Collections.Generic;
using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Activity
    {
        FragmentManager fragments;

        public FragmentManager SupportFragmentManager => fragments ?? (fragments = new FragmentManager(this));

        /// <summary>
        /// Does nothing here, where AppCompat makes the toolbar the activity's action bar.
        /// </summary>
        public void SetSupportActionBar(Toolbar toolbar)
        {
        }
    }

    public class ActionBarDrawerToggle : Java.Lang.Object, global::AndroidX.DrawerLayout.Widget.DrawerLayout.IDrawerListener
    {
        public ActionBarDrawerToggle(Activity activity, global::AndroidX.DrawerLayout.Widget.DrawerLayout drawerLayout, Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
        }

        /// <summary>
        /// Does nothing, as does the constructor: unlike AppCompat, no drawer indicator is drawn or
        /// kept in step with the drawer.
        /// </summary>
        public void SyncState()
        {
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        string title;

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                Screen.Show("title: " + value);
            }
        }
    }
}

namespace AndroidX.Core.View
{
    public static class GravityCompat
    {
        public const int Start = 0x800003;
    }
}

namespace AndroidX.Core.App
{
    public class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            readonly Notification notification;

            public Builder(Context context, string channelId)
            {
                notification = new Notification { ChannelId = channelId };
            }

            /// <summary>
            /// The icon is dropped. On Android, a notification with no valid small icon is rejected
            /// with an exception when posted.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel) => this;

            public Builder SetContentIntent(PendingIntent intent)
            {
                notification.ContentIntent = intent;
                return this;
            }

            public Notification Build() => notification;
        }
    }

    public class NotificationManagerCompat : Java.Lang.Object
    {
        readonly Context context;

        NotificationManagerCompat(Context context) { this.context = context; }

        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat(context);

        public void Notify(int id, Notification notification)
        {
            ((NotificationManager)context.GetSystemService(Context.NotificationService)).Notify(id, notification);
        }
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    public class DrawerLayout : ViewGroup
    {
        bool open;

        public interface IDrawerListener
        {
        }

        /// <summary>
        /// The listener is dropped, so it is never told that the drawer opened or closed.
        /// </summary>
        public void AddDrawerListener(IDrawerListener listener)
        {
        }

        public bool IsDrawerOpen(int gravity) => open;

        public void OpenDrawer(int gravity) => open = true;

        public void CloseDrawer(int gravity) => open = false;
    }
}

namespace AndroidX.Fragment.App
{
    public class Fragment : Java.Lang.Object
    {
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnResume()
        {
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly Activity activity;
        readonly Dictionary<int, Fragment> shown = new Dictionary<int, Fragment>();

        internal FragmentManager(Activity activity) { this.activity = activity; }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentById(int id)
        {
            lock (shown) return shown.TryGetValue(id, out var fragment) ? fragment : null;
        }

        internal void Show(int containerViewId, Fragment fragment)
        {
            var container = (ViewGroup)activity.FindViewById(containerViewId);
            container.RemoveAllViews();
            container.AddView(fragment.OnCreateView(null, container, null));
            lock (shown) shown[containerViewId] = fragment;
            fragment.OnResume();
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<KeyValuePair<int, Fragment>> replaced = new List<KeyValuePair<int, Fragment>>();

        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            replaced.Add(new KeyValuePair<int, Fragment>(containerViewId, fragment));
            return this;
        }

        /// <summary>
        /// No back stack is kept, so the back button cannot undo the replacement.
        /// </summary>
        public FragmentTransaction AddToBackStack(string name) => this;

        public int Commit()
        {
            foreach (var pair in replaced) manager.Show(pair.Key, pair.Value);
            // Always 0. AndroidX returns the back-stack entry's id after AddToBackStack, and a
            // negative number otherwise.
            return 0;
        }
    }
}
