using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Xamarin.Forms.Platform.Android;
using Android.Content;
using Xamarin.Forms;
using PhotoNap.Views;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.View;
using AndroidX.DrawerLayout.Widget;
using AndroidX.Fragment.App;
using Android.Webkit;
using System.Net;
using Android.Net;
using Google.Android.Material.Navigation;
using Com.Adjust.Sdk;
using Android.Provider;
using Java.Util;
using Firebase.Iid;
using Google.Ads.Identifier;
using Com.Unity3d.Ads;
using Com.Unity3d.Services.Banners;
using Com.Unity3d.Services.Banners.View;
using System.Threading.Tasks;
using Xamarin.Essentials;
using WebView = Android.Webkit.WebView;
using Button = Android.Widget.Button;
using ViewGroup = Android.Views.ViewGroup;
using AlertDialog = Android.App.AlertDialog;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;

namespace PhotoNap.Droid
{
    /// <summary>
    /// ConfigurationChanges keeps the activity alive across rotation and screen changes, so the
    /// swapped layouts and frame visibility survive them; the intent filter lets browsers open
    /// "photonap:" URIs in this activity.
    /// </summary>
    [Activity(Label = "photonap", Icon = "@mipmap/icon", Theme = "@style/MainTheme", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.UiMode | global::Android.Content.PM.ConfigChanges.ScreenLayout | global::Android.Content.PM.ConfigChanges.SmallestScreenSize, AlwaysRetainTaskState = true)]
    [IntentFilter(new[] { Intent.ActionView },
             Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
             DataScheme = "photonap")]
    public class MainActivity : FormsAppCompatActivity, IOnDeviceIdsRead, NavigationView.IOnNavigationItemSelectedListener
    {
        // Unity Ads details 
        private string _unityGameID = "YOUR_UNITY_GAME_ID";
        private bool _isTestMode = true;
        private string _placementId = "banner";

        // Static handle to the running activity, read by nativemenu and UnityAdsListener;
        // reassigned on every OnCreate.
        internal static MainActivity instance
        {
            get;
            private set;
        }
        public string Wallypackagename;
        public string schemaurl = "";
        public string WallyAdid = "";
        // Cleared by WallyWebClient when a schema or external link arrives; nativemenu and the
        // banner listener show ads only while it is true.
        public bool showads = true;
        // URL-encoded copy of schemaurl taken in nativemenu; getpewebschema decodes it again and
        // OnBackPressed checks it before showing rewarded videos.
        string W4DXscheurl = "";
        // Toolbar title taken from the schema's sName parameter, or "PhotoNap" when absent.
        string name = "";
        private DrawerLayout drawer;
        private NavigationView navigationView;
        private WebView W4DXWebViewM;
        private AndroidX.AppCompat.Widget.Toolbar toolbar;
        public Button btnweb, btnweb1;
        string titlename = "";
        // Set only when sName is present and passed to every MainPage fragment, so it stays empty
        // for the plain native menu.
        string schemaname = "";
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // These layout IDs must be set before base.OnCreate, which inflates the tab bar and
            // toolbar from them.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            base.OnCreate(savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this, savedInstanceState);
            FFImageLoading.Forms.Platform.CachedImageRenderer.Init(true);

            

            var intent = Intent;

            // Set before any asynchronous step so the Unity listener and nativemenu find this
            // activity through instance.
            instance = this;

            Android.Net.Uri data = intent.Data;

            // Passes the launch URI, which may be null on a normal launch, to Adjust for
            // attribution; the ad-ID callback lands in OnGoogleAdIdRead.
            Adjust.AppWillOpenUrl(data, this);


            Adjust.GetGoogleAdId(this, this);


            PackageNameDroid packageNameDroid = new PackageNameDroid();
            Wallypackagename = packageNameDroid.PackageName;

