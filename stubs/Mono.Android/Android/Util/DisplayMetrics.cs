// Stand-in for Mono.Android: Android.Util.DisplayMetrics, the size and density of the phone's screen.
namespace Android.Util
{
    /// <summary>
    /// The screen's size in pixels and its density (pixels per density-independent pixel).
    /// </summary>
    public class DisplayMetrics
    {
        /// <summary>
        /// Width in pixels.
        /// </summary>
        public int WidthPixels { get; set; }

        /// <summary>
        /// Height in pixels.
        /// </summary>
        public int HeightPixels { get; set; }

        /// <summary>
        /// Pixels per density-independent pixel.
        /// </summary>
        public float Density { get; set; }
    }
}
