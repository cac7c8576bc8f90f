/*
 * Drives the main activity through TestDevice the way a user would. Each test starts from
 * StartSeeded, then taps category tiles, hearts, images, drawer entries and the view page's
 * button. It checks titles, frame visibility, database rows and the lines written to Screen. The
 * helpers find a page by the frame that hosts it, a cell by its item, and the image or heart
 * inside that cell. The wallpaper tests point at either a one-shot local HTTP listener or a port
 * nothing listens on, to cover success and failure.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Views;
using AndroidX.DrawerLayout.Widget;
using Google.Android.Material.Navigation;
using PhotoNap.Droid;
using PhotoNap.Models;
using PhotoNap.Views;
using Xamarin.Forms;
using Xunit;

namespace PhotoNap.Tests
{
    public class BrowseTests
    {
        /// <summary>
        /// The six stored category names, used to count every seeded row; seeding must leave three
        /// per category, 18 in all.
        /// </summary>
        static readonly string[] Categories = { "Animals", "Abstarct", "Space", "Architecture", "Nature", "Love" };

        /// <summary>
        /// Treats the category grid's IsBusy turning false as the end of seeding, so the database
        /// reads that follow see every row.
        /// </summary>
        static MainActivity StartSeeded()
        {
            TestDevice.New();
            var main = TestDevice.Start();
            var grid = TestDevice.PageIn<MainPage>(main, Resource.Id.MainFrame);
            TestDevice.WaitFor(() => !grid.IsBusy, "the seeding");
            return main;
        }

        /// <summary>
        /// Taps the labelled tile on the grid in MainFrame and returns the list page that then sits
        /// in catframe.
        /// </summary>
        static WallPaperListPage OpenList(MainActivity main, string tile)
        {
            TestDevice.Tap(TestDevice.PageIn<MainPage>(main, Resource.Id.MainFrame), tile);
            return TestDevice.PageIn<WallPaperListPage>(main, Resource.Id.catframe);
        }

        /// <summary>
        /// Sends a tap through the first gesture recognizer of the one CachedImage in the item's
        /// cell; Single throws if the cell holds none or several.
        /// </summary>
        static void TapImage(ContentPage page, PhotoNapItem item)
        {
            var image = TestDevice.Views(TestDevice.Cell(page, item)).OfType<FFImageLoading.Forms.CachedImage>().Single();
            ((TapGestureRecognizer)image.GestureRecognizers[0]).SendTapped(image);
        }

        static void TapHeart(ContentPage page, PhotoNapItem item)
        {
            TestDevice.Views(TestDevice.Cell(page, item)).OfType<ImageButton>().Single().SendClicked();
        }

        /// <summary>
        /// Also asserts viewframe is visible; the cast throws if imgWallpaper's source is not a
        /// UriImageSource.
        /// </summary>
        static string ShownWallpaper(MainActivity main)
        {
            var page = TestDevice.PageIn<WallpaperPage>(main, Resource.Id.viewframe);
            Assert.Equal(ViewStates.Visible, main.FindViewById(Resource.Id.viewframe).Visibility);
            return ((UriImageSource)page.FindByName<Image>("imgWallpaper").Source).Uri.ToString();
        }

        [Fact]
        public void Category_grid_seeds_the_database_once_and_each_tile_opens_its_category_list()
        {
            var main = StartSeeded();
            Assert.Equal(18, Categories.Sum(c => new PhotoNapDB().GetItemsAsync(c).Result.Count));
            // Keys are tile labels as the grid shows them, values the category each opens; they
            // differ in case and spelling, so both are spelled out.
            var tiles = new Dictionary<string, string>
            {
                ["Animal"] = "Animals", ["Architecture"] = "Architecture", ["Space"] = "Space",
                ["Abstratct"] = "Abstarct", ["nature"] = "Nature", ["love"] = "Love",
            };
            foreach (var tile in tiles)
            {
                var list = OpenList(main, tile.Key);
                Assert.Equal(tile.Value, TestDevice.Title(main));
                Assert.Equal(ViewStates.Visible, main.FindViewById(Resource.Id.catframe).Visibility);
                Assert.Equal(ViewStates.Gone, main.FindViewById(Resource.Id.MainFrame).Visibility);
                var items = TestDevice.Items(list);
                Assert.Equal(3, items.Count);
                Assert.All(items, i => Assert.Equal(tile.Value, i.category));
                // Back returns to the grid so the next tile is tapped from MainFrame again.
                main.OnBackPressed();
            }

            // A second Start must not seed again; the fixed delay gives any second seeding time to
            // add rows before the recount.
            TestDevice.Start();
            Task.Delay(500).Wait();
            Assert.Equal(18, Categories.Sum(c => new PhotoNapDB().GetItemsAsync(c).Result.Count));
        }

        [Fact]
        public void Wallpaper_list_heart_toggles_a_favourite_that_persists_and_the_image_opens_the_view_page()
        {
            var main = StartSeeded();
            var list = OpenList(main, "Animal");
            // favorite.png is the empty heart and favourite.png the filled one, as the waits below
            // show.
            Assert.All(TestDevice.Items(list), i => Assert.Equal("favorite.png", i.isfavicon));
            var item = TestDevice.Items(list)[1];

            TapHeart(list, item);
            // The heart's database update is not awaited by the tap, so the icon change is polled.
            TestDevice.WaitFor(() => TestDevice.Items(list).Any(i => i.ID == item.ID && i.isfavicon == "favourite.png"), "the heart filled");
            Assert.Equal(item.ID, new PhotoNapDB().GetFavItemAsync().Result.Single().ID);

            // Closing and reopening the list checks that the favourite outlives the page.
            main.OnBackPressed();
            list = OpenList(main, "Animal");
            var reopened = TestDevice.Items(list).Single(i => i.ID == item.ID);
            Assert.True(reopened.isfav);
            Assert.Equal("favourite.png", reopened.isfavicon);

            TapHeart(list, reopened);
            TestDevice.WaitFor(() => TestDevice.Items(list).Any(i => i.ID == item.ID && i.isfavicon == "favorite.png"), "the heart emptied");
            Assert.Empty(new PhotoNapDB().GetFavItemAsync().Result);

            TapImage(list, reopened);
            Assert.Equal(item.original, ShownWallpaper(main));
        }

        [Fact]
        public void Favourites_list_the_favourite_items_the_heart_removes_one_and_the_image_opens_the_view_page()
        {
            var main = StartSeeded();
            var db = new PhotoNapDB();
            // Both favourites are set straight in the database before the favourites page opens,
            // so the page must load them itself.
            var love = db.GetItemsAsync("Love").Result[0];
            var space = db.GetItemsAsync("Space").Result[2];
            love.isfav = space.isfav = true;
            db.UpdateItemAsync(love).Wait();
            db.UpdateItemAsync(space).Wait();

            // The drawer entry's id is favframe while the hosting frame's id is favFrame.
            main.FindViewById<NavigationView>(Resource.Id.nav_view).Menu.PerformIdentifierAction(Resource.Id.favframe, MenuPerformFlags.None);
            Assert.Equal("Favourite", TestDevice.Title(main));
            Assert.Equal(ViewStates.Visible, main.FindViewById(Resource.Id.favFrame).Visibility);
            var favourites = TestDevice.PageIn<FavouritePage>(main, Resource.Id.favFrame);
            TestDevice.WaitFor(() => TestDevice.Items(favourites).Count == 2, "two favourites");
            // Both sides are sorted, so the page's order is not part of the check.
            Assert.Equal(new[] { love.ID, space.ID }.OrderBy(id => id), TestDevice.Items(favourites).Select(i => i.ID).OrderBy(id => id));
            Assert.All(TestDevice.Items(favourites), i => Assert.Equal("favourite.png", i.isfavicon));

            TapHeart(favourites, TestDevice.Items(favourites).Single(i => i.ID == love.ID));
            // Here the unhearted item leaves the list, not just its icon.
            TestDevice.WaitFor(() => TestDevice.Items(favourites).Count == 1, "one favourite");
            Assert.Equal(space.ID, db.GetFavItemAsync().Result.Single().ID);

            TapImage(favourites, TestDevice.Items(favourites)[0]);
            Assert.Equal(space.original, ShownWallpaper(main));
        }

        /// <summary>
        /// Binds port 0 so the OS picks a free loopback port, then releases it for the caller.
        /// </summary>
        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// Answers the first request, whatever its path, with body, then stops; the listener is
        /// already started when the URL is returned.
        /// </summary>
        static string ServeOnce(byte[] body)
        {
            int port = FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(async () =>
            {
                var context = await listener.GetContextAsync();
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
                listener.Stop();
            });
            return "http://127.0.0.1:" + port + "/wallpaper.png";
        }

        static void SetWallpaper(MainActivity main, string url)
        {
            // Opens the view page for url directly through the activity, not through a list, then
            // clicks btnSetWallpaper.
            main.gotoviewpage(url);
            TestDevice.PageIn<WallpaperPage>(main, Resource.Id.viewframe).FindByName<Button>("btnSetWallpaper").SendClicked();
        }

        [Fact]
        public void View_page_sets_the_downloaded_image_as_wallpaper_then_toasts_and_goes_back()
        {
            var main = StartSeeded();
            // A real PNG, so the served body can be compared byte for byte with the written
            // wallpaper file.
            var png = File.ReadAllBytes(Path.Combine(System.AppContext.BaseDirectory, "Resources", "drawable", "love.png"));

            SetWallpaper(main, ServeOnce(png));
            TestDevice.WaitForLine("toast: Wallpaper set Successfully");
            Assert.Equal(png, File.ReadAllBytes(WallpaperManager.WallpaperFile));
            // Screen.Lines holds earlier output too, so lines before the progress dialog are
            // skipped and the next four must come in exactly this order.
            var lines = Screen.Lines.SkipWhile(l => l != "progress: Loading").ToList();
            Assert.Equal(new[] { "progress: Loading", "wallpaper set (" + png.Length + " bytes)", "progress hidden", "toast: Wallpaper set Successfully" }, lines.Take(4));
            TestDevice.WaitFor(() => TestDevice.Title(main) == "Category", "the way back");
            Assert.Equal(ViewStates.Visible, main.FindViewById(Resource.Id.MainFrame).Visibility);
            Assert.Equal(ViewStates.Gone, main.FindViewById(Resource.Id.viewframe).Visibility);
        }

        [Fact]
        public void View_page_with_a_failed_download_hides_the_progress_and_toasts_the_failure()
        {
            var main = StartSeeded();

            // Nothing listens on this port, so the download fails to connect.
            SetWallpaper(main, "http://127.0.0.1:" + FreePort() + "/missing.png");
            TestDevice.WaitForLine("progress hidden");
            TestDevice.WaitForLine("toast: Wallpaper could not be set");
            // A short wait lets a late success line or file write show up before the negative
            // checks.
            Task.Delay(300).Wait();
            Assert.DoesNotContain(Screen.Lines, l => l == "toast: Wallpaper set Successfully" || l.StartsWith("wallpaper set"));
            Assert.False(File.Exists(WallpaperManager.WallpaperFile));
            Assert.Equal(ViewStates.Visible, main.FindViewById(Resource.Id.viewframe).Visibility);
        }

        [Fact]
        public void Drawer_Wallpapers_shows_a_new_category_grid_reloads_the_banner_and_closes_the_drawer()
        {
            var main = StartSeeded();
            var firstGrid = TestDevice.PageIn<MainPage>(main, Resource.Id.MainFrame);
            var nav = main.FindViewById<NavigationView>(Resource.Id.nav_view);
            nav.Menu.PerformIdentifierAction(Resource.Id.favframe, MenuPerformFlags.None);
            // Earlier loads already wrote banner lines, so only the one added by the Wallpapers
            // action is counted.
            int banners = Screen.Lines.Count(l => l == "adView shows Unity banner");
            var drawer = main.FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            drawer.OpenDrawer(AndroidX.Core.View.GravityCompat.Start);

            nav.Menu.PerformIdentifierAction(Resource.Id.Lockscreenframe, MenuPerformFlags.None);
            Assert.Equal("Category", TestDevice.Title(main));
            Assert.Equal(ViewStates.Visible, main.FindViewById(Resource.Id.MainFrame).Visibility);
            Assert.Equal(ViewStates.Gone, main.FindViewById(Resource.Id.favFrame).Visibility);
            // Wallpapers puts a new MainPage in MainFrame rather than showing the first grid
            // again.
            Assert.NotSame(firstGrid, TestDevice.PageIn<MainPage>(main, Resource.Id.MainFrame));
            Assert.Equal(banners + 1, Screen.Lines.Count(l => l == "adView shows Unity banner"));
            Assert.False(drawer.IsDrawerOpen(AndroidX.Core.View.GravityCompat.Start));
        }
    }
}