            try
            {
                // The link is stored URL-encoded so it can be appended as one query value in
                // gotoWallyLink; any failure is ignored and leaves no link.
                if (data != null && data.ToString() != "")
                {
                    SharedPrefrence.SaveLink("referringLink", WebUtility.UrlEncode(data.ToString()));
                }
            }
            catch (Exception) { };
            WallyAdid = SharedPrefrence.GetLink("GPSADDID");
            // Without a stored advertising ID the lookup runs on a background thread via
            // GetWallyTask; OnGoogleAdIdRead may also fill it.
            if (WallyAdid == "" || WallyAdid == null)
            {
                GetWallyTask wallyTask = new GetWallyTask(this);
                wallyTask.Execute();
            }

            // Started without awaiting; its result is discarded here and gotoWallyLink calls it
            // again for the value.
            getWallyaddid();

            var networkAccess = Connectivity.NetworkAccess;
            // Only full internet access proceeds; otherwise the dialog's OK button ends the
            // process, so the app never runs offline.
            if (networkAccess == NetworkAccess.Internet)
            {
                checkReflinkWally();
            }
            else
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(this);
                AlertDialog alertDialog = alert.Create();
                alertDialog.SetTitle("Internet");
                alertDialog.SetMessage("Internet not available, Cross check your internet connectivity and try again");
                alertDialog.SetButton("OK", (c, ev) =>
                {
                    Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                });
                alertDialog.Show();
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
        // First value wins: the ID is stored only if nothing was saved yet and the new one is not
        // empty.
        public void OnGoogleAdIdRead(string googleAdId)
        {
            if (SharedPrefrence.GetLink("GPSADDID") == "" && googleAdId != "")
                SharedPrefrence.SaveLink("GPSADDID", googleAdId);
        }
        // On first launch waits for a referring link, then sends the user either to the web flow
        // or the native menu; async void, so callers never see its completion or errors.
        public async void checkReflinkWally()
        {
            if (SharedPrefrence.GetLink("first") != "y")
            {
                // Rereads the stored link every 500 ms, at most 23 times, so the first launch
                // waits up to 11.5 seconds; a link saved in the meantime ends the wait early.
                for (int i = 0; i < 23; i++)
                {
                    if (SharedPrefrence.GetLink("referringLink") == "")
                    {
                        await Task.Delay(500);

                    }
                    else
                    {
                        i = 24; break;
                    }
                }
                // Marks the first launch done whether or not a link arrived, so later launches
                // take the else branch without waiting.
                SharedPrefrence.SaveLink("first", "y");
                if (SharedPrefrence.GetLink("referringLink") == "")
                {

                    nativeschema();

                }
                else
                {
                    SharedPrefrence.SaveLink("isdeeplink", "true");
                    gotoWallyLink();

                }
            }
            else
            {
                // Later launches decide at once from whatever link is stored, including one saved
                // by this launch's OnCreate.
                if (SharedPrefrence.GetLink("referringLink") == "")
                {

                    nativeschema();
                }
                else
                {
                    SharedPrefrence.SaveLink("isdeeplink", "true");
                    gotoWallyLink();

                }
            }
        }

        public void nativeschema()
        {

            nativemenu();
        }


        // Polls Adjust.Adid once per second: with i running 0 to 5 the loop makes at most six
        // delays, about six seconds, before returning whatever it has, possibly null or empty.
        public async Task<string> getWallyaddid()
        {
            try
            {
                string adjustId = "";


                adjustId = Adjust.Adid;
                int i = 0;

                while (adjustId == null || adjustId == "")
                {
                    await Task.Delay(1000);
                    adjustId = Adjust.Adid;
                    if (i == 5)
                    {
                        break;
                    }
                    else
                    {
                        i++;
                        continue;
                    }

                }
                return adjustId;
            }
            catch (Exception)
            {
                // Any failure yields an empty string, so the caller still builds its URL.
                return "";
            }


        }

