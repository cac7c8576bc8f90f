/*
 * Startup tests. A first launch waits 11 to 20 seconds for a referring link before it shows the
 * category screen and banner, and it stores the advertising id under "GPSADDID"; a later launch
 * skips the wait. When airplane mode is set before the start, an Internet alert takes the place of
 * the grid, and its OK ends the process.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Android;
using Android.App;
using Android.Provider;
using Android.Views;
using Android.Widget;
using Google.Android.Material.Navigation;
using Google.Ads.Identifier;
using PhotoNap.Droid;
using Xunit;

namespace PhotoNap.Tests
{
    public class StartTests
    {
        [Fact]
        public void First_launch_waits_for_a_referring_link_then_shows_the_category_screen_and_later_launches_do_not_wait()
        {
            TestDevice.New();
            var clock = Stopwatch.StartNew();
            var main = TestDevice.Start(firstLaunch: true);
            TestDevice.WaitForLine("adView shows Unity banner");
            // The banner line marks the end of the wait. Arriving before 11 seconds would mean no
            // wait happened.
            Assert.InRange(clock.Elapsed.TotalSeconds, 11, 20);

            Assert.Equal("Category", main.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar).Title);
            Assert.NotNull(TestDevice.PageIn<MainPage>(main, Resource.Id.MainFrame));
            Assert.Equal(ViewStates.Visible, main.FindViewById(Resource.Id.MainFrame).Visibility);
            // The banner padding is applied after the banner appears, so the test polls for up to
            // a second.
            TestDevice.WaitFor(() => main.FindViewById(Resource.Id.MainFrame).PaddingBottom == 150, "MainFrame padded for the banner", 1);
            Assert.Equal(1, main.FindViewById<ViewGroup>(Resource.Id.adView).ChildCount);
            Assert.Equal(ViewStates.Gone, main.FindViewById(Resource.Id.btnweb).Visibility);
            Assert.True(main.FindViewById<NavigationView>(Resource.Id.nav_view).Menu.FindItem(Resource.Id.Lockscreenframe).IsVisible);
            Assert.Equal(AdvertisingIdClient.GetAdvertisingIdInfo(main).Id, SharedPrefrence.GetLink("GPSADDID"));

            clock.Restart();
            // TestDevice.New is not called again, so this counts as a later launch and must finish
            // within 5 seconds.
            TestDevice.Start(firstLaunch: true);
            Assert.Contains("title: Category", Screen.Lines);
            Assert.Contains("adView shows Unity banner", Screen.Lines);
            Assert.InRange(clock.Elapsed.TotalSeconds, 0, 5);
        }

        [Fact]
        public void Offline_start_shows_the_Internet_alert_whose_OK_ends_the_app()
        {
            TestDevice.New();
            // before runs ahead of startup, so the app starts offline.
            TestDevice.Start(before: app => Settings.Global.PutInt(app.ContentResolver, Settings.Global.AirplaneModeOn, 1));

            Assert.Contains(Screen.Lines, l => l.StartsWith("dialog Internet: Internet not available"));
            Assert.DoesNotContain("title: Category", Screen.Lines);
            // The process stays alive until the alert is answered.
            Assert.False(Android.OS.Process.Ended.IsCompleted);

            AlertDialog.Shown.GetButton((int)Android.Content.DialogButtonType.Positive).PerformClick();
            Assert.True(Android.OS.Process.Ended.IsCompleted);
            Assert.Equal("app ended", Screen.Lines.Last());
        }
    }
}
