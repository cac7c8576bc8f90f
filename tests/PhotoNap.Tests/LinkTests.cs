using System.Linq;
using System.Net;
using Android;
using Android.Content;
using Android.Provider;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Com.Adjust.Sdk;
using Google.Ads.Identifier;
using Google.Android.Material.Navigation;
using PhotoNap.Droid;
using PhotoNap.Views;
using Plugin.CurrentActivity;
using Xunit;

namespace PhotoNap.Tests
{
    public class LinkTests
    {
        const string Schema = "https://brand.example/page?sName=Sunset%20Club&x=1";

        /// <summary>
        /// Only Visible counts as shown, so Invisible and Gone both read as hidden.
        /// </summary>
        static bool Shown(Android.App.Activity activity, int id) => activity.FindViewById(id).Visibility == ViewStates.Visible;

        /// <summary>
        /// The drawer menu of nav_view is used both to read item visibility and to trigger items
        /// through PerformIdentifierAction, as a tap would.
        /// </summary>
        static IMenu Menu(Android.App.Activity activity) => activity.FindViewById<NavigationView>(Resource.Id.nav_view).Menu;

        /// <summary>Waits for the link page, which loads once MainActivity has waited for Adjust's id.</summary>
        static WebView LinkPage(MainActivity main, int seconds = 20)
        {
            // Polls until WallywebView exists and has a Url, giving up after the given seconds.
            // The ?. keeps the check false instead of throwing while the view has not been
            // inflated yet.
            TestDevice.WaitFor(() => main.FindViewById<WebView>(Resource.Id.WallywebView)?.Url != null, "the link page", seconds);
            // Looked up again after the wait, because the view may not have existed when the first
            // check ran.
            return main.FindViewById<WebView>(Resource.Id.WallywebView);
        }

        /// <summary>MainActivity opened by a link, on the link page; the page then answers with url.</summary>
        static MainActivity LinkPageAnswers(string url, bool overrides = true)
        {
            TestDevice.New();
            var main = TestDevice.Start("photonap://promo");
            var web = LinkPage(main);
            // ShouldOverrideUrlLoading returns true when the app handles the URL itself and false
            // when the web view should load it. Passing overrides: false therefore marks a URL
            // that the page keeps.
            Assert.Equal(overrides, web.WebViewClient.ShouldOverrideUrlLoading(web, url));
            return main;
        }

        /// <summary>
        /// UrlEncode turns the whole https address, including its own ? and &amp;, into a single
        /// query string after "?".
        /// </summary>
        static MainActivity SchemaPage() => LinkPageAnswers("photonap://wallpaper?" + WebUtility.UrlEncode(Schema));

        /// <summary>
        /// Used for both activities. header is the toggle button: it reads "PhotoNap" while the
        /// schema page is up, and menuItem is the drawer item that must be hidden there.
        /// </summary>
        static void AssertSchemaPage(Android.App.Activity activity, Button header, int menuItem)
        {
            Assert.Equal("Sunset Club", TestDevice.Title(activity));
            Assert.Equal("PhotoNap", header.Text);
            Assert.False(Menu(activity).FindItem(menuItem).IsVisible);
        }

