using System;

namespace MineTra.Utilities
{
    /// <summary>
    /// Extension methods comparing floating point values by relative error, with an absolute
    /// fallback near zero where relative error stops being meaningful.
    /// </summary>
    public static class NearlyEqualExtension
    {
        // The following functions are taken from here: https://floating-point-gui.de/errors/comparison/
        public static bool NearlyEqual(this float a, float b, float epsilon = float.Epsilon)
        {
            // Check if the numbers are really close
            var absA = Math.Abs(a);
            var absB = Math.Abs(b);
            var diff = Math.Abs(a - b);

            if (a == b)
            {
                // Shortcut, handles infinities
                return true;
            }

            // 1.1754944E-38f is the smallest normal float; below it the absolute difference is
            // scaled by epsilon instead of divided by the magnitude.
            if (a == 0 || b == 0 || diff < 1.1754944E-38f)
            {
                // a or b are zero or both are extremely close to it
                // Relative error is less meaningful here
                return diff < epsilon * 1.1754944E-38f;
            }
            
            // Use relative error
            return (diff / Math.Min((absA + absB), float.MaxValue)) < epsilon;
        }

        public static bool NearlyEqual(this double a, double b, double epsilon = double.Epsilon)
        {
            // Check if the numbers are really close
            var absA = Math.Abs(a);
            var absB = Math.Abs(b);
            var diff = Math.Abs(a - b);

            if (a == b)
            {
                // Shortcut, handles infinities
                return true;
            }

            // 2.2250738585072014E-308 is the smallest normal double, used like the float one
            // above, so near-zero inputs use the scaled absolute test.
            if (a == 0 || b == 0 || diff < 2.2250738585072014E-308)
            {
                // a or b are zero or both are extremely close to it
                // Relative error is less meaningful here
                return diff < (epsilon * 2.2250738585072014E-308);
            }
            
            // Use relative error
            return (diff / Math.Min((absA + absB), double.MaxValue)) < epsilon;
        }
    }
}
