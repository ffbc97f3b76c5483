/*
 * Decodes a 64-byte NFC reply: byte 0 is the response code, byte 1 the command ID, byte 2 the
 * device status, and bytes 3 to 63 the 61-byte payload.
 */
using MineTra.Utilities;
using System;

namespace MineTra.Data
{
	public class NfcResponse
	{
		const byte Success = 0x00;
		const byte CrcError = 0x01;
		const byte UnsupportedCommand = 0x02;
		const byte UnsupportedInCurrentState = 0x03;
		const byte WriteErrorMemoryFault = 0x04;
		const byte ReadErrorMemoryFault = 0x05;
		const byte WriteErrorParameterError = 0x06;
		const byte WriteErrorParameterChecksumError = 0x07;
		const byte BufferOverflow = 0x08;
		const byte PasswordProtected = 0x09;
		const byte InvalidPassword = 0x0A;
		const byte WriteProtected = 0x0B;
		const byte ModeLocked = 0x0C;
		const byte InvalidFormat = 0x0D;
		const byte LocalTerminalDisabled = 0x0E;


		public NfcResponse(ResponseCode responseCode, byte commandId, byte[] data = null)
		{
			ResponseCode = responseCode;
			CommandId = commandId;
			Data = data;
		}

		public byte[] Data { get; private set; }
		public ResponseCode ResponseCode { get; private set; }
		public byte CommandId { get; private set; }

		public string DeviceStatus { get; internal set; }


		/// <summary>
		/// Only 0x00 through 0x0E map, so 0xFF, the BadArgumentChecksum value, yields null here.
		/// </summary>
		public static ResponseCode? MapResponseCode(byte responseCodeValue)
		{
			if (responseCodeValue < 0 || responseCodeValue > 0x0E)
			{
				return null;
			}
			return (ResponseCode)responseCodeValue;
		}

		/// <summary>
		/// Returns null rather than throwing for a null array, fewer than 64 bytes or an unmapped
		/// response code; bytes past index 63 are ignored.
		/// </summary>
		public static NfcResponse Parse(byte[] data)
		{
			if (data == null || data.Length < 64)
			{
				return null;
			}
			var responseCode = MapResponseCode(data[0]);
			if (!responseCode.HasValue)
			{
				return null;
			}
			byte commandId = data[1];
			byte deviceStatus = data[2];
			byte[] commandData = new byte[61];
			Buffer.BlockCopy(data, 3, commandData, 0, 61);

			// The status byte is stored as display text from DeviceStatusMapping, not as the raw
			// code.
			return new NfcResponse(responseCode.Value, commandId, commandData) { DeviceStatus = DeviceStatusMapping.MapToString(deviceStatus) };
		}

	}
}
