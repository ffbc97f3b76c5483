// Simulated device for the phone: the configuration blocks a device keeps in its NFC memory
// (header, user block and factory block, each closed by its CRC-32) and the NXP signature.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Devices.Nfc
{
    /// <summary>
    /// Lays out the blocks of a device's configuration.
    /// </summary>
    public static class ConfigurationLayout
    {
        /// <summary>Length of the header block.</summary>
        public const int HeaderLength = 48;

        /// <summary>Offset of the command argument in the header.</summary>
        public const int ArgumentOffset = 8;

        /// <summary>Length of a transmitter's user block.</summary>
        public const int UserLength = 256;

        /// <summary>Length of an SC1805's user block.</summary>
        public const int IndicatorUserLength = 144;

        /// <summary>
        /// The header: version 2, the file's manufacture id, no command, the argument (the password check for
        /// offline writes), the file's operating hours, ambient extremes and maximum loop voltage.
        /// </summary>
        public static byte[] Header(NfcDeviceFile file, byte[] argument)
        {
            var w = new ImageWriter();
            w.BeginCrc();
            w.Number(2, 1).Text(file.ManufactureId, 6).Number(0, 1).Bytes(argument ?? new byte[20]);
            w.Number(file.OperationalHours, 4).Number((long)Math.Round(file.AmbientTemperatureMax), 2).Number((long)Math.Round(file.AmbientTemperatureMin), 2);
            w.Number((long)Math.Round(file.LoopVoltageMax), 1).Bytes(new byte[7]);
            w.EndCrc();
            return w.ToArray();
        }

        /// <summary>
        /// The offline password check: SHA-1 of the password (8 bytes), the configuration counter
        /// and the serial number (16 bytes), 20 bytes.
        /// </summary>
        public static byte[] PasswordCheck(string password, uint counter, string serial)
        {
            var w = new ImageWriter().Text(password, 8).Number(counter, 4).Text(serial, 16);
            return SHA1.HashData(w.ToArray());
        }

        /// <summary>
        /// A transmitter's user block (256 bytes) with the settings; the rest as a new configuration has them in the
        /// app: fixed cold junction 293.15 K, PtX resistance 10 Ω, HART long tag "Long Tag".
        /// </summary>
        public static byte[] TransmitterUser(NfcDeviceSettings s, uint counter)
        {
            var w = new ImageWriter();
            w.BeginCrc();
            w.Number(counter, 4).Number(UserLength, 2).Bytes(new byte[8]);
            w.Packed(s.Tag, 8).Packed(s.Message, 32).Packed(s.Descriptor, 16).Text("", 8);
            Date(w).Number(s.Unit, 1).Number(0, 1).Number(s.SensorType, 1).Number(0, 1);
            w.Number(0, 4).Number(0, 1).Number(293150, 4).Number(0, 1).Float(s.RangeUpper).Float(s.RangeLower);
            w.Number(20000, 2).Number(4000, 2).Number(0, 1).Number(2, 1).Number(0, 2).Number(2, 1).Number(0, 2);
            w.Bytes(new byte[14 + 16 + 2]).Number(10000, 4).Bytes(new byte[1 + 16 + 4]).Text("Long Tag", 32).Bytes(new byte[6]).Number(1, 1).Bytes(new byte[2 + 2 + 38]);
            w.EndCrc();
            return w.ToArray();
        }

        /// <summary>The factory block of a transmitter: SC2001 (188 bytes) or SC1904.</summary>
        public static byte[] Factory(NfcDeviceFile file)
        {
            bool sc2001 = file.ManufactureId == "SC2001";
            var w = new ImageWriter();
            w.BeginCrc();
            Date(w.Number(1, 4).Number(sc2001 ? 188 : 192, 2).Number(0, 4).Bytes(new byte[2]));
            w.Text(file.ProductId, 11).Text("01", 2).Text(file.Serial, 16).Text("PO1", 10).Text("", 10).Number(0, 2);
            w.Bytes(sc2001 ? new byte[118] : Encoding.ASCII.GetBytes(file.Firmware.PadRight(13, '\0')));
            w.EndCrc();
            return w.ToArray();
        }

        /// <summary>An SC1805's user block (144 bytes) with the settings.</summary>
        public static byte[] IndicatorUser(NfcDeviceSettings s, uint counter)
        {
            var w = new ImageWriter();
            w.BeginCrc();
            w.Number(IndicatorUserLength, 2).Number(counter, 4).Bytes(new byte[8]);
            w.Text(s.Tag, 8).Text(s.Message, 32).Text(s.Descriptor, 16).Text("", 8);
            Date(w).Number(s.Unit, 1).Number(0, 1).Number(0, 1).Number(0, 1).Number(0, 1).Number(s.Decimals, 1);
            w.Number(s.SpanHigh, 2).Number(s.SpanLow, 2).Number(20000, 2).Number(4000, 2);
            w.Number(1, 1).Bytes(new byte[4 + 40]);
            w.EndCrc();
            return w.ToArray();
        }

        /// <summary>An SC1805's factory block (164 bytes).</summary>
        public static byte[] IndicatorFactory(NfcDeviceFile file)
        {
            var w = new ImageWriter();
            w.BeginCrc();
            w.Number(164, 2).Number(1, 4).Number(0, 4).Number(1, 1).Number(1, 1);
            Date(w).Text(file.ProductId, 11).Text("01", 2).Text(file.Serial, 16).Text("PO1", 10).Text("", 10);
            w.Number(0, 2).Number(0, 1).Text(file.Firmware, 11).Bytes(new byte[16 + 14 + 14 + 38]);
            w.EndCrc();
            return w.ToArray();
        }

        /// <summary>
        /// The NXP signature (32 bytes): version 1, tag type 1 (other), project id, private label,
        /// product id, features, CRC-32.
        /// </summary>
        public static byte[] Signature(NfcDeviceFile file)
        {
            var w = new ImageWriter();
            w.BeginCrc();
            w.Number(1, 1).Number(1, 1).Text(file.ManufactureId, 6).Number(0, 2).Text(file.ProductId, 11).Number(0, 1).Bytes(new byte[6]);
            w.EndCrc();
            return w.ToArray();
        }

        /// <summary>Whether the block of length bytes at offset ends with the CRC-32 of the rest.</summary>
        public static bool IsCrcValid(byte[] data, int offset, int length)
        {
            return BitConverter.ToUInt32(data, offset + length - 4) == ImageWriter.Crc(data, offset, length - 4);
        }

        /// <summary>Reads a zero-padded ASCII field.</summary>
        public static string Text(byte[] data, int offset, int length)
        {
            return Encoding.ASCII.GetString(data, offset, length).TrimEnd('\0');
        }

        private static ImageWriter Date(ImageWriter w)
        {
            var today = DateTime.UtcNow;
            return w.Number(today.Year - 1900, 1).Number(today.Month, 1).Number(today.Day, 1);
        }
    }
}
