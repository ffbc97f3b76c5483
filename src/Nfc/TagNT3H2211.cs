/*
 * Drives an NTAG-style tag through raw commands on an INfcMifareTag. It supports single four-page
 * reads, ranged fast reads split to fit the transceive limit, page-by-page writes and sector
 * switching. Sector selection sends two packets, then checks success by reading page 0 and
 * comparing it with the tag identifier, and it caches the last confirmed sector. Page numbers are
 * sent as single bytes, so every read and write goes to whichever sector is selected at that
 * moment.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MineTra.Data;
using MineTra.Utilities;

namespace MineTra.Nfc
{
    public class TagNT3H2211 : INfcDevice
    {
        protected const int PagesPerRead = 4;
        protected const int BytesPerPage = 4;
        protected const int BytesPerRead = PagesPerRead * BytesPerPage;

        private readonly byte SectorSelectCommand = 0xC2;
        private readonly byte WritePageCommand = 0xA2;
        private readonly byte ReadPagesFastCommand = 0x3A;
        private readonly byte ReadPageCommand = 0x30;

        /// <summary>
        /// Holds the last sector confirmed by SelectSectorAsync and starts at 0. It only short-cuts
        /// the check, because the sector is always read back from the tag.
        /// </summary>
        private byte m_CurrentSector = 0;

        private INfcMifareTag _tag;
        public byte[] Identifier { get { return _tag.Identifier; } }

        public TagNT3H2211(INfcMifareTag tag)
        {
            _tag = tag;
        }

        private async Task<int> ActiveSector()
        {
            byte[] data = await ReadPagesAsync(0);
            // If page 0 starts with the identifier bytes, the tag is taken to be in sector 0, and
            // anything else counts as sector 1. Only 0 and 1 are ever reported.
            bool isActiveSector0 = data.Take(Identifier.Length).SequenceEqual(Identifier);
            return isActiveSector0 ? 0 : 1;
        }

        public async Task<bool> SelectSectorAsync(byte sector)
        {
            // Even when the cache matches, one read of page 0 must confirm it before the method
            // returns early.
            if (m_CurrentSector == sector && await ActiveSector() == sector)
                return true;

            byte[] commandPacket1 = new byte[] { SectorSelectCommand, 0xff };
            byte[] commandPacket2 = new byte[] { sector, 0x00, 0x00, 0x00 };

            // One of these commands will fail, but we don't know which will be consistent...
            for (int i = 0; i < 25; ++i)
            {
                // Exceptions from either packet are swallowed, and only the page 0 check decides
                // success. Each of up to 25 attempts sends both packets.
                try
                {
                    await _tag.TransceiveAsync(commandPacket1);
                }
                catch (Exception) { }

                try
                {
                    await _tag.TransceiveAsync(commandPacket2);
                }
                catch (Exception) { }
                if (await ActiveSector() == sector)
                {
                    m_CurrentSector = sector;
                    return true;
                }
            }

            // After 25 failed checks, m_CurrentSector is left unchanged.
            return false;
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

        public Task<byte[]> ReadPagesAsync(int pageOffset)
        {
            byte[] cmd = new byte[] { ReadPageCommand, (byte)pageOffset };
            return _tag.TransceiveAsync(cmd);
        }

        public async Task<byte[]> ReadPagesFastAsync(int startPage, int endPage)
        {
            int maxTranceiveLength = _tag.MaxTranceiveLength;
            // Two bytes of the limit are set aside and the rest is split into whole pages, so a
            // limit of 253 gives 62 pages per command.
            int maxFastRead = (maxTranceiveLength - 2) / BytesPerPage;
            int fastPage = startPage;
            int fetchEnd = 0;
            byte[] result = null;
            while (fastPage <= endPage)
            {
                // Example: at 62 pages per command, pages 0 to 99 are fetched as 0-61 and then
                // 62-99.
                fetchEnd = fastPage + maxFastRead - 1;
                if (fetchEnd > endPage)
                    fetchEnd = endPage;
                byte[] cmd = new byte[] { ReadPagesFastCommand, (byte)fastPage, (byte)fetchEnd };
                byte[] buffer = await _tag.TransceiveAsync(cmd, 500);
                result = BufferUtil.Concat(result, buffer);
                fastPage = fetchEnd + 1;
            }
            // When startPage is greater than endPage, the loop never runs and null is returned.
            return result;
        }

        public async Task<byte[]> ReadPagesAsync(int startPage, int endPage)
        {
            int numberOfPages = endPage - startPage + 1;
            int byteLength = numberOfPages * BytesPerPage;
            // Example: pages 0 to 9 are 40 bytes, read as two full reads at pages 0 and 4, then
            // one read at page 8 of which 8 bytes are kept.
            int numberOfFullReads = numberOfPages / PagesPerRead;
            int numberOfPagesInLastRead = numberOfPages % PagesPerRead;
            byte[] result = new byte[byteLength];
            for (int i = 0; i < numberOfFullReads; ++i)
            {
                byte[] buffer = await ReadPagesAsync(startPage + (PagesPerRead * i));
                // The full response is copied into result at offset i * 16.
                Buffer.BlockCopy(buffer, 0, result, i * BytesPerRead, buffer.Length);
            }
            if (numberOfPagesInLastRead > 0)
            {
                byte[] buffer = await ReadPagesAsync(startPage + PagesPerRead * numberOfFullReads);
                // Only pages inside the range are copied, and a shorter reply leaves zeros at the
                // end of result.
                int lastReadLength = Math.Min(buffer.Length, numberOfPagesInLastRead * BytesPerPage);
                Buffer.BlockCopy(buffer, 0, result, numberOfFullReads * BytesPerRead, lastReadLength);
            }
            return result;
        }

        public async Task WritePagesAsync(int startPage, int endPage, byte[] data, byte pad = 0)
        {
            int requestedNumberOfPages = endPage - startPage + 1;
            int dataNumberOfPages = data.Length / BytesPerPage;
            if (data.Length % BytesPerPage != 0)
                ++dataNumberOfPages;
            // Writes whichever is smaller, the requested range or the data rounded up to whole
            // pages. For example, 6 bytes over pages 4 to 7 writes pages 4 and 5, with bytes 6 and
            // 7 set to pad.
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
            for (int i = 0; i < numberOfPagesToWrite; ++i)
            {
                Buffer.BlockCopy(dataBuffer, i * BytesPerPage, dataToWrite, 0, BytesPerPage);
                await WritePageAsync(startPage + i, dataToWrite);
            }
        }

        protected Task WritePageAsync(int pageOffset, byte[] data)
        {
            // Sends the write command, the page byte and the first four data bytes, so data needs
            // at least four bytes.
            byte[] cmd = new byte[] { WritePageCommand, (byte)pageOffset, data[0], data[1], data[2], data[3] };
            return _tag.TransceiveAsync(cmd);
        }

    }
}
