// Stand-in for Xamarin.Forms.Platform.Android: PageRenderer, the renderer of a page.
using Android.Content;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Shows a page; it is told when the page becomes visible or hidden (OnVisibilityChanged).
    /// </summary>
    public class PageRenderer : VisualElementRenderer<Page>
    {
        /// <summary>
        /// A renderer in the context (the activity).
        /// </summary>
        public PageRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// A renderer in the context Forms.Init was given.
        /// </summary>
        public PageRenderer() : base(Forms.Context)
        {
        }
    }
}
