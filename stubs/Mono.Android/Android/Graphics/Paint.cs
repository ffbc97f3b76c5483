// Stand-in for Mono.Android: Android.Graphics.Paint, how text and shapes are drawn.
namespace Android.Graphics
{
    /// <summary>
    /// Colour, stroke, style and font for drawing; keeps what is set on it.
    /// </summary>
    public class Paint
    {
        private Style m_Style = Style.Fill;

        /// <summary>
        /// Whether shapes are filled, stroked or both.
        /// </summary>
        public enum Style
        {
            /// <summary>Filled.</summary>
            Fill,

            /// <summary>Outlined.</summary>
            Stroke,
        }

        /// <summary>
        /// The colour, 0xAARRGGBB.
        /// </summary>
        public int Color { get; set; } = unchecked((int)0xFF000000);

        /// <summary>
        /// Width of the outline in pixels.
        /// </summary>
        public float StrokeWidth { get; set; }

        /// <summary>
        /// Bold simulated for a font that lacks it.
        /// </summary>
        public bool FakeBoldText { get; set; }

        /// <summary>
        /// Horizontal skew of text (italic simulated: -0.25).
        /// </summary>
        public float TextSkewX { get; set; }

        /// <summary>
        /// The font, or null for the default.
        /// </summary>
        public Typeface Typeface { get; private set; }

        /// <summary>
        /// Sets the colour from its parts.
        /// </summary>
        public void SetARGB(int a, int r, int g, int b)
        {
            Color = ((a & 0xFF) << 24) | ((r & 0xFF) << 16) | ((g & 0xFF) << 8) | (b & 0xFF);
        }

        /// <summary>
        /// Sets the font; returns it.
        /// </summary>
        public Typeface SetTypeface(Typeface typeface)
        {
            Typeface = typeface;
            return typeface;
        }

        /// <summary>
        /// Sets fill or stroke.
        /// </summary>
        public void SetStyle(Style style)
        {
            m_Style = style;
        }
    }
}
