// Simulated device for the phone (stubs/Devices): a temperature transmitter with a Bluetooth LE interface, its state in a JSON file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Hashing;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Extensions;

namespace Devices.Bluetooth
{
    /// <summary>
    /// Answers the transmitter's Bluetooth command set. A request is "STX cmd RS 9A [RS data] ETX";
    /// the reply is "STX code RS cmd RS status RS packet [RS data] ETX checksum CR", the checksum
    /// being the sum of the bytes from STX to ETX modulo 256 as two upper-case hex digits. Every
    /// connection starts with FF, which locks the transmitter again; 08 with the password unlocks
    /// writing (40, 05, 0C, 42) and the status (01). What is written is kept in the file.
    /// </summary>
    public class BleTransmitter : IBlePeripheral
    {
        private const char Stx = (char)0x02;
        private const char Etx = (char)0x03;
        private const char Rs = (char)0x1E;
        private const string Preamble = "9A";
        private const byte Success = 0x00, UnsupportedCommand = 0x02, PasswordProtected = 0x09, InvalidPassword = 0x0A, InvalidFormat = 0x0D;

        /// <summary>
        /// The writable configuration is fields 16 to 61 (command 40), the identity 12 to 16 (05).
        /// </summary>
        private const int ConfigurationStart = 16, IdentityStart = 12, FieldCount = 62;

        /// <summary>
        /// The GATT service of the transmitter's firmware (the app's appinfo names it), and its
        /// write and notify characteristics.
        /// </summary>
        private static readonly Guid Service = new Guid("d8fde2b9-4b50-490e-a185-21098ad3e455");
        private static readonly Guid WriteCharacteristic = new Guid("d8fde2b9-4b50-490e-a185-21098ad3e456");
        private static readonly Guid NotifyCharacteristic = new Guid("d8fde2b9-4b50-490e-a185-21098ad3e457");

        private readonly string m_File;
        private readonly BleTransmitterState m_State;
        private readonly StringBuilder m_Request = new StringBuilder();
        private bool m_IsUnlocked;
        private int? m_SimulatedMicroAmpere;
        private int m_LogReads;

        /// <summary>
        /// The transmitter kept in <paramref name="file"/>.
        /// </summary>
        public BleTransmitter(string file)
        {
            m_File = file;
            m_State = JsonConvert.DeserializeObject<BleTransmitterState>(File.ReadAllText(file));
            m_State.Settings ??= BleTransmitterState.DefaultSettings();
            m_State.Address ??= string.Join(":", Crc32.Hash(Encoding.ASCII.GetBytes(m_State.SerialNumber ?? file)).Prepend((byte)0xC0).Prepend((byte)0xD8).Select(b => b.ToString("X2")));
            Save();
            Id = new Guid("00000000-0000-0000-0000-" + m_State.Address.Replace(":", ""));
            var manufacturerData = new byte[] { 0x95, 0x05, 0x01, (byte)'T' }.Concat(BitConverter.GetBytes(m_State.InstrumentId).Reverse()).ToArray();
            Advertisement = new List<AdvertisementRecord>
            {
                new AdvertisementRecord(AdvertisementRecordType.CompleteLocalName, Encoding.UTF8.GetBytes(m_State.Name ?? "")),
                new AdvertisementRecord(AdvertisementRecordType.UuidsComplete128Bit, Service.ToAdvertisedUuid()),
                new AdvertisementRecord(AdvertisementRecordType.ManufacturerSpecificData, manufacturerData)
            };
        }

        /// <inheritdoc/>
        public Guid Id { get; }

        /// <inheritdoc/>
        public int Rssi => m_State.Rssi;

        /// <inheritdoc/>
        public IList<AdvertisementRecord> Advertisement { get; }

        /// <inheritdoc/>
        public Guid ServiceId => Service;

        /// <inheritdoc/>
        public Guid WriteCharacteristicId => WriteCharacteristic;

