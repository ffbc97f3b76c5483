// Stand-in for Mono.Android: Android.Graphics.PorterDuffColorFilter, a colour blended over a drawable.
namespace Android.Graphics
{
    /// <summary>
    /// Blends one colour over what a drawable draws.
    /// </summary>
    public class PorterDuffColorFilter : ColorFilter
    {
        /// <summary>
        /// A filter of the colour in the mode.
        /// </summary>
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode)
        {
            Color = color;
            Mode = mode;
        }

        /// <summary>
        /// The colour.
        /// </summary>
        public Color Color { get; }

        /// <summary>
        /// The blend mode.
        /// </summary>
        public PorterDuff.Mode Mode { get; }
    }
}
