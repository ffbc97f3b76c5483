// Simulated device for the phone: a device's state as kept in its JSON file. A fresh file names the
// chip, manufacture id, product id, serial, firmware and settings; the device adds its memory.
using System.IO;
using Newtonsoft.Json;

namespace Devices.Nfc
{
    /// <summary>
    /// The JSON file of one simulated NFC device.
    /// </summary>
    public class NfcDeviceFile
    {
        /// <summary>NT3H2211, LPC8N04 or NTP5332; any other name is a tag no app knows.</summary>
        public string Chip { get; set; }

        /// <summary>The project (manufacture) id, e.g. SC2001.</summary>
        public string ManufactureId { get; set; }

        /// <summary>The product id, 11 characters, e.g. MT0330-HEAD.</summary>
        public string ProductId { get; set; }

        /// <summary>The serial number (up to 16 characters).</summary>
        public string Serial { get; set; }

        /// <summary>The firmware version (LPC8N04: four hex digits).</summary>
        public string Firmware { get; set; } = "0100";

        /// <summary>NT3H2211: the transmitter behind the chip is powered and answers the mailbox.</summary>
        public bool Online { get; set; }

        /// <summary>The device's password.</summary>
        public string Password { get; set; } = "0000";

        /// <summary>The settings the device is made with.</summary>
        public NfcDeviceSettings Settings { get; set; } = new NfcDeviceSettings();

        /// <summary>The measured value, in the unit of the range.</summary>
        public float ProcessValue { get; set; } = 296.15f;

        /// <summary>The loop voltage in mV.</summary>
        public int LoopVoltage { get; set; } = 24000;

        /// <summary>The hours in operation.</summary>
        public uint OperationalHours { get; set; } = 1200;

        /// <summary>The electronics' temperature, in kelvin.</summary>
        public double DeviceTemperature { get; set; } = 296;

        /// <summary>The lowest ambient temperature the device has seen, in kelvin.</summary>
        public double AmbientTemperatureMin { get; set; } = 263;

        /// <summary>The highest ambient temperature the device has seen, in kelvin.</summary>
        public double AmbientTemperatureMax { get; set; } = 318;

        /// <summary>The highest loop voltage the device has seen, in volts.</summary>
        public double LoopVoltageMax { get; set; } = 24;

        /// <summary>The simulated loop current in µA, null when the transmitter measures.</summary>
        public int? Simulation { get; set; }

        /// <summary>The chip's memory as hex; null until the device has laid it out.</summary>
        public string Memory { get; set; }

        /// <summary>Reads the file.</summary>
        public static NfcDeviceFile Load(string path)
        {
            return JsonConvert.DeserializeObject<NfcDeviceFile>(File.ReadAllText(path));
        }

        /// <summary>Writes the file.</summary>
        public void Save(string path)
        {
            File.WriteAllText(path, JsonConvert.SerializeObject(this, Formatting.Indented));
        }
    }
}
