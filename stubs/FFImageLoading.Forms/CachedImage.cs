// Stand-in for FFImageLoading.Forms: CachedImage, the image the app's XAML shows (an Image with downsampling).
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    /// <summary>
    /// An Image whose picture may be downsampled to the view's size.
    /// </summary>
    public class CachedImage : Image
    {
        /// <summary>
        /// The bindable property behind DownsampleToViewSize.
        /// </summary>
        public static readonly BindableProperty DownsampleToViewSizeProperty =
            BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);

        /// <summary>
        /// Whether the picture is decoded at the view's size instead of its own; the phone's screen
        /// draws no pixels, so the value is only kept.
        /// </summary>
        public bool DownsampleToViewSize
        {
            get { return (bool)GetValue(DownsampleToViewSizeProperty); }
            set { SetValue(DownsampleToViewSizeProperty, value); }
        }
    }
}
