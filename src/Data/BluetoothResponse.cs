/*
 * Holds one reply from a Bluetooth exchange: command, payload and checksum result, plus response
 * code and device status strings that internal code sets after construction. MapResponseCode turns
 * a hex response code string into the shared ResponseCode enum.
 */
using MineTra.Utilities;

namespace MineTra.Data {
	public enum ResponseCode {
		Success,
		CrcError,
		UnsupportedCommand,
		UnsupportedInCurrentState,
		WriteErrorMemoryFault,
		ReadErrorMemoryFault,
		WriteErrorParameterError,
		WriteErrorParameterChecksumError,
		BufferOverflow,
		PasswordProtected,
		InvalidPassword,
		WriteProtected,
		ModeLocked,
		InvalidFormat,
		LocalTerminalDisabled,
		/// <summary>
		/// Only this member is given an explicit value; the ones above count up from Success = 0 to
		/// LocalTerminalDisabled = 14.
		/// </summary>
		BadArgumentChecksum = 0xFF,
	}

	public class BluetoothResponse {
		/// <summary>
		/// A data-only reply has no Command and is always marked as failing its checksum.
		/// </summary>
		public BluetoothResponse(string data) {
			Data = data;
			IsChecksumValid = false;
		}

		public BluetoothResponse(string command, string data, bool isChecksumValid) {
			Command = command;
			Data = data;
			IsChecksumValid = isChecksumValid;
		}

		public string Command { get; private set; }
		public string Data { get; private set; }
		public bool IsChecksumValid { get; private set; }

		public string ResponseCode { get; internal set; }
		public string DeviceStatus { get; internal set; }

		public static ResponseCode? MapResponseCode(string responseCodeValue) {
			if (string.IsNullOrEmpty(responseCodeValue)) {
				return null;
			}
			// The parsed number is cast straight to the enum, so a value with no named member
			// still comes back as a ResponseCode rather than null.
			return (ResponseCode)HexConverter.Convert(responseCodeValue, 1);
		}

	}
}
