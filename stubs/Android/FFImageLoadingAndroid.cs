// Stand-in for FFImageLoading's Android renderer: there are no renderers here, so Init has
// nothing to set up.
namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        public static void Init(bool? enableFastRenderer)
        {
        }
    }
}
