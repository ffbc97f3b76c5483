// Stand-in for Mono.Android: Android.Text.TextPaint, the paint text spans change.
using Android.Graphics;

namespace Android.Text
{
    /// <summary>
    /// The paint of a run of text.
    /// </summary>
    public class TextPaint : Paint
    {
    }
}
