// Stand-in for Mono.Android: Android.Graphics.Drawables.Drawable, something a view draws (background, selector).
namespace Android.Graphics.Drawables
{
    /// <summary>
    /// Something a view draws, with an optional colour filter.
    /// </summary>
    public abstract class Drawable
    {
        /// <summary>
        /// The colour filter, or null.
        /// </summary>
        public ColorFilter ColorFilter { get; set; }

        /// <summary>
        /// Blends the colour over the drawable.
        /// </summary>
        public void SetColorFilter(Color color, PorterDuff.Mode mode)
        {
            ColorFilter = new PorterDuffColorFilter(color, mode);
        }
    }
}
