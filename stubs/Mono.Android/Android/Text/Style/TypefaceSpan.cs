// Stand-in for Mono.Android: Android.Text.Style.TypefaceSpan, a font family over a run of text.
using Android.Graphics;

namespace Android.Text.Style
{
    /// <summary>
    /// Sets the font family of the text it spans, keeping the style the text had.
    /// </summary>
    public class TypefaceSpan
    {
        /// <summary>
        /// A span of the font family.
        /// </summary>
        public TypefaceSpan(string family)
        {
            Family = family;
        }

        /// <summary>
        /// The font family.
        /// </summary>
        public string Family { get; }

        /// <summary>
        /// Changes the paint the text is drawn with.
        /// </summary>
        public virtual void UpdateDrawState(TextPaint ds)
        {
            Apply(ds);
        }

        /// <summary>
        /// Changes the paint the text is measured with.
        /// </summary>
        public virtual void UpdateMeasureState(TextPaint paint)
        {
            Apply(paint);
        }

        private void Apply(Paint paint)
        {
            paint.SetTypeface(Typeface.Create(Family, paint.Typeface?.Style ?? TypefaceStyle.Normal));
        }
    }
}
