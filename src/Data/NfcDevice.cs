/*
 * Base for an NFC tag connection: subclasses supply connect, single reads, page writes and raw
 * transceive, and the shared methods build sector selection and multi-page reads and writes on top
 * of them. SelectSectorAsync caches the last confirmed sector in m_CurrentSector and checks the
 * tag by comparing page 0 with Identifier, so Identifier must be set before selecting a sector.
 * The file also declares the exception types for NFC failures.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Nfc;
using Android.Nfc.Tech;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using MineTra.Utilities;

namespace MineTra.Data
{
	public abstract class NfcDeviceBase
	{
		protected const int PagesPerRead = 4;
		protected const int BytesPerPage = 4;
		/// <summary>
		/// Each single read is copied into a 16-byte slot of the result, so this is the stride
		/// between full reads.
		/// </summary>
		protected const int BytesPerRead = PagesPerRead * BytesPerPage;
		public abstract Task ConnectAsync();

		public abstract void DisconnectAsync();
		public abstract void Close();

		public byte[] Identifier { get; protected set; }
		public abstract bool IsConnected { get; }

		public abstract Task<byte[]> ReadPagesAsync(int pageOffset);
		public abstract Task<byte[]> ReadPagesFastAsync(int startPage, int endPage);
		protected abstract Task WritePageAsync(int pageOffset, byte[] data);
		protected abstract Task<byte[]> TransceiveAsync(byte[] data);

		const byte SectorSelectCommand = 0xc2;

		private byte m_CurrentSector = 0;

		/// <summary>
		/// Yields 0 when page 0 starts with the tag's Identifier and 1 otherwise, so a sector
		/// switch can only be confirmed for sectors 0 and 1.
		/// </summary>
		private async Task<int> ActiveSector()
		{
			var data = await ReadPagesAsync(0);
			var reportedIdentifier = data.Take(Identifier.Length);
			bool identifierMatches = reportedIdentifier.SequenceEqual(Identifier);
			return identifierMatches ? 0 : 1;
		}

		public async Task<bool> SelectSectorAsync(byte sector)
		{
			// Even when the cache already names this sector, the tag is read once to confirm it
			// before the switch is skipped.
			bool requiresSwitch = m_CurrentSector != sector;
			if (!requiresSwitch)
			{
				// make sure our cached value is right.
				int response = await ActiveSector();
				requiresSwitch = response != sector;
			}
			if (!requiresSwitch)
			{
				return true;
			}

			// The select is sent as two packets: the command byte with 0xff, then the sector
			// number padded to four bytes.
			byte[] commandPacket1 = new byte[] { SectorSelectCommand, 0xff };
			byte[] commandPacket2 = new byte[] { sector, 0x00, 0x00, 0x00 };

			// Keep trying to active it
			for (int i = 0; i < 25; i++)
			{
				// The responses don't matter
				try
				{
					var _ = await TransceiveAsync(commandPacket1);
				}
				catch { }

				try
				{
					var _ = await TransceiveAsync(commandPacket2);
				}
				catch { }

				// But we have to check to see if it takes effective
				int response = await ActiveSector();
				// Success is judged only by re-reading page 0; after 25 unconfirmed attempts the
				// method returns false and m_CurrentSector keeps its old value.
				if (response == sector)
				{
					m_CurrentSector = sector;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Reads an inclusive page range; e.g. pages 2 to 7 are 6 pages (24 bytes): one full read
		/// from page 2 fills bytes 0-15, then a read from page 6 is trimmed to its first 8 bytes.
		/// </summary>
		public async Task<byte[]> ReadPagesAsync(int startPage, int endPage)
		{
			int numberOfPages = endPage - startPage + 1;
			int numberOfBytes = numberOfPages * BytesPerPage;

			int numberOfFullReads = numberOfPages / PagesPerRead;
			int numberOfPagesInLastRead = numberOfPages % PagesPerRead;

			byte[] result = new byte[numberOfBytes];
			for (int i = 0; i < numberOfFullReads; i++)
			{
				var pageData = await ReadPagesAsync(startPage + PagesPerRead * i);
				Buffer.BlockCopy(pageData, 0, result, i * BytesPerRead, pageData.Length);
			}

			if (numberOfPagesInLastRead > 0)
			{
				var pageData = await ReadPagesAsync(startPage + PagesPerRead * numberOfFullReads);
				// If the final read returns fewer bytes than needed, the tail of result stays
				// zero.
				int bytesInLastRead = Math.Min(pageData.Length, numberOfPagesInLastRead * BytesPerPage);
				Buffer.BlockCopy(pageData, 0, result, numberOfFullReads * BytesPerRead, bytesInLastRead);
			}
			return result;
		}

		/// <summary>
		/// Writes data page by page into the inclusive range; e.g. 10 bytes into pages 4 to 9 need
		/// 3 pages, so 12 bytes go out with the last 2 set to pad and pages 7 to 9 are left alone.
		/// Data longer than the range is cut off at endPage.
		/// </summary>
		public async Task WritePagesAsync(int startPage, int endPage, byte[] data, byte pad = 0x00)
		{
			int numberOfPagesAvailable = endPage - startPage + 1;
			int numberOfPagesNeeded = data.Length / BytesPerPage;
			if (data.Length % BytesPerPage != 0)
			{
				numberOfPagesNeeded++;
			}

			int numberOfPagesToWrite = Math.Min(numberOfPagesAvailable, numberOfPagesNeeded);
			int numberOfBytesToWrite = numberOfPagesToWrite * BytesPerPage;

			var dataBuffer = data;
			if (data.Length < numberOfBytesToWrite)
			{
				// Buffer isn't big enough, so we'll need to make a new buffer and pad it.
				dataBuffer = new byte[numberOfBytesToWrite];
				Buffer.BlockCopy(data, 0, dataBuffer, 0, data.Length);
				for (int i = data.Length; i < numberOfBytesToWrite; i++)
				{
					dataBuffer[i] = pad;
				}
			}
			// The same 4-byte array is handed to every WritePageAsync call and overwritten for the
			// next page, so a subclass that keeps the reference would see later data.
			byte[] dataToWrite = new byte[BytesPerPage];
			for (int i = 0; i < numberOfPagesToWrite; i++)
			{
				// Create buffer to the data;
				Buffer.BlockCopy(dataBuffer, i * BytesPerPage, dataToWrite, 0, BytesPerPage);
				await WritePageAsync(startPage + i, dataToWrite);
			}
		}
	}

	/// <summary>
	/// Carries either a plain message or the parsed NfcResponse that failed; the response
	/// constructor leaves the base message at its default.
	/// </summary>
	public class NfcException : Exception {
        public NfcException(string message) : base(message)
        {
        }

		public NfcException(NfcResponse response)
		{
			Response = response;
		}

		public NfcResponse Response { get; private set; }
	}

	public class NfcUserCancelException : Exception
	{
		public NfcUserCancelException()
		{
		}
	}

	public class NfcTimeoutException : Exception
	{
		public NfcTimeoutException()
		{
		}
	}

	public class NfcAbortExcepetion : Exception
	{
		public NfcAbortExcepetion()
		{

		}
	}

	public class NfcUnknownTagExcepetion : Exception
	{
		public NfcUnknownTagExcepetion()
		{

		}

		public NfcUnknownTagExcepetion(string msg)
			: base(msg)
		{
		}
	}

	public class NfcTagLostExcepetion : Exception
	{
		public NfcTagLostExcepetion()
		{
		}
	}

}