        [Fact]
        public void Deep_link_is_saved_encoded_and_the_link_address_built_from_it_loads_in_the_web_layout_after_the_wait_for_Adjusts_id_and_back_leaves()
        {
            TestDevice.New();
            var started = System.DateTime.UtcNow;
            // The query "campaign=spring" checks that the whole link, query included, is kept.
            var main = TestDevice.Start("photonap://promo?campaign=spring");

            // The link is stored already encoded, so it goes into the address below as it is, with
            // no second encoding.
            string link = WebUtility.UrlEncode("photonap://promo?campaign=spring");
            Assert.Equal(link, SharedPrefrence.GetLink("referringLink"));
            string expected = "http://wallpaper-links.example/?packageName=com.companyname.photonap&lang=" + Java.Util.Locale.Default.Language
                + "&deviceId=" + Settings.Secure.GetString(main.ContentResolver, Settings.Secure.AndroidId)
                + "&isPremium=false&referringLink=" + link + "&gpsAdid=" + AdvertisingIdClient.GetAdvertisingIdInfo(main).Id
                + "&adjustId=&fScheme=photonap%3A%2F%2Fwallpaper%3F";
            Assert.Equal(expected, LinkPage(main).Url);
            // A page that appears before five seconds would mean it was built without waiting for
            // Adjust's id.
            Assert.True(System.DateTime.UtcNow - started > System.TimeSpan.FromSeconds(5), "waited for Adjust's id");
            // The same address is also kept under "Content".
            Assert.Equal(expected, SharedPrefrence.GetLink("Content"));
            Assert.Contains("MainActivity: layout Web", Screen.Lines);

            main.OnBackPressed();
            // Back from the link page leaves, so Adjust receives the one OnResume from the start
            // plus one OnPause and nothing else.
            Assert.Equal(new[] { "OnResume", "OnPause" }, Adjust.LifecycleCalls);
        }

        [Fact]
        public void Adjust_deferred_link_during_the_first_launch_wait_opens_the_link_page()
        {
            TestDevice.New();
            var main = TestDevice.Start(firstLaunch: true);

            // Calls the deferred-link listener directly, as Adjust would during the first-launch
            // wait. The listener answers false, so Adjust is not asked to launch the link itself.
            Assert.False(Adjust.Config.OnDeeplinkResponseListener.LaunchReceivedDeeplink(Android.Net.Uri.Parse("photonap://promo?c=1")));
            Assert.Equal(WebUtility.UrlEncode("photonap://promo?c=1"), SharedPrefrence.GetLink("referringLink"));
            // An 8-second limit is shorter than the 11 to 20 second first-launch wait, so the
            // deferred link must cut that wait short.
            Assert.Contains("&referringLink=" + WebUtility.UrlEncode("photonap://promo?c=1") + "&", LinkPage(main, 8).Url);
            // The category screen never appears, because the link page replaces it.
            Assert.DoesNotContain("title: Category", Screen.Lines);
        }

        [Fact]
        public void Link_page_schema_answer_shows_the_schema_page_without_menu_or_ads()
        {
            var main = SchemaPage();

            AssertSchemaPage(main, main.FindViewById<Button>(Resource.Id.btnweb), Resource.Id.Lockscreenframe);
            Assert.True(Shown(main, Resource.Id.btnweb));
            Assert.True(Shown(main, Resource.Id.wallpaperFrame));
            // The schema page lives in wallpaperFrame, so MainFrame, which holds the grid, has to
            // be hidden.
            Assert.False(Shown(main, Resource.Id.MainFrame));
            // WallywebView1 is a second web view, separate from the link page, and it loads the
            // decoded schema address.
            Assert.Equal(Schema, main.FindViewById<WebView>(Resource.Id.WallywebView1).Url);
            // The schema page shows no banner at all.
            Assert.DoesNotContain(Screen.Lines, l => l.StartsWith("adView shows"));
        }

        [Fact]
        public void Link_page_other_answers_empty_shows_the_native_screen_with_ads_http_stays_and_other_schemes_are_handed_on()
        {
            // With nothing after "?", the app still takes the URL but falls back to the category
            // grid with the Unity banner.
            var main = LinkPageAnswers("photonap://wallpaper?");
            Assert.Equal("Category", TestDevice.Title(main));
            Assert.Contains("adView shows Unity banner", Screen.Lines);

            // For an https answer ShouldOverrideUrlLoading returns false, so the link page
            // navigates there itself.
            main = LinkPageAnswers("https://wallpaper-links.example/next", overrides: false);
            Assert.Equal("https://wallpaper-links.example/next", main.FindViewById<WebView>(Resource.Id.WallywebView).Url);

            // Other schemes are taken by the app and handed on. The grid shows, but no banner.
            main = LinkPageAnswers("market://details?id=other");
            Assert.Contains("handed to another app: market://details?id=other", Screen.Lines);
            Assert.Equal("Category", TestDevice.Title(main));
            Assert.DoesNotContain(Screen.Lines, l => l.StartsWith("adView shows"));
        }

