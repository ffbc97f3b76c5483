// Stand-in for Mono.Android: Android.Graphics.Drawables.ColorDrawable, a plain colour.
namespace Android.Graphics.Drawables
{
    /// <summary>
    /// Fills its bounds with one colour.
    /// </summary>
    public class ColorDrawable : Drawable
    {
        /// <summary>
        /// A drawable of the colour.
        /// </summary>
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        /// <summary>
        /// The colour.
        /// </summary>
        public Color Color { get; set; }
    }
}
