/*
 * Binds the page to a WallpaperlistViewModel for the given category, sets IsBusy on appearing
 * while no items exist, and saves a tapped item as favourite through PhotoNapDB.
 */
namespace PhotoNap.Views
{
    using Newtonsoft.Json.Linq;
    using PhotoNap.Models;
    using PhotoNap.ViewModel;
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class WallPaperListPage : ContentPage
    {
        public string _category;
        WallpaperlistViewModel viewModel;
        public WallPaperListPage(string name)
        {
            InitializeComponent();
            BindingContext = viewModel = new WallpaperlistViewModel
            {
                category = name
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Only an empty Items list sets IsBusy; a filled page keeps its state.
            if (viewModel.Items.Count == 0)
            {
                viewModel.IsBusy = true;
            }
        }
        private void imgfav_Clicked(object sender, EventArgs e)
        {
            // Any sender whose BindingContext isn't a PhotoNapItem throws InvalidCastException
            // here.
            var item = (PhotoNapItem)((BindableObject)sender).BindingContext;
            item.isfav = true;
            PhotoNapDB db = new PhotoNapDB();
            db.UpdateItemAsync(item);
        }
    }
}
