using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Hashing;
using System.Text;

namespace MineTra.Utilities
{
    /// <summary>
    /// Reads the fields of a device's memory image: little-endian numbers, strings in fields of a
    /// fixed byte length (zero-padded), and CRC sections, each followed by the CRC-32 (IEEE, as
    /// zlib's) of its bytes, stored little-endian.
    /// </summary>
    public class ByteReader : IDisposable
    {
        private readonly byte[] m_Data;
        private int m_CrcSectionStart;

        /// <summary>
        /// Reads data from its start.
        /// </summary>
        public ByteReader(byte[] data)
        {
            m_Data = data;
        }

        /// <summary>
        /// Offset of the next byte to read.
        /// </summary>
        public int Position { get; private set; }

        /// <summary>
        /// Starts a CRC section at the current position.
        /// </summary>
        public void BeginCrcSection()
        {
            m_CrcSectionStart = Position;
        }

        /// <summary>
        /// Reads the CRC stored after the section and returns whether it matches the section's
        /// bytes.
        /// </summary>
        public bool EndCrcSection()
        {
            uint crc = Crc32.HashToUInt32(new ReadOnlySpan<byte>(m_Data, m_CrcSectionStart, Position - m_CrcSectionStart));
            return ReadUint32() == crc;
        }

        /// <summary>
        /// Reads one byte.
        /// </summary>
        public byte ReadByte()
        {
            return Next(1)[0];
        }

        /// <summary>
        /// Reads count bytes.
        /// </summary>
        public byte[] ReadBytes(int count)
        {
            return Next(count).ToArray();
        }

        /// <summary>
        /// Reads a little-endian 16-bit signed integer.
        /// </summary>
        public short ReadInt16()
        {
            return BinaryPrimitives.ReadInt16LittleEndian(Next(2));
        }

        /// <summary>
        /// Reads a little-endian 16-bit unsigned integer.
        /// </summary>
        public ushort ReadUint16()
        {
            return BinaryPrimitives.ReadUInt16LittleEndian(Next(2));
        }

        /// <summary>
        /// Reads a little-endian 32-bit signed integer.
        /// </summary>
        public int ReadInt32()
        {
            return BinaryPrimitives.ReadInt32LittleEndian(Next(4));
        }

        /// <summary>
        /// Reads a little-endian 32-bit unsigned integer.
        /// </summary>
        public uint ReadUint32()
        {
            return BinaryPrimitives.ReadUInt32LittleEndian(Next(4));
        }

        /// <summary>
        /// Reads a little-endian IEEE 754 single.
        /// </summary>
        public float ReadFloat()
        {
            return BinaryPrimitives.ReadSingleLittleEndian(Next(4));
        }

        /// <summary>
        /// Reads an ASCII string from a field of length bytes; the zero padding is dropped.
        /// </summary>
        public string ReadASCIIString(int length)
        {
            return Encoding.ASCII.GetString(Next(length)).TrimEnd('\0');
        }

        /// <summary>
        /// Reads an ISO 8859-1 string from a field of length bytes; the zero padding is dropped.
        /// </summary>
        public string ReadLatin1String(int length)
        {
            return Encoding.Latin1.GetString(Next(length)).TrimEnd('\0');
        }

        /// <summary>
        /// Reads up to length packed ASCII characters (HART: 4 characters in 3 bytes) from a field
        /// of length bytes, whose first 3/4 hold them.
        /// </summary>
        public string ReadPackedASCIIString(int length)
        {
            return StringUtils.FromPackedAscii(Next(length).Slice(0, length * 3 / 4).ToArray());
        }

        /// <summary>
        /// Nothing to release; the reader only reads its array.
        /// </summary>
        public void Dispose()
        {
        }

        private ReadOnlySpan<byte> Next(int count)
        {
            if (count < 0 || Position + count > m_Data.Length)
            {
                throw new EndOfStreamException($"Cannot read {count} bytes at {Position} of {m_Data.Length}");
            }

            var span = new ReadOnlySpan<byte>(m_Data, Position, count);
            Position += count;
            return span;
        }
    }
}
