// Stand-in for QuickPlot: Ticks, the tick marks and labels along one axis.
using System;
using System.Collections.Generic;

namespace QuickPlot
{
    /// <summary>
    /// Tick marks at round values (1, 2 or 5 times a power of ten) with their labels.
    /// </summary>
    public class Ticks
    {
        /// <summary>
        /// The labels' text size in pixels.
        /// </summary>
        public float TextSize { get; set; } = 12;

        /// <summary>
        /// The round values within the axis' range, spaced so that about
        /// <paramref name="maxCount"/> of them fit, and their labels.
        /// </summary>
        internal List<(double Value, string Label)> Compute(Axis axis, int maxCount)
        {
            var ticks = new List<(double, string)>();
            if (!(axis.span > 0))
            {
                return ticks;
            }
            double rough = axis.span / Math.Max(1, maxCount);
            double power = Math.Pow(10, Math.Floor(Math.Log10(rough)));
            double step = power;
            foreach (double multiple in new[] { 1.0, 2.0, 5.0, 10.0 })
            {
                step = multiple * power;
                if (step >= rough)
                {
                    break;
                }
            }
            int decimals = Math.Min(15, Math.Max(0, (int)-Math.Floor(Math.Log10(step))));
            for (double k = Math.Ceiling(axis.min / step); k <= Math.Floor(axis.max / step); k++)
            {
                // Rounding keeps 0.30000000000000004 from showing and -0 from appearing.
                double rounded = Math.Round(k * step, decimals) + 0.0;
                ticks.Add((rounded, rounded.ToString("F" + decimals)));
            }
            return ticks;
        }
    }
}
