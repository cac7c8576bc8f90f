/*
 * Runs once at launch: it creates the notification channel, opens MainActivity and finishes
 * itself. Because of NoHistory and Finish, pressing back in MainActivity never returns here. The
 * channel has to exist before anything is posted on CHANNEL_ID, because Android 8 and later drop
 * notifications sent on a channel that was never created.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;

namespace PhotoNap.Droid
{
    /// <summary>
    /// The launcher: creates the notification channel that PhotoNapFCMService posts on, then
    /// starts MainActivity.
    /// </summary>
    [Activity(Label = "PhotoNap", Icon = "@mipmap/icon", Theme = "@style/MainTheme", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : AppCompatActivity
    {
        public const string CHANNEL_ID = "photonap_notification_channel";
        public const int NOTIFICATION_ID = 100;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // This runs on every launch. Creating a channel with the same id again still leaves
            // one channel.
            CreateNotificationChannel();
            StartActivity(new Intent(this, typeof(MainActivity)));
            Finish();
        }

        void CreateNotificationChannel()
        {
            var channel = new NotificationChannel(CHANNEL_ID, "PhotoNap", NotificationImportance.Default)
            {
                Description = "PhotoNap notifications"
            };
            var notificationManager = (NotificationManager)GetSystemService(NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }
    }
}
