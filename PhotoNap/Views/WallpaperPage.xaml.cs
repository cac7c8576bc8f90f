/*
 * Shows the image at the given URL. Its button hands that same URL to the IPhotoNap dependency
 * service to set as the wallpaper.
 */
namespace PhotoNap.Views
{
    using System;
    using Xamarin.Forms;

    public partial class WallpaperPage : ContentPage
    {
        readonly string url;
        public WallpaperPage(string url)
        {
            InitializeComponent();
            this.url = url;
            imgWallpaper.Source = url;
        }

        private void btnSetWallpaper_Clicked(object sender, EventArgs e)
        {
            DependencyService.Get<IPhotoNap>().SetPNPAsync(url);
        }
    }
}
