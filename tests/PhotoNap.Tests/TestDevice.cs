using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android;
using Android.Content;
using Android.Runtime;
using PhotoNap.Droid;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PhotoNap.Tests
{
    /// <summary>
    /// A fresh device folder for each test, and the app started on the stand-in Android as the
    /// example starts it.
    /// </summary>
    static class TestDevice
    {
        public static string New()
        {
            string folder = Path.Combine(Path.GetTempPath(), "photonap-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            return folder;
        }

        /// <summary>
        /// A new app process: the application is created, then the launcher is started, or
        /// MainActivity with a link as its intent data. Unless firstLaunch, the device has
        /// launched the app before, so MainActivity does not wait for a referring link. before
        /// runs once the application is created.
        /// </summary>
        public static MainActivity Start(string link = null, bool firstLaunch = false, Action<PhotoNapAppComponent> before = null)
        {
            var app = new PhotoNapAppComponent(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            app.OnCreate();
            if (!firstLaunch) SharedPrefrence.SaveLink("first", "y");
            before?.Invoke(app);
            app.StartActivity(link == null
                ? new Intent(app, typeof(SplashActivity))
                : new Intent(Intent.ActionView, Android.Net.Uri.Parse(link), app, typeof(MainActivity)));
            return (MainActivity)CrossCurrentActivity.Current.Activity;
        }

        public static void WaitFor(Func<bool> condition, string what, int seconds = 20)
        {
            var deadline = DateTime.UtcNow.AddSeconds(seconds);
            while (!Holds(condition))
            {
                if (DateTime.UtcNow > deadline)
                    Assert.Fail("Waited for " + what + "; the screen shows:\n" + string.Join("\n", Screen.Lines));
                Thread.Sleep(50);
            }
        }

        /// <summary>A list that the app is filling on another thread may be read mid-change.</summary>
        static bool Holds(Func<bool> condition)
        {
            try { return condition(); }
            catch (InvalidOperationException) { return false; }
        }

        public static void WaitForLine(string line, int seconds = 20) => WaitFor(() => Screen.Lines.Contains(line), line, seconds);

        public static string Title(Android.App.Activity activity)
        {
            return activity.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar).Title;
        }

        /// <summary>The Forms page that a fragment container shows.</summary>
        public static T PageIn<T>(AndroidX.AppCompat.App.AppCompatActivity activity, int containerId) where T : Page
        {
            return (T)((PageFragment)activity.SupportFragmentManager.FindFragmentById(containerId)).Page;
        }

        public static IEnumerable<Xamarin.Forms.View> Views(Xamarin.Forms.View view)
        {
            yield return view;
            var children = view is Layout<Xamarin.Forms.View> layout ? layout.Children.ToList()
                : view is ContentView content && content.Content != null ? new List<Xamarin.Forms.View> { content.Content }
                : new List<Xamarin.Forms.View>();
            foreach (var descendant in children.SelectMany(Views)) yield return descendant;
        }

        /// <summary>The items that a list page's collection shows.</summary>
        public static List<PhotoNap.Models.PhotoNapItem> Items(ContentPage page)
        {
            return ((System.Collections.IEnumerable)page.FindByName<CollectionView>("cvList").ItemsSource).Cast<PhotoNap.Models.PhotoNapItem>().ToList();
        }

        /// <summary>The view that the list's item template makes for an item, as the list shows it.</summary>
        public static Xamarin.Forms.View Cell(ContentPage page, object item)
        {
            var cell = (Xamarin.Forms.View)page.FindByName<CollectionView>("cvList").ItemTemplate.CreateContent();
            cell.BindingContext = item;
            return cell;
        }

        /// <summary>Taps the image that shows the named picture, as a user would.</summary>
        public static void Tap(ContentPage page, string picture)
        {
            var image = Views(page.Content).OfType<Image>().Single(i => ((FileImageSource)i.Source)?.File == picture);
            ((TapGestureRecognizer)image.GestureRecognizers[0]).SendTapped(image);
        }
    }
}
