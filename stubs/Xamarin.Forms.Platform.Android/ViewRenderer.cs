// Stand-in for Xamarin.Forms.Platform.Android: ViewRenderer, a renderer with a native Android control.
using Android.Content;
using AView = Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// A renderer whose element is shown by one native control, its child.
    /// </summary>
    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        /// <summary>
        /// A renderer in the context (the activity).
        /// </summary>
        protected ViewRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// The native control, or null before one is set.
        /// </summary>
        public TNativeView Control { get; private set; }

        /// <summary>
        /// Makes the native control; none unless a subclass makes one.
        /// </summary>
        protected virtual TNativeView CreateNativeControl()
        {
            return default;
        }

        /// <summary>
        /// Sets the native control, as the renderer's child.
        /// </summary>
        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null)
            {
                RemoveView(Control);
            }
            Control = control;
            if (control != null)
            {
                AddView(control);
            }
        }
    }
}
