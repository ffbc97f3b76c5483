// Stand-in for Mono.Android: Android.Graphics.Color, an ARGB colour.
namespace Android.Graphics
{
    /// <summary>
    /// A colour with alpha, red, green and blue bytes.
    /// </summary>
    public struct Color
    {
        /// <summary>Opaque white.</summary>
        public static readonly Color White = new Color(255, 255, 255, 255);

        /// <summary>Fully transparent black.</summary>
        public static readonly Color Transparent = new Color(0, 0, 0, 0);

        /// <summary>
        /// A colour from its red, green, blue and alpha bytes.
        /// </summary>
        public Color(byte r, byte g, byte b, byte a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        /// <summary>Alpha.</summary>
        public byte A { get; }

        /// <summary>Red.</summary>
        public byte R { get; }

        /// <summary>Green.</summary>
        public byte G { get; }

        /// <summary>Blue.</summary>
        public byte B { get; }

        /// <summary>
        /// The colour as one int, 0xAARRGGBB.
        /// </summary>
        public int ToArgb()
        {
            return (A << 24) | (R << 16) | (G << 8) | B;
        }
    }
}
