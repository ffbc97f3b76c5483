// Simulated device for the phone: the transmitter behind an NFC chip. It keeps its configuration
// (header, user and factory blocks) in the chip's memory and answers the mailbox commands.
using System;
using System.Linq;
using System.Text;

namespace Devices.Nfc
{
    /// <summary>
    /// A transmitter's firmware: its configuration, password and lock, and its commands.
    /// </summary>
    public class Transmitter
    {
        /// <summary>Command succeeded.</summary>
        public const byte Success = 0x00;

        private const byte CrcError = 0x01, UnsupportedCommand = 0x02, PasswordProtected = 0x09, InvalidPassword = 0x0A;
        private const int UserOffset = ConfigurationLayout.HeaderLength;

        private readonly NfcDeviceFile m_File;
        private readonly byte[] m_Memory;
        private readonly int m_Offset;
        private bool m_IsUnlocked;

        /// <summary>The transmitter of the file, its configuration at offset in memory; its header follows the file.</summary>
        public Transmitter(NfcDeviceFile file, byte[] memory, int offset)
        {
            m_File = file;
            m_Memory = memory;
            m_Offset = offset;
            SetHeader();
        }

        /// <summary>The configuration length: header, user and factory blocks.</summary>
        public int ConfigurationLength => UserOffset + ConfigurationLayout.UserLength + ConfigurationLayout.Factory(m_File).Length;

        /// <summary>Writes the configuration of a fresh transmitter.</summary>
        public void LayOut()
        {
            var factory = ConfigurationLayout.Factory(m_File);
            Array.Copy(factory, 0, m_Memory, m_Offset + UserOffset + ConfigurationLayout.UserLength, factory.Length);
            SetUser(ConfigurationLayout.TransmitterUser(m_File.Settings, 1), 0);
        }

        /// <summary>
        /// Runs a command with its parameters; newUser holds a written configuration whose user block
        /// starts after a header. Returns the response code and the data.
        /// </summary>
        public (byte, byte[]) Execute(byte command, byte[] parameters, byte[] newUser, int newUserOffset)
        {
            switch (command)
            {
                case 0x41:
                    return (Success, m_Memory.Skip(m_Offset).Take(ConfigurationLength).ToArray());
                case 0x40:
                    if (!m_IsUnlocked)
                    {
                        return (PasswordProtected, null);
                    }
                    int at = newUserOffset + UserOffset;
                    if (BitConverter.ToUInt16(newUser, at + 4) != ConfigurationLayout.UserLength || !ConfigurationLayout.IsCrcValid(newUser, at, ConfigurationLayout.UserLength))
                    {
                        return (CrcError, null);
                    }
                    SetUser(newUser, at);
                    return (Success, null);
                case 0x0C:
                    if (!m_IsUnlocked)
                    {
                        return (PasswordProtected, null);
                    }
                    SetUser(ConfigurationLayout.TransmitterUser(new NfcDeviceSettings(), Counter + 1), 0);
                    return (Success, null);
                case 0x08:
                    m_IsUnlocked = Password(parameters, 0) == m_File.Password;
                    return (m_IsUnlocked ? Success : InvalidPassword, null);
                case 0x07:
                    m_IsUnlocked = false;
                    if (Password(parameters, 0) != m_File.Password)
                    {
                        return (InvalidPassword, null);
                    }
                    m_File.Password = Password(parameters, 8);
                    SetHeader();
                    return (Success, null);
                case 0x01:
                    return (Success, new ImageWriter().Number(m_File.LoopVoltage, 2).Number((long)Math.Round(m_File.DeviceTemperature), 2).Number(m_File.OperationalHours, 4).ToArray());
                case 0x02:
                    return (Success, Log());
                case 0x42:
                    m_File.Simulation = parameters[0] == 1 ? parameters[1] | (parameters[2] << 8) : null;
                    return (Success, null);
                case 0xFE:
                    return (Success, Encoding.ASCII.GetBytes(m_File.Firmware));
                case 0xFF:
                    return (Success, Encoding.ASCII.GetBytes(m_File.ManufactureId));
                default:
                    return (UnsupportedCommand, null);
            }
        }

        /// <summary>The loop current in µA: the simulated one, else 4 to 20 mA over the range.</summary>
        public int LoopCurrent
        {
            get
            {
                float upper = BitConverter.ToSingle(m_Memory, m_Offset + UserOffset + 95);
                float lower = BitConverter.ToSingle(m_Memory, m_Offset + UserOffset + 99);
                double current = 4000 + 16000 * (m_File.ProcessValue - lower) / (upper - lower);
                return m_File.Simulation ?? (int)Math.Clamp(current, 3800, 20500);
            }
        }

        private uint Counter => BitConverter.ToUInt32(m_Memory, m_Offset + UserOffset);

        private byte[] Log()
        {
            var w = new ImageWriter().Number(0x33000001, 4).Number(0, 4).Number(0, 1).Number(0, 1);
            w.Float(m_File.ProcessValue).Number(m_Memory[m_Offset + UserOffset + 81], 1).Number(0, 1).Number(0, 4);
            return w.Number(0, 1).Number(0x27, 1).Number(LoopCurrent, 4).ToArray();
        }

        private void SetUser(byte[] user, int offset)
        {
            Array.Copy(user, offset, m_Memory, m_Offset + UserOffset, ConfigurationLayout.UserLength);
            SetHeader();
        }

        /// <summary>The header carries the offline password check for the current counter.</summary>
        private void SetHeader()
        {
            var check = ConfigurationLayout.PasswordCheck(m_File.Password, Counter, m_File.Serial);
            var header = ConfigurationLayout.Header(m_File, check);
            Array.Copy(header, 0, m_Memory, m_Offset, header.Length);
        }

        private static string Password(byte[] parameters, int offset)
        {
            return ConfigurationLayout.Text(parameters, offset, 8);
        }
    }
}
