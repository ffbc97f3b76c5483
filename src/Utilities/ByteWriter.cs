using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Hashing;
using System.Text;

namespace MineTra.Utilities
{
    /// <summary>
    /// Writes a device's memory image in the layout ByteReader reads: little-endian numbers,
    /// strings in fields of a fixed byte length (zero-padded), and CRC sections, each followed by
    /// the CRC-32 of its bytes, stored little-endian.
    /// </summary>
    public class ByteWriter : IDisposable
    {
        private readonly MemoryStream m_Stream = new MemoryStream();
        private int m_CrcSectionStart;

        /// <summary>
        /// Starts a CRC section at the current end.
        /// </summary>
        public void BeginCrcSection()
        {
            m_CrcSectionStart = (int)m_Stream.Length;
        }

        /// <summary>
        /// Writes the CRC-32 of the bytes written since BeginCrcSection.
        /// </summary>
        public void EndCrcSection()
        {
            int length = (int)m_Stream.Length - m_CrcSectionStart;
            WriteUint32(Crc32.HashToUInt32(new ReadOnlySpan<byte>(m_Stream.GetBuffer(), m_CrcSectionStart, length)));
        }

        /// <summary>
        /// Writes one byte.
        /// </summary>
        public void WriteByte(byte value)
        {
            m_Stream.WriteByte(value);
        }

        /// <summary>
        /// Writes the bytes as they are.
        /// </summary>
        public void WriteBytes(byte[] data)
        {
            m_Stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Writes value count times.
        /// </summary>
        public void WriteBytes(byte value, int count)
        {
            for (int i = 0; i < count; i++)
            {
                m_Stream.WriteByte(value);
            }
        }

        /// <summary>
        /// Writes exactly length bytes: data (null counts as empty), cut or filled up with pad.
        /// </summary>
        public void WriteWithPadding(byte[] data, int length, byte pad)
        {
            WriteBytes(BufferUtil.Pad(data ?? Array.Empty<byte>(), length, pad));
        }

        /// <summary>
        /// Writes a little-endian 16-bit signed integer.
        /// </summary>
        public void WriteInt16(short value)
        {
            Span<byte> bytes = stackalloc byte[2];
            BinaryPrimitives.WriteInt16LittleEndian(bytes, value);
            m_Stream.Write(bytes);
        }

        /// <summary>
        /// Writes a little-endian 16-bit unsigned integer.
        /// </summary>
        public void WriteUint16(ushort value)
        {
            Span<byte> bytes = stackalloc byte[2];
            BinaryPrimitives.WriteUInt16LittleEndian(bytes, value);
            m_Stream.Write(bytes);
        }

        /// <summary>
        /// Writes a little-endian 32-bit signed integer.
        /// </summary>
        public void WriteInt32(int value)
        {
            Span<byte> bytes = stackalloc byte[4];
            BinaryPrimitives.WriteInt32LittleEndian(bytes, value);
            m_Stream.Write(bytes);
        }

        /// <summary>
        /// Writes a little-endian 32-bit unsigned integer.
        /// </summary>
        public void WriteUint32(uint value)
        {
            Span<byte> bytes = stackalloc byte[4];
            BinaryPrimitives.WriteUInt32LittleEndian(bytes, value);
            m_Stream.Write(bytes);
        }

        /// <summary>
        /// Writes a little-endian IEEE 754 single.
        /// </summary>
        public void WriteFloat(float value)
        {
            Span<byte> bytes = stackalloc byte[4];
            BinaryPrimitives.WriteSingleLittleEndian(bytes, value);
            m_Stream.Write(bytes);
        }

        /// <summary>
        /// Writes value as ASCII into a field of length bytes, zero-padded.
        /// </summary>
        public void WriteASCIIString(string value, int length)
        {
            WriteWithPadding(Encoding.ASCII.GetBytes(value ?? string.Empty), length, 0);
        }

        /// <summary>
        /// Writes value as ISO 8859-1 into a field of length bytes, zero-padded.
        /// </summary>
        public void WriteLatin1String(string value, int length)
        {
            WriteWithPadding(Encoding.Latin1.GetBytes(value ?? string.Empty), length, 0);
        }

        /// <summary>
        /// Writes value as length packed ASCII characters (upper case, space-padded) into a field
        /// of length bytes; the last quarter of the field stays zero.
        /// </summary>
        public void WritePackedASCIIString(string value, int length)
        {
            WriteWithPadding(StringUtils.ToPackedAscii(value, length), length, 0);
        }

        /// <summary>
        /// Returns the bytes written so far.
        /// </summary>
        public byte[] ToArray()
        {
            return m_Stream.ToArray();
        }

        /// <summary>
        /// Releases the buffer.
        /// </summary>
        public void Dispose()
        {
            m_Stream.Dispose();
        }
    }
}
