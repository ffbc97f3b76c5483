using Android.Content;
using Android.Graphics;
using MineTra.Droid.Extensions;

namespace MineTra.Droid.Controls
{
    /// <summary>
    /// Loads the font files of the app's assets for the text renderers, each once: a loaded
    /// typeface is kept in TypefaceCache.SharedCache under its file name.
    /// </summary>
    public class TextViewRenderHelper
    {
        private readonly Context m_Context;

        public TextViewRenderHelper(Context context)
        {
            m_Context = context;
        }

        /// <summary>
        /// The typeface of the font asset fontName, or Typeface.Default when the assets have no
        /// such font.
        /// </summary>
        public Typeface TrySetFont(string fontName)
        {
            var typeface = TypefaceCache.SharedCache.RetrieveTypeface(fontName);
            if (typeface != null)
            {
                return typeface;
            }

            try
            {
                typeface = Typeface.CreateFromAsset(m_Context.Assets, fontName);
            }
            catch (Java.Lang.RuntimeException)
            {
                // Android's "Font asset not found".
                return Typeface.Default;
            }

            TypefaceCache.SharedCache.StoreTypeface(fontName, typeface);
            return typeface;
        }
    }
}
