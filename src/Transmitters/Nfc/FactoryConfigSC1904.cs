/*
 * Parses the factory block for project SC1904. Its field list is shorter than the base layout's,
 * with the size field right after the counter, and only the identification strings and firmware
 * version are kept. This constructor chains to the parameterless base constructor, so none of the
 * base parsing runs.
 */
using System;
using MineTra.Utilities;

namespace MineTra.Transmitters.Nfc
{
    public class FactoryConfigSC1904 : FactoryConfigBase
    {
        private const ushort Size = 192;

        public FactoryConfigSC1904()
        {
        }

        public FactoryConfigSC1904(ByteReader reader)
        {
            reader.BeginCrcSection();
            var configCounter = reader.ReadUint32();
            var size = reader.ReadUint16();//Yes its 16 not 32
            var blank = reader.ReadUint32();

            if (size != Size)
                throw new InvalidOperationException("Unexpected size of factory configuration");

            //Production records
            var initalYear = reader.ReadByte();
            var initalMonth = reader.ReadByte();
            var initalDay = reader.ReadByte();
            var calibrationYear = reader.ReadByte();
            var calibrationMonth = reader.ReadByte();

            //Hardware info
            ProductId = reader.ReadASCIIString(11);
            HardwareVersion = reader.ReadASCIIString(2);
            SerialNumber = reader.ReadASCIIString(16);
            PoNumber = reader.ReadASCIIString(10);
            var pad = reader.ReadASCIIString(10);

            var hartSpare = reader.ReadUint16();
            FirmwareVersion = reader.ReadASCIIString(11);
            // The field reads here total 79 bytes: 10 header, 5 production, 49 hardware, 2 spare,
            // 11 firmware and these 2.
            var blankStuff = reader.ReadBytes(2);
            bool crcOk = reader.EndCrcSection();
        }
    }
}