        // Builds the web page URL from package name, language, Android ID, referring link,
        // advertising ID and Adjust ID, stores it under "Content" and opens it; openwebview reads
        // it back from there.
        public async void gotoWallyLink()
        {
            bool isdeeplink = Convert.ToBoolean(SharedPrefrence.GetLink("isdeeplink").ToLower());


            WallyAdid = SharedPrefrence.GetLink("GPSADDID");

            String refreshedToken = FirebaseInstanceId.Instance.Id;

            var adjustId = await getWallyaddid();



            string lang = Java.Util.Locale.Default.Language;


            string url = "";
            url += "http://wallpaper-links.example/?packageName=" + Wallypackagename + "&lang=" + lang;

            url += "&deviceId=" + Android.Provider.Settings.Secure.GetString(ContentResolver, Settings.Secure.AndroidId);

            url += "&isPremium=false&referringLink=" + SharedPrefrence.GetLink("referringLink") + "&gpsAdid=" + WallyAdid + "&adjustId=" + adjustId;
            // Tells the page which encoded callback scheme to use, matching the prefix that
            // WallyWebClient strips.
            url += "&fScheme=photonap%3A%2F%2Fwallpaper%3F";

            SharedPrefrence.SaveLink("Content", url);

            openwebview();
        }


        // Replaces the whole content view with the Web layout, so the drawer and frames from
        // nativemenu are not present while this page shows.
        public void openwebview()
        {
            SetContentView(Resource.Layout.Web);

            WebView wallywebView = FindViewById<WebView>(Resource.Id.WallywebView);
            wallywebView.Settings.JavaScriptEnabled = true;
            wallywebView.Settings.DomStorageEnabled = true;
            wallywebView.Settings.AllowFileAccessFromFileURLs = false;
            // File access stays on for the view, but pages loaded from file URLs may reach neither
            // other files nor other origins.
            wallywebView.Settings.AllowFileAccess = true;
            wallywebView.Settings.AllowUniversalAccessFromFileURLs = false;
            wallywebView.SetWebViewClient(new WallyWebClient(this));

            wallywebView.LoadUrl(SharedPrefrence.GetLink("Content"));
        }

        // Inflates the drawer layout and picks native or web content depending on whether
        // schemaurl was set by a callback; called again on every callback, which rebuilds the
        // whole view.
        public void nativemenu()
        {
            instance = this;
            MainActivity mActivity = MainActivity.instance;
            SetContentView(Resource.Layout.NavActivity_main);
            // Forms is reinitialised after the layout swap so the Forms pages created below attach
            // to this activity.
            Forms.Init(this, null);
            instance = this;
            Forms.Init(this, null);

            W4DXscheurl = mActivity.schemaurl;
            string WallyschemaUrl = WebUtility.UrlDecode(W4DXscheurl);
            toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            // Reads sName from the decoded schema; for an empty schemaurl it finds nothing, so the
            // title falls back to "PhotoNap".
            Android.Net.Uri schemauri = Android.Net.Uri.Parse(WallyschemaUrl);
            name = schemauri.GetQueryParameter("sName");
            if (name != "" && name != null)
            {
                schemaname = name;
            }
            else
            {
                name = "PhotoNap";
            }
            toolbar.Title = name;
            SetSupportActionBar(toolbar);

            drawer = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            var toggle = new ActionBarDrawerToggle(this, drawer, toolbar, Resource.String.navigation_drawer_open, Resource.String.navigation_drawer_close);
            drawer.AddDrawerListener(toggle);
            toggle.SyncState();





            navigationView = FindViewById<NavigationView>(Resource.Id.nav_view);
            navigationView.SetNavigationItemSelectedListener(this);

            // Starting state: only MainFrame is visible; wallpaperFrame is Invisible rather than
            // Gone, which Btnweb_Click still treats as not visible.
            FindViewById(Resource.Id.catframe).Visibility = Android.Views.ViewStates.Gone;
            FindViewById(Resource.Id.viewframe).Visibility = Android.Views.ViewStates.Gone;
            FindViewById(Resource.Id.favFrame).Visibility = Android.Views.ViewStates.Gone;
            FindViewById(Resource.Id.MainFrame).Visibility = Android.Views.ViewStates.Visible;
            FindViewById(Resource.Id.wallpaperFrame).Visibility = Android.Views.ViewStates.Invisible;

            var headerView = navigationView.GetHeaderView(0);
            btnweb = (Button)headerView.FindViewById(Resource.Id.btnweb);
            btnweb.Click += Btnweb_Click;

            // Empty schema: native category page with drawer menu and no header button. Otherwise
            // the web wallpaper frame shows and the header button lets the user switch to the
            // native page.
            if (mActivity.schemaurl == "")
            {
                btnweb.Visibility = Android.Views.ViewStates.Gone;
                hideshowmenu(false);
            }
            else
            {
                toolbar.Title = name;
                btnweb.Visibility = Android.Views.ViewStates.Visible;
                FindViewById(Resource.Id.MainFrame).Visibility = Android.Views.ViewStates.Gone;
                FindViewById(Resource.Id.wallpaperFrame).Visibility = Android.Views.ViewStates.Visible;
                W4DXWebViewM = (WebView)this.FindViewById(Resource.Id.WallywebView1);
                getpewebschema();
                hideshowmenu(true);
            }

            // Ads start only in the native case and only when showads is true; OnUnityAdsReady
            // reloads the banner later as well.
            if (mActivity.schemaurl == "" && this.showads)
            {
                UnityAds.Initialize(this, _unityGameID, new UnityAdsListener(), _isTestMode);
                Adsbanner();
            }


        }
        // Shows only wallpaperFrame and loads the decoded schema URL into its web view; depends on
        // toolbar, name and W4DXscheurl having been set by nativemenu.
        public void getpewebschema()
        {
            FindViewById(Resource.Id.MainFrame).Visibility = Android.Views.ViewStates.Gone;
            FindViewById(Resource.Id.wallpaperFrame).Visibility = Android.Views.ViewStates.Visible;
            FindViewById(Resource.Id.catframe).Visibility = Android.Views.ViewStates.Gone;
            FindViewById(Resource.Id.viewframe).Visibility = Android.Views.ViewStates.Gone;
            FindViewById(Resource.Id.favFrame).Visibility = Android.Views.ViewStates.Gone;

            W4DXWebViewM = (WebView)this.FindViewById(Resource.Id.WallywebView1);


            toolbar.Title = name;
            string WallyschemaUrl = WebUtility.UrlDecode(W4DXscheurl);
            W4DXWebViewM.Settings.JavaScriptEnabled = true;
            W4DXWebViewM.Settings.AllowFileAccessFromFileURLs = false;
            W4DXWebViewM.Settings.AllowFileAccess = true;
            W4DXWebViewM.Settings.AllowUniversalAccessFromFileURLs = false;

            // WallyschemaClient overrides no callbacks, so links inside this view simply load in
            // the view itself.
            W4DXWebViewM.SetWebViewClient(new WallyschemaClient(this));
            W4DXWebViewM.LoadUrl(WallyschemaUrl);
        }

