using System;
using System.Linq;

namespace MineTra.Utilities
{
    /// <summary>
    /// This class calculates max, min and mean of the samples added to it
    /// </summary>
    public class StatsCollector
    {
        /// <summary>
        /// Gets the number of samples received
        /// </summary>
        public int SampleCount
        {
            get;
            private set;
        }

        /// <summary>
        /// The highest sample value
        /// </summary>
        public double? Max
        {
            get;
            private set;
        }

        /// <summary>
        /// The lowest sample value
        /// </summary>
        public double? Min
        {
            get;
            private set;
        }

        /// <summary>
        /// The mean of the sample values
        /// </summary>
        public double? Mean
        {
            get;
            private set;
        }

        /// <summary>
        /// Adds a new data sample to the collector
        /// </summary>
        /// <param name="value">The sample value</param>
        public void AddSample(double value)
        {
            // On the first sample Max, Min and Mean are null, so the sample itself seeds each of
            // them.
            Max = Math.Max(Max ?? value, value);
            Min = Math.Min(Min ?? value, value);
            // Running mean without storing samples, e.g. mean 2 over 2 samples plus 5 gives
            // (2*2+5)/3 = 3. SampleCount must be incremented only after this line.
            Mean = (((Mean ?? value) * SampleCount) + value) / (SampleCount + 1);

            SampleCount += 1;
        }
    }
}
