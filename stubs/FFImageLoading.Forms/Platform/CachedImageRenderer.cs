// Stand-in for FFImageLoading.Forms.Platform (Android): CachedImageRenderer.Init, called by MainActivity at start.
namespace FFImageLoading.Forms.Platform
{
    /// <summary>
    /// The Android side of CachedImage.
    /// </summary>
    public static class CachedImageRenderer
    {
        /// <summary>
        /// Nothing to set up: a CachedImage is an Image, which the phone's screen shows as it shows
        /// any Image, so no renderer or image cache is registered.
        /// </summary>
        public static void Init(bool? enableFastRenderer)
        {
        }
    }
}
