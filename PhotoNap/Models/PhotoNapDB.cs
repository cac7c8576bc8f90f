/*
 * Keeps wallpaper items in one local SQLite table through sqlite-net's async connection. Rows are
 * read by category or by the favourite flag, inserted, or updated in place. Each instance opens
 * its own connection to the same file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using SQLite;

namespace PhotoNap.Models
{
    /// <summary>
    /// The wallpaper database, PhotoNap.db3 in the app's local data folder.
    /// </summary>
    public class PhotoNapDB
    {
        readonly SQLiteAsyncConnection database;

        public PhotoNapDB()
        {
            string dbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PhotoNap.db3");
            database = new SQLiteAsyncConnection(dbPath);
            // Wait blocks the constructor until the table exists, so no query can run before it.
            // CreateTableAsync leaves an existing table and its rows in place.
            database.CreateTableAsync<PhotoNapItem>().Wait();
        }

        public Task<List<PhotoNapItem>> GetItemsAsync(string category)
        {
            return database.Table<PhotoNapItem>().Where(i => i.category == category).ToListAsync();
        }

        public Task<List<PhotoNapItem>> GetFavItemAsync()
        {
            return database.Table<PhotoNapItem>().Where(i => i.isfav == true).ToListAsync();
        }

        public Task<int> SaveItemAsync(PhotoNapItem item)
        {
            return database.InsertAsync(item);
        }

        public Task<int> UpdateItemAsync(PhotoNapItem item)
        {
            return database.UpdateAsync(item);
        }
    }
}
