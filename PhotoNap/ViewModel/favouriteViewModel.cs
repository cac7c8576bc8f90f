/*
 * Backs the favourites screen using the same pattern as the wallpaper list, but its items come
 * from the awaited GetFavItemAsync query with no category filter. Loading is async void, so the
 * constructor and commands return before Items is filled, and the view picks up the rows as they
 * are added to the ObservableCollection. Toggling a favourite saves the flipped flag and then
 * starts a reload. Tapping an image hands its original value to the IPhotoNap platform service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using PhotoNap.Models;
using Xamarin.Forms;

namespace PhotoNap.ViewModel
{
    public class favouriteViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Shared instance used by both loaders. OnItemTapped creates its own instance for the
        /// update instead.
        /// </summary>
        PhotoNapDB database = new PhotoNapDB();
        private string title = string.Empty;
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }
        private PhotoNapItem _mediaSelected;
        public ObservableCollection<PhotoNapItem> Items { get; set; }
        public Command LoadItemsCommand { get; set; }
        public ICommand FavClickCommand { get; set; }
        public ICommand Tapimgselect { get; set; }
        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        /// <summary>
        /// Returns false without raising anything when the value is unchanged. Otherwise it stores
        /// the value, runs the optional callback, and notifies under the caller's property name.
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
            // Any non-null selection toggles the favourite flag of the selected item. Listeners
            // are notified on every assignment, including a repeated or null value.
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


        public favouriteViewModel()
        {
            Title = "WallPaper";
            Items = new ObservableCollection<PhotoNapItem>();

            FavClickCommand = new Command<PhotoNapItem>(OnItemTapped);
            // The command calls an async void method directly, so Execute returns at the first
            // await, not when loading finishes.
            LoadItemsCommand = new Command(ExecuteLoadItemsCommand);
            Tapimgselect = new Command<PhotoNapItem>(OnImgTapped);

            getdata();
        }

        /// <summary>
        /// The update is awaited before getdata starts, so the reload reads the saved flag. Because
        /// getdata is async void, this method continues before the list has been refilled.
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
        /// Called from the constructor, so the view model exists with an empty Items list until the
        /// query completes.
        /// </summary>
        async void getdata()
        {
            IsBusy = true;
            try
            {
                var items = await database.GetFavItemAsync();
                // Clearing once the query is back keeps repeated or overlapping loads from
                // adding duplicate entries.
                Items.Clear();
                foreach (var item in items)
                {
                    // A flag that is not true maps to "favorite.png"; true maps to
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
                // Clears the busy flag whether the query succeeds or throws.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Repeats getdata's steps: it awaits the favourites query, clears the list, sets each icon
        /// from the flag, and adds the items back.
        /// </summary>
        async void ExecuteLoadItemsCommand()
        {
            IsBusy = true;
            try
            {
                var items = await database.GetFavItemAsync();
                // The clear happens after the await, so the old rows stay visible while the query
                // is running.
                Items.Clear();

                foreach (var item in items)
                {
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
                IsBusy = false;
            }
        }
    }
}