        public void Adsbanner()
        {
            // Destroying the previous banner first keeps repeated calls, after each drawer
            // selection and each ready event, from stacking banners.
            UnityBanners.Destroy();
            // Set up Banner listeners.
            UnityBanners.BannerListener = new UnityBannerListener(this);
            UnityBanners.SetBannerPosition(BannerPosition.BottomCenter);

            // Load Banner using the given Placement ID
            UnityBanners.LoadBanner(this, _placementId);
        }


        // true keeps the web page and hides the drawer's main menu group; false shows the group
        // and puts a fresh MainPage fragment into MainFrame.
        public void hideshowmenu(bool show)
        {

            if (show)
            {
                btnweb.Text = "PhotoNap";
                toolbar.Title = name;
                navigationView.Menu.SetGroupVisible(Resource.Id.Wallymainmenu, false);
            }
            else
            {
                navigationView.Menu.SetGroupVisible(Resource.Id.Wallymainmenu, true);
                // Each call replaces MainFrame's fragment and adds a back stack entry, even when
                // the same page is already shown.
                var oFragment = new MainPage(schemaname).CreateSupportFragment(this);
                FragmentTransaction trans = SupportFragmentManager.BeginTransaction();
                 trans.Replace(Resource.Id.MainFrame, oFragment, "main");
                trans.AddToBackStack(null);
                trans.Commit();
                // titlename stays empty until the first native page or a drawer choice; "Category"
                // is the default then.
                if (titlename == "")
                {
                    titlename = "Category";
                }
                    toolbar.Title = titlename;
                btnweb.Text = name;




            }
        }

