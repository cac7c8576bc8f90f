/*
 * Groups wallpaper items into six lists, one per category. Nothing here fills these lists or
 * guards them against null.
 */
using System.Collections.Generic;

namespace PhotoNap.Models
{
    /// <summary>
    /// The six category lists of Photonap.json.
    /// </summary>
    public class PhotoNapModel
    {
        public List<PhotoNapItem> Animals { get; set; }
        public List<PhotoNapItem> Abstarct { get; set; }
        public List<PhotoNapItem> Space { get; set; }
        public List<PhotoNapItem> Architecture { get; set; }
        public List<PhotoNapItem> Nature { get; set; }
        public List<PhotoNapItem> Love { get; set; }
    }
}
