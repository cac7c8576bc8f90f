// Does Android's part of starting PhotoNap on the stand-in: creates the application, then starts
// the launcher, SplashActivity, or, given a photonap:// address, MainActivity with that address
// as its intent data (as Android does for the scheme filter). The stand-in prints the screen
// lines; the program stays until the app ends or its standard input closes.
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using PhotoNap.Droid;

var app = new PhotoNapAppComponent(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
app.OnCreate();
if (args.Length > 0)
    app.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(args[0]), app, typeof(MainActivity)));
else
    app.StartActivity(new Intent(app, typeof(SplashActivity)));

var input = Task.Run(() => Console.In.ReadToEnd());
Task.WaitAny(Android.OS.Process.Ended, input);
