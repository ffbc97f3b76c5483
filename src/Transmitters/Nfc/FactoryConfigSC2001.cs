/*
 * Parses the factory block for project SC2001, which expects a size field of 188 and has a feature
 * byte after the identification strings. Instead of naming every trailing field, it measures how
 * far the reader has moved and skips the rest of the declared size.
 */
using System;
using MineTra.Utilities;

namespace MineTra.Transmitters.Nfc
{
    public class FactoryConfigSC2001 : FactoryConfigBase
    {
        private const ushort Size = 188;

        public byte Features { get; private set; }

        public FactoryConfigSC2001()
        {
            // No firmware field is read from this layout, so both constructors set this fixed
            // text.
            FirmwareVersion = "Not Set";
        }

        public FactoryConfigSC2001(ByteReader reader)
        {
            FirmwareVersion = "Not Set";
            reader.BeginCrcSection();
            // The position is taken right after BeginCrcSection, so the skip below counts only
            // bytes of this block.
            int beginPosition = reader.Position;

            var configCounter = reader.ReadUint32();
            var size = reader.ReadUint16();

            if (size != Size)
                throw new InvalidOperationException("Unexpected size of factory configuration");

            var blank = reader.ReadUint32();

            //Production records
            var initalYear = reader.ReadByte();
            var initalMonth = reader.ReadByte();
            var initalDay = reader.ReadByte();
            var calibrationYear = reader.ReadByte();
            var calibrationMonth = reader.ReadByte();

            //Hardware info
            ProductId = reader.ReadASCIIString(11).Trim();
            HardwareVersion = reader.ReadASCIIString(2);
            SerialNumber = reader.ReadASCIIString(16);
            PoNumber = reader.ReadASCIIString(10);
            var pad = reader.ReadASCIIString(10);
            var shelfLife = reader.ReadUint16();

            Features = reader.ReadByte();

            // 67 bytes have been read by here: 10 header, 5 production, 49 hardware, 2 shelf life
            // and 1 features. With size 188 the skip is 188 - 67 - 4 = 117 bytes, which leaves the
            // last four bytes of the declared size unread before EndCrcSection.
            int additionalBytesToRead = size - (reader.Position - beginPosition) - 4;
            reader.ReadBytes(additionalBytesToRead);

            bool crcOk = reader.EndCrcSection();
            if (!crcOk)
                throw new InvalidOperationException("Factory CRC incorrect");
        }
    }
}
