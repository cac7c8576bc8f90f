// Stand-in for Android itself (Mono.Android's Android.* and Java.* bindings): only what the app's
// code calls. Each change a user would see is one line on standard output, kept in Screen.Lines.
// Layouts are inflated from Resources/layout/<name>.xml beside the program, with ids taken from
// the app's Resource class. The device's storage (shared preferences, settings, ids, wallpaper)
// lives under LocalApplicationData. Creating the Application starts a new app process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android
{
    /// <summary>The device's screen: what the user would see, one line a change.</summary>
    public static class Screen
    {
        static readonly List<string> lines = new List<string>();

        public static IReadOnlyList<string> Lines
        {
            get { lock (lines) return lines.ToArray(); }
        }

        internal static void Show(string line)
        {
            lock (lines) lines.Add(line);
            Console.WriteLine(line);
        }

        internal static void Clear()
        {
            lock (lines) lines.Clear();
        }
    }

    /// <summary>The device's own folder: the app's files and what the device keeps for it.</summary>
    internal static class DeviceStorage
    {
        static readonly object gate = new object();

        internal static string Folder =>
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);

        internal static string Read(string name)
        {
            string path = Path.Combine(Folder, "device", name);
            lock (gate) return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        internal static void Write(string name, string value)
        {
            lock (gate)
            {
                Directory.CreateDirectory(Path.Combine(Folder, "device"));
                File.WriteAllText(Path.Combine(Folder, "device", name), value);
            }
        }

        /// <summary>An id made once per device.</summary>
        internal static string Id(string name, Func<string> make)
        {
            lock (gate)
            {
                string id = Read(name);
                if (id == null) Write(name, id = make());
                return id;
            }
        }
    }
}

namespace Java.Lang
{
    public class Object
    {
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public static Locale Default => new Locale { Language = DefaultLanguage() };

        public string Language { get; private set; }

        static string DefaultLanguage()
        {
            var culture = System.Globalization.CultureInfo.CurrentUICulture;
            return culture.Name == "" ? "en" : culture.TwoLetterISOLanguageName;
        }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0 }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    /// <summary>Names the app's Resource class, as Xamarin's Resource.designer.cs does.</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public bool IsApplication { get; set; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800 }

    public enum Permission { Denied = -1, Granted = 0 }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }

    public abstract class AsyncTask<TParams, TProgress, TResult> : Java.Lang.Object
    {
        protected abstract TResult RunInBackground(params TParams[] @params);

        protected virtual void OnPostExecute(TResult result)
        {
        }

        public void Execute(params TParams[] @params)
        {
            // Unlike Android, OnPostExecute runs on the same thread-pool thread right after
            // RunInBackground, not on the UI thread. One instance can also be executed again,
            // where Android throws on a second Execute.
            Task.Run(() => OnPostExecute(RunInBackground(@params)));
        }
    }

    /// <summary>The app's process. Ended completes when it is killed (the stand-in's own).</summary>
    public static class Process
    {
        static TaskCompletionSource<bool> ended = new TaskCompletionSource<bool>();

        public static Task Ended => ended.Task;

        public static int MyPid() => Environment.ProcessId;

        /// <summary>
        /// The pid is ignored, so any value ends this app. Android kills only a process the caller
        /// is allowed to kill, such as its own.
        /// </summary>
        public static void KillProcess(int pid)
        {
            Screen.Show("app ended");
            Application.EndAll();
            ended.TrySetResult(true);
        }

        /// <summary>A new process: the stand-ins forget what the last one held.</summary>
        internal static void Begin()
        {
            ended = new TaskCompletionSource<bool>();
            Screen.Clear();
            NotificationManager.Active.Clear();
            Com.Adjust.Sdk.Adjust.Reset();
            Com.Unity3d.Ads.UnityAds.Reset();
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = null;
            Xamarin.Forms.Forms.Reset();
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            // Writes to standard error instead of logcat. It returns 0, where Android's Log.d
            // returns the number of bytes written.
            Console.Error.WriteLine("D/" + tag + ": " + msg);
            return 0;
        }
    }
}