        /// <inheritdoc/>
        public Guid NotifyCharacteristicId => NotifyCharacteristic;

        /// <summary>
        /// Collects the written bytes; a complete request (up to ETX) is answered.
        /// </summary>
        public void OnWrite(byte[] data, Action<byte[]> notify)
        {
            m_Request.Append(Encoding.Latin1.GetString(data));
            string text = m_Request.ToString();
            int etx = text.IndexOf(Etx);
            if (etx < 0)
            {
                return;
            }
            m_Request.Remove(0, etx + 1);
            int stx = text.LastIndexOf(Stx, etx);
            if (stx >= 0)
            {
                notify(Encoding.Latin1.GetBytes(Answer(text.Substring(stx + 1, etx - stx - 1))));
            }
        }

        /// <summary>
        /// The framed reply to the request "cmd RS 9A [RS data]".
        /// </summary>
        private string Answer(string request)
        {
            string[] parts = request.Split(Rs, 3);
            string command = parts[0];
            string data = parts.Length > 2 ? parts[2] : null;
            byte code;
            string reply = null;
            if (parts.Length < 2 || parts[1] != Preamble)
            {
                code = InvalidFormat;
            }
            else
            {
                code = Execute(command, data, out reply);
                Save();
            }
            string frame = Stx + code.ToString("X2") + Rs + command + Rs + "00" + Rs + "00" + (reply == null ? "" : Rs + reply) + Etx;
            int sum = frame.Sum(c => c);
            return frame + (sum % 256).ToString("X2") + "\r";
        }

