// Stand-in for SkiaSharp.Views.Forms: Extensions, colour conversion between Xamarin.Forms and SkiaSharp.
using SkiaSharp;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    /// <summary>
    /// Conversions between Xamarin.Forms and SkiaSharp values.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// The colour as SkiaSharp's (components 0..1 scaled to 0..255); Color.Default is
        /// transparent black, as its components are -1.
        /// </summary>
        public static SKColor ToSKColor(this Color color)
        {
            return new SKColor(ToByte(color.R), ToByte(color.G), ToByte(color.B), ToByte(color.A));
        }

        private static byte ToByte(double component)
        {
            return (byte)System.Math.Round(System.Math.Clamp(component, 0, 1) * 255);
        }
    }
}
