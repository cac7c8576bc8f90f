/*
 * Shows favourites by binding the page to a new favouriteViewModel, which is also kept in a field.
 */
namespace PhotoNap.Views
{
    using PhotoNap.ViewModel;
    using Xamarin.Forms;

    public partial class FavouritePage : ContentPage
    {
        favouriteViewModel viewModel;
        public FavouritePage()
        {
            InitializeComponent();
            BindingContext = viewModel = new favouriteViewModel();
        }
    }
}
