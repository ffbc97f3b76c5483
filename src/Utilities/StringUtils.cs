using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace MineTra.Utilities
{
    public static class StringUtils
    {
        /// <summary>
        /// Splits a string on upper cased characters
        /// </summary>
        /// <param name="value">The value</param>
        /// <returns>The resulting words</returns>
        public static string[] SplitUpperCase(this string value)
        {
            // Splits before each uppercase letter except at the start, e.g. "ReadLogCommand" gives
            // "Read", "Log", "Command". Only ASCII A to Z count as uppercase.
            return Regex.Split(value, @"(?<!^)(?=[A-Z])");
        }

        /// <summary>
        /// Turns value into truncated string and appends dots (...) at the end if the value length is greater than the provided max length
        /// </summary>
        /// <param name="value">The value</param>
        /// <param name="maxLength">The max length</param>
        /// <returns>The truncated value</returns>
        public static string TruncateWithDots(this string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value) || value.Length <= maxLength)
            {
                return value;
            }

            // The three dots are counted in maxLength, so the result is exactly maxLength long;
            // maxLength below 3 makes Substring throw.
            return value.Substring(0, maxLength - 3) + "...";
        }

        /// <summary>
        /// Turns value into truncated string, i.e. removes the characters outside of the provided max length
        /// </summary>
        /// <param name="value">The value</param>
        /// <param name="maxLength">The max length</param>
        /// <returns>The truncated value</returns>
        public static string Truncate(this string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value) || value.Length <= maxLength)
            {
                return value;
            }

            return value.Substring(0, maxLength);
        }

        /// <summary>
        /// Compares the strings ignoring case
        /// </summary>
        public static bool EqualsNoCase(this string string1, string string2)
        {
            // Null, empty and surrounding whitespace all compare as equal, so null matches "  ".
            string val1 = string.IsNullOrEmpty(string1)
                ? string.Empty
                : string1.Trim();

            string val2 = string.IsNullOrEmpty(string2)
                ? string.Empty
                : string2.Trim();

            return string.Equals(val1, val2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Checks if the given string contains only ASCII characters, i.e. returns false if any character
        /// have a value higher than 127. This is basically the first 127 characters of the ISO-8859-1 character set.
        /// </summary>
        /// <param name="s">String to check</param>
        /// <returns>True if string contains only ASCII character otherwise false</returns>
        public static bool IsAscii(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return true;
            }

            for (int i = 0; i < s.Length; i++)
            {
                // A null or empty string counts as ASCII; any char code above 127 fails the check.
                if (s[i] > 127)
                {
                    return false;
                }
            }

            return true;
        }
        
        /// <summary>
        /// Checks if the given string contains only latin-1 characters
        /// </summary>
        /// <param name="s">String to check</param>
        /// <returns>True if string contains only latin-1 character otherwise false</returns>
        public static bool IsLatin1(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return true;
            }

            for (int i = 0; i < s.Length; i++)
            {
                // Latin-1 covers char codes 0 to 255, so higher code points fail, and a surrogate
                // pair fails on its first half.
                if (s[i] > 255)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks if the given string is ISO 8859-1 encodable, i.e. will round-trip message using the
        /// ISO 8859-1 encoding.
        /// 
        /// This method should not be used if the text could potentially contain unicode content as that would get
        /// removed, use the IsLatin1/IsAscii methods or IsPackedAscii for uppercase allowed characters
        /// </summary>
        /// <param name="s">String to check</param>
        /// <returns>True if string is encodable otherwise false</returns>
        public static bool IsIso88591(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return true;
            }

            // Round-trips through ISO-8859-1 and compares, because lost or replaced characters
            // only show up as a difference after decoding.
            var buffer = Encoding.GetEncoding("ISO-8859-1").GetBytes(s);
            var text = Encoding.GetEncoding("ISO-8859-1").GetString(buffer);

            // Encoding will either remove non-encodable characters or replace them with '?', therefore
            // we must check if the result will convert back to the same string
            return string.Equals(s, text);
        }

        /// <summary>
        /// Packs the given string into the packed ASCII format, storing 4 characters in 3 bytes. The string will
        /// be uppercased and padded with spaces to the given length.
        ///
        /// Note: This function will not perform length validation of input or check to ensure that only the characters
        /// allowed in the format is included. This is expected to be done before
        /// </summary>
        /// <param name="message">The message to pack</param>
        /// <param name="length">The expected size of the stored message</param>
        /// <returns>Packaged bytes</returns>
        public static byte[] ToPackedAscii(string message, int length)
        {
            // Null packs the same way as an empty string, which becomes all spaces.
            if (message == null)
            {
                message = string.Empty;
            }

            // The padded length must be a multiple of 4, since the loop reads buffer[i+3]; a
            // length that is not, or a message longer than length and not a multiple of 4, runs
            // past the buffer.
            var buffer = Encoding.ASCII.GetBytes(message.ToUpper().PadRight(length, ' '));
            using (var memStream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(memStream))
                {
                    for (int i = 0; i < buffer.Length; i += 4)
                    {
                        byte[] packed = new byte[3];

                        // Keeps the low 6 bits of each character and packs four 6-bit values into
                        // 3 bytes (24 bits); the inner (byte)(x << 2) >> 6 clears the top two bits
                        // before shifting down.
                        packed[0] = (byte)((buffer[i + 0] << 2) | ((byte)(buffer[i + 1] << 2) >> 6));
                        packed[1] = (byte)((buffer[i + 1] << 4) | ((byte)(buffer[i + 2] << 2) >> 4));
                        packed[2] = (byte)((buffer[i + 2] << 6) | ((byte)(buffer[i + 3] << 2) >> 2));

                        // Every 4 input characters produce exactly 3 output bytes, so 8 characters
                        // give 6 bytes.
                        writer.Write(packed);
                    }

                    return memStream.ToArray();
                }
            }
        }

        /// <summary>
        /// Takes the packed format ASCII byte array and converts it into a string
        /// </summary>
        /// <param name="data">The data</param>
        /// <returns>String</returns>
        public static string FromPackedAscii(byte[] data)
        {
            if (data == null)
            {
                return string.Empty;
            }

            StringBuilder builder = new StringBuilder();
            using (var memStream = new MemoryStream(data))
            {
                using (var reader = new BinaryReader(memStream))
                {
                    while (memStream.Position != memStream.Length)
                    {
                        // A trailing fragment shorter than 3 bytes would make the index into next
                        // fail.
                        var next = reader.ReadBytes(3);
                        // A group of three 0xFF bytes is skipped rather than decoded.
                        if (next.All(p => p == 0xFF))
                        {
                            continue;
                        }

                        // Splits the 24 bits back into four 6-bit values, the reverse of the
                        // packing in ToPackedAscii.
                        byte[] buffer = new byte[]
                        {
                            (byte)(next[0] >> 2),
                            (byte)(((byte)(next[0] << 6) >> 2) | (next[1] >> 4)),
                            (byte)(((byte)(next[1] << 4) >> 2) | (next[2] >> 6)),
                            (byte)(((byte)(next[2] << 2) >> 2)),
                        };

                        // Rebuilds 7-bit ASCII from a 6-bit value: when bit 5 is clear, bit 6 is
                        // set, so 0 to 31 map to 64 to 95 ('@' to '_') and 32 to 63 stay as they
                        // are.
                        buffer =  buffer.Select(c =>
                        {
                            byte bit = (byte)(c & 32);
                            byte bit2 = (byte)(bit ^ 32);
                            byte bit3 = (byte)(bit2 << 1);
                            byte translated = (byte)(c | bit3);
                            return translated;
                        }).ToArray();
                        
                        // Masks the result to 7 bits so only ASCII codes are passed to the
                        // decoder.
                        buffer =  buffer.Select(c =>
                        {
                            return (byte)(c & 127);
                        }).ToArray();
                        
                        builder.Append(Encoding.ASCII.GetString(buffer));
                    }

                    // Trailing spaces from padding are removed, so trailing spaces in the original
                    // text are lost as well.
                    return builder.ToString().TrimEnd();
                }
            }
        }

        /// <summary>
        /// Checks if the given string will contain decodable content when packed with the length given
        /// </summary>
        /// <param name="message">Message to encode</param>
        /// <param name="length">The final length of the string</param>
        /// <returns>True if the string is encodable otherwise false</returns>
        public static bool IsPackedAscii(string message, int length)
        {
            // Checks encodability by packing then unpacking and comparing with the uppercased,
            // right-trimmed input. Characters outside the 6-bit set map to other characters and
            // fail the comparison.
            if (string.IsNullOrEmpty(message))
            {
                return true;
            }

            if (!StringUtils.IsAscii(message))
            {
                return false;
            }

            var packed = StringUtils.ToPackedAscii(message, length);
            var unpacked = StringUtils.FromPackedAscii(packed);
            return string.Equals(message.ToUpper().TrimEnd(), unpacked);
        }

        private static string ToBinary(byte b) => Convert.ToString(b,2).PadLeft(8,'0');
    }
}
