/*
 * Android implementation of IPhotoNap, registered for the Xamarin.Forms DependencyService by the
 * assembly attribute. SetPNPAsync downloads an image on a background thread, sets it as the device
 * wallpaper, and reports the result with a spinner and toasts on the current activity's UI thread.
 * The other members forward navigation to MainActivity.instance. Fields are captured when the
 * service is built, so both MainActivity.instance and a current activity must exist at that
 * moment.
 */
using System;
using System.Net;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using PhotoNap.Models;
using PhotoNap.Droid;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using static Android.App.WallpaperManager;
using Xamarin.Forms.Platform.Android;
using Java.IO;

[assembly: Dependency(typeof(PhotoNap.Droid.PhotoNapService))]
namespace PhotoNap.Droid
{
    public class PhotoNapService : IPhotoNap
    {
        MainActivity activity;
        /// <summary>
        /// Captured once at construction; later changes to MainActivity.instance are not followed.
        /// </summary>
        MainActivity native = MainActivity.instance;
        /// <summary>
        /// Bound to whichever activity is current when the service is created, and reused for every
        /// later call.
        /// </summary>
        ProgressDialog Progressbar = new Android.App.ProgressDialog(CrossCurrentActivity.Current.Activity);

        /// <summary>
        /// Always returns false at once; the real outcome is shown only through toasts. The outer
        /// catch covers only starting the thread. Success hides the spinner, shows a toast, and
        /// sends a back press to the current activity.
        /// </summary>
        public bool SetPNPAsync(string url)
        {
            WallpaperManager myWallpaperManager = WallpaperManager.GetInstance(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity);

            try
            {
                showdialog();
                new Thread(new ThreadStart(() =>
                {
                    // Any failure to download, decode or set the image is turned into the failure
                    // toast, and the success steps are skipped.
                    try
                    {
                        myWallpaperManager.SetBitmap(GetImageBitmapFromUrl(url));
                    }
                    catch (System.Exception)
                    {
                        Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.RunOnUiThread(() =>
                        {
                            Progressbar.Hide();
                            Toast.MakeText(CrossCurrentActivity.Current.Activity, "Wallpaper could not be set", ToastLength.Short).Show();
                        });
                        return;
                    }
                    Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.RunOnUiThread(() =>
                    {
                        Progressbar.Hide();
                    });
                    Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.RunOnUiThread(() =>
                    {
                        Toast.MakeText(CrossCurrentActivity.Current.Activity, "Wallpaper set Successfully", ToastLength.Short).Show();
                    });
                    Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.RunOnUiThread(() =>
                    {
                        Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.OnBackPressed();
                    });
                })).Start();
                return false;

            }
            catch (System.IO.IOException e)
            {
                return false;
            }
        }
        /// <summary>
        /// Returns null when the download is empty or BitmapFactory cannot decode the bytes.
        /// Network errors from DownloadData throw and reach the caller's catch.
        /// </summary>
        private Bitmap GetImageBitmapFromUrl(string url)
        {
            Bitmap imageBitmap = null;

            using (var webClient = new WebClient())
            {
                var imageBytes = webClient.DownloadData(url);
                if (imageBytes != null && imageBytes.Length > 0)
                {
                    imageBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                }
            }

            return imageBitmap;
        }

        /// <summary>
        /// Non-cancelable spinner; in spinner style, the Progress and Max values are not displayed.
        /// </summary>
        public void showdialog()
        {
            Progressbar.SetCancelable(false);
            Progressbar.SetMessage("Loading");
            Progressbar.SetProgressStyle(ProgressDialogStyle.Spinner);
            Progressbar.Progress = 0;
            Progressbar.Max = 100;
            Progressbar.Show();
        }

        public void Navigation(string url)
        {
        }
        /// <summary>
        /// Forwards to MainActivity.instance, captured when the service was built.
        /// </summary>
        public void listPage(string name)
        {
            native.gotolistpage(name);
        }
        public void viewpage(string url)
        {
            native.gotoviewpage(url);
        }
        public void schemapage()
        {
            native.gotoSchemapage();
        }
    }
}
