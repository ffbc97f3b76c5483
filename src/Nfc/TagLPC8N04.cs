/*
 * Wraps an INfcMifareTag and turns page reads and writes into raw command frames sent through its
 * TransceiveAsync. Each read command names one start page and gets back several pages, so
 * multi-page reads step forward four pages at a time and trim the excess. Writes go one four-byte
 * page per command, each awaited in turn. Pages 0x85 and 0x86 serve as a small command exchange
 * area.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MineTra.Data;
using MineTra.Utilities;

namespace MineTra.Nfc
{
    public class TagLPC8N04 : INfcDevice
    {
        protected const int PagesPerRead = 4;
        protected const int BytesPerPage = 4;
        /// <summary>
        /// One read command returns four pages, which is 16 bytes.
        /// </summary>
        protected const int BytesPerRead = PagesPerRead * BytesPerPage;

        private readonly byte MifareWritePageCommand = 0xA2;
        private readonly byte MifareReadPageCommand = 0x30;


        private INfcMifareTag _tag;
        public byte[] Identifier { get { return _tag.Identifier; } }

        public TagLPC8N04(INfcMifareTag tag)
        {
            _tag = tag;
        }

        public bool IsConnected { get { return _tag.IsConnected; } }

        public void Close()
        {
        }

        public Task ConnectAsync()
        {
            return _tag.ConnectAsync();
        }

        public Task DisconnectAsync()
        {
            return _tag.DisconnectAsync();
        }
        //If dongle is the writer this is the dongle's out buffer.
        //Pages: 0x85(133) - 0x86(134)
        public async Task<byte[]> ReadCmdoutAsync()
        {
            // The read starting at 0x86 returns several pages, and only the first four bytes,
            // which are page 0x86 itself, are kept.
            byte[] result = await ReadPagesAsync(0x86);
            return result.Take(BytesPerPage).ToArray();
        }
        public async Task WriteCmdoutAsync(byte[] args)
        {
            await WritePageAsync(0x85, args);
            await WritePageAsync(0x85, args); // HACK for Android (First Write always fails)
        }

        public Task<byte[]> ReadPagesAsync(int pageOffset)
        {
            byte[] cmd = new byte[] { MifareReadPageCommand, (byte)pageOffset };
            return _tag.TransceiveAsync(cmd);
        }

        public async Task<byte[]> ReadPagesFastAsync(int startPage, int endPage)
        {
            int numberOfPages = endPage - startPage + 1;
            byte[] result = new byte[0];
            // Example: pages 10 to 15 are six pages, so reads at pages 10 and 14 return 32 bytes
            // and the result is trimmed to 24.
            for (int page = startPage; page <= endPage; page += PagesPerRead)
            {
                byte[] buffer = await ReadPagesAsync(page);
                result = BufferUtil.Concat(result, buffer);
            }
            return result.Take(numberOfPages * BytesPerPage).ToArray();
        }

        protected Task WritePageAsync(int pageOffset, byte[] data)
        {
            // Only the first four bytes of data are sent, so data must hold at least four bytes.
            byte[] cmd = new byte[] { MifareWritePageCommand, (byte)pageOffset, data[0], data[1], data[2], data[3] };
            return _tag.TransceiveAsync(cmd);
        }

        public async Task WritePagesAsync(int startPage, int endPage, byte[] data, byte pad = 0)
        {
            int requestedNumberOfPages = endPage - startPage + 1;
            // Rounds up to whole pages, so 10 bytes count as three pages.
            int dataNumberOfPages = data.Length / BytesPerPage;
            if (data.Length % BytesPerPage != 0)
                ++dataNumberOfPages;
            // Example: 10 bytes for pages 5 to 9 writes three pages, and bytes 10 and 11 are set
            // to pad. Any data past the requested range is dropped.
            int numberOfPagesToWrite = Math.Min(requestedNumberOfPages, dataNumberOfPages);
            int byteLengthOfPages = numberOfPagesToWrite * BytesPerPage;

            byte[] dataBuffer = data;
            if (data.Length < byteLengthOfPages)
            {
                dataBuffer = new byte[byteLengthOfPages];
                Buffer.BlockCopy(data, 0, dataBuffer, 0, data.Length);
                for (int i = data.Length; i < byteLengthOfPages; ++i)
                    dataBuffer[i] = pad;
            }
            byte[] dataToWrite = new byte[BytesPerPage];
            // One four-byte buffer is refilled for each page, and each write is awaited before the
            // next copy.
            for (int i = 0; i < numberOfPagesToWrite; ++i)
            {
                Buffer.BlockCopy(dataBuffer, i * BytesPerPage, dataToWrite, 0, BytesPerPage);
                await WritePageAsync(startPage + i, dataToWrite);
            }
        }
    }
}