        [Fact]
        public void Header_buttons_toggle_between_the_schema_page_and_the_category_grid()
        {
            var main = SchemaPage();
            var btnweb = main.FindViewById<Button>(Resource.Id.btnweb);

            // The first click switches to the grid. The drawer item comes back, and the header now
            // offers the schema name as its way back.
            btnweb.PerformClick();
            Assert.Equal("Category", TestDevice.Title(main));
            Assert.True(Shown(main, Resource.Id.MainFrame));
            Assert.True(Menu(main).FindItem(Resource.Id.Lockscreenframe).IsVisible);
            Assert.Equal("Sunset Club", btnweb.Text);
            // MainPage, the Forms page in MainFrame, has its own btnSchema header that mirrors
            // btnweb.
            var gridHeader = (Xamarin.Forms.Button)TestDevice.PageIn<MainPage>(main, Resource.Id.MainFrame).FindByName("btnSchema");
            Assert.True(gridHeader.IsVisible);
            Assert.Equal("Sunset Club", gridHeader.Text);

            // Clicking the grid's header returns to the schema page just as btnweb does.
            gridHeader.SendClicked();
            AssertSchemaPage(main, btnweb, Resource.Id.Lockscreenframe);
            Assert.True(Shown(main, Resource.Id.wallpaperFrame));

            btnweb.PerformClick();
            // Two more clicks land back on the schema page, which shows that each click flips the
            // state.
            btnweb.PerformClick();
            AssertSchemaPage(main, btnweb, Resource.Id.Lockscreenframe);
            Assert.False(Shown(main, Resource.Id.MainFrame));
        }

        [Fact]
        public void Back_returns_to_the_category_grid_with_a_rewarded_ad_only_without_schema_and_from_the_grid_ends_the_app()
        {
            TestDevice.New();
            var main = TestDevice.Start();
            // Each entry opens a screen and names the frame it lives in.
            var screens = new (System.Action Open, int Frame)[]
            {
                (() => main.gotolistpage("Love"), Resource.Id.catframe),
                (() => Menu(main).PerformIdentifierAction(Resource.Id.favframe, MenuPerformFlags.None), Resource.Id.favFrame),
                (() => main.gotoviewpage("https://images.photonap.example/love/1.jpg"), Resource.Id.viewframe),
            };
            foreach (var screen in screens)
            {
                screen.Open();
                // Counted before Back, so the next assertion requires exactly one new rewarded ad
                // for this Back, however many came earlier.
                int ads = Screen.Lines.Count(l => l == "ad shown: rewardedVideo");
                main.OnBackPressed();
                Assert.False(Shown(main, screen.Frame));
                Assert.True(Shown(main, Resource.Id.MainFrame));
                Assert.Equal("Category", TestDevice.Title(main));
                Assert.Equal(ads + 1, Screen.Lines.Count(l => l == "ad shown: rewardedVideo"));
            }
            // Back from the grid itself ends the process, and Process.Ended completes at that
            // point.
            main.OnBackPressed();
            Assert.True(Android.OS.Process.Ended.IsCompleted);

            main = SchemaPage();
            main.OnBackPressed();
            Assert.False(Shown(main, Resource.Id.wallpaperFrame));
            Assert.True(Shown(main, Resource.Id.MainFrame));
            Assert.Equal("Category", TestDevice.Title(main));
            // Leaving the schema page by Back returns to the grid without any rewarded ad.
            Assert.DoesNotContain("ad shown: rewardedVideo", Screen.Lines);
        }

