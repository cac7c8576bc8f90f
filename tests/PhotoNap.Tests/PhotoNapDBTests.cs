/*
 * Tests PhotoNapDB on a fresh device. Items are read back by category, favourites are the rows
 * whose isfav is true, and an update made through one instance shows up in a new PhotoNapDB, so
 * the data is stored outside the instance.
 */
using System.Linq;
using System.Threading.Tasks;
using PhotoNap.Models;
using Xunit;

namespace PhotoNap.Tests
{
    public class PhotoNapDBTests
    {
        [Fact]
        public async Task Items_are_listed_by_category_and_favourites_are_the_rows_marked_isfav()
        {
            TestDevice.New();
            var db = new PhotoNapDB();
            await db.SaveItemAsync(new PhotoNapItem { category = "Abstarct", original = "https://a.example/1.jpg" });
            await db.SaveItemAsync(new PhotoNapItem { category = "Love", original = "https://a.example/2.jpg" });

            var love = (await db.GetItemsAsync("Love")).Single();
            Assert.Equal("https://a.example/2.jpg", love.original);
            Assert.Empty(await db.GetFavItemAsync());

            love.isfav = true;
            await db.UpdateItemAsync(love);
            Assert.Equal(love.ID, (await new PhotoNapDB().GetFavItemAsync()).Single().ID);
            Assert.False((await db.GetItemsAsync("Abstarct")).Single().isfav);
        }
    }
}
