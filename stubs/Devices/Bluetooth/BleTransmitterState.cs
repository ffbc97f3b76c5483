// Simulated device for the phone (stubs/Devices): what a simulated Bluetooth LE transmitter keeps in its JSON file.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Devices.Bluetooth
{
    /// <summary>
    /// The transmitter's identity, password, readings and settings, as kept in its JSON file. A
    /// fresh file names at least the name, manufacture id, product id and serial number; the rest
    /// takes the defaults below the first time.
    /// </summary>
    public class BleTransmitterState
    {
        /// <summary>
        /// The settings a reset restores: configuration fields 12 to 61 (tag, message, descriptor,
        /// user sign, configuration date, then the configuration 17-61: °C, Pt 100 3-wire,
        /// 0-100 °C on 4-20 mA, upscale on errors, filter level 4, Callendar-Van Dusen Pt 100, HART long tag "TRANSMITTER").
        /// </summary>
        public static List<string> DefaultSettings()
        {
            return new List<string>
            {
                "", "", "", "", "20240101",
                "01", "00", "0D", "0D", "00000000", "00", "00000000", "00",
                Single(373.15f), Single(273.15f), "4E20", "0FA0", "00",
                "01", "0000", "01", "0000", "00", "0000", "00", "0000", "0000", "04", "00", "0000", "00",
                "00", Single(0), Single(0), Single(0), Single(0), "00", "00", "000186A0", "00",
                Single(3.9083e-3f), Single(-5.775e-7f), Single(-4.183e-12f), Single(100f),
                "00000000", "TRANSMITTER", "19000101", "20", "01", "0000"
            };
        }

        /// <summary>
        /// The name the transmitter advertises.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The Bluetooth address "AA:BB:CC:DD:EE:FF"; made from the serial number when not given.
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// The signal strength the phone receives, in dBm.
        /// </summary>
        public int Rssi { get; set; } = -60;

        /// <summary>
        /// The instrument number advertised in the manufacturer data; the phone shows it as
        /// "T1234.5678" (at least four digits).
        /// </summary>
        public uint InstrumentId { get; set; } = 10000000;

        /// <summary>
        /// The manufacture id answered to FF, e.g. "SC2001".
        /// </summary>
        public string ManufactureId { get; set; }

        /// <summary>
        /// The product id (11 characters, e.g. "MT0330-HEAD").
        /// </summary>
        public string ProductId { get; set; }

        /// <summary>
        /// The hardware revision.
        /// </summary>
        public string HardwareVersion { get; set; } = "A1";

        /// <summary>
        /// The serial number.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// The purchase order number.
        /// </summary>
        public string PoNumber { get; set; } = "";

        /// <summary>
        /// The firmware version.
        /// </summary>
        public string FirmwareVersion { get; set; } = "1.0.0";

        /// <summary>
        /// The API version answered to FE ("major.minor.build").
        /// </summary>
        public string ApiVersion { get; set; } = "2.01.0";

        /// <summary>
        /// The HART device serial number.
        /// </summary>
        public uint HartSerialNumber { get; set; }

        /// <summary>
        /// The hours in operation.
        /// </summary>
        public uint OperationalHours { get; set; }

        /// <summary>
        /// Counts the configuration writes (command 40).
        /// </summary>
        public uint ConfigurationCounter { get; set; }

        /// <summary>
        /// The password that unlocks writing.
        /// </summary>
        public string Password { get; set; } = "0000";

        /// <summary>
        /// The loop voltage at the terminals, in volts.
        /// </summary>
        public double LoopVoltage { get; set; } = 24;

        /// <summary>
        /// The electronics' temperature, in kelvin.
        /// </summary>
        public double DeviceTemperature { get; set; } = 298.15;

        /// <summary>
        /// The lowest ambient temperature the transmitter has seen, in kelvin.
        /// </summary>
        public double AmbientTemperatureMin { get; set; } = 233.15;

        /// <summary>
        /// The highest ambient temperature the transmitter has seen, in kelvin.
        /// </summary>
        public double AmbientTemperatureMax { get; set; } = 358.15;

        /// <summary>
        /// The highest loop voltage the transmitter has seen, in volts.
        /// </summary>
        public double LoopVoltageMax { get; set; } = 35;

        /// <summary>
        /// Configuration fields 12 to 61 as the wire carries them.
        /// </summary>
        public List<string> Settings { get; set; }

        private static string Single(float value)
        {
            return BitConverter.SingleToUInt32Bits(value).ToString("X8", CultureInfo.InvariantCulture);
        }
    }
}
