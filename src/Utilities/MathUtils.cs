namespace MineTra.Utilities
{
    /// <summary>
    /// Linear interpolation between two points.
    /// </summary>
    public static class MathUtils
    {
        /// <summary>
        /// Maps x from the range x1..x2 onto y1..y2 without clamping. For example, Map(12, 4, 20,
        /// 0, 100) gives 50. When x1 equals x2, the division by zero gives infinity or NaN.
        /// </summary>
        public static double Map(double x, double x1, double x2, double y1, double y2)
        {
            double m = (y2 - y1) / (x2 - x1);
            double c = y1 - m * x1; // point of interest: c is also equal to y2 - m * x2, though float math might lead to slightly different results.

            return m * x + c;
        }

        public static float Map(float x, float x1, float x2, float y1, float y2)
        {
            float m = (y2 - y1) / (x2 - x1);
            float c = y1 - m * x1; // point of interest: c is also equal to y2 - m * x2, though float math might lead to slightly different results.

            return m * x + c;
        }
    }
}
