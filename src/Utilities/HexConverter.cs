using System;
using System.Globalization;

namespace MineTra.Utilities
{
    /// <summary>
    /// Hex text of the Bluetooth protocol: fixed-point numbers (value times factor as an unsigned
    /// hex integer) and single-precision floats (their IEEE 754 bits as eight hex digits).
    /// </summary>
    public static class HexConverter
    {
        /// <summary>
        /// Reads an unsigned hex integer and divides it by factor, e.g. "04E2" with 1000 gives 1.25.
        /// </summary>
        public static double Convert(string value, double factor = 1)
        {
            return ulong.Parse(value.Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture) / factor;
        }

        /// <summary>
        /// Writes value times factor, rounded, in the hex format ("X2", "X4" or "X8"), e.g. 1.25
        /// with "X8" and 1000 gives "000004E2". A negative result is written in two's complement of
        /// the format's width.
        /// </summary>
        public static string Convert(double value, string format = "X2", double factor = 1)
        {
            long number = (long)Math.Round(value * factor);
            if (number < 0)
            {
                number &= (1L << (4 * int.Parse(format.Substring(1), CultureInfo.InvariantCulture))) - 1;
            }

            return number.ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes the IEEE 754 bits of value as eight hex digits, e.g. 1.0f gives "3F800000".
        /// </summary>
        public static string ConvertSingle(float value)
        {
            return BitConverter.SingleToUInt32Bits(value).ToString("X8", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a float from the hex text of its IEEE 754 bits.
        /// </summary>
        public static float ConvertSingle(string value)
        {
            return BitConverter.UInt32BitsToSingle(uint.Parse(value.Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Reads a 16-bit unsigned hex integer, e.g. "0102" gives 258.
        /// </summary>
        public static ushort ConvertU16(string value)
        {
            return ushort.Parse(value.Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }
    }
}
