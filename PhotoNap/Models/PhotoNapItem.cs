using SQLite;

namespace PhotoNap.Models
{
    /// <summary>
    /// One wallpaper: a row of the database and an item of Photonap.json.
    /// </summary>
    public class PhotoNapItem
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string category { get; set; }
        public string original { get; set; }
        public bool isfav { get; set; }
        /// <summary>
        /// The icon file name that the view models set from isfav; not stored.
        /// </summary>
        [Ignore]
        public string isfavicon { get; set; }
    }
}