namespace Android.Media
{
    /// <summary>Only so that the namespace that the app imports exists.</summary>
    public class RingtoneManager : Java.Lang.Object
    {
    }
}

namespace Android.Graphics.Drawables
{
    /// <summary>Only so that the namespace that the app imports exists.</summary>
    public class Drawable : Java.Lang.Object
    {
    }
}

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
        internal byte[] Bytes;
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            // Only copies the bytes, without decoding them. Data that Android could not decode
            // still gives a bitmap here, where BitmapFactory returns null.
            return new Bitmap { Bytes = data.Skip(offset).Take(length).ToArray() };
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        /// <summary>The first value of the query parameter named key, decoded; null if none.</summary>
        public string GetQueryParameter(string key)
        {
            int start = text.IndexOf('?');
            if (start < 0) return null;
            string query = text.Substring(start + 1).Split('#')[0];
            foreach (string pair in query.Split('&'))
            {
                string[] parts = pair.Split(new[] { '=' }, 2);
                if (Decode(parts[0]) == key) return parts.Length > 1 ? Decode(parts[1]) : "";
            }
            return null;
        }

        static string Decode(string s) => System.Uri.UnescapeDataString(s.Replace('+', ' '));

        public override string ToString() => text;
    }
}

namespace Android.Provider
{
    public class Settings
    {
        public class Secure
        {
            public const string AndroidId = "android_id";

            public static string GetString(ContentResolver resolver, string name)
            {
                return name == AndroidId ? DeviceStorage.Id(name, () => Guid.NewGuid().ToString("N").Substring(0, 16)) : null;
            }
        }

        /// <summary>Device-wide settings, such as airplane mode, which the user sets.</summary>
        public class Global
        {
            public const string AirplaneModeOn = "airplane_mode_on";

            public static int GetInt(ContentResolver resolver, string name, int def)
            {
                return int.TryParse(DeviceStorage.Read("global_" + name), out int value) ? value : def;
            }

            /// <summary>
            /// Any app may write here. On Android, Settings.Global.putInt needs
            /// WRITE_SECURE_SETTINGS, and ordinary apps get a SecurityException.
            /// </summary>
            public static bool PutInt(ContentResolver resolver, string name, int value)
            {
                DeviceStorage.Write("global_" + name, value.ToString());
                return true;
            }
        }
    }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        /// <summary>The package named by Properties/AndroidManifest.xml beside the program.</summary>
        public string PackageName =>
            (string)XElement.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml")).Attribute("package");

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => new SharedPreferences(name);

        /// <summary>
        /// Only the notification service exists here: every other name gives null, unlike Android.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) => name == NotificationService ? new NotificationManager() : null;

