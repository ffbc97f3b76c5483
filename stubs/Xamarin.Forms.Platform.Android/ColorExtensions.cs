// Stand-in for Xamarin.Forms.Platform.Android: ToAndroid, Xamarin.Forms colours as Android colours.
using AColor = Android.Graphics.Color;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Converts Xamarin.Forms colours to Android colours.
    /// </summary>
    public static class ColorExtensions
    {
        /// <summary>
        /// The colour as Android bytes.
        /// </summary>
        public static AColor ToAndroid(this Color self)
        {
            return new AColor((byte)(byte.MaxValue * self.R), (byte)(byte.MaxValue * self.G), (byte)(byte.MaxValue * self.B), (byte)(byte.MaxValue * self.A));
        }
    }
}
