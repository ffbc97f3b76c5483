// Stand-in for Mono.Android: Android.Graphics.Path, an outline made of lines and curves.
namespace Android.Graphics
{
    /// <summary>
    /// An outline of lines and quadratic curves, with its fill rule.
    /// </summary>
    public class Path
    {
        private FillType m_FillType = FillType.Winding;

        /// <summary>
        /// Which parts of a self-crossing outline are inside.
        /// </summary>
        public enum FillType
        {
            /// <summary>Non-zero winding.</summary>
            Winding,

            /// <summary>Even-odd.</summary>
            EvenOdd,
        }

        /// <summary>
        /// True until a segment is added.
        /// </summary>
        public bool IsEmpty { get; private set; } = true;

        /// <summary>
        /// Starts a contour at the point.
        /// </summary>
        public void MoveTo(float x, float y)
        {
            IsEmpty = false;
        }

        /// <summary>
        /// A line to the point.
        /// </summary>
        public void LineTo(float x, float y)
        {
            IsEmpty = false;
        }

        /// <summary>
        /// A quadratic curve through the control point to the end point.
        /// </summary>
        public void QuadTo(float x1, float y1, float x2, float y2)
        {
            IsEmpty = false;
        }

        /// <summary>
        /// Closes the contour.
        /// </summary>
        public void Close()
        {
        }

        /// <summary>
        /// Sets the fill rule.
        /// </summary>
        public void SetFillType(FillType fillType)
        {
            m_FillType = fillType;
        }
    }
}