        // Header button toggles between the web wallpaper frame and the native category frame,
        // then closes the drawer if open.
        private void Btnweb_Click(object sender, EventArgs e)
        {
            if (FindViewById(Resource.Id.wallpaperFrame).Visibility == Android.Views.ViewStates.Visible)
            {

                toolbar.Title = "Category";
                FindViewById(Resource.Id.MainFrame).Visibility = Android.Views.ViewStates.Visible;

                FindViewById(Resource.Id.wallpaperFrame).Visibility = Android.Views.ViewStates.Gone;
                FindViewById(Resource.Id.catframe).Visibility = Android.Views.ViewStates.Gone;
                FindViewById(Resource.Id.viewframe).Visibility = Android.Views.ViewStates.Gone;
                FindViewById(Resource.Id.favFrame).Visibility = Android.Views.ViewStates.Gone;


                hideshowmenu(false);
            }
            else
            {
                toolbar.Title = name;
                FindViewById(Resource.Id.MainFrame).Visibility = Android.Views.ViewStates.Gone;
                FindViewById(Resource.Id.wallpaperFrame).Visibility = Android.Views.ViewStates.Visible;
                FindViewById(Resource.Id.catframe).Visibility = Android.Views.ViewStates.Gone;
                FindViewById(Resource.Id.viewframe).Visibility = Android.Views.ViewStates.Gone;
                FindViewById(Resource.Id.favFrame).Visibility = Android.Views.ViewStates.Gone;
                W4DXWebViewM = (WebView)this.FindViewById(Resource.Id.WallywebView1);
                getpewebschema();


                hideshowmenu(true);
            }


            var drawer = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            if (drawer.IsDrawerOpen(GravityCompat.Start))
            {
                drawer.CloseDrawer(GravityCompat.Start);
            }

        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            return base.OnOptionsItemSelected(item);
        }