        /// <summary>
        /// Carries out one command; returns the response code and sets the reply's data.
        /// </summary>
        private byte Execute(string command, string data, out string reply)
        {
            reply = null;
            var fields = data?.Split(Rs) ?? new string[0];
            switch (command)
            {
                case "FF":
                    m_IsUnlocked = false;
                    reply = m_State.ManufactureId;
                    return Success;
                case "FE":
                    reply = m_State.ApiVersion;
                    return Success;
                case "06":
                    reply = Join(m_State.ManufactureId, "01", Hex(m_State.HartSerialNumber, "X8"), Hex(m_State.OperationalHours, "X8"), Hex(m_State.ConfigurationCounter, "X8"),
                        m_State.ProductId, m_State.HardwareVersion, m_State.SerialNumber, m_State.PoNumber, m_State.FirmwareVersion);
                    return Success;
                case "41":
                    reply = Join(Configuration());
                    return Success;
                case "08":
                    m_IsUnlocked = data == m_State.Password;
                    return m_IsUnlocked ? Success : InvalidPassword;
                case "07":
                    if (fields.Length != 2 || fields[1].Length == 0)
                    {
                        return InvalidFormat;
                    }
                    if (fields[0] != m_State.Password)
                    {
                        return InvalidPassword;
                    }
                    m_State.Password = fields[1];
                    return Success;
                case "02":
                    reply = Join("01", Hex(m_State.OperationalHours, "X8"), "00", m_State.Settings[17 - IdentityStart], Value(), "00", "00", "01",
                        "00", "00", Hex(LoopMicroAmpere(), "X4"));
                    m_LogReads++;
                    return Success;
            }
            if (command != "01" && command != "40" && command != "05" && command != "0C" && command != "42")
            {
                return UnsupportedCommand;
            }
            if (!m_IsUnlocked)
            {
                return PasswordProtected;
            }
            switch (command)
            {
                case "01":
                    reply = Join(Hex(m_State.LoopVoltage * 1000, "X4"), Hex(m_State.DeviceTemperature, "X4"), Hex(m_State.OperationalHours, "X8"));
                    return Success;
                case "40":
                    byte stored = Store(fields, ConfigurationStart, FieldCount - ConfigurationStart);
                    m_State.ConfigurationCounter += stored == Success ? 1u : 0u;
                    return stored;
                case "05":
                    return Store(fields, IdentityStart, ConfigurationStart + 1 - IdentityStart);
                case "0C":
                    m_State.Settings = BleTransmitterState.DefaultSettings();
                    m_SimulatedMicroAmpere = null;
                    return Success;
                default:
                    if (fields.Length != 2 || (fields[0] != "00" && fields[0] != "01"))
                    {
                        return InvalidFormat;
                    }
                    m_SimulatedMicroAmpere = fields[0] == "01" ? int.Parse(fields[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture) : (int?)null;
                    return Success;
            }
        }

        /// <summary>
        /// Writes <paramref name="count"/> fields from configuration field <paramref name="start"/> on.
        /// </summary>
        private byte Store(string[] fields, int start, int count)
        {
            if (fields.Length != count)
            {
                return InvalidFormat;
            }
            for (int i = 0; i < count; i++)
            {
                m_State.Settings[start - IdentityStart + i] = fields[i];
            }
            return Success;
        }

        /// <summary>
        /// The 62 configuration fields: product and factory data (0-11), then the settings.
        /// </summary>
        private IEnumerable<string> Configuration()
        {
            return new[]
            {
                m_State.ProductId, m_State.HardwareVersion, m_State.SerialNumber, m_State.PoNumber, m_State.FirmwareVersion, "00",
                Hex(m_State.HartSerialNumber, "X8"), Hex(m_State.OperationalHours, "X8"), Hex(m_State.AmbientTemperatureMin, "X4"), Hex(m_State.AmbientTemperatureMax, "X4"), Hex(m_State.LoopVoltageMax, "X2"),
                Hex(m_State.ConfigurationCounter, "X8")
            }.Concat(m_State.Settings);
        }

        /// <summary>
        /// The measured value as the log carries it: a float from API 2 on, thousandths before.
        /// </summary>
        private string Value()
        {
            if (m_State.ApiVersion.StartsWith("1.", StringComparison.Ordinal))
            {
                return Hex(ProcessValue() * 1000, "X8");
            }
            return BitConverter.SingleToUInt32Bits((float)ProcessValue()).ToString("X8", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The measured value in the sensor's base unit: a slow wave over the configured range, from
        /// its middle to a quarter of the range either side, one period in 20 log reads.
        /// </summary>
        private double ProcessValue()
        {
            double upper = Single(m_State.Settings[25 - IdentityStart]), lower = Single(m_State.Settings[26 - IdentityStart]);
            return lower + (upper - lower) * (0.5 + 0.25 * Math.Sin(2 * Math.PI * m_LogReads / 20));
        }

        /// <summary>
        /// The loop current: the simulated one, or the value's place in the range mapped onto the
        /// span (4-20 mA as set), kept within 3.8 to 20.5 mA.
        /// </summary>
        private double LoopMicroAmpere()
        {
            if (m_SimulatedMicroAmpere != null)
            {
                return m_SimulatedMicroAmpere.Value;
            }
            double upper = Single(m_State.Settings[25 - IdentityStart]), lower = Single(m_State.Settings[26 - IdentityStart]);
            double spanHigh = Number(m_State.Settings[27 - IdentityStart]), spanLow = Number(m_State.Settings[28 - IdentityStart]);
            double fraction = upper == lower ? 0 : (ProcessValue() - lower) / (upper - lower);
            return Math.Clamp(spanLow + fraction * (spanHigh - spanLow), 3800, 20500);
        }

        private void Save()
        {
            File.WriteAllText(m_File, JsonConvert.SerializeObject(m_State, Formatting.Indented));
        }

        private static string Join(params string[] fields)
        {
            return string.Join(Rs, fields);
        }

        private static string Join(IEnumerable<string> fields)
        {
            return string.Join(Rs, fields);
        }

        private static string Hex(double value, string format)
        {
            return ((long)Math.Round(value)).ToString(format, CultureInfo.InvariantCulture);
        }

        private static double Number(string hex)
        {
            return long.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }

        private static double Single(string hex)
        {
            return BitConverter.UInt32BitsToSingle(uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
        }
    }
}
