/*
 * Holds device readings and turns device status codes into display text. DeviceStatusMapping
 * builds its lookup table on the first MapToString call, and the string overload parses hex and
 * then goes through the byte overload. Codes with no entry come back as an "Unknown DeviceStatus"
 * message.
 */
using System;
using System.Collections.Generic;

namespace MineTra.Data
{
    public class DeviceStatusData
    {
        public double? LoopVoltage { get; set; }
        public double? DeviceTemperature { get; set; }
        public long HourCount { get; set; }
        public DeviceStatusData()
        {
        }
    }


    public static class DeviceStatusMapping
	{

		/// <summary>
		/// Null until InitializeMappings first runs; afterwards the same dictionary is reused for
		/// every lookup.
		/// </summary>
		static Dictionary<byte, string> m_Mappings;

		public static string MapToString(byte deviceStatus)
        {
			InitializeMappings();
			if (!m_Mappings.TryGetValue(deviceStatus, out string mapping))
			{
				// The code is written in decimal, so status 0x30 shows as "Unknown DeviceStatus
				// 48".
				mapping = $"Unknown DeviceStatus {deviceStatus}";
			}
			return mapping;
		}

        public static string MapToString(string deviceStatus)
        {
			try
			{
				// Parsed as hexadecimal, e.g. "A2" becomes 0xA2 and maps to "Loop Voltage too
				// Low"; text that is not hex or exceeds FF throws and is reported as "Unknown
				// Error".
				byte deviceStatusCode = Convert.ToByte(deviceStatus, 16);
				return MapToString(deviceStatusCode);
			} catch (Exception)
            {
				// In theory, this shouldn't ever happen
				return "Unknown Error";
			}
        }

        private static void InitializeMappings()
		{
			if(m_Mappings != null) {
				return;
			}
			// The 0x21-0x2B and 0x41-0x4B rows repeat the same texts, so two codes share each
			// sensor message.
			m_Mappings = new Dictionary<byte, string>() {
				{ 0x00, "OK" },
				{ 0x01, "Analog output saturated" },
				{ 0x21, "Sensor Low Isolation" },
				{ 0x22, "RTD lead resistance out of range" },
				{ 0x23, "T/C loop resistance out of range" },
				{ 0x24, "Under range" },
				{ 0x25, "Over range" },
				{ 0x26, "Sensor short" },
				{ 0x27, "Sensor open" },
				{ 0x28, "Sensor short" },
				{ 0x29, "Sensor open" },
				{ 0x2A, "Sensor Invalid" },
				{ 0x2B, "Lin table invalid" },
				{ 0x41, "Sensor Low Isolation" },
				{ 0x42, "RTD lead resistance out of range" },
				{ 0x43, "T/C loop resistance out of range" },
				{ 0x44, "Under range" },
				{ 0x45, "Over range" },
				{ 0x46, "Sensor short" },
				{ 0x47, "Sensor open" },
				{ 0x48, "Sensor short" },
				{ 0x49, "Sensor open" },
				{ 0x4A, "Sensor Invalid" },
				{ 0x4B, "Lin table invalid" },
				{ 0xA2, "Loop Voltage too Low" },
				{ 0xA3, "Loop Voltage too High" },
				{ 0xA4, "Dac out of range" },
				{ 0xA5, "Dac feedback error" },
				{ 0xA6, "Loop resistance out of range" },
				{ 0xA7, "Dac acknowledge error" },
				{ 0xe2, "Ambient temperature below spec" },
				{ 0xe3, "Ambient temperature above spec" },
				{ 0xe4, "Cold Junction Hardware error" },
				{ 0xe5, "ADC Hardware error" },
				{ 0xe9, "RAM Hardware error" },
				{ 0xec, "CRC Error Parameter Area" },
				{ 0xed, "CRC Error Code Area" },
				{ 0xee, "Flash Hardware error" },
				{ 0xef, "Microcontroller Hardware error" }
			};
		}

    
    }
}