        /// <summary>
        /// Runs synchronously: an explicit intent creates and resumes the new activity before this
        /// returns, while Android starts it later. An implicit intent is only printed, with none of
        /// Android's ActivityNotFoundException when no app handles it.
        /// </summary>
        public virtual void StartActivity(Intent intent)
        {
            if (intent.Component == null)
                Screen.Show("handed to another app: " + intent.Data);
            else
                Activity.Start(intent);
        }
    }

    public class ContextWrapper : Context
    {
    }

    public class ContentResolver : Java.Lang.Object
    {
    }

    public enum FileCreationMode { Private = 0 }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        void Apply();
        bool Commit();
    }

    /// <summary>Kept as shared_prefs/&lt;name&gt;.xml in the device folder, as Android keeps them.</summary>
    class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        static readonly object gate = new object();
        readonly string path;
        readonly Dictionary<string, string> edits = new Dictionary<string, string>();

        public SharedPreferences(string name)
        {
            path = Path.Combine(DeviceStorage.Folder, "shared_prefs", name + ".xml");
        }

        Dictionary<string, string> Load()
        {
            if (!File.Exists(path)) return new Dictionary<string, string>();
            return XElement.Load(path).Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
        }

        public string GetString(string key, string defValue)
        {
            lock (gate) return Load().TryGetValue(key, out string value) ? value : defValue;
        }

        public ISharedPreferencesEditor Edit() => this;

        public ISharedPreferencesEditor PutString(string key, string value)
        {
            // A null value is stored and later reads back as an empty string, whereas Android
            // removes the key. Edit returns this same object, so edits stay pending and are
            // written again by every later Commit.
            edits[key] = value;
            return this;
        }

        /// <summary>
        /// Writes to disk before returning. Android's Apply updates memory at once and writes to
        /// disk in the background.
        /// </summary>
        public void Apply() => Commit();

        public bool Commit()
        {
            lock (gate)
            {
                var map = Load();
                foreach (var edit in edits) map[edit.Key] = edit.Value;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                new XElement("map", map.Select(p => new XElement("string", new XAttribute("name", p.Key), p.Value))).Save(path);
            }
            return true;
        }
    }

    [Flags]
    public enum ActivityFlags { ClearTop = 0x4000000 }

    public enum DialogButtonType { Positive = -1 }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

        readonly Dictionary<string, string> extras = new Dictionary<string, string>();

        public Intent(Context packageContext, Type type) { Component = type; }

        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

        public Intent(string action, Android.Net.Uri uri, Context packageContext, Type type) : this(action, uri) { Component = type; }

        public string Action { get; }
        public Android.Net.Uri Data { get; }
        public Type Component { get; }
        public ActivityFlags Flags { get; private set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => extras.TryGetValue(name, out string value) ? value : null;
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public bool AllowBackup { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
    }

    /// <summary>The app. Creating it starts a new app process.</summary>
    public class Application : ContextWrapper
    {
        static Application current;
        static readonly List<Activity> running = new List<Activity>();
        readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();

        public Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
            current = this;
            EndAll();
            Android.OS.Process.Begin();
        }

        public static Context Context => current;

        public virtual void OnCreate()
        {
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            callbacks.Add(callback);
        }

        /// <summary>
        /// Only created, resumed, paused and destroyed are ever reported here. Android also calls
        /// started, stopped and save-instance-state.
        /// </summary>
        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }

        static void Tell(Action<IActivityLifecycleCallbacks> call)
        {
            foreach (var callback in current.callbacks.ToArray()) call(callback);
        }

        /// <summary>A new activity comes to the front: the one there before pauses.</summary>
        internal static void Created(Activity activity)
        {
            Activity top;
            lock (running) { top = running.LastOrDefault(); running.Add(activity); }
            if (top != null) Pause(top);
            Tell(c => c.OnActivityCreated(activity, null));
        }

        internal static void Resume(Activity activity)
        {
            lock (running) if (running.LastOrDefault() != activity) return;
            activity.Resumed = true;
            Tell(c => c.OnActivityResumed(activity));
        }

        static void Pause(Activity activity)
        {
            if (!activity.Resumed) return;
            activity.Resumed = false;
            Tell(c => c.OnActivityPaused(activity));
        }

        internal static void Finish(Activity activity)
        {
            // When the top activity finishes, the one below it is not resumed again, as it would
            // be on Android.
            lock (running) if (!running.Remove(activity)) return;
            Pause(activity);
            Tell(c => c.OnActivityDestroyed(activity));
        }

        /// <summary>The process is killed: its activities go with it, and nothing is told.</summary>
        internal static void EndAll()
        {
            lock (running) running.Clear();
        }
    }

    public class Activity : ContextWrapper
    {
        View content;

        public Intent Intent { get; private set; }

        public Application Application => (Application)Application.Context;

        internal bool Resumed;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual void OnBackPressed() => Finish();

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        public void SetContentView(int layoutResID)
        {
            var inflater = new LayoutInflater(GetType().Assembly);
            content = inflater.Inflate(layoutResID);
            Screen.Show(GetType().Name + ": layout " + inflater.Name("Layout", layoutResID));
        }

        public View FindViewById(int id) => content?.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        /// <summary>
        /// Always runs the action at once on the calling thread. Android posts it to the UI thread
        /// when called from another thread.
        /// </summary>
        public void RunOnUiThread(Action action) => action();

        public void Finish() => Application.Finish(this);

        /// <summary>Starts the activity that an explicit intent names, as Android does.</summary>
        internal static void Start(Intent intent)
        {
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            Screen.Show("start " + intent.Component.Name);
            Application.Created(activity);
            activity.OnCreate(null);
            Application.Resume(activity);
        }
    }

    public class Service : ContextWrapper
    {
    }

    public class AlertDialog : Java.Lang.Object
    {
        string title;
        string buttonText;
        EventHandler<DialogClickEventArgs> buttonHandler;

        protected string Message { get; private set; }

        /// <summary>The dialog on screen, for a test to press its button (the stand-in's own).</summary>
        public static AlertDialog Shown { get; private set; }

        public class Builder : Java.Lang.Object
        {
            public Builder(Context context)
            {
            }

            public AlertDialog Create() => new AlertDialog();
        }

        public void SetTitle(string title) => this.title = title;

        public void SetMessage(string message) => Message = message;

        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler)
        {
            buttonText = text;
            buttonHandler = handler;
        }

        /// <summary>
        /// Builds a new button on every call, whatever whichButton is, even when no button was set.
        /// Android returns null when the dialog has no such button, and its buttons also dismiss
        /// the dialog when clicked.
        /// </summary>
        public Button GetButton(int whichButton)
        {
            var button = new Button { Text = buttonText };
            button.Click += (s, e) => buttonHandler?.Invoke(this, new DialogClickEventArgs(whichButton));
            return button;
        }

        public virtual void Show()
        {
            Shown = this;
            Screen.Show("dialog " + title + ": " + Message + " [" + buttonText + "]");
        }
    }

    public enum ProgressDialogStyle { Spinner = 0 }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context)
        {
        }

        public int Progress { get; set; }
        public int Max { get; set; }

        public void SetCancelable(bool flag)
        {
        }

        public void SetProgressStyle(ProgressDialogStyle style)
        {
        }

        public override void Show() => Screen.Show("progress: " + Message);

        public void Hide() => Screen.Show("progress hidden");
    }

    /// <summary>Sets the wallpaper: the bitmap's bytes become the device folder's wallpaper file.</summary>
    public class WallpaperManager : Java.Lang.Object
    {
        public static string WallpaperFile => Path.Combine(DeviceStorage.Folder, "wallpaper");

        public static WallpaperManager GetInstance(Context context) => new WallpaperManager();

        public void SetBitmap(Android.Graphics.Bitmap bitmap)
        {
            File.WriteAllBytes(WallpaperFile, bitmap.Bytes);
            Screen.Show("wallpaper set (" + bitmap.Bytes.Length + " bytes)");
        }
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 0x40000000 }

    public class PendingIntent : Java.Lang.Object
    {
        readonly Context context;
        readonly Intent intent;

        PendingIntent(Context context, Intent intent)
        {
            this.context = context;
            this.intent = intent;
        }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent(context, intent);
        }

        /// <summary>
        /// requestCode and flags are ignored, so a OneShot intent can be sent any number of times.
        /// On Android, a one-shot PendingIntent is cancelled after its first send.
        /// </summary>
        public void Send() => context.StartActivity(intent);
    }

    public enum NotificationImportance { Default = 3 }

    public class NotificationChannel : Java.Lang.Object
    {
        /// <summary>
        /// The name and importance are dropped; only the id is kept.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; }
        public string Id { get; }
        public string Description { get; set; }
    }

    public class Notification : Java.Lang.Object
    {
        internal string ChannelId;
        internal string Title;
        internal string Text;
        public PendingIntent ContentIntent { get; internal set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        internal static readonly List<Android.Service.Notification.StatusBarNotification> Active = new List<Android.Service.Notification.StatusBarNotification>();

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            DeviceStorage.Write("channel_" + channel.Id, channel.Id);
        }

        /// <summary>As on Android 8, a notification on a channel never created is not shown.</summary>
        public void Notify(int id, Notification notification)
        {
            if (DeviceStorage.Read("channel_" + notification.ChannelId) == null) return;
            // A second notification with the same id is added beside the first, where Android
            // replaces it.
            lock (Active) Active.Add(new Android.Service.Notification.StatusBarNotification(id, notification));
            Screen.Show("notification: " + notification.Title + ": " + notification.Text);
        }

        public Android.Service.Notification.StatusBarNotification[] GetActiveNotifications()
        {
            lock (Active) return Active.ToArray();
        }
    }
}

