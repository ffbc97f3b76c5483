// Stand-in for Mono.Android: Android.Graphics.Canvas. The phone's screen has no pixels.
namespace Android.Graphics
{
    /// <summary>
    /// What a view draws on. The phone's screen has no pixels, so drawing leaves no trace.
    /// </summary>
    public class Canvas
    {
        /// <summary>
        /// Draws the outline with the paint.
        /// </summary>
        public void DrawPath(Path path, Paint paint)
        {
        }
    }
}
