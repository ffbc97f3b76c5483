using System;
using System.Globalization;

namespace MineTra.Utilities
{
    /// <summary>
    /// HART dates: three bytes, the year counted from 1900, the month and the day; as text
    /// "yyyyMMdd".
    /// </summary>
    public static class HartDate
    {
        /// <summary>
        /// Turns the three date bytes into "yyyyMMdd", e.g. 124, 3, 15 gives "20240315".
        /// </summary>
        public static string FromBinaryDate(byte year, byte month, byte day)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:0000}{1:00}{2:00}", year + 1900, month, day);
        }

        /// <summary>
        /// Turns "yyyyMMdd" into the year since 1900, the month and the day.
        /// </summary>
        public static (byte, byte, byte) ToBinaryDate(string date)
        {
            var value = DateTime.ParseExact(date, "yyyyMMdd", CultureInfo.InvariantCulture);
            return ((byte)(value.Year - 1900), (byte)value.Month, (byte)value.Day);
        }
    }
}
