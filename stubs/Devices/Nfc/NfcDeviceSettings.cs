// Simulated device for the phone: the settings a device is configured with when it is made
// (and, for a transmitter, what it goes back to on a reset to default).
namespace Devices.Nfc
{
    /// <summary>
    /// A device's user settings; ranges of a transmitter in kelvin, of an indicator in display counts.
    /// </summary>
    public class NfcDeviceSettings
    {
        /// <summary>Tag (transmitters: packed ASCII, 8 characters).</summary>
        public string Tag { get; set; } = "TT-100";

        /// <summary>Descriptor (16 characters).</summary>
        public string Descriptor { get; set; } = "";

        /// <summary>Message (32 characters).</summary>
        public string Message { get; set; } = "";

        /// <summary>Display unit: 0 K, 1 °C, 2 °F, 3 °R.</summary>
        public byte Unit { get; set; } = 1;

        /// <summary>Sensor type number (13: Pt100, 3 wires).</summary>
        public byte SensorType { get; set; } = 13;

        /// <summary>Lower range value.</summary>
        public float RangeLower { get; set; } = 273.15f;

        /// <summary>Upper range value.</summary>
        public float RangeUpper { get; set; } = 373.15f;

        /// <summary>Indicator: display value at 4 mA.</summary>
        public short SpanLow { get; set; }

        /// <summary>Indicator: display value at 20 mA.</summary>
        public short SpanHigh { get; set; } = 1000;

        /// <summary>Indicator: decimals shown.</summary>
        public byte Decimals { get; set; } = 1;
    }
}
