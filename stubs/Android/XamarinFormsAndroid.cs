// Stand-in for the Android half of Xamarin.Forms (Xamarin.Forms.Platform.Android): Forms.Init
// gives Xamarin.Forms its platform services, and a page becomes a fragment that sends the page
// its Appearing when it is shown. There are no renderers: pages are not drawn.
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new Platform.Android.AndroidPlatformServices();
            Device.SetIdiom(TargetIdiom.Phone);
        }

        /// <summary>A new process: DependencyService holds no instances from the last one.</summary>
        internal static void Reset()
        {
            var field = typeof(DependencyService).GetField("DependencyImplementations", BindingFlags.NonPublic | BindingFlags.Static);
            var implementations = (IDictionary)field.GetValue(null);
            lock (implementations) implementations.Clear();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AppCompatActivity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }
    }

    public static class PageExtensions
    {
        public static AndroidX.Fragment.App.Fragment CreateSupportFragment(this ContentPage view, Context context)
        {
            return new PageFragment(view);
        }
    }

    /// <summary>A fragment that holds a Forms page (the stand-in's own).</summary>
    public class PageFragment : AndroidX.Fragment.App.Fragment
    {
        internal PageFragment(Page page) { Page = page; }

        public Page Page { get; }

        /// <summary>
        /// A blank named view stands for the page; Xamarin.Forms would render the page's controls.
        /// </summary>
        public override global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return new global::Android.Views.View { Name = Page.GetType().FullName };
        }

        public override void OnResume() => Page.SendAppearing();
    }

    /// <summary>What Xamarin.Forms asks of the platform; work runs on the calling thread.</summary>
    class AndroidPlatformServices : IPlatformServices
    {
        /// <summary>
        /// Always false; Xamarin.Forms on Android gives true on any thread but the main one.
        /// </summary>
        public bool IsInvokeRequired => false;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Fixed at Light; Xamarin.Forms reads the device's night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        /// <summary>
        /// Runs the action at once on the calling thread; Xamarin.Forms posts it to the main looper
        /// instead.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action) => action();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            var hash = MD5.HashData(Encoding.UTF8.GetBytes(input));
            return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
        }

        /// <summary>Android's sizes for the named font sizes, in scaled pixels.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            return new HttpClient().GetStreamAsync(uri, cancellationToken);
        }

        public void OpenUriAction(Uri uri) => global::Android.App.Application.Context.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri.ToString())));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            // Each tick runs on a thread-pool thread, unlike Xamarin.Forms, which calls back on
            // the main thread.
            Task.Run(async () =>
            {
                do await Task.Delay(interval); while (callback());
            });
        }

        public void QuitApplication() => global::Android.OS.Process.KillProcess(global::Android.OS.Process.MyPid());

        public Ticker CreateTicker() => throw new NotSupportedException("The stand-in draws no animations.");

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStore();

        /// <summary>
        /// An empty request, where Xamarin.Forms measures the native view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
    }

    /// <summary>The app's own store (Forms keeps its image cache there), in the device folder.</summary>
    class AppStore : IIsolatedStorageFile
    {
        static string PathOf(string path) => Path.Combine(global::Android.DeviceStorage.Folder, "store", path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(PathOf(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(PathOf(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(PathOf(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(PathOf(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return Task.FromResult<Stream>(new FileStream(PathOf(path), mode, access, share));
        }
    }
}