        // Menu item IDs favframe and Lockscreenframe are distinct from the container IDs they fill
        // (favFrame and MainFrame); other items only refresh the banner and close the drawer.
        public bool OnNavigationItemSelected(Android.Views.IMenuItem item)
        {
            int id = item.ItemId;
            if (id == Resource.Id.favframe)
            {
                titlename = "Favourite";
                FindViewById(Resource.Id.catframe).Visibility = Android.Views.ViewStates.Gone;
                FindViewById(Resource.Id.viewframe).Visibility = Android.Views.ViewStates.Gone;
                FindViewById(Resource.Id.favFrame).Visibility = Android.Views.ViewStates.Visible;
                FindViewById(Resource.Id.MainFrame).Visibility = Android.Views.ViewStates.Gone;
                FindViewById(Resource.Id.wallpaperFrame).Visibility = Android.Views.ViewStates.Gone;
                var oFragment = new PhotoNap.Views.FavouritePage().CreateSupportFragment(this);
                FragmentTransaction trans = SupportFragmentManager.BeginTransaction();
                trans.Replace(Resource.Id.favFrame, oFragment, "main");
                trans.AddToBackStack(null);
                trans.Commit();
                 toolbar.Title = "Favourite";
                btnweb.Text = name;
            }
            else if (id == Resource.Id.Lockscreenframe)
            {
                titlename = "Wallpapers";
                toolbar.Title = "Category";
                FindViewById(Resource.Id.MainFrame).Visibility = Android.Views.ViewStates.Visible;

                FindViewById(Resource.Id.wallpaperFrame).Visibility = Android.Views.ViewStates.Gone;
                FindViewById(Resource.Id.catframe).Visibility = Android.Views.ViewStates.Gone;
                FindViewById(Resource.Id.viewframe).Visibility = Android.Views.ViewStates.Gone;
                FindViewById(Resource.Id.favFrame).Visibility = Android.Views.ViewStates.Gone;

                var oFragment = new MainPage(schemaname).CreateSupportFragment(this);
                FragmentTransaction trans = SupportFragmentManager.BeginTransaction();
                trans.Replace(Resource.Id.MainFrame, oFragment, "main");
                trans.AddToBackStack(null);
                trans.Commit();

                btnweb.Text = name;
            }

            // Reloads the banner on every selection, including in web mode, where
            // OnUnityBannerLoaded hides it again.
            Adsbanner();


            DrawerLayout drawer = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            drawer.CloseDrawer(GravityCompat.Start);
            // Returning true marks the item as handled.
            return true;
        }
        // From the main page Back ends the process; from any other frame it returns to MainFrame
        // with title "Category", first showing a rewarded video if no schema is set and that
        // placement is ready.
        public override void OnBackPressed()
        {
            try
            {
                if (FindViewById(Resource.Id.MainFrame).Visibility == Android.Views.ViewStates.Visible)
                {
                    // Ends the process outright instead of the default finish, so the back stack
                    // of fragments is not unwound.
                    Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                }
                else if (FindViewById(Resource.Id.favFrame).Visibility == Android.Views.ViewStates.Visible)
                {
                    if (W4DXscheurl=="" && Com.Unity3d.Ads.UnityAds.InvokeIsReady("rewardedVideo"))
                    {
                        Com.Unity3d.Ads.UnityAds.Show(this, "rewardedVideo");
                    }


                    toolbar.Title = "Category";
                    FindViewById(Resource.Id.wallpaperFrame).Visibility = Android.Views.ViewStates.Gone;
                    FindViewById(Resource.Id.favFrame).Visibility = Android.Views.ViewStates.Gone;
                    FindViewById(Resource.Id.catframe).Visibility = Android.Views.ViewStates.Gone;
                    FindViewById(Resource.Id.viewframe).Visibility = Android.Views.ViewStates.Gone;
                    FindViewById(Resource.Id.MainFrame).Visibility = Android.Views.ViewStates.Visible;

                }
                else if (FindViewById(Resource.Id.catframe).Visibility == Android.Views.ViewStates.Visible)
                {
                    if (W4DXscheurl == "" && Com.Unity3d.Ads.UnityAds.InvokeIsReady("rewardedVideo"))
                    {
                        Com.Unity3d.Ads.UnityAds.Show(this, "rewardedVideo");
                    }
                    toolbar.Title = "Category";
                    FindViewById(Resource.Id.wallpaperFrame).Visibility = Android.Views.ViewStates.Gone;
                    FindViewById(Resource.Id.favFrame).Visibility = Android.Views.ViewStates.Gone;
                    FindViewById(Resource.Id.catframe).Visibility = Android.Views.ViewStates.Gone;
                    FindViewById(Resource.Id.viewframe).Visibility = Android.Views.ViewStates.Gone;
                    FindViewById(Resource.Id.MainFrame).Visibility = Android.Views.ViewStates.Visible;

                }
                else if (FindViewById(Resource.Id.wallpaperFrame).Visibility == Android.Views.ViewStates.Visible)
                {
                    if (W4DXscheurl == "" && Com.Unity3d.Ads.UnityAds.InvokeIsReady("rewardedVideo"))
                    {
                        Com.Unity3d.Ads.UnityAds.Show(this, "rewardedVideo");
                    }
                    toolbar.Title = "Category";
                    FindViewById(Resource.Id.wallpaperFrame).Visibility = Android.Views.ViewStates.Gone;
                    FindViewById(Resource.Id.favFrame).Visibility = Android.Views.ViewStates.Gone;
                    FindViewById(Resource.Id.catframe).Visibility = Android.Views.ViewStates.Gone;
                    FindViewById(Resource.Id.viewframe).Visibility = Android.Views.ViewStates.Gone;
                    FindViewById(Resource.Id.MainFrame).Visibility = Android.Views.ViewStates.Visible;
                }
                else
                {
                    if (W4DXscheurl == "" && Com.Unity3d.Ads.UnityAds.InvokeIsReady("rewardedVideo"))
                    {
                        Com.Unity3d.Ads.UnityAds.Show(this, "rewardedVideo");
                    }
                    toolbar.Title = "Category";
                    FindViewById(Resource.Id.wallpaperFrame).Visibility = Android.Views.ViewStates.Gone;
                    FindViewById(Resource.Id.favFrame).Visibility = Android.Views.ViewStates.Gone;
                    FindViewById(Resource.Id.catframe).Visibility = Android.Views.ViewStates.Gone;
                    FindViewById(Resource.Id.viewframe).Visibility = Android.Views.ViewStates.Gone;
                    FindViewById(Resource.Id.MainFrame).Visibility = Android.Views.ViewStates.Visible;
                }

                // Any exception, such as a frame or toolbar missing from the current layout, falls
                // back to default Back handling.
                btnweb.Text = name;
            }
            catch (Exception)
            {
                base.OnBackPressed();
            }

        }


