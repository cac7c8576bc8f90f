// Stand-in for Unity Ads and its banners: ads are ready once Initialize is called; a banner load
// hands the listener a blank view, and showing an ad is a screen line.
using Android;
using Android.App;
using Com.Unity3d.Services.Banners.View;

namespace Com.Unity3d.Ads
{
    public interface IUnityAdsListener
    {
        void OnUnityAdsError(UnityAds.UnityAdsError p0, string p1);
        void OnUnityAdsFinish(string p0, UnityAds.FinishState p1);
        void OnUnityAdsReady(string p0);
        void OnUnityAdsStart(string p0);
    }

    public static class UnityAds
    {
        static bool initialized;

        public enum UnityAdsError { NotInitialized = 0 }

        public enum FinishState { Error = 0, Skipped = 1, Completed = 2 }

        public static void Initialize(Activity activity, string gameId, IUnityAdsListener listener, bool testMode)
        {
            // Game id, listener and test mode are ignored: unlike Unity Ads, no ready, start,
            // finish or error callback ever reaches the listener.
            initialized = true;
        }

        public static bool InvokeIsReady(string placementId) => initialized;

        public static void Show(Activity activity, string placementId)
        {
            if (initialized) Screen.Show("ad shown: " + placementId);
        }

        internal static void Reset()
        {
            initialized = false;
            Services.Banners.UnityBanners.BannerListener = null;
        }
    }
}

namespace Com.Unity3d.Services.Banners
{
    public interface IUnityBannerListener
    {
        void OnUnityBannerClick(string placementId);
        void OnUnityBannerError(string placementId);
        void OnUnityBannerHide(string placementId);
        void OnUnityBannerLoaded(string placementId, global::Android.Views.View view);
        void OnUnityBannerShow(string placementId);
        void OnUnityBannerUnloaded(string placementId);
    }

    public static class UnityBanners
    {
        public static IUnityBannerListener BannerListener { get; set; }

        /// <summary>
        /// Does nothing here, where Unity Ads sets where banners appear.
        /// </summary>
        public static void SetBannerPosition(BannerPosition position)
        {
        }

        public static void Destroy()
        {
        }

        public static void LoadBanner(Activity activity, string placementId)
        {
            if (Ads.UnityAds.InvokeIsReady(placementId))
                BannerListener?.OnUnityBannerLoaded(placementId, new global::Android.Views.View { Name = "Unity banner" });
            else
                BannerListener?.OnUnityBannerError(placementId);
        }
    }
}

namespace Com.Unity3d.Services.Banners.View
{
    public enum BannerPosition { BottomCenter = 0 }
}
