// Stand-in for Xamarin.Essentials' Platform and Connectivity (the served package throws on plain
// .NET). The network is the machine's: Internet while a network interface other than loopback is
// up with an address, none in airplane mode (Settings.Global.AirplaneModeOn).
using System.Linq;
using System.Net.NetworkInformation;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Provider;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(Activity activity, Bundle bundle)
        {
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }

    public enum NetworkAccess { Unknown = 0, None = 1, Local = 2, ConstrainedInternet = 3, Internet = 4 }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess
        {
            get
            {
                if (Settings.Global.GetInt(Application.Context.ContentResolver, Settings.Global.AirplaneModeOn, 0) == 1)
                    return NetworkAccess.None;
                bool connected = NetworkInterface.GetAllNetworkInterfaces().Any(n =>
                    n.OperationalStatus == OperationalStatus.Up
                    && n.NetworkInterfaceType != NetworkInterfaceType.Loopback
                    && n.GetIPProperties().UnicastAddresses.Count > 0);
                return connected ? NetworkAccess.Internet : NetworkAccess.None;
            }
        }
    }
}
