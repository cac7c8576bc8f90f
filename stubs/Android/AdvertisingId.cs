// Stand-in for Google Play services' advertising id client: the device's ad id, made once.
using System;
using Android;
using Android.Content;

namespace Google.Ads.Identifier
{
    public class AdvertisingIdClient : Java.Lang.Object
    {
        public static Info GetAdvertisingIdInfo(Context context)
        {
            return new Info(DeviceStorage.Id("advertising_id", () => Guid.NewGuid().ToString()));
        }

        public class Info : Java.Lang.Object
        {
            internal Info(string id) { Id = id; }

            public string Id { get; }
        }
    }
}
