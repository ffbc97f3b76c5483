// Stand-in for Mono.Android: Android.Widget.ListView, a scrolling list of rows.
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A list of rows; the selector marks the pressed or selected row.
    /// </summary>
    public class ListView : ViewGroup
    {
        /// <summary>
        /// A list in the context, with the theme's selector.
        /// </summary>
        public ListView(Context context) : base(context)
        {
        }

        /// <summary>
        /// What marks the pressed or selected row.
        /// </summary>
        public Drawable Selector { get; set; } = new StateListDrawable();
    }
}
