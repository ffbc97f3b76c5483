/*
 * Parses, edits and writes the fixed command header that leads a configuration block. The reading
 * constructor consumes a 44-byte layout inside a CRC section. UpdateFromTransmitter copies the
 * device's status values into a header built locally. One of the Set...Command methods then fills
 * Command and CommandArgument, and Write emits the same 44-byte layout. Equals and GetHashCode
 * look only at the pending command, so two headers match when they carry the same command bytes.
 */
using System;
using System.Linq;
using System.Text;
using MineTra.Utilities;

namespace MineTra.Transmitters.Nfc
{
    public class ConfigurationHeader
    {
        /// <summary>
        /// Highest header version the parser accepts. A larger value aborts the read before any
        /// later field is touched.
        /// </summary>
        private const Byte MaxVersion = 2;

        /// <summary>
        /// The command argument is 20 bytes on the wire: two 8-byte password slots (bytes 0..7 and
        /// 8..15), then 4 filler bytes (16..19).
        /// </summary>
        private const int CommandArgumentLength = 20;
        private const int PasswordLength = 8;

        public const byte WriteCommand = 0x40;
        public const byte ResetToDefaultCommand = 0x0C;

        public ConfigurationHeader()
        {
            Command = 0;
        }

        public ConfigurationHeader(ByteReader reader)
        {
            // Every byte read between here and EndCrcSection feeds the checksum, so the reads in
            // between must consume exactly the header layout.
            reader.BeginCrcSection();

            this.Version = reader.ReadByte();
            if (Version > MaxVersion)
                throw new InvalidOperationException("Version not supported");

            this.ManufactureId = reader.ReadASCIIString(6);
            this.Command = reader.ReadByte();
            this.CommandArgument = reader.ReadBytes(CommandArgumentLength);
            // Both passwords are decoded from the 20-byte argument already read, not from the
            // reader, so they consume no extra bytes.
            this.OldPassword = GetPasswordString(this.CommandArgument, 0, PasswordLength);
            this.NewPassword = GetPasswordString(this.CommandArgument, PasswordLength, PasswordLength);
            this.OperationalHours = reader.ReadUint32();
            this.AmbientTemperatureMax = reader.ReadUint16();
            this.AmbientTemperatureMin = reader.ReadUint16();
            this.LoopVoltageMax = reader.ReadByte();

            // Both branches consume seven bytes, so the header has the same size for every
            // version. Only versions other than 1 treat the first of those bytes as the
            // write-disable flag, where any nonzero value means disabled.
            if (Version == 1)
            {
                var unused = reader.ReadBytes(7);
            }
            else
            {
                byte value = reader.ReadByte();
                this.IsWriteDisabled = value != 0;

                ushort unused = reader.ReadUint16();
                var spare = reader.ReadBytes(4);
            }

            bool crcOk = reader.EndCrcSection();
            if (!crcOk)
                throw new InvalidOperationException("Header CRC incorrect");
        }

        /// <summary>
        /// Drops any pending command and takes version, write-disable state and the status counters
        /// from the header just read from the device. ManufactureId and the password strings of
        /// this object stay as they were.
        /// </summary>
        public void UpdateFromTransmitter(ConfigurationHeader transmitterHeader)
        {
            Command = 0;
            CommandArgument = null;
            Version = transmitterHeader.Version;
            IsWriteDisabled = transmitterHeader.IsWriteDisabled;
            OperationalHours = transmitterHeader.OperationalHours;
            AmbientTemperatureMax = transmitterHeader.AmbientTemperatureMax;
            AmbientTemperatureMin = transmitterHeader.AmbientTemperatureMin;
            LoopVoltageMax = transmitterHeader.LoopVoltageMax;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || this.GetType() != obj.GetType()) return false;

            ConfigurationHeader other = obj as ConfigurationHeader;

            // Only the pending command is compared. GetHashCode uses Command alone, which stays
            // consistent because equal headers always share the same Command.
            return
                Command == other.Command &&
                CommandArgument.SequenceEqual(other.CommandArgument);
        }

        public override int GetHashCode()
        {
            return Command.GetHashCode();
        }

