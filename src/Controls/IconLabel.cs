using MineTra.Enums;
using Xamarin.Forms;

namespace MineTra.Controls
{
    /// <summary>
    /// Label showing a glyph of an icon font; IconLabelRenderer loads the font.
    /// </summary>
    public class IconLabel : Label
    {
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(ImageOrientation), typeof(IconLabel), ImageOrientation.ImageCentered);

        /// <summary>
        /// Where the glyph sits in the label.
        /// </summary>
        public ImageOrientation Orientation
        {
            get { return (ImageOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Size of the glyph; 0 means FontSize (the renderer fills it in).
        /// </summary>
        public float IconSize { get; set; }

        /// <summary>
        /// Font asset file of the glyphs; null means MineTra.ttf.
        /// </summary>
        public string IconFontName { get; set; }
    }
}
