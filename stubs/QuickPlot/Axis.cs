// Stand-in for QuickPlot: Axis, the limits of one direction of a plot.
namespace QuickPlot
{
    /// <summary>
    /// The visible range of one axis and the pixel length it was last drawn on.
    /// </summary>
    public class Axis
    {
        /// <summary>
        /// The lowest visible value.
        /// </summary>
        public double min { get; internal set; } = -10;

        /// <summary>
        /// The highest visible value.
        /// </summary>
        public double max { get; internal set; } = 10;

        /// <summary>
        /// The visible range, max - min.
        /// </summary>
        public double span => max - min;

        /// <summary>
        /// The length in pixels of the data area along this axis at the last render (0 before).
        /// </summary>
        internal float Pixels { get; set; }

        /// <summary>
        /// Units per pixel at the last render; 0 before the first render.
        /// </summary>
        internal double UnitsPerPixel => Pixels > 0 ? span / Pixels : 0;

        /// <summary>
        /// Moves the visible range by <paramref name="units"/>.
        /// </summary>
        internal void Pan(double units)
        {
            min += units;
            max += units;
        }

        /// <summary>
        /// Divides the visible range by <paramref name="factor"/> about its centre (above 1 zooms in).
        /// </summary>
        internal void Zoom(double factor)
        {
            double center = (min + max) / 2;
            double half = span / 2 / factor;
            min = center - half;
            max = center + half;
        }

        /// <summary>
        /// Pixel offset of <paramref name="value"/> from the axis' low end.
        /// </summary>
        internal float ToPixel(double value)
        {
            return (float)((value - min) / span * Pixels);
        }
    }
}
