/*
 * Text span that applies a given typeface and color both when measuring and when drawing, so
 * measured width matches the drawn text.
 */
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.Widget;
using MineTra.Converters;
using MineTra.Utilities;

namespace MineTra.Droid.Controls
{
	public class CustomTypefaceSpan : TypefaceSpan
	{
		private readonly Typeface m_NewType;
        private readonly Android.Graphics.Color m_FontColor;

		public CustomTypefaceSpan(string family, Typeface type, Android.Graphics.Color color) : base(family)
		{
			m_NewType = type;
			m_FontColor = color;
		}

		public override void UpdateDrawState(TextPaint ds)
		{
			ApplyCustomTypeFace(ds, m_NewType, m_FontColor);
		}

		public override void UpdateMeasureState(TextPaint paint)
		{
			ApplyCustomTypeFace(paint, m_NewType, m_FontColor);
		}

		private static void ApplyCustomTypeFace(Paint paint, Typeface tf, Android.Graphics.Color color)
		{
			var oldStyle = (int)(paint.Typeface?.Style ?? 0);
			// Style bits the old typeface had and the new one lacks: old BoldItalic (3) over a
			// normal typeface (0) gives 3, so bold and italic are both faked.
			var fake = oldStyle & ~(int)tf.Style;
			if ((fake & (int)TypefaceStyle.Bold) != 0)
			{
				paint.FakeBoldText = true;
			}

			if ((fake & (int)TypefaceStyle.Italic) != 0)
			{
				paint.TextSkewX = -0.25f;
			}

			paint.SetARGB(color.A, color.R, color.G, color.B);

			paint.SetTypeface(tf);
		}
 	}
}
