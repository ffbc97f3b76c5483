using System.Linq;
using Xamarin.Forms;

namespace MineTra.Utilities
{
    /// <summary>
    /// Component-wise arithmetic on Xamarin.Forms points; every method returns a new point and
    /// leaves both inputs unchanged.
    /// </summary>
    public static class PointMath
    {
        /// <summary>
        /// Adds two points
        /// </summary>
        /// <param name="p1">First point</param>
        /// <param name="p2">Second point</param>
        /// <returns>New point being the result of p1 + p2</returns>
        public static Point Add(Point p1, Point p2)
        {
            return new Point(p1.X + p2.X, p1.Y + p2.Y);
        }

        /// <summary>
        /// Substracts one point from another
        /// </summary>
        /// <param name="p1">First point</param>
        /// <param name="p2">Point to substract from point 1</param>
        /// <returns>New point being the result of p1 - p2</returns>
        public static Point Substract(Point p1, Point p2)
        {
            return new Point(p1.X - p2.X, p1.Y - p2.Y);
        }

        /// <summary>
        /// Calculate the point being in the center of two other points
        /// </summary>
        /// <param name="p1">First point</param>
        /// <param name="p2">Second point</param>
        /// <returns>New point being the center between p1 and p2</returns>
        public static Point Center(Point p1, Point p2)
        {
            // Averages each axis, e.g. (0,0) and (4,2) give (2,1); dividing by 2d keeps the
            // fractional half.
            return new Point((p1.X + p2.X) / 2d, (p1.Y + p2.Y) / 2d);
        }
    }
}
