// Stand-in for QuickPlot: Axes, the horizontal and vertical axis of a plot with pan and zoom.
using System;

namespace QuickPlot
{
    /// <summary>
    /// The two axes of a plot. Pixel movements are in screen directions: x to the right, y down.
    /// </summary>
    public class Axes
    {
        /// <summary>
        /// The horizontal axis.
        /// </summary>
        public Axis x = new Axis();

        /// <summary>
        /// The vertical axis.
        /// </summary>
        public Axis y = new Axis();

        /// <summary>
        /// Sets the limits that are given and keeps the others.
        /// </summary>
        public void Set(double? xMin = null, double? xMax = null, double? yMin = null, double? yMax = null)
        {
            x.min = xMin ?? x.min;
            x.max = xMax ?? x.max;
            y.min = yMin ?? y.min;
            y.max = yMax ?? y.max;
        }

        /// <summary>
        /// Drags the plotted data by a movement in pixels: to the right and down for positive values.
        /// </summary>
        public void PanPixels(float dX, float dY)
        {
            x.Pan(-dX * x.UnitsPerPixel);
            y.Pan(dY * y.UnitsPerPixel);
        }

        /// <summary>
        /// Zooms by a movement in pixels: to the right zooms x in and up (negative) zooms y in; a
        /// movement of the whole data area's length changes the range tenfold.
        /// </summary>
        public void ZoomPixels(float dX, float dY)
        {
            if (x.Pixels > 0)
            {
                x.Zoom(Math.Pow(10, dX / x.Pixels));
            }
            if (y.Pixels > 0)
            {
                y.Zoom(Math.Pow(10, -dY / y.Pixels));
            }
        }
    }
}
