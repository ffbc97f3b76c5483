// Stand-in for SkiaSharp.Views.Android: SKCanvasView, the Android view under a Xamarin.Forms SKCanvasView.
namespace SkiaSharp.Views.Android
{
    /// <summary>
    /// The native view that SKCanvasViewRenderer puts under the Xamarin.Forms view; the Forms view
    /// does the painting, as the screen has no pixels.
    /// </summary>
    public class SKCanvasView : global::Android.Views.View
    {
        /// <summary>
        /// A view in <paramref name="context"/>.
        /// </summary>
        public SKCanvasView(global::Android.Content.Context context)
            : base(context)
        {
        }
    }
}
