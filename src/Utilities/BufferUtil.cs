using System;

namespace MineTra.Utilities
{
    /// <summary>
    /// Helpers for the byte buffers exchanged with NFC tags.
    /// </summary>
    public static class BufferUtil
    {
        /// <summary>
        /// Returns a new buffer holding first, then second; a null buffer counts as empty.
        /// </summary>
        public static byte[] Concat(byte[] first, byte[] second)
        {
            first = first ?? Array.Empty<byte>();
            second = second ?? Array.Empty<byte>();
            var result = new byte[first.Length + second.Length];
            Buffer.BlockCopy(first, 0, result, 0, first.Length);
            Buffer.BlockCopy(second, 0, result, first.Length, second.Length);
            return result;
        }

        /// <summary>
        /// Returns a buffer of exactly length bytes: data, cut or filled up with pad.
        /// </summary>
        public static byte[] Pad(byte[] data, int length, byte pad)
        {
            var result = new byte[length];
            int count = Math.Min(data.Length, length);
            Buffer.BlockCopy(data, 0, result, 0, count);
            Fill(result, count, length, pad);
            return result;
        }

        /// <summary>
        /// Sets the bytes from start up to, not including, end to value.
        /// </summary>
        public static void Fill(byte[] buffer, int start, int end, byte value)
        {
            for (int i = start; i < end; i++)
            {
                buffer[i] = value;
            }
        }
    }
}
