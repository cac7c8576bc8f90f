/*
 * Backs a wallpaper list screen: it loads PhotoNapItem rows for the current category from
 * PhotoNapDB into the bindable Items collection and gives each one an icon file name based on its
 * favourite flag. Tapping the favourite button or setting MediaSelected flips an item's flag,
 * saves it, and then reloads the whole list. Tapping an image passes its original value to the
 * platform's IPhotoNap service. Title and IsBusy changes reach the view through SetProperty and
 * OnPropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using PhotoNap.Models;
using Xamarin.Forms;

namespace PhotoNap.ViewModel
{
    public class WallpaperlistViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for Title; it starts empty so the first assignment in the constructor
        /// counts as a change.
        /// </summary>
        private string title = string.Empty;
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }
        private PhotoNapItem _mediaSelected;
        public string category { get; set; }
        public ObservableCollection<PhotoNapItem> Items { get; set; }
        public Command LoadItemsCommand { get; set; }
        public ICommand FavClickCommand { get; set; }
        public ICommand Tapimgselect { get; set; }
        public ICommand DownloadClickCommand { get; set; }
        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        /// <summary>
        /// If the stored value already equals the new one under EqualityComparer&lt;T&gt;.Default,
        /// nothing is stored or raised and the method returns false. Otherwise it stores the value,
        /// runs onChanged, then raises PropertyChanged with the calling property's name. For
        /// example, setting IsBusy to true twice raises the event only once.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value,
            [CallerMemberName]string propertyName = "",
            Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copying the event to a local first means a handler that unsubscribes between the
            // null check and the call cannot leave a null delegate to invoke.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        public ICommand ItemTappedCommand { get; set; }

        public PhotoNapItem MediaSelected
        {
            get
            {
                return _mediaSelected;
            }
            // Each non-null assignment toggles that item's favourite flag. The change event is
            // raised on every set, even when the value is the same.
            set
            {
                _mediaSelected = value;
                if (_mediaSelected != null)
                {
                    OnItemTapped(_mediaSelected);

                }
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("MediaSelected"));
            }
        }


        public WallpaperlistViewModel()
        {
            Title = "WallPaper";
            Items = new ObservableCollection<PhotoNapItem>();

            FavClickCommand = new Command<PhotoNapItem>(OnItemTapped);
            // Wraps the Task-returning loader so it fits the Command's parameterless action.
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());
            Tapimgselect = new Command<PhotoNapItem>(OnImgTapped);
            
            getdata();
        }

        /// <summary>
        /// The whole list is reloaded after the save, so every item's icon is rebuilt from the
        /// stored flag.
        /// </summary>
        async void OnItemTapped(PhotoNapItem mediaAsset)
        {
            isBusy = true;

            mediaAsset.isfav = !mediaAsset.isfav;
            PhotoNapDB database = new PhotoNapDB();
            await database.UpdateItemAsync(mediaAsset);
            getdata();
            isBusy = false;
        }
        async void OnImgTapped(PhotoNapItem mediaAsset)
        {
            isBusy = true;
            DependencyService.Get<IPhotoNap>().viewpage(mediaAsset.original);
            isBusy = false;
        }

        /// <summary>
        /// Clears Items, then blocks on the category query until it returns before refilling the
        /// list, so the list is complete when this method returns.
        /// </summary>
        void getdata()
        {
            IsBusy = true;
            try
            {
                Items.Clear();
                PhotoNapDB database = new PhotoNapDB();
                var items = database.GetItemsAsync(this.category).Result;
                foreach (var item in items)
                {
                    // Any value other than true gets "favorite.png"; only true gets
                    // "favourite.png".
                    if (item.isfav != true)
                    {
                        item.isfavicon = "favorite.png";
                    }
                    else
                    {
                        item.isfavicon = "favourite.png";
                    }
                    Items.Add(item);
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                // Runs even when the query throws, so the busy flag is always cleared.
                IsBusy = false;
            }
        }
        /// <summary>
        /// Finishes synchronously because getdata does not await anything.
        /// </summary>
        async Task ExecuteLoadItemsCommand()
        {
            getdata();
        }
    }
}
