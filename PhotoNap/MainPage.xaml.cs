/*
 * Main category page built with Xamarin.Forms. The constructor sets the schema button from the
 * given name and then starts getdata, which fills the local PhotoNapDB from an embedded JSON file
 * the first time. Each category button and the tap gesture pass a fixed category string to the
 * platform IPhotoNap service's listPage, and the schema buttons call its schemapage.
 */
using Newtonsoft.Json;
using PhotoNap.Models;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PhotoNap
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        #region Generic Functions

        /// <summary>
        /// Static backing field for Database, so every MainPage instance shares one PhotoNapDB,
        /// created on first read.
        /// </summary>
        static PhotoNapDB database;
        /// <summary>
        /// A null, empty or whitespace name hides both schema controls; any other name shows them
        /// with the name as the button text. getdata is async void, so the constructor does not
        /// wait for seeding to finish.
        /// </summary>
        public MainPage(string name)
        {
            InitializeComponent();
            if (!string.IsNullOrWhiteSpace(name))
            {
                ablschema.IsVisible = true;
                btnSchema.IsVisible = true;
                btnSchema.Text = name;
            }
            else
            {
                ablschema.IsVisible = false;
                btnSchema.IsVisible = false;
            }
            getdata();

        }
        #region Generic Events

        #region Animals
        /// <summary>
        /// Navigation is left to whatever IPhotoNap implementation DependencyService returns; the
        /// page only passes the category key.
        /// </summary>
        private async void btnanimal_Clicked(object sender, EventArgs e)
        {
            DependencyService.Get<IPhotoNap>().listPage("Animals");
        }

        #endregion Animals

        #region Architecture
        private async void btnarchitech_Clicked(object sender, EventArgs e)
        {
            DependencyService.Get<IPhotoNap>().listPage("Architecture");
        }

        #endregion Architecture

        #region Space
        private async void btnspace_Clicked(object sender, EventArgs e)
        {
            DependencyService.Get<IPhotoNap>().listPage("Space");
        }

        #endregion Space


        #region Abstract

        /// <summary>
        /// Both this handler and the tap gesture pass the same key, "Abstarct", which is also the
        /// name of the model list seeded below.
        /// </summary>
        private async void btnabsract_Clicked(object sender, EventArgs e)
        {
            DependencyService.Get<IPhotoNap>().listPage("Abstarct");
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            DependencyService.Get<IPhotoNap>().listPage("Abstarct");
        }

        #endregion Abstract

        #region Nature

        private async void btnature_Clicked(object sender, EventArgs e)
        {
            DependencyService.Get<IPhotoNap>().listPage("Nature");
        }

        #endregion Nature

        #region Love

        private async void btnlove_Clicked(object sender, EventArgs e)
        {
            DependencyService.Get<IPhotoNap>().listPage("Love");
        }

        #endregion Love

        #endregion Generic Events

        #region SaveJson

        /// <summary>
        /// The resource name is the assembly name plus the file name, e.g. an assembly named
        /// PhotoNap gives "PhotoNap.Photonap.json". The empty model created first is replaced by
        /// the deserialized one.
        /// </summary>
        public PhotoNapModel savejson()
        {
            String jsonFileName = "Photonap.json";
            PhotoNapModel datalist = new PhotoNapModel();
            var assembly = typeof(MainPage).GetTypeInfo().Assembly;
            using (var reader = new StreamReader(assembly.GetManifestResourceStream($"{assembly.GetName().Name}." + jsonFileName)))
            {

                String data_list = reader.ReadToEnd();
                datalist = JsonConvert.DeserializeObject<PhotoNapModel>(data_list);

            }
            return datalist;
        }



        #endregion SaveJson

        /// <summary>
        /// Seeds the database once, one category list at a time, in the order Animals, Abstarct,
        /// Space, Architecture, Nature, Love.
        /// </summary>
        private async void getdata()
        {

            IsBusy = true;
            try
            {


                PhotoNapDB db = new PhotoNapDB();
                // The Animals count acts as the marker for the whole seed. If at least one Animals
                // row exists, no category is loaded. .Result blocks until the query completes.
                if (db.GetItemsAsync("Animals").Result.Count <= 0)
                {
                    var result = savejson();

                    foreach (var item in result.Animals)
                    {
                        // Each insert is awaited, so they run in order and their failures reach
                        // the catch below.
                        await db.SaveItemAsync(item);
                    }
                    foreach (var item in result.Abstarct)
                    {
                        await db.SaveItemAsync(item);
                    }
                    foreach (var item in result.Space)
                    {
                        await db.SaveItemAsync(item);
                    }
                    foreach (var item in result.Architecture)
                    {
                        await db.SaveItemAsync(item);
                    }
                    foreach (var item in result.Nature)
                    {
                        await db.SaveItemAsync(item);
                    }

                    foreach (var item in result.Love)
                    {
                        await db.SaveItemAsync(item);
                    }
                }

            }
            catch (Exception ex)
            {
            }
            finally
            {
                // IsBusy is cleared once the count check and the saves finish.
                IsBusy = false;
            }

        }
        /// <summary>
        /// Lazily creates the shared database on first access and returns the same instance
        /// afterwards.
        /// </summary>
        public static PhotoNapDB Database
        {
            get
            {
                if (database == null)
                {
                    database = new PhotoNapDB();
                }
                return database;
            }
        }
        #region Schema Clicked
        private void btnschema_Clicked(object sender, EventArgs e)
        {
            DependencyService.Get<IPhotoNap>().schemapage();
        }

        /// <summary>
        /// Returns the base result, so the back button keeps its default behaviour.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }


        /// <summary>
        /// Same action as btnschema_Clicked: both handlers open the schema page through the
        /// platform service.
        /// </summary>
        private async void btnSchema_Clicked(object sender, EventArgs e)
        {
            DependencyService.Get<IPhotoNap>().schemapage();
        }
        #endregion Schema Clicked

        #endregion Generic Functions
    }
}