        [Fact]
        public void PhotoNapActivity_started_after_MainActivity_shows_the_drawer_on_its_own_layout()
        {
            TestDevice.New();
            var main = TestDevice.Start();
            main.StartActivity(new Intent(main, typeof(PhotoNapActivity)));
            // StartActivity makes PhotoNapActivity the current activity, and the test reads it
            // from CrossCurrentActivity.
            var other = (PhotoNapActivity)CrossCurrentActivity.Current.Activity;

            Assert.Contains("PhotoNapActivity: layout activity_photonap", Screen.Lines);
            Assert.Equal("Category", TestDevice.Title(other));
            Assert.NotNull(TestDevice.PageIn<MainPage>(other, Resource.Id.content_frame));
            Assert.True(Menu(other).FindItem(Resource.Id.nav_favourite).IsVisible);
            Assert.Equal(1, other.FindViewById<ViewGroup>(Resource.Id.bannerview).ChildCount);
            // content_frame is padded by 150 to make room for the one banner in bannerview.
            Assert.Equal(150, other.FindViewById(Resource.Id.content_frame).PaddingBottom);

            Menu(other).PerformIdentifierAction(Resource.Id.nav_favourite, MenuPerformFlags.None);
            Assert.Equal("Favourite", TestDevice.Title(other));
            Assert.True(Shown(other, Resource.Id.favourite));
            Assert.NotNull(TestDevice.PageIn<FavouritePage>(other, Resource.Id.favourite_frame));

            other.gotolistpage("Love");
            Assert.True(Shown(other, Resource.Id.listpage));
            Assert.NotNull(TestDevice.PageIn<WallPaperListPage>(other, Resource.Id.listpage_frame));
            other.gotoviewpage("https://images.photonap.example/love/1.jpg");
            Assert.True(Shown(other, Resource.Id.MainList));
            Assert.NotNull(TestDevice.PageIn<WallpaperPage>(other, Resource.Id.MainList_frame));

            // Back from the view page goes straight to the category container, skipping the list
            // page.
            other.OnBackPressed();
            Assert.True(Shown(other, Resource.Id.container));
            Assert.Equal("Category", TestDevice.Title(other));
            var grid = TestDevice.PageIn<MainPage>(other, Resource.Id.content_frame);
            Menu(other).PerformIdentifierAction(Resource.Id.nav_mainlist, MenuPerformFlags.None);
            // Choosing the main list from the drawer builds a new MainPage instead of reusing the
            // one already shown.
            Assert.NotSame(grid, TestDevice.PageIn<MainPage>(other, Resource.Id.content_frame));
        }

        [Fact]
        public void PhotoNapActivity_header_button_toggles_as_MainActivity_does()
        {
            var main = SchemaPage();
            main.StartActivity(new Intent(main, typeof(PhotoNapActivity)));
            var other = (PhotoNapActivity)CrossCurrentActivity.Current.Activity;
            var txtclinic = other.FindViewById<Button>(Resource.Id.txtclinic);
            // Opened after the schema page, PhotoNapActivity starts on the grid with txtclinic
            // offering the schema, which is the reverse of MainActivity.
            Assert.True(Shown(other, Resource.Id.txtclinic));
            Assert.Equal("Sunset Club", txtclinic.Text);

            txtclinic.PerformClick();
            // In this activity nav_mainlist is the drawer item that the schema page hides.
            AssertSchemaPage(other, txtclinic, Resource.Id.nav_mainlist);
            Assert.True(Shown(other, Resource.Id.WallpaperView));
            // The schema loads in wallyview, this activity's own web view.
            Assert.Equal(Schema, other.FindViewById<WebView>(Resource.Id.wallyview).Url);

            txtclinic.PerformClick();
            Assert.Equal("Category", TestDevice.Title(other));
            Assert.True(Shown(other, Resource.Id.container));
            Assert.Equal("Sunset Club", txtclinic.Text);
        }

        [Fact]
        public void PackageNameDroid_gives_the_manifest_package_name()
        {
            TestDevice.New();
            TestDevice.Start();
            // Read after a start, so the app's context is available.
            Assert.Equal("com.companyname.photonap", new PackageNameDroid().PackageName);
        }
    }
}
