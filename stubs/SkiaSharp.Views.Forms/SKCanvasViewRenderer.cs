// Stand-in for SkiaSharp.Views.Forms (Android part): SKCanvasViewRenderer, the renderer of SKCanvasView on Android.
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(SkiaSharp.Views.Forms.SKCanvasView), typeof(SkiaSharp.Views.Forms.SKCanvasViewRenderer))]

namespace SkiaSharp.Views.Forms
{
    /// <summary>
    /// Puts an Android SKCanvasView under each SKCanvasView; the project's PlotViewRenderer builds
    /// its touch handling on it.
    /// </summary>
    public class SKCanvasViewRenderer : ViewRenderer<SKCanvasView, SkiaSharp.Views.Android.SKCanvasView>
    {
        /// <summary>
        /// A renderer in <paramref name="context"/>.
        /// </summary>
        public SKCanvasViewRenderer(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Gives a new element its native view.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<SKCanvasView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null)
            {
                SetNativeControl(new SkiaSharp.Views.Android.SKCanvasView(Context));
            }
        }
    }
}
