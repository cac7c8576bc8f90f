// Stand-in for FFImageLoading.Forms' CachedImage: a plain Xamarin.Forms Image with the one
// property that the list pages set. It does no caching or downsampling.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public bool DownsampleToViewSize { get; set; }
    }
}
