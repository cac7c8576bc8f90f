/*
 * Runs a drawer-based screen with five sibling panels (container, WallpaperView, favourite,
 * MainList, listpage), shown one at a time by toggling their visibility. Xamarin.Forms pages are
 * embedded as support fragments into each panel's frame. Setup copies the schema URL and ad flag
 * from MainActivity.instance, takes the toolbar title from the URL's sName parameter, wires the
 * drawer and the header button, and loads the category page. A non-empty schema URL lets the
 * header button switch to a WebView panel. An empty one starts Unity Ads and a bottom banner. The
 * static instance lets ad callbacks reach the live activity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using System.Net;
using AndroidX.Fragment.App;
using Com.Unity3d.Ads;
using Com.Unity3d.Services.Banners;
using Com.Unity3d.Services.Banners.View;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.View;
using Google.Android.Material.Navigation;
using AndroidX.DrawerLayout.Widget;
using Android.Net;
using PhotoNap.Views;
using Xamarin.Forms.Platform.Android;
namespace PhotoNap.Droid
{
    [Activity(Label = "PhotoNameActivity")]
    public class PhotoNapActivity : AppCompatActivity, NavigationView.IOnNavigationItemSelectedListener
    {
        DrawerLayout drawer;
        NavigationView navigationView;
        /// <summary>
        /// WebView inside the WallpaperView panel; it is looked up again on every switch to that
        /// panel rather than once at setup.
        /// </summary>
        private WebView W4DXWebViewM;
        /// <summary>
        /// URL-encoded schema URL copied from MainActivity in nativemenu. When it is empty, ads are
        /// initialised, the header button is hidden, and rewarded videos may play on back press.
        /// </summary>
        private string W4DXscheurl = "";
        /// <summary>
        /// Used as the toolbar title and header button text: the sName query value, or "PhotoNap"
        /// when that value is missing or empty.
        /// </summary>
        string name = "";
        /// <summary>
        /// Set only when sName is present, otherwise left as ""; it is passed to every MainPage
        /// that is created.
        /// </summary>
        string schemaname = "";
        /// <summary>
        /// Title restored by hideshowmenu(false). It is empty until a drawer item sets "Favourite"
        /// or "Wallpapers", and is defaulted there to "Category".
        /// </summary>
        string titlename = "";
        /// <summary>
        /// Copied from MainActivity; checked by the banner listener before inserting a banner and
        /// by OnBackPressed before showing a rewarded video.
        /// </summary>
        public bool showads = true;
        /// <summary>
        /// Assigned in nativemenu; UnityAdsListener reads it to reload the banner on the live
        /// activity.
        /// </summary>
        internal static PhotoNapActivity instance { get; private set; }
        AndroidX.AppCompat.Widget.Toolbar toolbar;
        /// <summary>
        /// Game ID and test-mode flag passed to UnityAds.Initialize; the placement ID below is
        /// passed to LoadBanner.
        /// </summary>
        private readonly string _unityGameID = "UNITY_GAME_ID";
        private readonly bool _isTestMode = true;
        private readonly string _placementId = "banner";
        public Button btnweb;
        public Button btnweb1;

        /// <summary>
        /// Having any WebViewClient installed makes the WebView load followed links itself instead
        /// of handing them to an external browser.
        /// </summary>
        public class WallyschemaClient : WebViewClient
        {
            private PhotoNapActivity wallyActivity;

            public WallyschemaClient(PhotoNapActivity wallyActivity)
            {
                this.wallyActivity = wallyActivity;
            }

        }
        /// <summary>
        /// Listener given to UnityAds.Initialize. Only the error callback (logs the message) and
        /// the ready callback act.
        /// </summary>
        class UnityAdsListener : Java.Lang.Object, IUnityAdsListener
        {
            public void OnUnityAdsError(UnityAds.UnityAdsError p0, string p1)
            {
                System.Console.WriteLine(p1);
            }

            public void OnUnityAdsFinish(string p0, UnityAds.FinishState p1)
            {

            }

            /// <summary>
            /// Each time a placement reports ready, the banner is rebuilt on the current activity;
            /// Adsbanner destroys the previous one first.
            /// </summary>
            public void OnUnityAdsReady(string p0)
            {
                PhotoNapActivity nativeview = PhotoNapActivity.instance;
                nativeview.Adsbanner();
            }

            public void OnUnityAdsStart(string p0)
            {

            }
        }

        /// <summary>
        /// All setup is delegated to nativemenu, which requires MainActivity.instance to be set
        /// already.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            nativemenu();
        }
        /// <summary>
        /// Xamarin.Forms must be initialised before hideshowmenu creates a MainPage fragment; the
        /// calls further down depend on that order.
        /// </summary>
        public void nativemenu()
        {
            instance = this;
            var nativeview = MainActivity.instance;
            SetContentView(Resource.Layout.activity_photonap);
            global::Xamarin.Forms.Forms.Init(this, null);
            instance = this;
            showads = nativeview.showads;
            global::Xamarin.Forms.Forms.Init(this, null);
            W4DXscheurl = nativeview.schemaurl;
            // The stored URL is encoded, so it is decoded before parsing. Example: a value ending
            // in %3FsName%3DAbc decodes to ?sName=Abc, and name becomes "Abc".
            var url = WebUtility.UrlDecode(W4DXscheurl);
            toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            Android.Net.Uri uri = Android.Net.Uri.Parse(url);
            name = uri.GetQueryParameter("sName");
            // Both a null result (parameter absent) and an empty value fall back to the default
            // title and leave schemaname as "".
            if ((name != "") && (name != null))
            {
                schemaname = name;
            }
            else
            {
                name = "PhotoNap";
            }
            toolbar.Title = name;
            SetSupportActionBar(toolbar);

            drawer = FindViewById<AndroidX.DrawerLayout.Widget.DrawerLayout>(Resource.Id.drawer_layout);
            // Links the toolbar's navigation icon to the drawer. SyncState makes the icon match
            // the drawer's current open or closed state, and it must come after
            // SetSupportActionBar.
            AndroidX.AppCompat.App.ActionBarDrawerToggle toggle = new AndroidX.AppCompat.App.ActionBarDrawerToggle(this, drawer, toolbar, Resource.String.navigation_drawer_open, Resource.String.navigation_drawer_close);
            drawer.AddDrawerListener(toggle);
            toggle.SyncState();

            navigationView = FindViewById<NavigationView>(Resource.Id.nav_view);
            navigationView.SetNavigationItemSelectedListener(this);

            // The starting state shows only the category container. WallpaperView is made
            // Invisible rather than Gone, which matters because Btnweb_Click checks for Visible.
            this.FindViewById(Resource.Id.favourite).Visibility = Android.Views.ViewStates.Gone;
            this.FindViewById(Resource.Id.MainList).Visibility = Android.Views.ViewStates.Gone;
            this.FindViewById(Resource.Id.listpage).Visibility = Android.Views.ViewStates.Gone;
            this.FindViewById(Resource.Id.container).Visibility = Android.Views.ViewStates.Visible;
            this.FindViewById(Resource.Id.WallpaperView).Visibility = Android.Views.ViewStates.Invisible;

            Android.Views.View header = navigationView.GetHeaderView(0);
            // The header button sits in the navigation view's first header (index 0).
            btnweb = (Button)header.FindViewById(Resource.Id.txtclinic);
            btnweb.Click += Btnweb_Click;

            // Both branches load the category page and show the wallpaper menu group through
            // hideshowmenu(false); they differ only in whether the header button is offered.
            if (nativeview.schemaurl == "")
            {
                btnweb.Visibility = Android.Views.ViewStates.Gone;
                hideshowmenu(false);
            }
            else
            {
                toolbar.Title = name;
                btnweb.Visibility = Android.Views.ViewStates.Visible;
                hideshowmenu(false);
            }
            // Ads start only when no schema URL is present. A banner is requested now, and again
            // each time the ads listener reports ready.
            if (nativeview.schemaurl == "")
            {
                UnityAds.Initialize(this, _unityGameID, new UnityAdsListener(), _isTestMode);
                Adsbanner();
            }
        }
        /// <summary>
        /// Shows the WallpaperView panel and loads the decoded schema URL with JavaScript on and
        /// file access off. Each call installs a new client and reloads the page from scratch.
        /// </summary>
        public void getpewebschema()
        {

            this.FindViewById(Resource.Id.container).Visibility = Android.Views.ViewStates.Gone;
            this.FindViewById(Resource.Id.WallpaperView).Visibility = Android.Views.ViewStates.Visible;
            this.FindViewById(Resource.Id.favourite).Visibility = Android.Views.ViewStates.Gone;
            this.FindViewById(Resource.Id.MainList).Visibility = Android.Views.ViewStates.Gone;
            this.FindViewById(Resource.Id.listpage).Visibility = Android.Views.ViewStates.Gone;
           
            W4DXWebViewM = (WebView)FindViewById(Resource.Id.wallyview);
            toolbar.Title = name;

            var schemaUrl = WebUtility.UrlDecode(W4DXscheurl);
            W4DXWebViewM.Settings.JavaScriptEnabled = true;
            W4DXWebViewM.Settings.AllowFileAccessFromFileURLs = false;
            W4DXWebViewM.Settings.AllowFileAccess = false;
            W4DXWebViewM.Settings.AllowUniversalAccessFromFileURLs = false;
            W4DXWebViewM.SetWebViewClient(new WallyschemaClient(this));
            W4DXWebViewM.LoadUrl(schemaUrl);
        }
        /// <summary>
        /// Destroying first keeps repeated calls (from ready events and from every drawer
        /// selection) from stacking banners. A new listener is bound to this activity each time.
        /// </summary>
        public void Adsbanner()
        {
            UnityBanners.Destroy();
            UnityBanners.BannerListener = new UnityBannerListener(this);
            UnityBanners.SetBannerPosition(BannerPosition.BottomCenter);
            UnityBanners.LoadBanner(this, _placementId);
        }
        /// <summary>
        /// Only the loaded callback acts; click, error, hide, show and unload do nothing.
        /// </summary>
        private class UnityBannerListener : Java.Lang.Object, IUnityBannerListener
        {
            private readonly PhotoNapActivity _activity;

            public UnityBannerListener(PhotoNapActivity activity)
            {
                _activity = activity;
            }

            public void OnUnityBannerClick(string placementId)
            {

            }

            public void OnUnityBannerError(string placementId)
            {

            }

            public void OnUnityBannerHide(string placementId)
            {

            }

            /// <summary>
            /// When ads are allowed, replaces any existing child of bannerview with the new banner,
            /// reveals it, and pads content_frame at the bottom. Any exception is discarded, so
            /// steps already done before a failure stay applied.
            /// </summary>
            public void OnUnityBannerLoaded(string placementId, View view)
            {
                try
                {
                    if (_activity.showads == true)
                    {
                        if (_activity.FindViewById<ViewGroup>(Resource.Id.bannerview).ChildCount > 0)
                        {
                            _activity.FindViewById<ViewGroup>(Resource.Id.bannerview).RemoveAllViews();
                        }

                        _activity.FindViewById(Resource.Id.bannerview).Visibility = Android.Views.ViewStates.Visible;
                        _activity.FindViewById<ViewGroup>(Resource.Id.bannerview).AddView(view);
                        ViewGroup fragmentContainer = _activity.FindViewById<ViewGroup>(Resource.Id.content_frame);
                        // SetPadding takes pixels, so the space left for the banner is 150 px
                        // whatever the screen density; the other three sides are reset to 0.
                        fragmentContainer.SetPadding(0, 0, 0, 150);
                    }

                }
                catch (System.Exception)
                {

                }
            }

            public void OnUnityBannerShow(string placementId)
            {

            }

            public void OnUnityBannerUnloaded(string placementId)
            {

            }
        }
        /// <summary>
        /// true means web mode: the wallpaper menu group is hidden and the button reads "PhotoNap".
        /// false pushes a fresh MainPage into content_frame on the back stack, shows the group,
        /// restores titlename, and sets the button text to name.
        /// </summary>
        public void hideshowmenu(bool show)
        {
            if (show)
            {
                btnweb.Text = "PhotoNap";
                toolbar.Title = name;
                navigationView.Menu.SetGroupVisible(Resource.Id.groupWallpaper, false);
            }
            else
            {
                navigationView.Menu.SetGroupVisible(Resource.Id.groupWallpaper, true);
                var fragment = new MainPage(schemaname).CreateSupportFragment(this);
                AndroidX.Fragment.App.FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();

                transaction.Replace(Resource.Id.content_frame, fragment, "main");
                transaction.AddToBackStack(null);
                transaction.Commit();
                // titlename is empty only before any drawer selection; after one, it keeps
                // "Favourite" or "Wallpapers" for later restores.
                if (titlename == "")
                {
                    titlename = "Category";
                }
                toolbar.Title = titlename;
                btnweb.Text = name;
            }

        }

        /// <summary>
        /// Toggles between the web panel and the category panel according to whether WallpaperView
        /// is Visible, then closes the drawer if it is open. From the starting Invisible state, the
        /// first click goes to the web panel.
        /// </summary>
        private void Btnweb_Click(object sender, System.EventArgs e)
        {
            if (this.FindViewById(Resource.Id.WallpaperView).Visibility == Android.Views.ViewStates.Visible)
            {
                toolbar.Title = "Category";
                this.FindViewById(Resource.Id.container).Visibility = Android.Views.ViewStates.Visible;
                this.FindViewById(Resource.Id.WallpaperView).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.favourite).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.listpage).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.MainList).Visibility = Android.Views.ViewStates.Gone;
                hideshowmenu(false);
            }
            else
            {
                toolbar.Title = name;
                this.FindViewById(Resource.Id.container).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.WallpaperView).Visibility = Android.Views.ViewStates.Visible;
                this.FindViewById(Resource.Id.favourite).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.MainList).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.listpage).Visibility = Android.Views.ViewStates.Gone;

                W4DXWebViewM = (WebView)FindViewById(Resource.Id.wallyview);
                getpewebschema();
                hideshowmenu(true);
            }
            var drawerl = FindViewById<AndroidX.DrawerLayout.Widget.DrawerLayout>(Resource.Id.drawer_layout);
            if (drawerl.IsDrawerOpen(GravityCompat.Start))
            {
                drawerl.CloseDrawer(GravityCompat.Start);
            }
        }

       public override bool OnOptionsItemSelected(IMenuItem item)
        {
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Only the favourite and main-list items change panels. Any selection reloads the banner
        /// and closes the drawer, and returning true marks the item as selected.
        /// </summary>
        public bool OnNavigationItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            if (id == Resource.Id.nav_favourite)
            {
                // Remembered so a later hideshowmenu(false) shows "Favourite" as the title.
                titlename = "Favourite";
                this.FindViewById(Resource.Id.container).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.WallpaperView).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.favourite).Visibility = Android.Views.ViewStates.Visible;
                this.FindViewById(Resource.Id.listpage).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.MainList).Visibility = Android.Views.ViewStates.Gone;

                var fragment = new FavouritePage().CreateSupportFragment(this);
                AndroidX.Fragment.App.FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.favourite_frame, fragment, "main");
                transaction.AddToBackStack(null);
                transaction.Commit();
                toolbar.Title = "Favourite";
                btnweb.Text = name;
               
            }
            else if (id == Resource.Id.nav_mainlist)
            {
                // The toolbar shows "Category" now, but a later hideshowmenu(false) will show
                // "Wallpapers" from this field.
                titlename = "Wallpapers";
                toolbar.Title = "Category";
                this.FindViewById(Resource.Id.container).Visibility = Android.Views.ViewStates.Visible;
                this.FindViewById(Resource.Id.WallpaperView).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.favourite).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.MainList).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.listpage).Visibility = Android.Views.ViewStates.Gone;
                var fragment = new MainPage(schemaname).CreateSupportFragment(this);
                AndroidX.Fragment.App.FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.content_frame, fragment, "main");
                transaction.AddToBackStack(null);
                transaction.Commit();
                btnweb.Text = name;
            }
            Adsbanner();
            var drawer = FindViewById<AndroidX.DrawerLayout.Widget.DrawerLayout>(Resource.Id.drawer_layout);
            drawer.CloseDrawer(GravityCompat.Start);
            return true;
        }
        /// <summary>
        /// From the category container, back ends the process. From any other panel it may show a
        /// rewarded video and then returns to the container. The base handler is never called, so
        /// the back key does not pop the fragment back stack.
        /// </summary>
        public override void OnBackPressed()
        {
            if (this.FindViewById(Resource.Id.container).Visibility == Android.Views.ViewStates.Visible)
            {
                Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
            }
            else if (this.FindViewById(Resource.Id.favourite).Visibility == Android.Views.ViewStates.Visible)
            {
                // A rewarded video plays only when there is no schema URL, ads are on, and the
                // "rewardedVideo" placement reports ready. The same check repeats in each branch
                // below.
                if ((W4DXscheurl == "") && (showads == true) && UnityAds.InvokeIsReady("rewardedVideo"))
                {
                    UnityAds.Show(this, "rewardedVideo");
                }
                toolbar.Title = "Category";
                this.FindViewById(Resource.Id.WallpaperView).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.favourite).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.listpage).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.MainList).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.container).Visibility = Android.Views.ViewStates.Visible;
            }
            else if (this.FindViewById(Resource.Id.listpage).Visibility == Android.Views.ViewStates.Visible)
            {
                if ((W4DXscheurl == "") && (showads == true) && UnityAds.InvokeIsReady("rewardedVideo"))
                {
                    UnityAds.Show(this, "rewardedVideo");
                }
                toolbar.Title = "Category";
                this.FindViewById(Resource.Id.WallpaperView).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.favourite).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.listpage).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.MainList).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.container).Visibility = Android.Views.ViewStates.Visible;
            }
            else if (this.FindViewById(Resource.Id.WallpaperView).Visibility == Android.Views.ViewStates.Visible)
            {
                if ((W4DXscheurl == "") && (showads == true)&& UnityAds.InvokeIsReady("rewardedVideo"))
                {
                    UnityAds.Show(this, "rewardedVideo");
                }
                toolbar.Title = "Category";
                this.FindViewById(Resource.Id.WallpaperView).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.favourite).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.listpage).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.MainList).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.container).Visibility = Android.Views.ViewStates.Visible;
            }
            else
            {
                if ((W4DXscheurl == "") && (showads == true) && UnityAds.InvokeIsReady("rewardedVideo"))
                {
                    UnityAds.Show(this, "rewardedVideo");
                }
                toolbar.Title = "Category";
                this.FindViewById(Resource.Id.WallpaperView).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.favourite).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.listpage).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.MainList).Visibility = Android.Views.ViewStates.Gone;
                this.FindViewById(Resource.Id.container).Visibility = Android.Views.ViewStates.Visible;
            }

        }
        /// <summary>
        /// Shows the listpage panel titled with cat and pushes a WallPaperListPage for it onto the
        /// back stack; the back key later returns to the container.
        /// </summary>
        public void gotolistpage(string cat)
        {
            toolbar.Title = cat;
            this.FindViewById(Resource.Id.container).Visibility = Android.Views.ViewStates.Gone;
            this.FindViewById(Resource.Id.WallpaperView).Visibility = Android.Views.ViewStates.Gone;
            this.FindViewById(Resource.Id.favourite).Visibility = Android.Views.ViewStates.Gone;
            this.FindViewById(Resource.Id.MainList).Visibility = Android.Views.ViewStates.Gone;
            this.FindViewById(Resource.Id.listpage).Visibility = Android.Views.ViewStates.Visible;

            var fragment = new WallPaperListPage(cat).CreateSupportFragment(this);
            AndroidX.Fragment.App.FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
            transaction.Replace(Resource.Id.listpage_frame, fragment, "main");
            transaction.AddToBackStack(null);
            transaction.Commit();
        }
        /// <summary>
        /// Shows the MainList panel with a WallpaperPage for cat and leaves the toolbar title
        /// unchanged.
        /// </summary>
        public void gotoviewpage(string cat)
        {
            this.FindViewById(Resource.Id.container).Visibility = Android.Views.ViewStates.Gone;
            this.FindViewById(Resource.Id.WallpaperView).Visibility = Android.Views.ViewStates.Gone;
            this.FindViewById(Resource.Id.favourite).Visibility = Android.Views.ViewStates.Gone;
            this.FindViewById(Resource.Id.listpage).Visibility = Android.Views.ViewStates.Gone;
            this.FindViewById(Resource.Id.MainList).Visibility = Android.Views.ViewStates.Visible;
            
            var fragment = new WallpaperPage(cat).CreateSupportFragment(this);
            AndroidX.Fragment.App.FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
            transaction.Replace(Resource.Id.MainList_frame, fragment, "main");
            transaction.AddToBackStack(null);
            transaction.Commit();
            
        }
        /// <summary>
        /// Same as the web branch of Btnweb_Click, except that it does not close the drawer.
        /// </summary>
        public void gotoSchemapage()
        {
            getpewebschema();
            hideshowmenu(true);
            
        }

    }
}
