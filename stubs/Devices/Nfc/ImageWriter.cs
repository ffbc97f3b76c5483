// Simulated device for the phone: writes a device's memory image as its firmware lays it out
// (little-endian numbers, zero-padded text fields, CRC sections each followed by their CRC-32).
using System;
using System.IO;
using System.IO.Hashing;
using System.Text;

namespace Devices.Nfc
{
    /// <summary>
    /// Builds a memory image field by field.
    /// </summary>
    public class ImageWriter
    {
        private readonly MemoryStream m_Stream = new MemoryStream();
        private int m_CrcStart;

        /// <summary>Starts a CRC section here.</summary>
        public void BeginCrc()
        {
            m_CrcStart = (int)m_Stream.Length;
        }

        /// <summary>Ends the CRC section with the CRC-32 of its bytes.</summary>
        public void EndCrc()
        {
            Number(Crc(m_Stream.ToArray(), m_CrcStart, (int)m_Stream.Length - m_CrcStart), 4);
        }

        /// <summary>The CRC-32 (IEEE 802.3) of count bytes of data from offset.</summary>
        public static uint Crc(byte[] data, int offset, int count)
        {
            return Crc32.HashToUInt32(new ReadOnlySpan<byte>(data, offset, count));
        }

        /// <summary>Writes value in size bytes, low byte first.</summary>
        public ImageWriter Number(long value, int size)
        {
            for (int i = 0; i < size; i++)
            {
                m_Stream.WriteByte((byte)(value >> (8 * i)));
            }
            return this;
        }

        /// <summary>Writes a little-endian single.</summary>
        public ImageWriter Float(float value)
        {
            return Bytes(BitConverter.GetBytes(value));
        }

        /// <summary>Writes the bytes.</summary>
        public ImageWriter Bytes(byte[] data)
        {
            m_Stream.Write(data, 0, data.Length);
            return this;
        }

        /// <summary>Writes text as Latin-1 in a field of length bytes, zero-padded.</summary>
        public ImageWriter Text(string value, int length)
        {
            var field = new byte[length];
            var bytes = Encoding.Latin1.GetBytes(value ?? string.Empty);
            Array.Copy(bytes, field, Math.Min(length, bytes.Length));
            return Bytes(field);
        }

        /// <summary>
        /// Writes text as packed ASCII in a field of length bytes: length characters (upper case,
        /// space-padded), four 6-bit codes in three bytes, the rest of the field zero.
        /// </summary>
        public ImageWriter Packed(string value, int length)
        {
            var text = Encoding.ASCII.GetBytes((value ?? string.Empty).ToUpperInvariant().PadRight(length).Substring(0, length));
            var field = new byte[length];
            for (int i = 0, o = 0; i < length; i += 4, o += 3)
            {
                int bits = ((text[i] & 0x3F) << 18) | ((text[i + 1] & 0x3F) << 12) | ((text[i + 2] & 0x3F) << 6) | (text[i + 3] & 0x3F);
                field[o] = (byte)(bits >> 16);
                field[o + 1] = (byte)(bits >> 8);
                field[o + 2] = (byte)bits;
            }
            return Bytes(field);
        }

        /// <summary>The image written so far.</summary>
        public byte[] ToArray()
        {
            return m_Stream.ToArray();
        }
    }
}