        // Shows only catframe with a WallPaperListPage for the given category and uses the
        // category as the title.
        public void gotolistpage(string cat)
        {
            toolbar.Title = cat;
            FindViewById(Resource.Id.MainFrame).Visibility = Android.Views.ViewStates.Gone;

            FindViewById(Resource.Id.wallpaperFrame).Visibility = Android.Views.ViewStates.Gone;
            FindViewById(Resource.Id.favFrame).Visibility = Android.Views.ViewStates.Gone;
            FindViewById(Resource.Id.catframe).Visibility = Android.Views.ViewStates.Visible;
            FindViewById(Resource.Id.viewframe).Visibility = Android.Views.ViewStates.Gone;
            var oFragment = new PhotoNap.Views.WallPaperListPage(cat).CreateSupportFragment(this);
            FragmentTransaction trans = SupportFragmentManager.BeginTransaction();
            trans.Replace(Resource.Id.catframe, oFragment, "main");
            trans.AddToBackStack(null);
            trans.Commit();
        }

        // Shows only viewframe with a WallpaperPage for the given value; the toolbar title is left
        // as it was.
        public void gotoviewpage(string cat)
        {

            FindViewById(Resource.Id.MainFrame).Visibility = Android.Views.ViewStates.Gone;

            FindViewById(Resource.Id.wallpaperFrame).Visibility = Android.Views.ViewStates.Gone;
            FindViewById(Resource.Id.favFrame).Visibility = Android.Views.ViewStates.Gone;
            FindViewById(Resource.Id.catframe).Visibility = Android.Views.ViewStates.Gone;
            FindViewById(Resource.Id.viewframe).Visibility = Android.Views.ViewStates.Visible;
            var oFragment = new WallpaperPage(cat).CreateSupportFragment(this);
            FragmentTransaction trans = SupportFragmentManager.BeginTransaction();
            trans.Replace(Resource.Id.viewframe, oFragment, "main");
            trans.AddToBackStack(null);
            trans.Commit();
        }

        // Switches to the web wallpaper frame and hides the native menu group; nativemenu must
        // have run first.
        public void gotoSchemapage()
        {
            getpewebschema();
            hideshowmenu(true);
        }

        // Keeps a reference to the activity but overrides nothing, so it only gives the web view
        // default in-view navigation.
        public class WallyschemaClient : WebViewClient
        {
            MainActivity wallyActivity;
            public WallyschemaClient(MainActivity wallyActivity)
            {
                this.wallyActivity = wallyActivity;
            }
       }



        // Receives Unity banner events; only a finished load changes anything in the activity.
        private class UnityBannerListener : Java.Lang.Object, IUnityBannerListener
        {
            readonly MainActivity _activity;

            public UnityBannerListener(MainActivity activity)
            {
                _activity = activity;
            }

            public void OnUnityBannerClick(string placementId) { }

            public void OnUnityBannerError(string placementId) { }

            public void OnUnityBannerHide(string placementId) 
            {
            }

            public void OnUnityBannerLoaded(string placementId, Android.Views.View view)
            {
                try {
                    // The banner goes into the adView container only while no schema is set and
                    // ads are on; otherwise the container is hidden.
                    if (_activity.schemaurl == "" && _activity.showads == true)
                    {
                        // Clearing adView before AddView keeps only one banner when loads repeat.
                        if (_activity.FindViewById<ViewGroup>(Resource.Id.adView).ChildCount > 0)
                        {
                            _activity.FindViewById<ViewGroup>(Resource.Id.adView).RemoveAllViews();
                        }
                        _activity.FindViewById(Resource.Id.adView).Visibility = Android.Views.ViewStates.Visible;
                        _activity.FindViewById<ViewGroup>(Resource.Id.adView).AddView(view);


                        ViewGroup viewGroup = (ViewGroup)_activity.FindViewById(Resource.Id.MainFrame);
                        // Bottom padding of 150 pixels keeps the main page's content above the
                        // banner.
                        viewGroup.SetPadding(0, 0, 0, 150);
                    }
                    else
                    {
                        _activity.FindViewById(Resource.Id.adView).Visibility = Android.Views.ViewStates.Gone;
                    }
                }
                catch (Exception)
                {

                }
            }