        /// <summary>
        /// The non-blank form writes the fields in the order and widths the reading constructor
        /// expects, 1+6+1+20+4+2+2+1+7 = 44 bytes, inside a CRC section. A shorter command argument
        /// is zero-padded to 20 bytes, so the 8-byte reset argument goes out as its 8 bytes plus 12
        /// zeros.
        /// </summary>
        internal void Write(ByteWriter writer, bool blankHeader)
        {
            if (!blankHeader)
            {
                writer.BeginCrcSection();
                writer.WriteByte(Version);
                writer.WriteASCIIString(ManufactureId, 6);
                writer.WriteByte(Command);
                writer.WriteWithPadding(CommandArgument, CommandArgumentLength, 0x00);
                writer.WriteUint32(OperationalHours);
                writer.WriteUint16(AmbientTemperatureMax);
                writer.WriteUint16(AmbientTemperatureMin);
                writer.WriteByte(LoopVoltageMax);
                // The seven trailing bytes are written as zeros whatever Version or
                // IsWriteDisabled hold.
                writer.WriteBytes(0x00, 7);  
                writer.EndCrcSection();
            }
            else
            {
                // The blank form writes the same 44 bytes as zeros without opening a CRC section,
                // then four more zero bytes.
                writer.WriteByte(0);
                writer.WriteASCIIString(String.Empty, 6);
                writer.WriteByte(0);
                writer.WriteWithPadding(null, CommandArgumentLength, 0x00);
                writer.WriteUint32(0);
                writer.WriteUint16(0);
                writer.WriteUint16(0);
                writer.WriteByte(0);
                writer.WriteBytes(0x00, 7);  
                writer.WriteUint32(0);
            }
        }

        public bool IsWriteDisabled { get; private set; }
        public byte Version { get; private set; }
        public string OldPassword { get; private set; }
        public string NewPassword { get; private set; }
        public string ManufactureId { get; set; }
        public uint OperationalHours { get; private set; }
        public byte Command { get; private set; }
        public byte[] CommandArgument { get; private set; }
        public ushort AmbientTemperatureMax { get; private set; }
        public ushort AmbientTemperatureMin { get; private set; }
        public byte LoopVoltageMax { get; private set; }

        /// <summary>
        /// Both passwords are limited to 8 characters, so the new one fits bytes 8..15.
        /// </summary>
        internal void SetWriteCommand(String password, String newPassword)
        {
            // The length check is in characters. Encoding.ASCII emits one byte per character, so
            // the 8-character limit keeps each password inside its 8-byte slot. newPassword may be
            // null.
            if (password.Length > PasswordLength || newPassword?.Length > PasswordLength)
                throw new InvalidOperationException("Passwords can only be 8 characters");

            Command = WriteCommand;
            CommandArgument = new byte[CommandArgumentLength];

            // Trace for "abc" and "xy": bytes 0..2 hold abc and 3..7 are zero, so count reaches 8.
            // Bytes 8..9 hold xy and 10..15 are zero. Bytes 16..19 are set to 0x30.
            byte[] passwordBytes = Encoding.ASCII.GetBytes(password);
            int count = 0;
            for (int i = 0; i < passwordBytes.Length; i++)
            {
                CommandArgument[count] = passwordBytes[i];
                count++;
            }
            for (; count < PasswordLength; count++)
            {
                CommandArgument[count] = 0x00;
            }

            // A null newPassword leaves the second slot all zeros, which GetPasswordString reads
            // back as null.
            if (newPassword != null)
            {
                passwordBytes = Encoding.ASCII.GetBytes(newPassword);
                for (int i = 0; i < passwordBytes.Length; i++)
                {
                    CommandArgument[count] = passwordBytes[i];
                    count++;
                }
            }

            while (count < 2 * PasswordLength)
            {
                CommandArgument[count] = 0x00;
                count++;
            }

            for (int i = 2 * PasswordLength; i < CommandArgumentLength; i++)
            {
                CommandArgument[i] = 0x30;
            }
        }

        /// <summary>
        /// The reset argument is only the password slot. Array.Resize truncates or zero-pads it to
        /// 8 bytes, so "abc" becomes abc plus five zeros, and Write pads the remaining 12 bytes
        /// with zeros.
        /// </summary>
        public void SetResetToDefaultCommand(String password)
        {
            if (password.Length > PasswordLength)
                throw new InvalidOperationException("Passwords can only be 8 characters");

            Command = ResetToDefaultCommand;
            byte[] passwordBytes = Encoding.ASCII.GetBytes(password);
            Array.Resize(ref passwordBytes, PasswordLength);
            CommandArgument = passwordBytes;
        }

        /// <summary>
        /// Returns null when the slot's first byte is zero, even if later bytes are set. Otherwise
        /// it decodes the bytes as ASCII and trims NULs from both ends, so abc plus five zeros
        /// yields "abc".
        /// </summary>
        private String GetPasswordString(byte[] data, int offset, int length)
        {
            byte[] bytes = new byte[length];
            Buffer.BlockCopy(data, offset, bytes, 0, length);

            if (bytes[0] == 0)
                return null;

            return Encoding.ASCII.GetString(bytes).Trim('\0');
        }
    }
}