namespace Android.Service.Notification
{
    public class StatusBarNotification : Java.Lang.Object
    {
        internal StatusBarNotification(int id, global::Android.App.Notification notification)
        {
            Id = id;
            Notification = notification;
        }

        public int Id { get; }
        public global::Android.App.Notification Notification { get; }
    }
}

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public enum MenuPerformFlags { None = 0 }

    public class View : Java.Lang.Object
    {
        /// <summary>The view's id name, or what it shows: how a screen line names it.</summary>
        internal string Name;

        public int Id { get; set; }
        public ViewStates Visibility { get; set; }
        public int PaddingBottom { get; private set; }

        public event EventHandler Click;

        public bool PerformClick()
        {
            var click = Click;
            click?.Invoke(this, EventArgs.Empty);
            return click != null;
        }

        public void SetPadding(int left, int top, int right, int bottom) => PaddingBottom = bottom;

        public virtual View FindViewById(int id) => Id == id ? this : null;

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        /// <summary>Reads what the view's own element in a layout says beyond its id.</summary>
        internal virtual void OnInflate(XElement element, LayoutInflater inflater)
        {
        }

        public override string ToString() => Name ?? GetType().Name;
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public int ChildCount
        {
            get { lock (children) return children.Count; }
        }

        public View GetChildAt(int index)
        {
            lock (children) return children[index];
        }

        public void AddView(View child)
        {
            // Nothing checks whether the child already has a parent. Android throws
            // IllegalStateException in that case.
            Attach(child);
            Screen.Show(this + " shows " + child);
        }

        public void RemoveAllViews()
        {
            lock (children) children.Clear();
        }

        internal void Attach(View child)
        {
            lock (children) children.Add(child);
        }

        public override View FindViewById(int id)
        {
            if (Id == id) return this;
            lock (children) return children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        bool IsVisible { get; }
    }

    public interface IMenu
    {
        void SetGroupVisible(int group, bool visible);
        IMenuItem FindItem(int id);
        bool PerformIdentifierAction(int id, MenuPerformFlags flags);
    }

    class MenuItem : IMenuItem
    {
        public int ItemId { get; set; }
        public int GroupId { get; set; }
        public bool IsVisible { get; set; } = true;
    }

    class Menu : IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();
        internal Func<IMenuItem, bool> Selected;

        public void SetGroupVisible(int group, bool visible)
        {
            foreach (var item in Items.Where(i => i.GroupId == group)) item.IsVisible = visible;
        }

        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);

        public bool PerformIdentifierAction(int id, MenuPerformFlags flags)
        {
            var item = FindItem(id);
            return item != null && Selected != null && Selected(item);
        }
    }

    /// <summary>Builds views from Resources/layout and Resources/menu beside the program.</summary>
    public class LayoutInflater
    {
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        internal static readonly XNamespace AppNs = "http://schemas.android.com/apk/res-auto";

        static readonly Dictionary<string, Func<View>> Widgets = new Dictionary<string, Func<View>>
        {
            ["Button"] = () => new Button(),
            ["TextView"] = () => new TextView(),
            ["WebView"] = () => new Android.Webkit.WebView(),
            ["androidx.appcompat.widget.Toolbar"] = () => new AndroidX.AppCompat.Widget.Toolbar(),
            ["androidx.drawerlayout.widget.DrawerLayout"] = () => new AndroidX.DrawerLayout.Widget.DrawerLayout(),
            ["com.google.android.material.navigation.NavigationView"] = () => new Google.Android.Material.Navigation.NavigationView(),
        };

        readonly Type resource;

        internal LayoutInflater(Assembly app)
        {
            resource = app.GetType(app.GetCustomAttribute<ResourceDesignerAttribute>().FullName);
        }

        internal string Name(string kind, int id)
        {
            return resource.GetNestedType(kind).GetFields().First(f => (int)f.GetRawConstantValue() == id).Name;
        }

        int Id(string reference)
        {
            string name = reference.Substring(reference.IndexOf('/') + 1);
            return (int)resource.GetNestedType("Id").GetField(name).GetRawConstantValue();
        }

        /// <summary>The file that a reference such as @layout/main or @menu/drawer names.</summary>
        XElement Load(string reference)
        {
            string[] parts = reference.TrimStart('@').Split('/');
            return XElement.Load(Path.Combine(AppContext.BaseDirectory, "Resources", parts[0], parts[1] + ".xml"));
        }

        internal View Inflate(int layoutId) => Inflate(Load("@layout/" + Name("Layout", layoutId)));

        internal View Inflate(string reference) => Inflate(Load(reference));

        View Inflate(XElement element)
        {
            string tag = element.Name.LocalName;
            View view = Widgets.TryGetValue(tag, out var make) ? make() : new ViewGroup();
            string id = (string)element.Attribute(AndroidNs + "id");
            if (id != null)
            {
                view.Id = Id(id);
                view.Name = id.Substring(id.IndexOf('/') + 1);
            }
            switch ((string)element.Attribute(AndroidNs + "visibility"))
            {
                case "gone": view.Visibility = ViewStates.Gone; break;
                case "invisible": view.Visibility = ViewStates.Invisible; break;
            }
            if (view is TextView text) text.Text = (string)element.Attribute(AndroidNs + "text");
            view.OnInflate(element, this);
            if (view is ViewGroup group)
            {
                foreach (var child in element.Elements()) group.Attach(Inflate(child));
            }
            return view;
        }

        internal IMenu InflateMenu(string reference)
        {
            var menu = new Menu();
            foreach (var item in Load(reference).Descendants("item"))
            {
                string group = item.Parent.Name.LocalName == "group" ? (string)item.Parent.Attribute(AndroidNs + "id") : null;
                menu.Items.Add(new MenuItem
                {
                    ItemId = Id((string)item.Attribute(AndroidNs + "id")),
                    GroupId = group == null ? 0 : Id(group),
                });
            }
            return menu;
        }
    }
}

namespace Android.Widget
{
    public class TextView : View
    {
        public string Text { get; set; }
    }

    public class Button : TextView
    {
    }

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        string text;

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };

        public void Show() => Screen.Show("toast: " + text);
    }
}

namespace Android.Webkit
{
    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageFinished(WebView view, string url)
        {
        }

        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
    }

    /// <summary>Loads nothing: it records the address, and its client is there for a page's links.</summary>
    public class WebView : View
    {
        public WebSettings Settings { get; } = new WebSettings();
        public WebViewClient WebViewClient { get; private set; }
        public string Url { get; private set; }

        public void SetWebViewClient(WebViewClient client) => WebViewClient = client;

        /// <summary>
        /// The client is never told: OnPageFinished is not called, unlike Android after a page
        /// loads.
        /// </summary>
        public void LoadUrl(string url)
        {
            Url = url;
            Screen.Show(this + " loads " + url);
        }
    }
}