            public void OnUnityBannerShow(string placementId) { }

            public void OnUnityBannerUnloaded(string placementId) { }
        }
        // Only the ready event acts: each time an ad placement is ready the banner is reloaded
        // through the static activity handle.
        private class UnityAdsListener : Java.Lang.Object, IUnityAdsListener
        {
            public void OnUnityAdsError(UnityAds.UnityAdsError p0, string p1)
            {

            }

            public void OnUnityAdsFinish(string p0, UnityAds.FinishState p1)
            {

            }

            public void OnUnityAdsReady(string p0)
            {
                MainActivity mActivity = MainActivity.instance;
                mActivity.Adsbanner();
            }

            public void OnUnityAdsStart(string p0)
            {

            }
        }


        // Fetches the advertising ID off the main thread; on success it writes both the activity
        // field and the stored "GPSADDID".
        public class GetWallyTask : AsyncTask<string, Java.Lang.Object, string>
        {
            MainActivity Wallymainactivity;
            public GetWallyTask(MainActivity Wallymainactivity)
            {
                this.Wallymainactivity = Wallymainactivity;
            }
            protected override string RunInBackground(params string[] @params)
            {
                try
                {
                    AdvertisingIdClient.Info adInfo = AdvertisingIdClient.GetAdvertisingIdInfo(Wallymainactivity);
                    var adId = adInfo.Id;
                    Wallymainactivity.WallyAdid = adId.ToString();
                    SharedPrefrence.SaveLink("GPSADDID", adId.ToString());
                    return adId.ToString();
                }
                catch
                {
                    // Any failure, such as the ID service being unavailable, returns "Error" and
                    // stores nothing, so the next launch tries again.
                    return "Error";
                }

            }

        }

        public class WallyWebClient : WebViewClient
        {
            MainActivity mainactivity;
            public WallyWebClient(MainActivity mainactivity)
            {
                this.mainactivity = mainactivity;
            }

            public override void OnPageFinished(WebView view, string url)
            {
                base.OnPageFinished(view, url);
            }

            /// <summary>
            /// Decides where each navigation in the launch web page goes; returning true stops the
            /// web view from loading the URL itself.
            /// </summary>
            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                if (url.StartsWith("photonap://"))
                {
                    string schm = url.Replace("photonap://wallpaper?", "");
                    if (schm != "" && schm != "?")
                    {
                        if (schm.StartsWith("?"))
                        {
                            schm = schm.Remove(0, 1);
                        }
                        // A schema turns ads off and becomes schemaurl, which nativemenu then
                        // loads in the wallpaper frame.
                        mainactivity.showads = false;
                        mainactivity.schemaurl = schm;

                        mainactivity.nativeschema();
                    }
                    else
                    {
                        // An empty callback keeps ads on and opens the plain native menu.
                        mainactivity.showads = true;

                        mainactivity.nativeschema();
                    }
                    return true;
                }

                else if (url.StartsWith("http"))
                {
                    // http and https links are loaded by this view explicitly.
                    view.LoadUrl(url);
                    return false;

                }
                else
                {
                    // Any other scheme switches to the native menu with ads off and hands the URL
                    // to whichever app handles it; a URL with no handler makes StartActivity
                    // throw.
                    mainactivity.showads = false;
                    mainactivity.nativeschema();
                    Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
                    mainactivity.StartActivity(intent);
                    return true;

                }
            }
        }

    }

    /// <summary>
    /// Supplies the application's package name through IPackageName; gotoWallyLink sends it to the
    /// web page.
    /// </summary>
    public class PackageNameDroid : IPackageName
    {
        public string PackageName
        {
            get
            {
                return global::Android.App.Application.Context.PackageName;
            }

        }
    }
}
