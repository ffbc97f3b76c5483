namespace MineTra.Utilities
{
    /// <summary>
    /// NAMUR NE 43: a 4-20 mA signal may run from 3.8 to 20.5 mA before it counts as a fault.
    /// </summary>
    public static class Namur43
    {
        private const double MinCurrent = 3.8;
        private const double MaxCurrent = 20.5;

        /// <summary>
        /// Returns the lowest and highest values the loop can show for the range rangeLower (4 mA)
        /// to rangeUpper (20 mA), or 20 mA to 4 mA when inverted.
        /// </summary>
        public static (double, double) GetNamurRange(bool inverted, double rangeLower, double rangeUpper)
        {
            double perMilliAmpere = (rangeUpper - rangeLower) / 16.0;
            double belowRange = perMilliAmpere * (4.0 - MinCurrent);
            double aboveRange = perMilliAmpere * (MaxCurrent - 20.0);
            if (inverted)
            {
                return (rangeLower - aboveRange, rangeUpper + belowRange);
            }

            return (rangeLower - belowRange, rangeUpper + aboveRange);
        }
    }
}
