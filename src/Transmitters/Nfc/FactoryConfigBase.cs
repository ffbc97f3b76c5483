/*
 * Reads the default factory-configuration block, which NfcFactory uses for any project name
 * without its own layout. The constructor walks a fixed sequence of fields inside one CRC section
 * and rejects a block whose size field isn't 192. It keeps only the identification strings and the
 * HART serial number; every other field is read only to advance the reader. The parameterless
 * constructor builds an empty object. Derived classes chain to it implicitly, so this parsing
 * never runs for their layouts.
 */
using System;
using MineTra.Utilities;

namespace MineTra.Transmitters.Nfc
{
    public class FactoryConfigBase
    {
        private const ushort Size = 192;

        public FactoryConfigBase()
        {
        }

        public FactoryConfigBase(ByteReader reader)
        {
            reader.BeginCrcSection();
            // In this layout the size field follows two 32-bit words. Both derived layouts put it
            // directly after the counter.
            var configCounter = reader.ReadUint32();
            var blank = reader.ReadUint32();//BlankConfigSection
            ushort size = reader.ReadUint16();//FactoryConfigSection

            // The size is checked only after ten bytes are consumed, so a rejected block has
            // already moved the reader.
            if (size != Size)
                throw new InvalidOperationException("Unexpected size of factory configuration");

            //Production records
            var initalYear = reader.ReadByte();
            var initalMonth = reader.ReadByte();
            var initalDay = reader.ReadByte();
            var calibrationYear = reader.ReadByte();
            var calibrationMonth = reader.ReadByte();
            
            //Calibrations
            var calibrationDay = reader.ReadInt32();
            var ambientTemperature = reader.ReadInt32();
            var refUpper = reader.ReadInt32();
            var refLower = reader.ReadInt32();
            var spareRef = reader.ReadInt32();
            var measOpen = reader.ReadInt32();
            var measUpper = reader.ReadInt32();
            var measLower = reader.ReadInt32();
            var measShort = reader.ReadInt32();
            var spareInt = reader.ReadInt32();
            var spareFloat = reader.ReadInt32();

            //Other production Values
            var sensorScMin = reader.ReadUint16();
            var sensorScNominal = reader.ReadUint16();
            var sensorScMax = reader.ReadUint16();
            var sensorBreakMin = reader.ReadUint16();
            var sensorBreakNominal = reader.ReadUint16();
            var sensorBreakMax = reader.ReadUint16();
            var spareMin = reader.ReadUint16();
            var spareNominal = reader.ReadUint16();
            var spareMax = reader.ReadUint16();
            var thermalCal = reader.ReadUint16();
            var spare = reader.ReadUint16();
            var spareSigned = reader.ReadInt16();

            //Hardware info
            ProductId = reader.ReadASCIIString(11);
            HardwareVersion = reader.ReadASCIIString(2);
            SerialNumber = reader.ReadASCIIString(16);
            PoNumber = reader.ReadASCIIString(10);
            var pad = reader.ReadASCIIString(10);
            var shelfLife = reader.ReadUint16();

            var hartSpare = reader.ReadUint16();
            var vrefMeasured = reader.ReadUint16();
            HartSerialNumber = reader.ReadUint32();

            FirmwareVersion = reader.ReadASCIIString(11);
            // The fields before this total 153 bytes: 10 header, 5 production, 44 calibration, 24
            // production values, 49 hardware, 2 shelf life, 8 HART and 11 firmware. These 35 bytes
            // bring the total to 188 before EndCrcSection.
            var blankStuff = reader.ReadBytes(35);

            bool crcOk = reader.EndCrcSection();
            if (!crcOk)
                throw new InvalidOperationException("Factory CRC incorrect");
        }

        public string ProductId { get; protected set; }
        public String HardwareVersion { get; protected set; }
        public String PoNumber { get; protected set; }
        public String SerialNumber { get; protected set; }
        public UInt32 HartSerialNumber { get; protected set; }

        /// <summary>
        /// Unlike the other identification properties, FirmwareVersion is publicly settable.
        /// </summary>
        public String FirmwareVersion { get; set; }
    }
}
