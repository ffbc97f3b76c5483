// Stand-in for QuickPlot: ScatterPlot, one series of points joined by lines.
using SkiaSharp;

namespace QuickPlot
{
    /// <summary>
    /// A series of (x, y) points drawn as markers joined by straight lines.
    /// </summary>
    internal class ScatterPlot
    {
        private readonly double[] m_Xs;
        private readonly double[] m_Ys;
        private readonly SKColor m_Color;

        /// <summary>
        /// A series of the points (xs[i], ys[i]) in the given colour.
        /// </summary>
        public ScatterPlot(double[] xs, double[] ys, SKColor color)
        {
            m_Xs = xs;
            m_Ys = ys;
            m_Color = color;
        }

        /// <summary>
        /// The number of points (the shorter of the two arrays).
        /// </summary>
        internal int Count => System.Math.Min(m_Xs.Length, m_Ys.Length);

        /// <summary>
        /// The x value of point <paramref name="i"/>.
        /// </summary>
        internal double X(int i) => m_Xs[i];

        /// <summary>
        /// The y value of point <paramref name="i"/>.
        /// </summary>
        internal double Y(int i) => m_Ys[i];

        /// <summary>
        /// Draws the series into the data area, whose lower left corner is the axes' minimum.
        /// </summary>
        internal void Draw(SKCanvas canvas, Axes axes, SKRect dataArea)
        {
            using (var path = new SKPath())
            using (var line = new SKPaint { Color = m_Color, IsAntialias = true, IsStroke = true, StrokeWidth = 2 })
            using (var marker = new SKPaint { Color = m_Color, IsAntialias = true, IsStroke = false })
            {
                for (int i = 0; i < Count; i++)
                {
                    var point = new SKPoint(dataArea.Left + axes.x.ToPixel(m_Xs[i]), dataArea.Bottom - axes.y.ToPixel(m_Ys[i]));
                    if (i == 0)
                    {
                        path.MoveTo(point);
                    }
                    else
                    {
                        path.LineTo(point);
                    }
                    canvas.DrawCircle(point, 3, marker);
                }
                canvas.DrawPath(path, line);
            }
        }
    }
}
