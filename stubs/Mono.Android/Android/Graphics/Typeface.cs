// Stand-in for Mono.Android: Android.Graphics.Typeface, a font with its style.
using Android.Content.Res;

namespace Android.Graphics
{
    /// <summary>
    /// A font: a family or a font file from the assets, with its style.
    /// </summary>
    public class Typeface
    {
        private Typeface(string source, TypefaceStyle style)
        {
            Source = source;
            Style = style;
        }

        /// <summary>
        /// The system's default font.
        /// </summary>
        public static Typeface Default { get; } = new Typeface("sans-serif", TypefaceStyle.Normal);

        /// <summary>
        /// The style the font has.
        /// </summary>
        public TypefaceStyle Style { get; }

        /// <summary>
        /// The family name or asset path the font came from.
        /// </summary>
        public string Source { get; }

        /// <summary>
        /// A font of the family in the style.
        /// </summary>
        public static Typeface Create(string familyName, TypefaceStyle style)
        {
            return new Typeface(familyName, style);
        }

        /// <summary>
        /// The font in an asset file; throws when the asset is missing.
        /// </summary>
        public static Typeface CreateFromAsset(AssetManager mgr, string path)
        {
            try
            {
                mgr.Open(path).Dispose();
            }
            catch (System.IO.IOException e)
            {
                throw new Java.Lang.RuntimeException("Font asset file not found " + path + ": " + e.Message);
            }
            return new Typeface(path, TypefaceStyle.Normal);
        }
    }
}
